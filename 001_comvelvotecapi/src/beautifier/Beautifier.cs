/*
 * Lays out a parsed SQL token stream by recording, on each token, how many linebreaks go before
 * and after it, its indentation and its spacing, driven by options read from the token list. init
 * must run first: it fills the static fields shared by every method here, prepares the SQL,
 * stored-procedure and DDL helpers and sets up the rule classes. beautify then walks the list once
 * and, per token, keeps frozen zones as written, applies keyword regex actions, passes the token
 * to each helper whose statement role matches, and finishes with the linebreak, indentation and
 * spacing rules and a line-length check. The protected helpers are shared building blocks that
 * BeautifierDDL calls.
 */
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.parser;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.beautifier {
    public class Beautifier {

        /// <summary>
        /// Options object taken from the token list; gui.ist tests an on/off option. It is only set
        /// by init.
        /// </summary>
        protected internal static OptionsApi gui;

        protected internal static TokenList tokenlist;

        private static BeautifierSQL beautifierSQL;

        private static BeautifierSP beautifierSP;

        private static BeautifierDDL beautifierDDL;

        /// <summary>
        /// Gathers the options, helpers and rule classes around one token list; beautify needs this
        /// to have run first.
        /// </summary>
        public static void init(TokenList tl) {
            tokenlist = tl;
            gui = tokenlist.getGui();
            beautifierSQL = BeautifierSQL.init(tokenlist);
            beautifierDDL = BeautifierDDL.init(tokenlist);
            beautifierSP = BeautifierSP.init(tokenlist);
            tokenlist.activateLinebreakIndent();
            // Decimal numbers are joined here, before any rule sees the tokens.
            ParserPreparer.concatenateDecimalNumber();
            RulesLinebreak.init(tokenlist);
            RulesIndention.init(tokenlist);
            RulesSpaces.init(tokenlist);
            RulesCase.init(tokenlist);
            RulesColor.init(tokenlist);
        }

        /// <summary>
        /// Separate pass over tokens skipping comments and frozen zones, so literals and quoted
        /// names reach the escape-character rules.
        /// </summary>
        public static void applyEscapeCharRules() {
            tokenlist.resetLoopIndex();
            while (tokenlist.hasMoreTokens()) {
                Token token = tokenlist.getNextAfterHasMore(Skip.IS_IN_COMMENT, Skip.IS_IN_FROZEN_ZONE);
                RulesCase.applyEscapeCharRules(token);
            }
        }

        public static void beautify() {
            tokenlist.resetLoopIndex();
            while (tokenlist.hasMoreTokens()) {
                Token token = tokenlist.getNextAfterHasMore();
                beautify(token);
            }
        }

        /// <summary>
        /// The order matters: frozen and grouped tokens leave early, keyword regex actions run
        /// before the statement helpers, refer-back regex actions run after them, and the final
        /// rules and the line-length check come last.
        /// </summary>
        public static void beautify(Token token) {

            if (token.roleToken.isInFrozenZone()) {

                // A frozen token keeps the linebreak count it had in the input, and the
                // before-count of 0 is passed on, so no other rule touches it.
                token.lbr.setNbrOfLinebreaks(token.inp.getNbrOfLinebreaks(), 0);
                return;
            }

            replaceHardcodedLinebreaks(token);

            // Tokens after the first in a group take over the actions of the group and only get
            // the line-length check.
            if (token.roleToken.isInTokenGroupNotFirst()) {

                token.moveActionsFromLastForTokenInGroup();
                RulesLinebreak.checkMaxLineLength(token);
                return;
            }

            if (token.isKeyword()) {

                RulesRegex.applyRegexActionsDefault(token);
                RulesRegex.applyRegexAction(token);
            }

            if (token.roleStmt.isSQL()) {
                beautifierSQL.applyGui(token);
            }
            if ( token.roleStmt.isSP()) {
                beautifierSP.applyGui(token);
            }
            // A semicolon that ends a DDL statement goes to the DDL helper even if its own role is
            // not DDL.
            if ( token.roleStmt.isDDL() || token.eq(KN.SEMICOLON) && token.roleStmt.isInDDL()) {
                beautifierDDL.applyGui(token);
            }

            if (token.isKeyword()) {
                RulesRegex.applyRegexActionReferBack(token);
            }


            RulesLinebreak.applyFinal(token);
            RulesIndention.applyFinal(token);
            RulesSpaces.applyFinal(token);
            RulesLinebreak.checkMaxLineLength(token);
        }

        /// <summary>
        /// Sets breaks around a concatenation operator: LBA_CONCAT puts one after it, LBB_CONCAT
        /// one before. Returns true whenever the token is a concat, even if both options are off,
        /// so the caller stops there.
        /// </summary>
        protected internal static bool beautifyConcat(Token token) {

            if (!token.isAlso(KN.CONCAT)) {
                return false;
            }

            if (gui.ist(Option.LBA_CONCAT)) {
                token.lbr.setNbrOfLinebreaks(null, 1);
            }
            if (gui.ist(Option.LBB_CONCAT)) {
                token.lbr.setNbrOfLinebreaks(1, null);
            }

            return true;
        }

        /// <summary>
        /// Handles the CASE keyword and its parts. The first argument of setNbrOfLinebreaks is the
        /// count before the token and the second the count after; an after-count of -1 is what
        /// BeautifierDDL.applyGui looks for on the previous token to force 0 breaks before the next
        /// one. Returns false for any other token.
        /// </summary>
        protected internal static bool beautifyCase(Token token) {

            if (token.eq(KN.CASE)) {

                // A CASE right after an opening bracket stays on the bracket's line.
                if (token.getLastNonEmpty().eq("(")) {
                    token.lbr.setNbrOfLinebreaks(0, null);
                } else {
                    token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CASE) ? 1 : 0, null);
                }

                token.lbr.setNbrOfLinebreaks(null, gui.ist(Option.LBA_CASE) ? 1 : -1);
                token.ind.setIndent(null, 1);
                return true;

            } else if (token.isAlso(KN.WHEN_CASE)) {

                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CASE_WHEN) ? 1 : 0, gui.ist(Option.LBA_CASE_WHEN) ? 1 : -1);
                token.ind.alignAndLock(token.key.getAlignToken(), gui.ist(Option.IND_CASE_WHEN) ? 1 : 0);
                token.ind.setIndentLevelsAfterT(1);
                return true;

            } else if (token.isAlso(KN.THEN_CASE)) {

                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CASE_THEN) ? 1 : 0, gui.ist(Option.LBA_CASE_THEN) ? 1 : -1);
                // THEN is indented by the WHEN offset plus its own, so with IND_CASE_WHEN and
                // IND_CASE_THEN both on it sits 2 levels past the align token, one deeper than
                // WHEN.
                int ind = (gui.ist(Option.IND_CASE_WHEN) ? 1 : 0);
                ind += (gui.ist(Option.IND_CASE_THEN) ? 1 : 0);
                token.ind.alignAndLock(token.key.getAlignToken(), ind);
                token.ind.setIndentLevelsAfterT(1);
                return true;

            } else if (token.isAlso(KN.ELSE_CASE)) {

                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CASE_ELSE) ? 1 : 0, gui.ist(Option.LBA_CASE_ELSE) ? 1 : -1);
                int ind = (gui.ist(Option.IND_CASE_WHEN) ? 1 : 0);
                ind += (gui.ist(Option.IND_CASE_ELSE) ? 1 : 0);
                token.ind.alignAndLock(token.key.getAlignToken(), ind);
                token.ind.setIndentLevelsAfterT(1);
                return true;

            } else if (token.isAlso(KN.AND_OR_CASE)) {

                // The AND of BETWEEN x AND y is not a condition joiner, so it is left to the later
                // rules.
                if (token.eqLc("and") && tokenlist.getLastKeywordToken(token).eqLc("between")) {
                    return false;
                }
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CASE_ANDOR) ? 1 : 0, gui.ist(Option.LBA_CASE_ANDOR) ? 1 : -1);
                return true;

            } else if (token.isAlso(KN.END_CASE)) {

                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CASE_END) ? 1 : 0, null);
                token.ind.alignAndLock(token.key.getAlignToken(), 0);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Decides whether the comma numbered brNowComma in a function argument list breaks the
        /// line. The first line holds maxL1 commas and each later line max. Example with maxL1 3
        /// and max 2: commas 1 and 2 get nothing, comma 3 breaks (rest 0), comma 4 has restBack 1
        /// and no break, comma 5 has restBack 2 and breaks. max must not be zero, because restBack
        /// is divided by it.
        /// </summary>
        protected internal static void setCommaLinebreakFuncList(Token token, int brNowComma, int maxL1, int max) {

            int rest = maxL1 - brNowComma;

            if (rest > 0) {
                // nothing

            } else if (rest == 0) {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_COMMA) ? 1 : 0, gui.ist(Option.LBA_COMMA) ? 1 : 0);
                if (gui.ist(Option.LBB_COMMA)) {
                    token.now.setCommasPerLine(1);
                }

            } else {

                int restBack = brNowComma - maxL1;
                if (restBack % max == 0) {
                    token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_COMMA) ? 1 : 0, gui.ist(Option.LBA_COMMA) ? 1 : 0);
                    if (gui.ist(Option.LBB_COMMA)) {
                        token.now.setCommasPerLine(1);
                    }
                }
            }
        }

        /// <summary>
        /// Breaks around the opening bracket of a CASE. After a comma the bracket stays on the
        /// comma's line unless LBA_COMMA is set. LBB_OPENCASEBRACKET puts it on a new line, but not
        /// when the previous token belongs to the SQL_STRUCTURE group.
        /// </summary>
        protected internal static void beautifyLinebreakCase(Token token) {

            if (!gui.ist(Option.LBA_COMMA) && (tokenlist.getLastNoComment(token).eq(","))) {
                token.lbr.setNbrOfLinebreaks(0, null);
            }

            token.lbr.setNbrOfLinebreaks(null, gui.ist(Option.LBA_OPENCASEBRACKET) ? 1 : 0);

            if (token.getLastNonEmpty().isAlso(KG.SQL_STRUCTURE)) {
                // nothing
            } else if (gui.ist(Option.LBB_OPENCASEBRACKET)) {
                token.lbr.setNbrOfLinebreaks(1, null);
            } else {
                if (!tokenlist.getLastNoComment(token).eq(",")) {
                    token.lbr.setNbrOfLinebreaks(0, null);
                } else if (tokenlist.getLastNoComment(token).eq(",") && !gui.ist(Option.LBA_COMMA)) {
                    token.lbr.setNbrOfLinebreaks(0, null);
                }
            }
        }

        /// <summary>
        /// Keeps one linebreak before a token only where the input already had one and the token
        /// starts a line comment, lies in a paragraph comment or starts a literal inside an XML
        /// bracket.
        /// </summary>
        private static void replaceHardcodedLinebreaks(Token token) {

            if (token.inp.getNbrOfLinebreaks() == 0) {
                return;
            }

            if (token.roleToken.isStartLineComment()) {
                token.lbr.setNbrOfLinebreaks(1, null);
            }

            if (token.roleToken.isInParaComment()) {
                token.lbr.setNbrOfLinebreaks(1, null);
            }

            if (token.roleToken.isStartLiteral() && token.getBracket().isForXML()) {
                token.lbr.setNbrOfLinebreaks(1, null);
            }
        }
    }
}
