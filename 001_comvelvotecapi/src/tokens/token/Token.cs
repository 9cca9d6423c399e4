/*
 * Represents one token of the SQL text being formatted: its text with a lowercase copy and an
 * emptiness flag kept in step by setText, its position in the TokenList, and links to its bracket,
 * SQL statement and related tokens. Formatting state lives in public helper objects such as
 * indent, alignment, spacing, linebreak, keyword and debug, which other code reads and writes
 * directly. Getters for the bracket, statement, master keyword, SPS and DDL token return the
 * list's zero entries when nothing was set, so calls can be chained without null checks. Text
 * tests compare exactly, ignoring case or against the lowercase copy, while keyword tests delegate
 * to key.
 */
using System;
using System.Linq;
using System.Numerics;
using com.velvotec.api.enums;
using com.velvotec.api.parser.regex;
using com.velvotec.api.tokens;

namespace com.velvotec.api.tokens.token
{
    using StackTraceElement = com.velvotec.api.tokens.StackTraceElement;
    using TokenDebug = com.velvotec.utilities.java.TokenDebug;
    using StringUtil = com.velvotec.utilities.java.StringUtil;
    using MatchResult = com.velvotec.api.parser.regex.MatchResult;

    public partial class Token
    {
        public static int debugCnt = 0;
        /// <summary>
        /// bracket and sql may be null; read them through the getters, which fall back to the zero
        /// entries.
        /// </summary>
        protected internal Bracket bracket;
        protected internal SQL sql;
        private Token sps;
        private Token ddl;
        /// <summary>
        /// text and textLower change together only through setText; the case-changing methods alter
        /// text alone.
        /// </summary>
        protected internal string text;
        protected internal string textLower;

        protected internal TokenList tokenlist;

        /// <summary>
        /// Set by setIndex; isLocatedBefore and isFirstToken compare this value.
        /// </summary>
        protected internal int index;
        public virtual void setPrintToken(bool b)
        {
            printToken = b;
        }

        public virtual bool isPrintToken()
        {
            return printToken;
        }

        public TokenPrimaryIndent ind;
        public TokenAlign ali;
        public TokenDebug dbg;
        public TokenSpace spa;
        public TokenLinebreak lbr;
        public TokenKeyword key;
        public TokenNow now;
        public TokenRoleToken roleToken;
        public TokenRoleStructure roleStruct;
        public TokenRoleStatement roleStmt;
        public TokenColor color;
        public TokenInput inp;
        public TokenGroup group;
        public Line line;

        /// <summary>
        /// True while the text is the empty string; setText recomputes it on each change.
        /// </summary>
        private bool empty = true;
        private bool printToken = true;

        public Token(TokenList tl)
        {
            initToken(tl);
        }

        public Token(TokenList tl, string s)
        {
            initToken(tl);
            setText(s);
        }

        public virtual Line getLine()
        {
            return line;
        }

        public override string ToString()
        {
            // Keyword groups and names are appended only when the token belongs to at least one
            // group, giving text:groups:names.
            var s = getText();
            if (key.getAllKeywordGroups().Count > 0)
            {
                s = s + ":" + key.getAllKeywordGroups() + ":" + key.getAllKNames();
            }

            return s;
        }

        public virtual void setLine(Line l)
        {
            line = l;
        }

        /// <summary>
        /// Moves the layout actions held by the previous non-empty token onto this one: its
        /// linebreaks after it become this token's count and its indent levels after it become this
        /// token's indent, and both are zeroed on the previous token; the primary indent and the
        /// comma-split flag are copied. Each value is read from the previous token before it is
        /// cleared there.
        /// </summary>
        public virtual void moveActionsFromLastForTokenInGroup()
        {
            Token last = tokenlist.getLastNonEmpty(this);

            lbr.setNbrOfLinebreaks(0, last.lbr.getNbrOfLinebreaksAfterT());
            last.lbr.setNbrOfLinebreaks(null, 0);

            ind.setPrimaryIndent(last.ind.getPrimaryIndent());
            ind.setIndent(null, last.ind.getIndentLevelsAfterT());
            last.ind.setIndent(null, 0);

            now.setSpStmtSplitByComma(last.now.isSpStmtSplitByComma());
        }

