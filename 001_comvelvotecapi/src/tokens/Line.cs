/*
 * Holds the tokens placed on one output line, together with its indent, its running character
 * length and its position in the owning LineList. LineList creates each line with its indent as
 * the starting length. Every addToken then links the token back to this line and adds the token's
 * width with blanks. The text and the token columns are built from the same parts (indent spaces,
 * then each token's preceding blanks and text), so getLineAsString and getLinePos agree.
 */
using System;
using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.utilities.java;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.tokens
{
    public class Line
    {
        private int primaryIndentTotal;
        private readonly IList<Token> lineTokenList = new List<Token>();
        private int length;
        private int index;
        private LineList linelist;

        private Line()
        {
        }

        public Line(LineList ll)
        {
            linelist = ll;
        }

        public virtual int getPrimaryIndentTotal()
        {
            return primaryIndentTotal;
        }

        
        public virtual string getLineAsString()
        {
            // Blanks are read from each token's spa, whereas getFirstTokenNbrOfBlanksInputSQL
            // reads inp.
            string sb = StringUtil.repeat(' '
                        , primaryIndentTotal);
            // blanks were previously added to sbit, are therefore ignored now
            foreach (Token t in lineTokenList)
            {
                sb = sb + StringUtil.repeat(' '
                         , t.spa.getNbrOfBlanks()) + t.getText();
            }
            return sb;
        }

        public virtual void setPrimaryIndentTotal(int i)
        {
            primaryIndentTotal = i;
        }

        public virtual bool isNotEmpty()
        {
            return lineTokenList.Count > 0;
        }

        public virtual int getFirstTokenNbrOfBlanksInputSQL()
        {
            // An empty line reports 0 input blanks rather than failing.
            if (lineTokenList.Count == 0)
            {
                return 0;
            }
            return lineTokenList[0].inp.getNbrOfBlanks();
        }

        public virtual Token getFirstToken()
        {
            if (lineTokenList.Count == 0)
            {
                return null;
            }
            return lineTokenList[0];
        }

        /// <summary>
        ///change that parameter can be Empty => getLastNonEmpty()
        /// </summary>
        /// <param name="t">
        /// @return </param>
        public virtual Token getPreviousTokenInLine(Token t)
        {
            // Takes the nearest non-empty token before t. It counts only if it sits on the same
            // Line object; otherwise null is returned, for example when t starts the line.
            Token tokenPrevious = t.getLastNonEmpty();
            if (tokenPrevious.line == t.line)
            {
                return tokenPrevious;
            }
            return null;
        }

        public virtual Token getLastTokenOfLine()
        {
            if (lineTokenList.Count == 0)
            {
                return null;
            }
            return lineTokenList[lineTokenList.Count - 1];
        }

        public virtual int getLength()
        {
            return length;
        }

        public virtual void setLength(int i)
        {
            // The debug trace is attached to the current last token, so nothing is recorded while
            // the line is still empty; increaseLength and setIndex behave the same way.
            if (lineTokenList.Count > 0)
            {
                Token tt = lineTokenList[lineTokenList.Count - 1];
                if (TokenDebug.isDebug())
                {
                    tt.dbg.addStack(i);
                }
            }
            length = i;
        }

        public virtual void increaseLength(int i)
        {
            if (lineTokenList.Count > 0)
            {
                Token tt = lineTokenList[lineTokenList.Count - 1];
                if (TokenDebug.isDebug())
                {
                    tt.dbg.addStack(i);
                }
            }
            length += i;
        }

        public virtual IList<Token> getLineTokenList()
        {
            return lineTokenList;
        }

        public virtual int getLinePos(Token token)
        {
            // Gives the column of the token's first character: the indent, plus the full width of
            // every earlier token, plus the token's own blanks. Example: indent 4, an earlier
            // token whose getLengthWithBlanks is 6, and 1 blank before the token give 4 + 6 + 1 =
            // 11.
            int i = primaryIndentTotal;
            foreach (Token t in lineTokenList)
            {
                if (t == token)
                {
                    i += t.spa.getNbrOfBlanks();
                    return i;
                }
                i += t.getLengthWithBlanks();
            }

            // When the token is not on this line, the failure is logged and the width after all
            // tokens is returned instead of throwing.
            token.logIllegalStateException("AlignToken must be found in Line");
            return i;
        }

        public virtual void addToken(Token token)
        {
            // getPreviousTokenInLine compares this back-reference to decide whether two tokens
            // share a line.
            token.setLine(this);
            lineTokenList.Add(token);
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(token.getText());
            }
            // The length already includes the indent set when the line was created, so afterwards
            // it equals the line's full width.
            increaseLength(token.getLengthWithBlanks());
        }

        public virtual Token getFirstTokenWithAlignmentGroup(AlignmentGroup ag, int brLevel)
        {
            foreach (Token t in lineTokenList)
            {
                if (t.ali.getAG() == ag)
                {
                    // With a bracket limit of "Y", the first token of the group matches at any
                    // bracket level; otherwise only a token at bracket level brLevel counts. The
                    // method returns null when nothing matches.
                    if (ag.getBracketLimit().Equals("Y"))
                    {
                        return t;
                    }
                    else if (t.getBracketLevel() == brLevel)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        public virtual Line getPreviousLine()
        {
            Line l = linelist.getPreviousLine(this);
            if (l == null)
            {
                // A null from LineList becomes an exception here, so callers never receive null.
                throw new System.NotSupportedException("getPreviousLine cannot be null");
            }
            return l;
        }

        public virtual int getIndex()
        {
            return index;
        }
        public virtual void setIndex(int i)
        {
            if (lineTokenList.Count > 0)
            {
                Token tt = lineTokenList[lineTokenList.Count - 1];
                if (TokenDebug.isDebug())
                {
                    tt.dbg.addStack(i);
                }
            }
            index = i;
        }

    }

}
