/*
 * Sets the blanks before each token, and the extra indent of tokens that start a line, from the
 * options of the token list. init must run first: it stores the list and its options in static
 * fields that every method reads. applyFinal runs its steps on one token in a fixed order,
 * starting with the general option spacing, and later steps overwrite blanks set earlier. Several
 * steps also set the blanks of the next non-empty token, so a pass over that token can overwrite
 * them again. add1LineSQLSpace serves the one-line SQL walk in RulesLinebreak.
 */
using com.velvotec.api.enums;
using com.velvotec.api.enums.gui;
using com.velvotec.api.options;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;
using System;

namespace com.velvotec.api.beautifier {
    public class RulesSpaces {
        private static OptionsApi gui;
        private static TokenList tokenlist;

        private RulesSpaces() { }


        public static void init(TokenList tl) {
            tokenlist = tl;
            gui = tokenlist.getGui();
        }


        public static void applyFinal(Token token) {
            applyGuiSpacesRules(token);
            rightJustifyKeywordSQL(token);
            shiftCommaLeftSQL(token);
            shift1stTokenOfLineForSP(token);
            shift2ndTokenOfLineForSQL(token);
            shift2ndTokenOfLineForParms(token);
        }


        /// <summary>
        /// Acts only on SQL tokens in the format zone that start a line, and only with
        /// ALI_RIGHTKEYWORD. A master or structure keyword is pushed right so it ends one blank
        /// before the auto indent: indent 7 and "FROM" (4) give 7 - 4 - 1 = 2 extra columns; a
        /// keyword at least as long as the indent is not moved. A token group counts its whole
        /// group length.
        /// </summary>
        private static void rightJustifyKeywordSQL(Token token) {
            if (!token.roleStmt.isInSQL()) {
                return;
            }

            if (token.roleToken.isNotInFormatZone()) {
                return;
            }

            if (token.lbr.getNbrOfLinebreaksBeforeT() == 0) {
                return;
            }

            if (gui.ist(Option.ALI_RIGHTKEYWORD)) {
                if (token.isAlso(KG.SQL_MASTER, KG.SQL_STRUCTURE)) {
                    int kwLength;
                    if (token.roleToken.isStartTokenGroup()) {
                        kwLength = token.group.getGroupLength();
                    }
                    else {
                        kwLength = token.getText().Length;
                    }

                    // A SELECT in a bracket with no break after the bracket counts one more
                    // column, for the bracket on its line, and loses its own blanks.
                    if (token.isAlso(KN.SELECT) && !gui.ist(Option.LBA_SELECTBRACKET) && token.key.isSurroundedByBracket()) {
                        kwLength++;
                        token.spa.setNbrOfBlanks(0);
                    }

                    int indent = token.getSQL().getAutoIndent(token);
                    if (kwLength >= indent) {
                        return;
                    }

                    token.ind.setNbrOfExtraIndent(indent - kwLength - 1);
                    return;
                }
            }

            // AND and OR whose WHERE, HAVING or JOIN ON indent option is off are right-justified
            // the same way: indent 7 and "AND" give 3 extra columns. Master and structure keywords
            // never reach here, having returned above.
            if (gui.ist(Option.ALI_RIGHTKEYWORD) && token.isAlso(KN.AND_OR_STRUCT)) {
                if ((token.isAlso(KN.AND_OR_WHERE) && !gui.ist(Option.IND_WHERE_AND)) ||
                    (token.isAlso(KN.AND_OR_HAVING) && !gui.ist(Option.IND_HAVING_AND)) ||
                    (token.isAlso(KN.JOIN_ON_ANDOR) && !gui.ist(Option.IND_JOINON_AND))) {
                    int indent = token.getSQL().getAutoIndent(token) - token.getText().Length - 1;
                    token.ind.setNbrOfExtraIndent(indent);
                }
            }
        }