        public virtual bool isFirstOfLine()
        {
            // Needs line to be set; the check compares with the line's first token by reference.
            return this == line.getFirstToken();
        }

        public virtual bool isLastOfLine()
        {
            return this == line.getLastTokenOfLine();
        }

        public virtual bool hasLinebreak()
        {
            // True when the previous non-empty token has linebreaks after it or this token has
            // linebreaks before it; the token at index 1 always counts as having one.
            return !(tokenlist.getLastNonEmpty(this).lbr.getNbrOfLinebreaksAfterT() <= 0 &&
                     lbr.getNbrOfLinebreaksBeforeT() <= 0) || getIndex() == 1;
        }

        public virtual int getNbrOfTokensInGroup()
        {
            // A token in no group reports 0.
            if (group == null)
            {
                return 0;
            }

            return group.getNbrOfTokensInGroup();
        }

        public virtual bool isKeyword()
        {
            return key.isKeyword();
        }

        public virtual bool eq(KG kwg)
        {
            return key.eq(kwg);
        }

        public virtual bool eq(KN kn)
        {
            return key.eq(kn);
        }

        public virtual bool eq(params KN[] values)
        {
            return key.eq(values);
        }

        public virtual bool eq(params KG[] values)
        {
            return key.eq(values);
        }

        public virtual bool eq(KG kwg, KN kn)
        {
            // Both the keyword group and the keyword name must match.
            return key.eq(kwg) && key.eq(kn);
        }

        public virtual bool isAlso(KG kwg, KN kn)
        {
            return key.isAlso(kwg, kn);
        }

        public virtual bool isAlso(params KG[] values)
        {
            return key.isAlso(values);
        }

        public virtual bool isAlso(params KN[] values)
        {
            return key.isAlso(values);
        }

