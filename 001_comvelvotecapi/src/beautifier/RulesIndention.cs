using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.beautifier
{
    public class RulesIndention
    {
        private static TokenList tokenlist;

        private RulesIndention()
        {
        }

        public static void init(TokenList tl)
        {
            tokenlist = tl;
        }

        public static void applyFinal(Token token)
        {
            // GO or "/" alone on its line ends a batch at column 0, and what follows starts there.
            if (token.roleToken.isDelimiter() && token.notEq(";"))
            {
                token.ind.alignAndLock(tokenlist.getZero().t0, 0);
            }
            // A locked indent has already been fixed by an earlier rule and must not be
            // recalculated.
            if (token.ind.isAlignedAndLockedIndent())
            {
                return;
            }
     
            // This may lock the indent to the end of a finished statement, which is why the lock
            // is checked again right after.
            alignTokenAfterEndSQLDDL(token);
            if (token.ind.isAlignedAndLockedIndent())
            {
                return;
            }

            Token tokenLast = tokenlist.getLastNonFrozenZone(token);
            // The indent starts from the previous non-frozen token, then bracket and level rules
            // adjust it.
            token.ind.setPrimaryIndent(tokenLast.ind.getPrimaryIndent());
            indentBr2Cursor(token);
            applyCalculatedIndents(tokenLast, token);
        }

        /// <summary>
        /// Adds the indent levels after the last token and before the token to the primary indent.
        /// </summary>
        private static void applyCalculatedIndents(Token tokenLast, Token token)
        {
            int levelsAfter  = tokenLast.ind.getIndentLevelsAfterT();
            int levelsBefore = token.ind.getIndentLevelsBeforeT();
            int levels;
            // Levels with the same sign are not stacked, e.g. after 1 and before 2 give 2;
            // opposite signs cancel, e.g. after 1 and before -1 give 0.
            if ((levelsAfter < 0) == (levelsBefore < 0))
            {
                levels = System.Math.Max(levelsAfter, levelsBefore);
            }
            else
            {
                levels = levelsAfter + levelsBefore;
            }

            token.ind.addPrimaryIndent(levels * token.getSQL().getAutoIndent(token));
        }

        protected internal static bool indentBr2Cursor(Token token)
        {
            // for parentheses
            if (token.eq("("))
            {
                var br = token.getBracket();
                if (br.isPrimaryIndentToCursor())
                {
                    // The plus one puts the indent one column after the text before the bracket,
                    // which is where the bracket itself starts.
                    int indent = token.getLastNonEmpty().now.getLineLength() + 1;
                    token.ind.setPrimaryIndent(indent);
                    return true;
                }
            }

            // open high bracket first time
            var tokenLast = token.getLastNonEmpty();
            if (tokenLast.eq("("))
            {
                var br = token.getBracket();
                if (br.isPrimaryIndentToCursor() && !br.isPrimaryIndentIncreaseAfter())
                {
                    int indent = token.getLastNonEmpty().now.getLineLength();
                    if (token.lbr.getNbrOfLinebreaksBeforeT() == 0)
                    {
                        // A token on the same line as its opening bracket also counts its leading
                        // blanks, so the next lines start under it.
                        indent += token.spa.getNbrOfBlanks();
                    }
                    token.ind.setPrimaryIndent(indent);
                    return true;
                }
            }

            // close high bracket
            var br2 = tokenLast.getBracket();
            if (tokenLast.eqInFormatZoneIgnoreCase(")") && br2.isPrimaryIndentToCursor())
            {
                Token tokenBeforeBracket = tokenlist.getFirstBeforeBracket(tokenLast);
                // After a closing bracket the indent returns to that of the token before its
                // opening bracket.
                token.ind.setPrimaryIndent(tokenBeforeBracket.ind.getPrimaryIndent());
                return true;
            }
            return false;
        }

        protected internal static void alignTokenAfterEndSQLDDL(Token token)
        {
            if (token.roleToken.isInComment() && !token.roleToken.isStartComment())
            {
                return;
            }
            if (token.roleToken.isInLiteral() && !token.roleToken.isStartLiteral())
            {
                return;
            }
            Token tokenLast = token.getLastNonEmpty();
            // Moved by the levels the end leaves after itself: the statement after the body of an
            // IF goes back to the IF (BeautifierSP.SQLServer).
            if (tokenLast.roleStmt.isEndDDL())
            {
                token.ind.alignAndLock(tokenLast.getDDL(), tokenLast.ind.getIndentLevelsAfterT());
            }
            else if (tokenLast.roleStmt.isEndRootSQL())
            {
                token.ind.alignAndLock(tokenLast.getItsRootSql().getMasterKeyword(), tokenLast.ind.getIndentLevelsAfterT());
            }
            else if (tokenLast.roleStmt.isEndSQL())
            {
                if (tokenLast.eqInFormatZoneIgnoreCase(")"))
                {
                    var brend = tokenLast.getBracket();
                    if (brend.isSurroundsSQL())
                    {
                        Token tokenLead = tokenlist.getFirstBeforeBracket(tokenLast);
                        // A new statement after a subquery in brackets of an SQL lines up with
                        // the outer statement's master keyword; any other token, and the body
                        // after IF EXISTS (…), lines up with the opening bracket, which is where
                        // the token before it puts its next line (e.g. 4 under "WHERE EXISTS",
                        // whose own primary indent is 0).
                        if (token.roleStmt.isStartSQL() && tokenLead.roleStmt.isInSQL())
                        {
                            token.ind.alignAndLock(tokenLead.getSQL().getMasterKeyword(), 0);
                        }
                        else
                        {
                            token.ind.alignAndLock(brend.getStartToken(), tokenLast.ind.getIndentLevelsAfterT());
                        }
                    }
                    else
                    {
                        token.ind.alignAndLock(tokenLast.getSQL().getMasterKeyword(), 0);
                    }
                }
                else
                {
                    token.ind.alignAndLock(tokenLast.getSQL().getMasterKeyword(), 0);
                }
            }
        }
    }
}