        /// <summary>
        /// A comma that starts a SQL line moves two columns left under ALI_MOVE_COMMALEFT; a
        /// structure comma stays put when ALI_MOVE_COMMALEFTBORDER is also set.
        /// </summary>
        private static void shiftCommaLeftSQL(Token token) {
            if (!token.roleStmt.isInSQL()) {
                return;
            }

            if (token.roleToken.isNotInFormatZone()) {
                return;
            }

            if (token.lbr.getNbrOfLinebreaksBeforeT() == 0) {
                return;
            }

            if (token.eq(",") && token.lbr.getNbrOfLinebreaksBeforeT() > 0 && gui.ist(Option.ALI_MOVE_COMMALEFT)) {
                if (token.isAlso(KN.COMMA_STRUCT)) {
                    if (!gui.ist(Option.ALI_MOVE_COMMALEFTBORDER)) {
                        token.ind.reduceNbrOfExtraIndent(2);
                    }
                }
                else {
                    token.ind.reduceNbrOfExtraIndent(2);
                }

            }
        }


        /// <summary>
        /// The same two-column shift applies to a leading comma among SP parameters, only with
        /// LBB_COMMA and SP_IND_PARMBRACKET.
        /// </summary>
        private static void shift1stTokenOfLineForSP(Token token) {
            if (!token.roleStmt.isInSP()) {
                return;
            }

            if (token.roleToken.isNotInFormatZone()) {
                return;
            }

            if (token.lbr.getNbrOfLinebreaksBeforeT() == 0) {
                return;
            }

            if (token.eq(",") && gui.ist(Option.LBB_COMMA) && token.getBracket().isSurroundsSPParms()) {
                if (gui.ist(Option.SP_IND_PARMBRACKET)) {
                    token.ind.reduceNbrOfExtraIndent(2);
                }
            }
        }


        private static void applyGuiSpacesRules(Token token) {
            // Blanks before a token that starts a line are cleared, except in block comments
            // unless the option to align them left is set: there the input blanks stay.
            if (!token.roleToken.isInParaComment() ||
                (token.roleToken.isInParaComment() && gui.ist(Option.ALI_LEFTPARACOMMENT))) {
                if (token.lbr.getNbrOfLinebreaksBeforeT() > 0) {
                    token.spa.setNbrOfBlanks(0);
                }
            }
            else if (token.lbr.getNbrOfLinebreaksBeforeT() > 0) {
                token.spa.setNbrOfBlanks(token.inp.getNbrOfBlanks());
            }

            // This runs before the format-zone check, so runs of blanks shrink to one in the
            // format zone and on the token that opens a non-format zone, but not inside it.
            if (gui.ist(Option.EDIT_DEL_SPACES) && token.spa.getNbrOfBlanks() > 1) {
                if (token.roleToken.isInFormatZone() || token.roleToken.isStartNonFormatZone()) {
                    token.spa.setNbrOfBlanks(1);
                }
            }

            if (token.roleToken.isNotInFormatZone()) {
                return;
            }

            // Blanks before a delimiter are cleared unless the MySQL option is set.
            if (token.roleToken.isDelimiter()) {
                if (!gui.ist(DB.MYSQL)) {
                    token.spa.setNbrOfBlanks(0);
                }
            }
            else if (token.eq("(")) {
                Token next = token.getNextNonEmpty();
                if (gui.ist(SpacesBracket.NOAROUND)) {
                    next.spa.setNbrOfBlanks(0);
                    token.spa.setNbrOfBlanks(0);
                }

                if (gui.ist(SpacesBracket.ONEINSIDE)) {
                    next.spa.setNbrOfBlanks(1);
                    token.spa.setNbrOfBlanks(0);
                }

                if (gui.ist(SpacesBracket.ONEOUTSIDE)) {
                    next.spa.setNbrOfBlanks(0);
                    if (token.lbr.getNbrOfLinebreaksBeforeT() == 0) {
                        token.spa.setNbrOfBlanks(1);
                    }
                }

                if (gui.ist(SpacesBracket.ONEAROUND)) {
                    next.spa.setNbrOfBlanks(1);
                    if (token.lbr.getNbrOfLinebreaksBeforeT() == 0) {
                        token.spa.setNbrOfBlanks(1);
                    }
                }

                if (token.getLastNonEmpty().isAlso(KN.IF)) {
                    token.spa.setNbrOfBlanksMax(1);
                }
            }
            else if (token.eq(")")) {
                Token next = token.getNextNonEmpty();
                if (gui.ist(SpacesBracket.NOAROUND)) {
                    next.spa.setNbrOfBlanks(0);
                    token.spa.setNbrOfBlanks(0);
                }

                if (gui.ist(SpacesBracket.ONEINSIDE)) {
                    token.spa.setNbrOfBlanks(1);
                }

                if (gui.ist(SpacesBracket.ONEOUTSIDE)) {
                    token.spa.setNbrOfBlanks(0);
                    next.spa.setNbrOfBlanks(1);
                }

                if (gui.ist(SpacesBracket.ONEAROUND)) {
                    next.spa.setNbrOfBlanks(1);
                    token.spa.setNbrOfBlanks(1);
                }
            }
            else if (token.eq(",")) {
                Token next = token.getNextNonEmpty();
                if (gui.ist(SpacesComma.NOAROUND)) {
                    next.spa.setNbrOfBlanks(0);
                    token.spa.setNbrOfBlanks(0);
                }

                if (gui.ist(SpacesComma.ONEAFTER)) {
                    next.spa.setNbrOfBlanks(1);
                    token.spa.setNbrOfBlanks(0);
                }

                if (gui.ist(SpacesComma.ONEBEFORE)) {
                    next.spa.setNbrOfBlanks(0);
                    token.spa.setNbrOfBlanks(1);
                }

                if (gui.ist(SpacesComma.ONEAROUND)) {
                    next.spa.setNbrOfBlanks(1);
                    token.spa.setNbrOfBlanks(1);
                }
            }
            else if (token.getLastNonEmpty().notAlso(KN.SELECT) && token.eqIgnoreCase("=", ">", "<", "<=", ">=", ":=", "!=", "<>", "=*", ":=", "=:", "*=", "+", "-", "*", "**", "/")) {
                if (gui.ist(SpacesEqual.NOAROUND)) {
                    Token next = token.getNextNonEmpty();
                    next.spa.setNbrOfBlanks(0);
                    token.spa.setNbrOfBlanks(0);
                }

                if (gui.ist(SpacesEqual.ONEAROUND)) {
                    Token next = token.getNextNonEmpty();
                    next.spa.setNbrOfBlanks(1);
                    token.spa.setNbrOfBlanks(1);
                }
            }
        }


