/*
 * Sets linebreaks and indentation for the tokens of DDL statements. init stores the token list and
 * its options in static fields and returns one base-class instance, which Beautifier calls with
 * applyGui for each DDL token. applyGui first carries the per-line comma count over from the
 * previous token, then tries flow control, AND/OR, concatenation, brackets and commas in that
 * order, and stops at the first that handles the token. The nested dialect classes add their own
 * rules by overriding applyGui; Informix is the one shown doing so.
 */
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.beautifier {

    public class BeautifierDDL {

        protected internal static OptionsApi gui;

        protected internal static TokenList tokenlist;

        protected internal static BeautifierDDL beautifier;

        /// <summary>
        /// Returns a plain BeautifierDDL, not a dialect subclass.
        /// </summary>
        protected internal static BeautifierDDL init(TokenList tl) {

            tokenlist = tl;
            gui = tl.getGui();
            beautifier = new BeautifierDDL();
            return beautifier;
        }

        public sealed class MySQL : BeautifierDDL {
        }

        public sealed class SQLServer : BeautifierDDL {
        }
        
        public sealed class Informix : BeautifierDDL {

           /// <summary>
           /// Runs the base rules first and adds its own only for tokens the base left unhandled. A
           /// token outside the format zone returns true here, which ends processing for it.
           /// </summary>
           protected internal override bool applyGui(Token token) {

                if (base.applyGui(token)) {
                    return true;
                }

                if (token.roleToken.isNotInFormatZone()) {
                    return true;
                }

                if (token.eq(",") && token.commaInBracketCanGetLinebreak()) {
                    token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_COMMA) ? 1 : 0, gui.ist(Option.LBA_COMMA) ? 1 : 0);
                    return true;
                }

                // BEGIN gets a line of its own, and what follows is indented one level.
                if (token.isAlso(KN.BEGIN)) {
                    token.lbr.setNbrOfLinebreaks(1, 1);
                    token.ind.setIndent(null, 1);
                    return true;
                }

                // IS or AS goes on its own line, one level out from the line before and with the
                // next line one level in, unless the next token is NULL or NOT, as in IS NULL or
                // IS NOT NULL.
                if (token.eqLc("is", "as")) {
                    Token next = token.getNextNonEmpty();
                    if (!next.eqLc("null", "not")) {
                        token.lbr.setNbrOfLinebreaks(1, 1);
                        token.ind.setIndent(-1, 1);
                    }
                    return true;
                }

                return false;
            }
        }
        
        public sealed class Oracle : BeautifierDDL {
        }

        public sealed class DB2 : BeautifierDDL {
        }

        /// <summary>
        /// Breaks once the commas on the current line reach max; with max 3 the first and second
        /// comma pass and the third breaks.
        /// </summary>
        protected internal static void setCommaLinebreak(Token token, int max) {

            if (!(token.now.getCommasPerLine() < max)) {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_COMMA) ? 1 : 0, gui.ist(Option.LBA_COMMA) ? 1 : 0);
            }
        }

        private static bool beautifyAndOr(Token token) {

            if (token.eq(KN.AND_OR)) {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_AND) ? 1 : 0, gui.ist(Option.LBA_AND) ? 1 : 0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any statement delimiter returns true, but it is aligned and given breaks only when its
        /// align token is in the DDL_MASTER group; then it gets 2 breaks after it if
        /// LBA_SEMIKOLON_DOUBLE is set, otherwise 1.
        /// </summary>
        private static bool beautifyDelimiter(Token token) {

            if (!token.roleToken.isDelimiter()) {
                return false;
            }

            if (token.key.isAlignToken() && token.key.getAlignToken().eq(KG.DDL_MASTER)) {
                token.ind.alignAndLock(token.key.getAlignToken(), 0);
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_SEMIKOLON) ? 1 : 0, gui.ist(Option.LBA_SEMIKOLON_DOUBLE) ? 2 : 1);
            }
            return true;
        }

        /// <summary>
        /// Picks the layout for an opening bracket from what it surrounds: a SQL query, the
        /// parameters of a CREATE, a CASE, or else the bracket's own flags for breaks and
        /// indentation.
        /// </summary>
        private static bool beautifyOpenBracket(Token token) {

            if (token.notEq("(")) {
                return false;
            }

            Bracket bracket = token.getBracket();

            if (bracket.isSurroundsSQL()) {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_SELECTBRACKET) ? 1 : 0, gui.ist(Option.LBA_SELECTBRACKET) ? 1 : 0);
                token.ind.setIndent(0, gui.ist(Option.IND_AFT_SELECTBR) ? 1 : 0);
                return true;

            }

            if (bracket.isSurroundsDDLCreateParms()) {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_OPENCREATEBRACKET) ? 1 : 0, gui.ist(Option.LBA_OPENCREATEBRACKET) ? 1 : 0);
                // The bracket is aligned to the DDL statement it belongs to, one level further in
                // when IND_CREATEBRACKETOUTSIDE is set.
                token.ind.alignAndLock(token.getDDL(), gui.ist(Option.IND_CREATEBRACKETOUTSIDE) ? 1 : 0);
                if (gui.ist(Option.IND_CREATEBRACKETINSIDE)) {
                    token.ind.setIndent(null, 1);
                }
                return true;
            }

            if (bracket.isSurroundsCase()) {

                Beautifier.beautifyLinebreakCase(token);

                if (gui.ist(Option.IND_CASEBRACKET)) {
                    token.ind.setIndent(null, 1);
                }
                // When the CASE bracket starts a new line, and no comma comes before it, the line
                // is indented one level.
                if (gui.ist(Option.LBB_OPENCASEBRACKET) && !token.getLastNonEmpty().eq(",")) {
                    token.ind.setIndent(1, null);
                }
                return true;
            }

            token.ind.setIndent(bracket.isPrimaryIndentIncreaseBefore() ? 1 : 0, bracket.isPrimaryIndentIncreaseAfter() ? 1 : 0);
            token.lbr.setNbrOfLinebreaks(bracket.hasLbb() ? 1 : 0, bracket.hasLba() ? 1 : 0);
            return true;
        }

        protected internal virtual void beautifyCommaIndent(Token tComma) {
            // nothing in base class
        }

        /// <summary>
        /// Counts the comma on its line and in its bracket, then breaks when the line holds
        /// LB_NBR_COMMASPERLINE commas. Commas that commaInBracketCanGetLinebreak rejects are not
        /// counted.
        /// </summary>
        protected internal virtual void beautifyCommaLinebreak(Token tComma) {

            if (!tComma.commaInBracketCanGetLinebreak()) {
                return;
            }

            tComma.now.increaseCommasPerLine();
            Bracket bracket = tComma.getBracket();
            bracket.increaseNowNbrCommas();
            int nbrCommas = gui.getInt(Option.LB_NBR_COMMASPERLINE);
            setCommaLinebreak(tComma, nbrCommas);
        }

        /// <summary>
        /// The count is copied from the previous non-empty token, so it grows along a line; a token
        /// with a linebreak starts again from the reset value.
        /// </summary>
        private static void initCommaCounter(Token token) {
            Token last = token.getLastNonEmpty();
            token.now.setCommasPerLine(last.now.getCommasPerLine());
            if (token.hasLinebreak()) {
                token.now.resetCommasPerLine();
            }
        }

        /// <summary>
        /// Returns true once a rule has handled the token. initCommaCounter runs before the
        /// format-zone check, so the count is carried even through tokens that get no formatting.
        /// </summary>
        protected internal virtual bool applyGui(Token token) {

            initCommaCounter(token);

            if (token.roleToken.isNotInFormatZone()) {
                return false;
            }

            // A previous token with -1 breaks after it, as CASE parts set when their LBA option is
            // off, pulls this token onto the same line.
            if (token.getLastNonEmpty().lbr.getNbrOfLinebreaksAfterT() == -1) {

                token.lbr.setNbrOfLinebreaksBeforeT(0);
            }

            // DDL_MASTER tokens are left as they are.
            if (token.isAlso(KG.DDL_MASTER)) {
                return true;
            }
            if (beautifyFlowControl(token)) {
                return true;
            }
            if (beautifyAndOr(token)) {
                return true;
            }
            if (Beautifier.beautifyConcat(token)) {
                return true;
            }
            if (beautifyOpenBracket(token)) {
                return true;
            }
            if (beautifyCloseBracket(token)) {
                return true;
            }
            if (token.eq(",")) {
                beautifyCommaLinebreak(token);
                beautifyCommaIndent(token);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens with an align token are handled here: the first keeps its layout, a delimiter
        /// goes to beautifyDelimiter, and later ones are aligned to it with their own increment.
        /// </summary>
        private bool beautifyFlowControl(Token token) {

            if (!token.key.isAlignToken()) {
                return false;
            }
            if (token.key.isFirstAlignToken()) {
                return true;
            }
            if (beautifyDelimiter(token)) {
                return true;
            }
            if (token.key.isNotFirstAlignToken()) {
                token.ind.alignAndLock(token.key.getAlignToken(), token.key.getAlignIncrement());
                return true;
            }
            return false;
        }

        private bool beautifyCloseBracket(Token token) {

            if (token.notEq(")")) {
                return false;
            }

            Bracket bracket = token.getBracket();

            // Every closing bracket is aligned with its opening token before the kind-specific
            // breaks are set.
            token.ind.alignAndLock(bracket.getStartToken(), 0);

            if (bracket.isSurroundsSQL()) {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CLOSESELECTBRACKET) ? 1 : 0, gui.ist(Option.LBA_CLOSESELECTBRACKET) ? 1 : 0);
                return true;
            }

            if (bracket.isSurroundsDDLCreateParms()) {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CLOSECREATEBRACKET) ? 1 : 0, gui.ist(Option.LBA_CLOSECREATEBRACKET) ? 1 : 0);
                if (gui.ist(Option.IND_CREATEBRACKETOUTSIDE)) {
                    token.ind.setIndent(null, -1);
                }
                return true;
            }

            if (bracket.isSurroundsCase()) {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CLOSECASEBRACKET) ? 1 : 0, gui.ist(Option.LBA_CLOSECASEBRACKET) ? 1 : 0);
                return true;
            }

            token.lbr.setNbrOfLinebreaks(bracket.hasLbb() ? 1 : 0, bracket.hasLba() ? 1 : 0);
            // Undoes the level added before the matching opening bracket when that bracket used
            // isPrimaryIndentIncreaseBefore.
            if (bracket.isPrimaryIndentIncreaseBefore()) {
                token.ind.setIndent(null, -1);
            }
            return true;
        }
    }
}