        /// <summary>
        /// Detects a comma inside a number such as 1,5: the comma has no blanks, the following
        /// non-empty token has no blanks, and both that token and the previous non-empty token
        /// parse as whole numbers. E.g. 1, 5 with a blank before 5 gives false, and 1,a gives false
        /// because parsing a throws FormatException.
        /// </summary>
        public virtual bool isNumericComma()
        {
            if (!text.Equals(","))
            {
                return false;
            }
            else if (spa.getNbrOfBlanks() > 0)
            {
                return false;
            }

            Token n = getNextNonEmpty();
            if (n.spa.getNbrOfBlanks() > 0)
            {
                return false;
            }

            try
            {
                // The parsed values are discarded; only whether parsing succeeds matters.
                var number = BigInteger.Parse(n.getText());
                number = BigInteger.Parse(tokenlist.getLastNonEmpty(this).getText());
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public virtual bool commaInBracketCanGetLinebreak()
        {
            // With no bracket, outside any bracket when there is no statement (DDL, procedure code),
            // or inside the statement's own bracket, a break is always allowed; deeper brackets
            // decide through isSurroundsCommaList.
            if (bracket == null || (sql == null ? bracket.getLevel() == 0 : sql.getMasterKeyword().getBracket() == bracket))
            {
                return true;
            }

            return bracket.isSurroundsCommaList();
        }

        /// <summary>
        /// Joins the given token's text onto this one, inserting that token's blanks and then its
        /// input linebreaks; e.g. A joined with B that has 2 blanks and 1 linebreak gives A, two
        /// spaces, a newline and B. setText keeps the lowercase copy and the empty flag current,
        /// and this is returned for chaining.
        /// </summary>
        public virtual Token concat(Token token)
        {
            if (TokenDebug.isDebug())
            {
                dbg.addStack(token.getText());
            }

            var space = StringUtil.repeat(' ', token.spa.getNbrOfBlanks());
            var newLine = StringUtil.repeat(Environment.NewLine, token.inp.getNbrOfLinebreaks());
            setText(text + space + newLine + token.getText());
            return this;
        }

        /// <summary>
        /// Matches when any value equals the text ignoring case; passing no values gives false.
        /// </summary>
        public virtual bool eqIgnoreCase(params string[] values)
        {
            if (values.Any(c => getText().Equals(c, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
            return false;
        }

        public virtual bool eq(string s)
        {
            return getText().Equals(s);
        }

        public virtual bool notEq(string s)
        {
            return !eq(s);
        }

        public virtual bool notAlso(KN kwn)
        {
            return !isAlso(kwn);
        }

        public virtual bool eqIgnoreCase(string s)
        {
            return getText().Equals(s, StringComparison.OrdinalIgnoreCase);
        }


        public virtual bool eqInFormatZoneIgnoreCase(params string[] values)
        {
            // The format-zone check comes first, so the text is compared only inside a format
            // zone.
            return roleToken.isInFormatZone() && eqIgnoreCase(values);
        }

        public virtual bool eqLc(string s)
        {
            // Compares with the stored lowercase copy, so s must already be lowercase to match.
            return getTextLower().Equals(s);
        }

        public virtual bool eqLc(params string[] values)
        {
            if (values.Any(c => getTextLower().Equals(c)))
            {
                return true;
            }

            return false;
        }

        public virtual Bracket getBracket()
        {
            if (bracket != null)
            {
                return bracket;
            }

            // Without a bracket this falls back to the list's zero bracket b0.
            return tokenlist.getZero().b0;
        }

        public virtual int getBracketLevel()
        {
            if (bracket != null)
            {
                return bracket.getLevel();
            }

            return tokenlist.getZero().b0.getLevel();
        }

        public virtual bool isSameLevelAsMasterSQLKeyword()
        {
            // Compares bracket levels with the statement's master keyword; a token in no statement
            // compares with the zero token.
            return getBracketLevel() == getMasterKeywordSQL().getBracketLevel();
        }

        public virtual void setBracket(Bracket b)
        {
            if (TokenDebug.isDebug())
            {
                dbg.addStack("Brix: " + b.getIndex());
            }

            bracket = b;
        }

        public virtual int getIndex()
        {
            return index;
        }

        public virtual int getLengthWithBlanks()
        {
            // E.g. FROM with one blank gives 5.
            return getText().Length + spa.getNbrOfBlanks();
        }

        public virtual int getLengthWithoutBlanks()
        {
            return getText().Length;
        }

        public virtual Bracket getNextBracket()
        {
            // Without a bracket the zero bracket itself is returned, not a bracket after it.
            if (bracket == null)
            {
                return tokenlist.getZero().b0;
            }

            return bracket.getNextBracket();
        }

        public virtual Token getNextNonEmpty()
        {
            return tokenlist.getNextNonEmpty(this);
        }

        public virtual Token getLastNonEmpty()
        {
            return tokenlist.getLastNonEmpty(this);
        }

        public virtual SQL getSQL()
        {
            if (sql == null)
            {
                return tokenlist.getZero().sql0;
            }

            return sql;
        }

        public virtual Token getMasterKeywordSQL()
        {
            if (sql == null)
            {
                return tokenlist.getZero().t0;
            }

            return sql.getMasterKeyword();
        }

        public virtual void groupTokens(MatchResult matchResult)
        {
            tokenlist.groupTokens(this, matchResult);
        }

        public virtual SQL getItsRootSql()
        {
            if (sql == null)
            {
                return tokenlist.getZero().sql0;
            }

            return sql.getRootSQL();
        }

        public virtual void setSQL(SQL s)
        {
            if (TokenDebug.isDebug())
            {
                dbg.addStack("sqlix: " + s.getIndex());
            }

            sql = s;
        }

        public virtual string getText()
        {
            return text;
        }

        public void initText(string s)
        {
            if (TokenDebug.isDebug())
            {
                dbg.addStack(s);
            }

            setText(s);
        }

        public void setText(string s)
        {
            if (TokenDebug.isDebug())
            {
                dbg.addStack(s);
            }

            text = s;
            // empty and textLower are derived here, so every change made through setText keeps
            // them current.
            empty = text.Equals("");
            setTextLower(s);
        }

        public void setTextUpperCase()
        {
            if (TokenDebug.isDebug())
            {
                dbg.addStack("");
            }

            // Only text changes; textLower and empty keep their earlier values.
            text = text.ToUpper();
        }

        public void setTextLowerCase()
        {
            if (TokenDebug.isDebug())
            {
                dbg.addStack("");
            }

            text = text.ToLower();
        }

        public void replaceCharsInText(string search, string replace)
        {
            if (TokenDebug.isDebug())
            {
                dbg.addStack(getText() + "s:" + search + "r:" + replace);
            }

            setText(StringUtil.replaceAll(getText(), search, replace));
            setTextLower(text);
        }

        public virtual string getTextLower()
        {
            return textLower;
        }

        private void setTextLower(string s)
        {
            textLower = s.ToLower();
        }

        public virtual Token searchLastTokenWithKwg(params KG[] kwg)
        {
            return getTokenlist().searchLastTokenWithKwg(this, kwg);
        }

        public virtual bool belongsToKeywordGroup(params KG[] kwg)
        {
            // The search yields the zero token when it finds no earlier token in those groups, so
            // that result means false.
            return !(searchLastTokenWithKwg(kwg) == getTokenlist().getZero().t0);
        }

        public virtual TokenList getTokenlist()
        {
            return tokenlist;
        }

        public virtual bool isAdjacent()
        {
            return spa.getNbrOfBlanks() == 0 && inp.getNbrOfLinebreaks() == 0;
        }

        public virtual bool isCloseSQLBracket()
        {
            // A closing bracket counts only when its bracket surrounds a SQL statement.
            return eq(")") && getBracket().isSurroundsSQL();
        }

        public virtual bool isEmpty()
        {
            return empty;
        }

        public virtual bool isFirstToken()
        {
            // Index 1 is treated as the first token, as in hasLinebreak.
            return getIndex() == 1;
        }

        public virtual bool isLastToken()
        {
            // Asks the token list whether it has more tokens; this token's own position is not
            // used.
            return tokenlist.hasNoMoreTokens();
        }

        public virtual bool isLocatedBefore(Token t)
        {
            return getIndex() < t.getIndex();
        }

        public virtual bool isNotAdjacent()
        {
            return !isAdjacent();
        }

        public virtual bool isNotEmpty()
        {
            return !empty;
        }

        public virtual bool isNotEq(string s)
        {
            return !text.Equals(s);
        }

        public virtual void setToNull()
        {
            if (TokenDebug.isDebug())
            {
                dbg.addStack("");
            }

            setText("");
        }

        /// <summary>
        /// In QA mode this throws InvalidOperationException without the message; otherwise the
        /// message is recorded only when debugging and is dropped when not.
        /// </summary>
        public virtual void logIllegalStateException(string s)
        {
            if (TokenDebug.qa)
            {
                throw new System.InvalidOperationException();
            }

            if (TokenDebug.isDebug())
            {
                dbg.addStack("*** logIllegalStateException ***: " + s);
            }
        }

        public virtual bool startsCommentOnNewLine()
        {
            // Needs a comment start and either input linebreaks before it or the first position.
            return roleToken.isStartComment() && (inp.getNbrOfLinebreaks() > 0 || isFirstToken());
        }

        public virtual void setIndex(int i)
        {
            if (TokenDebug.isDebug())
            {
                dbg.addStack(i);
            }

            index = i;
        }

        public virtual Token getSPS()
        {
            // The SPS and DDL getters return the zero token when unset.
            if (sps == null)
            {
                return tokenlist.getZero().t0;
            }

            return sps;
        }

        public virtual void setSPS(Token t)
        {
            if (TokenDebug.isDebug())
            {
                // Tokens with empty text are not logged.
                if (!t.getText().Equals(""))
                {
                    dbg.addStack(t);
                }
            }

            sps = t;
        }

        public virtual Token getDDL()
        {
            if (ddl == null)
            {
                return tokenlist.getZero().t0;
            }

            return ddl;
        }

        public virtual void setDDL(Token t)
        {
            if (TokenDebug.isDebug())
            {
                if (!t.getText().Equals(""))
                {
                    dbg.addStack(t);
                }
            }

            ddl = t;
        }

        public virtual void setGr(TokenGroup g)
        {
            group = g;
        }
    }
}