        /// <summary>
        /// Sets the gap before a token that shares its line with the previous logical token, in SQL
        /// outside SP code, small SQL statements and comments.
        /// </summary>
        private static void shift2ndTokenOfLineForSQL(Token token) {
            // The delimiter keeps the blanks applyGuiSpacesRules gave it (DEALLOCATE c1;).
            if (token.roleStmt.isInSP() || token.roleToken.isDelimiter()) {
                return;
            }

            if (token.roleStmt.isInSmallSQL()) {
                return;
            }

            if (token.roleToken.isInComment()) {
                return;
            }

            if (token.lbr.getNbrOfLinebreaksBeforeT() > 0) {
                return;
            }

            Token last = tokenlist.getLastLogical(token);
            if (last.isAlso(KG.SQL_MASTER, KG.SQL_STRUCTURE)) {
                shiftTokenAfterSQLKeyword(token);
                return;
            }

            // Blanks that make the token start one indent level after the previous token's start:
            // 4 spaces per level and a previous token of length 2 give 2; under LBA_CONCAT the
            // full level is used.
            int spacesNextInd = gui.getSpacesPerLvl() - last.getText().Length;
            if (last.isAlso(KN.CONCAT)) {
                if (gui.ist(Option.LBA_CONCAT)) {
                    token.spa.setNbrOfBlanks(gui.getSpacesPerLvl());
                    return;
                }


                if (gui.ist(Option.LBB_CONCAT)) {
                    token.spa.setNbrOfBlanks(spacesNextInd);
                    return;
                }
            }

            // AND and OR get a computed gap only without ALI_RIGHTKEYWORD; comma structures always
            // do.
            if (!gui.ist(Option.ALI_RIGHTKEYWORD)) {
                if (last.isAlso(KN.AND_OR_STRUCT)) {
                    calc2ndTokenGap(token, last);
                    return;
                }
            }

            if (last.isAlso(KN.COMMA_STRUCT)) {
                calc2ndTokenGap(token, last);
                return;
            }

            // After a CASE keyword whose break-before option is set, the token goes one level in,
            // with at least one blank: 4 per level and "ELSE" (4) give 0, raised to 1.
            if ((last.isAlso(KN.WHEN_CASE) && gui.ist(Option.LBB_CASE_WHEN)) ||
                (last.isAlso(KN.THEN_CASE) && gui.ist(Option.LBB_CASE_THEN)) ||
                (last.isAlso(KN.ELSE_CASE) && gui.ist(Option.LBB_CASE_ELSE))) {
                token.spa.setNbrOfBlanks(Math.Max(1, spacesNextInd));
                return;
            }

            // After an opening bracket, in the four layouts below, the token starts one level
            // after the bracket: 4 per level minus 1 gives 3 blanks.
            if (last.eq("(")) {
                if (token.isAlso(KN.CASE) && gui.ist(Option.LBB_OPENCASEBRACKET) && !gui.ist(Option.LBB_CASE) &&
                    !gui.ist(Option.LBA_OPENCASEBRACKET) && gui.ist(Option.IND_CASEBRACKET)) {
                    token.spa.setNbrOfBlanks(spacesNextInd);
                    return;
                }

                if (token.isAlso(KN.SELECT) && gui.ist(Option.LBB_SELECTBRACKET) && !gui.ist(Option.LBA_SELECTBRACKET) && gui.ist(Option.IND_AFT_SELECTBR)) {
                    token.spa.setNbrOfBlanks(spacesNextInd);
                    return;
                }

                if (last.getBracket().isSurroundsCondition() && gui.ist(Option.IND_AFT_CONDITIONBR) && !gui.ist(Option.LBA_CONDITIONBRACKET)) {
                    token.spa.setNbrOfBlanks(spacesNextInd);
                    return;
                }

                if (last.getBracket().isSurroundsInsertValues() && gui.ist(Option.IND_INSERTBRACKET) && !gui.ist(Option.LBA_OPENINSERTBRACKET)) {
                    token.spa.setNbrOfBlanks(spacesNextInd);
                    return;
                }
            }

            // After a comma that starts a line, exactly one blank.
            if (last.eq(",") && last.lbr.getNbrOfLinebreaksBeforeT() > 0) {
                token.spa.setNbrOfBlanks(1);
            }
        }


