/*
 * Applies layout actions that come from a token's keyword match data. applyRegexActionsDefault
 * hands a token in the format zone to the handler of the first keyword group it belongs to,
 * checked as DDL master, SQL master, SP statement starter or header structure, then SP header.
 * applyRegexAction sets breaks and indent from the token's MatchAction, and
 * applyRegexActionReferBack sets only its indent.
 */
using com.velvotec.api.enums;
using com.velvotec.api.parser.keyword;
using com.velvotec.api.parser.regex;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.beautifier {
    public class RulesRegex {
        /// <summary>
        /// Keeps no state; the list passed in is not used.
        /// </summary>
        public static void init(TokenList tl) { }


        protected internal static void applyRegexActionsDefault(Token token) {
            if (token.roleToken.isNotInFormatZone()) {
                return;
            }

            if (token.isAlso(KG.DDL_MASTER)) {
                DDLMaster.applyRegexActionsDefault(token);
                return;
            }

            if (token.isAlso(KG.SQL_MASTER)) {
                SQLMaster.applyRegexActionsDefault(token);
                return;
            }

            if (token.isAlso(KG.SP_STMT_STARTER, KG.SP_HEADER_STRUCTURE)) {
                SPStatement.getParser().applyRegexActionsDefault(token);
                return;
            }

            if (token.isAlso(KG.SP_HEADER)) {
                SPHeader.applyRegexActionsDefault(token);
                return;
            }
        }


        protected internal static void applyRegexAction(Token token) {
            MatchAction ma = token.key.getKeywordMatchActions();
            if (ma == null) {
                return;
            }

            // In debug mode the break values are recorded before they are applied.
            if (TokenDebug.isDebug()) {
                token.dbg.addStack("lb :" + ma.getLbB() + ":" + ma.getLbA());
            }

            token.lbr.setNbrOfLinebreaks(ma.getLbB(), ma.getLbA());
            // PRIMARY_INDENT_NULL replaces the match's indent values: the token is aligned to the
            // list's zero token with offset 0.
            if (ma.getActions().Contains(Action.PRIMARY_INDENT_NULL)) {
                token.ind.alignAndLock(token.getTokenlist().getZero().t0, 0);
            }
            else {
                if (TokenDebug.isDebug()) {
                    token.dbg.addStack("ind:" + ma.getIndB() + ":" + ma.getIndA());
                }

                token.ind.setIndent(ma.getIndB(), ma.getIndA());
            }
        }


        protected internal static void applyRegexActionReferBack(Token token) {
            MatchAction ma = token.key.getKeywordMatchActions();
            if (ma == null) {
                return;
            }

            if (TokenDebug.isDebug()) {
                token.dbg.addStack("");
            }

            token.ind.setIndent(ma.getIndB(), ma.getIndA());
        }
    }
}
