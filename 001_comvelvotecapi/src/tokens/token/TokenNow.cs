using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token
{
    /// <summary>
    /// Running values while the beautifier walks the tokens in order: the commas on the current
    /// line, whether an SP statement is split at its commas, and the line length up to and
    /// including this token.
    /// </summary>
    public class TokenNow
    {
        private readonly Token token;

        private int commasPerLine;

        private bool spStmtSplitByComma;

        private int lineLength;

        public TokenNow(Token t)
        {
            token = t;
        }

        public virtual int getCommasPerLine()
        {
            return commasPerLine;
        }

        public virtual void setCommasPerLine(int i)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(i);
            }

            commasPerLine = i;
        }

        public virtual void increaseCommasPerLine()
        {
            commasPerLine++;
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack("+1=" + commasPerLine);
            }
        }

        public virtual void resetCommasPerLine()
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack("");
            }

            commasPerLine = 0;
        }

        public virtual bool isSpStmtSplitByComma()
        {
            return spStmtSplitByComma;
        }

        public virtual void setSpStmtSplitByComma(bool b)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(b);
            }

            spStmtSplitByComma = b;
        }

        /// <summary>
        /// The column where this token ends, counted as LineList will lay the line out: the indent
        /// of the token that starts the line (clamped to 0), then the blanks and text of every
        /// printed token up to this one. A token starts a line when it has line breaks before it,
        /// and the first token always does. For example "select a" at indent 0 gives 8 for "a".
        /// </summary>
        public virtual void calcLineLength()
        {
            int length = 0;
            Token t = token;
            while (t != null && t.getIndex() > 0)
            {
                if (t.isNotEmpty() && t.isPrintToken())
                {
                    length += t.getLengthWithBlanks();
                    if (t.lbr.getNbrOfLinebreaksBeforeT() > 0 || t.isFirstToken())
                    {
                        length += System.Math.Max(0, t.ind.getIndentTotal());
                        break;
                    }
                }
                t = t.getTokenlist().getToken(t.getIndex() - 1);
            }

            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(length);
            }

            lineLength = length;
        }

        public virtual int getLineLength()
        {
            return lineLength;
        }
    }
}