        /// <summary>
        /// Blanks that bring the token to its primary indent after the previous token: primary
        /// indent 10, previous total indent 4, length with blanks 3 and blanks 0 give 3; a gap of 1
        /// or less becomes one blank.
        /// </summary>
        private static void calc2ndTokenGap(Token token, Token tokenLast) {
            int gap = token.ind.getPrimaryIndent()
                      - tokenLast.ind.getIndentTotal()
                      - tokenLast.getLengthWithBlanks()
                      - tokenLast.spa.getNbrOfBlanks();

            if (gap <= 1) {
                token.spa.setNbrOfBlanks(1);
            }
            else {
                token.spa.setNbrOfBlanks(gap);
            }
        }


        /// <summary>
        /// Under ALI_RIGHTKEYWORD the keyword itself is moved instead; the checks below also leave
        /// the blanks alone after a statement end or after a keyword whose break-before option is
        /// off.
        /// </summary>
        private static void shiftTokenAfterSQLKeyword(Token token) {
            if (gui.ist(Option.ALI_RIGHTKEYWORD)) {
                return;
            }

            Token last = tokenlist.getLastLogical(token);

            if (last.roleStmt.isEndSQL()) {
                return;
            }

            if (last.eq(KN.FROM) && gui.istnot(Option.LBB_FROM)) {
                return;
            }

            if (last.eq(KN.WHERE) && gui.istnot(Option.LBB_WHERE)) {
                return;
            }

            if (last.eq(KN.SET_IN_UPDATE) && gui.istnot(Option.LBB_SET_UPDATE)) {
                return;
            }

            if (last.eq(KN.HAVING) && gui.istnot(Option.LBB_HAVING)) {
                return;
            }

            if (last.eq(KN.SELECT_FETCH_INTO) && gui.istnot(Option.LBB_INTO)) {
                return;
            }

            if (last.eq(KN.GROUP_BY) && gui.istnot(Option.LBB_GROUPBY)) {
                return;
            }

            if (last.eq(KN.ORDER_BY) && gui.istnot(Option.LBB_ORDERBY)) {
                return;
            }

            if (last.eq(KN.JOIN) && gui.istnot(Option.LBB_JOIN)) {
                return;
            }

            if (last.eq(KN.JOIN_ON) && gui.istnot(Option.LBB_JOIN_ON)) {
                return;
            }


            // A token group is measured as a whole, a single keyword by its text without blanks.
            int kwLength;
            if (last.roleToken.isStartTokenGroup()) {
                kwLength = last.group.getGroupLength();
            }
            else {
                kwLength = last.getLengthWithoutBlanks();
            }

            int ind = last.ind.getPrimaryIndent();
            // A SELECT right after a bracket on the same line measures from the bracket's start
            // token and counts its own blanks plus one for the bracket.
            if (last.eq(KN.SELECT))
            {
                if (last.key.isSurroundedByBracket() && !gui.ist(Option.LBA_SELECTBRACKET) && gui.ist(Option.LBB_SELECTBRACKET))
                {
                    ind = last.getBracket().getStartToken().ind.getPrimaryIndent();
                    kwLength += last.spa.getNbrOfBlanks() + 1;
                }
            }

            // With primary indent 7 for the token and the keyword at indent 0, "SELECT" (6) gives
            // 1 and "FROM" (4) gives 3, so both following tokens start at column 7; a gap below 1
            // becomes one blank.
            int gap = token.ind.getPrimaryIndent() - ind - kwLength;
            if (gap < 1) {
                token.spa.setNbrOfBlanks(1);
            }
            else {
                token.spa.setNbrOfBlanks(gap);
            }
        }


        /// <summary>
        /// Acts only on the second token of a line inside SP parameter brackets that hold commas,
        /// outside comments: the previous non-empty token starts a line and this one does not.
        /// </summary>
        private static void shift2ndTokenOfLineForParms(Token token) {
            Bracket bracket = token.getBracket();
            if (!bracket.isSurroundsSPParms()) {
                return;
            }

            if (bracket.getNbrCommas() == 0) {
                return;
            }

            if (token.roleToken.isInComment()) {
                return;
            }

            if (token.lbr.getNbrOfLinebreaksBeforeT() > 0) {
                return;
            }

            if (token.getLastNonEmpty().lbr.getNbrOfLinebreaksBeforeT() == 0) {
                return;
            }

            // The bracket's running comma count is reset at "(" and raised at each ",", but only
            // for those that pass the checks above.
            if (token.eq("(")) {
                bracket.resetNowNbrCommas();
                return;
            }

            if (token.eq(",")) {
                bracket.increaseNowNbrCommas();
                return;
            }

            // Other tokens get the extra blanks below added to their current ones.
            token.spa.addNbrOfBlanks(extraSpaces2ndTokenParms(token));
        }


        /// <summary>
        /// Only right after the opening bracket, with SP_IND_PARMBRACKET, are the blanks topped up
        /// so the token starts one level past the bracket: 4 per level and 1 blank add 2, giving 3
        /// blanks after the one-column bracket. Comments in between are skipped when finding that
        /// bracket.
        /// </summary>
        private static int extraSpaces2ndTokenParms(Token token) {
            Token lastCode = tokenlist.getLastNoComment(token);
            if (lastCode.eq("(")) {
                if (gui.ist(Option.SP_IND_PARMBRACKET)) {
                    return gui.getSpacesPerLvl() - token.spa.getNbrOfBlanks() - 1;
                }

                return 0;
            }

            return 0;
        }


        /// <summary>
        /// Called by the one-line SQL walk for each SQL token; only a FROM token acts, passing 1 to
        /// setNbrOfBlanksMax on the next non-empty token.
        /// </summary>
        public static void add1LineSQLSpace(Token token) {
            if (token.eqLc("from")) {
                token.getNextNonEmpty().spa.setNbrOfBlanksMax(1);
            }
        }
    }
}
