/*
 * Assigns alignment groups to the tokens of one statement, then changes the blanks before tokens
 * so that tokens of the same group and bracket level start in the same column on consecutive
 * lines. align loads the statement's options, lines and token list into static fields and makes
 * two full passes over every line: the first gives each token at most one group, the second moves
 * only the first grouped token of each line. A token left of its partner on the previous line gets
 * more blanks itself; a token right of it pushes the earlier lines of the run right instead,
 * limited by the page width.
 */
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.beautifier {
    /// <summary>
    /// Takes the values prepared by the beautifier for the whole SQL statement and defines styles to be applied to the SQL statement.
    /// <para>
    /// Align tokens vertically by grouping tokens in alignment groups (AG).
    /// </para>
    /// </summary>
    public class RulesAlignment {

        /// <summary>
        /// Every helper reads these static fields instead of taking parameters; init overwrites
        /// them on each align call, so they describe the statement of the latest call.
        /// </summary>
        private static OptionsApi gui;
        private static LineList lineList;
        private static TokenList tokenlist;

        private RulesAlignment() { }

        private static void init(TokenList tl) {
            tokenlist = tl;
            gui = tokenlist.getGui();
            lineList = tokenlist.getLinelist();
        }

        /// <summary>
        /// Align tokens vertically by grouping tokens in alignment groups (AG).
        /// </summary>
        /// <param name="tl"> statement
        ///  </param>
        public static void align(TokenList tl) {
            // init must run first because every helper reads the static fields. All groups are
            // assigned before any blanks change because alignToken looks up the groups of previous
            // lines.
            init(tl);
            tokenlist.activateTokenAlign();
            assignToken2AlignGroup();    // assign alignment groups to tokens
            applyAlignmentRules();
        }

        /// <summary>
        /// Align tokens vertically by grouping tokens in alignment groups (AG).
        /// </summary>
        private static void assignToken2AlignGroup() {
            foreach (var line in lineList.getListOfLines()) {

                foreach (var token in line.getLineTokenList()) {

                    if (token.roleToken.isInFrozenZone()) {
                        continue;
                    }

                    if (token.roleToken.isInFormatZone()) {
                        // Each assigner returns once the token has a group, so this call order is
                        // a priority order and the first match wins. For example, with
                        // SP_ALI_EQUAL on, an "=*" in procedure code gets ALIGNGROUP_1_SPEQUAL and
                        // group 7 never sees it; with it off, the same token can fall through to
                        // group 7.
                        alignGroup1SQLEqual(token);
                        alignGroup1SPEqual(token);
                        // Group 2 takes aliases not preceded by "as", so group 16 only receives
                        // aliases written after "as" or aliases outside SQL, which group 2
                        // rejects.
                        alignGroup2AS(token);
                        alignGroup16Alias(token);
                        alignGroup3Declar(token);
                        alignGroup5SPOperators(token);
                        alignGroup6SPAssocOperator(token);
                        alignGroup7SPOperator(token);
                        alignGroup8XMLPath(token);
                        alignGroup10Concats(token);
                        alignGroup11JoinOn(token);
                        alignGroup12to15Commas(token);
                    }

                    // Tokens outside the format zone are only considered for line-comment
                    // alignment.
                    if (token.roleToken.isNotInFormatZone()) {
                        alignGroup4LineComments(token);
                    }
                }
            }
        }

        /// <summary>
        /// Can extend or reduce a token&apos;s ws in order to align the token.
        /// </summary>
        private static void applyAlignmentRules() {
            foreach (var line in lineList.getListOfLines()) {

                foreach (var token in line.getLineTokenList()) {

                    // Lines are visited top to bottom, so the lines above the current one are
                    // already aligned among themselves when it is handled.
                    if ((token.ali.getAG() != null) && !token.roleToken.isInFrozenZone()) {
                        alignToken(token);
                    }
                }
            }
        }

        private static void alignGroup10Concats(Token token) {

            if (token.ali.isAgAlreadySet()) { return; }

            if (token.isAlso(KN.CONCAT) && gui.ist(Option.ALI_CONCAT) && gui.ist(Option.LBA_CONCAT)) {
                token.ali.setAG(AlignmentGroup.ALIGNGROUP_10_CONCATS);
            }
        }

        private static void alignGroup11JoinOn(Token token) {

            if (token.ali.isAgAlreadySet()) { return; }

            if (token.isAlso(KN.JOIN_ON)) {
                if (!gui.ist(Option.LBB_JOIN_ON)) {
                    token.ali.setAG(AlignmentGroup.ALIGNGROUP_11_JOINON);
                }
            }
        }

        private static void alignGroup12to15Commas(Token token) {

            if (token.ali.isAgAlreadySet()) { return; }

            if (!token.eq(",")) {
                return;
            }

            // skip commas with linebreak before
            if (token.lbr.getNbrOfLinebreaksBeforeT() > 0) {
                return;
            }

            // Function list
            if (token.getBracket().isSurroundsFunctionList()) {
                // The function is the last non-bracket, non-comment token before the opening
                // bracket. Because && binds tighter than ||, each function group is tested only
                // against its own option, and a function in none of the three groups always
                // reaches the switch.
                Token functionToken = tokenlist.getLastNoBracketNoComment(token.getBracket().getStartToken());
                if (functionToken.isAlso(KN.MY_SQLFUNCTION_GROUP1) && !gui.ist(Option.ALI_COMMA_FUNCTIONLIST) || functionToken.isAlso(KN.MY_SQLFUNCTION_GROUP2) && !gui.ist(Option.ALI_COMMA_FUNCTIONLIST2) || functionToken.isAlso(KN.MY_SQLFUNCTION_GROUP3) && !gui.ist(Option.ALI_COMMA_FUNCTIONLIST3)) {
                    return;
                }

                // The group comes from now.getCommasPerLine(): values 1 to 4 map to groups 12 to
                // 15, and any other value, such as 0 or 5, leaves the comma without a group.
                switch(token.now.getCommasPerLine()) {
                    case 1:
                        token.ali.setAG(AlignmentGroup.ALIGNGROUP_12_COMMAS);
                        break;
                    case 2:
                        token.ali.setAG(AlignmentGroup.ALIGNGROUP_13_COMMAS);
                        break;
                    case 3:
                        token.ali.setAG(AlignmentGroup.ALIGNGROUP_14_COMMAS);
                        break;
                    case 4:
                        token.ali.setAG(AlignmentGroup.ALIGNGROUP_15_COMMAS);
                        break;
                }

            // all other brackets and commas
            } else if (gui.ist(Option.ALI_COMMA) && token.commaInBracketCanGetLinebreak()) {
                // Outside function lists a count of 1 always maps to group 12, while counts 2 to 4
                // also need LB_NBR_COMMASPERLINE above 1; with that option at 1, a comma counted 3
                // gets no group.
                if (token.now.getCommasPerLine() == 1) {
                    token.ali.setAG(AlignmentGroup.ALIGNGROUP_12_COMMAS);
                }
                if (token.now.getCommasPerLine() == 2 && gui.getInt(Option.LB_NBR_COMMASPERLINE) > 1) {
                    token.ali.setAG(AlignmentGroup.ALIGNGROUP_13_COMMAS);
                }
                if (token.now.getCommasPerLine() == 3 && gui.getInt(Option.LB_NBR_COMMASPERLINE) > 1) {
                    token.ali.setAG(AlignmentGroup.ALIGNGROUP_14_COMMAS);
                }
                if (token.now.getCommasPerLine() == 4 && gui.getInt(Option.LB_NBR_COMMASPERLINE) > 1) {
                    token.ali.setAG(AlignmentGroup.ALIGNGROUP_15_COMMAS);
                }
            }
        }

        private static void alignGroup16Alias(Token token) {

            if (token.ali.isAgAlreadySet()) { return; }

            if (!gui.ist(Option.ALI_AS)) {
                return;
            }
            // no alignment in small SQL
            if (token.roleStmt.isInSmallSQL()) {
                return;
            }
            if (!gui.ist(Option.LBA_COMMA) && !gui.ist(Option.LBB_COMMA)) {
                return;
            }
            if (token.roleToken.isAlias()) {
                token.ali.setAG(AlignmentGroup.ALIGNGROUP_16_ALIAS);
            }
        }

        /// <summary>
        /// The SP variant skips tokens inside SQL, and the SQL variant skips tokens inside
        /// procedure code, so a token gets at most one of the two equal groups. The SQL list also
        /// holds ":=", the null tests and the LIKE forms, and it is ignored in small SQL.
        /// </summary>
        private static void alignGroup1SPEqual(Token token) {

            if (token.roleStmt.isInSQL()) { return; }

            if (token.ali.isAgAlreadySet()) { return; }

            if (gui.ist(Option.SP_ALI_EQUAL)) {
                if (token.eqIgnoreCase("=", ">", "<", "<=", ">=", "!=", "<>", "=*", "=:", "*=")) {
                    token.ali.setAG(AlignmentGroup.ALIGNGROUP_1_SPEQUAL);
                }
            }
        }

        private static void alignGroup1SQLEqual(Token token) {

            if (token.roleStmt.isInSP()) { return; }

            if (token.ali.isAgAlreadySet()) { return; }

            if (gui.ist(Option.ALI_EQUAL)) {
                if (!token.roleStmt.isInSmallSQL()) {
                    if (token.eqIgnoreCase("=", ">", "<", "<=", ">=", ":=", "!=", "<>", "=*", "=:", "*=", "is null", "is not null", "like", "not like")) {
                        token.ali.setAG(AlignmentGroup.ALIGNGROUP_1_SQLEQUAL);
                    }
                }
            }
        }

        private static void alignGroup2AS(Token token) {

            if (token.ali.isAgAlreadySet()) { return; }

            if (!gui.ist(Option.ALI_AS)) {
                return;
            }
            // no alignment in small SQL
            if (token.roleStmt.isInSmallSQL()) {
                return;
            }
            if (!token.roleStmt.isInSQL()) {
                return;
            }
            if (!gui.ist(Option.LBA_COMMA) && !gui.ist(Option.LBB_COMMA)) {
                return;
            }
            Token precedingToken = token.getLastNonEmpty();
            // tokenLeading is the first non-comment token before the bracket that holds this
            // token, so for "CAST(x AS INT)" it is "cast" and that AS stays ungrouped.
            Token tokenLeading = tokenlist.getFirstNoCommentBeforeBracket(token);
            // CAST(...)
            if (token.eqLc("as") && !tokenLeading.eqLc("cast")) {
                token.ali.setAG(AlignmentGroup.ALIGNGROUP_2_AS);
            } else if (token.roleToken.isAlias() && !precedingToken.eqLc("as")) {
                token.ali.setAG(AlignmentGroup.ALIGNGROUP_2_AS);
            }
        }

        private static void alignGroup3Declar(Token token) {

            if (token.ali.isAgAlreadySet()) { return; }

            Token nextToken = token.getNextNonEmpty();
            Token prevToken = tokenlist.getLastNoComment(token);
            // Because && binds tighter than ||, this matches any variable type, or "exception"
            // followed by one of the three delimiters. The inner test accepts procedure tokens
            // (under Oracle, not those right after in, out or inout) and any DDL token.
            if (gui.ist(Option.ALI_DECLARATION) && (token.isAlso(KG.VAR_TYPE) || token.eqLc("exception") && isDelimiter(nextToken) == true)) {
                if (token.roleStmt.isInSP() && 
                    (!gui.ist(DB.ORACLE) || !prevToken.eqLc("in", "out", "inout")) || 
                    token.roleStmt.isDDL()) {
 
                    token.ali.setAG(AlignmentGroup.ALIGNGROUP_3_DECLARE);
                }
            }
        }

        private static void alignGroup4LineComments(Token token) {

            if (token.ali.isAgAlreadySet()) { return; }

            if (!gui.ist(Option.ALI_COMMENT)) {
                return;
            }
            if (token.roleToken.isInParaComment()) {
                return;
            }
            // no alignment for comments with linebreaks
            if (token.lbr.getNbrOfLinebreaksBeforeT() > 0) {
                return;
            }
            if (!token.roleToken.isStartLineComment()) {
                return;
            }
            // no linecomments alignable if another linecomment alreay exists after newToken
            if (token.inp.getNbrOfLinebreaks() > 0) {
                return;
            }
            if (token.roleToken.isStartLineComment()) {
                token.ali.setAG(AlignmentGroup.ALIGNGROUP_4_LINECOMMENTS);
            }
        }

        private static void alignGroup5SPOperators(Token token) {

            if (token.ali.isAgAlreadySet()) { return; }

            if (!gui.ist(Option.ALI_OPERATOR)) {
                return;
            }
            // && binds tighter than ||: any procedure token qualifies, and an SQL token only
            // outside small SQL.
            if (token.roleStmt.isInSP() || token.roleStmt.isInSQL() && !token.roleStmt.isInSmallSQL()) {
                if (token.eq("+") || token.eq("-") || token.eq("*") || token.eq("**") || token.eq("/") || token.eqLc("in")) {
                    token.ali.setAG(AlignmentGroup.ALIGNGROUP_5_SPOPERATORS);
                }
            }
        }

        private static void alignGroup6SPAssocOperator(Token token) {

            if (token.ali.isAgAlreadySet()) { return; }

            if (token.roleStmt.isInSQL()) { return; }

            if (!gui.ist(Option.ALI_ASSOCIATIONOPERATOR)) {
                return;
            }
            // only in brackets => Associations
            if (token.commaInBracketCanGetLinebreak()) {
                if (token.eq("=>")) {
                    token.ali.setAG(AlignmentGroup.ALIGNGROUP_6_SPASSOCOPERATOR);
                }
            }
        }

        private static void alignGroup7SPOperator(Token token) {

            if (token.ali.isAgAlreadySet()) { return; }

            if (token.roleStmt.isInSQL()) { return; }

            if (!gui.ist(Option.SP_ALI_ASSIGNMENT)) {
                return;
            }
            if (token.eqIgnoreCase(":=", "=*", "=:", "*=")) {
                token.ali.setAG(AlignmentGroup.ALIGNGROUP_7_SPOPERATOR);
            }
        }

        private static void alignGroup8XMLPath(Token token) {

            if (token.ali.isAgAlreadySet()) { return; }

            var br = token.getBracket();
            // The PATH keyword of a FOR XML bracket is grouped under the ALI_DECLARATION option
            // rather than an option of its own, and only in SQL that is not small SQL.
            if (gui.ist(Option.ALI_DECLARATION) && br.isForXML() && token.eqLc("path")) {
                if (token.roleStmt.isInSQL() && !token.roleStmt.isInSmallSQL()) {
                    token.ali.setAG(AlignmentGroup.ALIGNGROUP_8_XMLPATH);
                }
            }
        }

        private static void alignToken(Token token) {

            Line line = token.getLine();
            AlignmentGroup ag = token.ali.getAG();

            // Nur first token in AG kann ausgerichtet werden, die anderen sind locked
            if (line.getFirstTokenWithAlignmentGroup(ag, token.getBracketLevel()).ali != token.ali) {
                return;
            }

            int diff;
            // With ALI_ASPOSITION on, AS tokens go to a fixed column instead of following the
            // previous line: a value of 40 and a line position of 25 set the blanks to 15, and a
            // token already past the column keeps one blank.
            if (token.ali.getAG() == AlignmentGroup.ALIGNGROUP_2_AS && gui.ist(Option.ALI_ASPOSITION)) {
                diff = gui.getInt(Option.ALI_ASPOSITIONVALUE) - line.getLinePos(token);
                token.spa.setNbrOfBlanks(System.Math.Max(1, diff));
            } else {
                // Only the directly preceding line is compared; when it has no token of this group
                // and level, the token stays where it is.
                Line previousLine = line.getPreviousLine();
                Token prevToken = previousLine.getFirstTokenWithAlignmentGroup(ag, token.getBracketLevel());
                if (prevToken is null) {
                    return;
                }
                // Example: at column 10, with the previous line's token at 14, diff is -4 and this
                // token gets 4 more blanks; at 14 against 10, diff is 4 and the earlier lines are
                // pushed right instead.
                diff = line.getLinePos(token) - previousLine.getLinePos(prevToken);
                if (diff == 0) {
                    return;
                }
                if (diff < 0) {
                    token.spa.addNbrOfBlanks(-1 * diff);
                } else {
                    insertMissingBlanksPrecedingLines(line, ag, diff, token.getBracketLevel());
                }
            }
        }

        /// <summary>
        /// Walks upward from the line above while each line has a token of the group at this
        /// bracket level, adding the same blanks to each so that the run stays aligned. Blanks are
        /// capped by the room left before LB_PAGEWIDTH: with width 80, a line length of 76 and 6
        /// missing, only 4 are added, and a full line gets none.
        /// </summary>
        private static void insertMissingBlanksPrecedingLines(Line line, AlignmentGroup ag, int nbrMissingBlanks, int brLevel) {

            Line linePrev = line.getPreviousLine();
            Token token2Align = linePrev.getFirstTokenWithAlignmentGroup(ag, brLevel);
            while (token2Align != null) {
                int lineLen = linePrev.getLength();
                int lengthFreeInLine = gui.getInt(Option.LB_PAGEWIDTH) - lineLen;
                if (lengthFreeInLine > 0) {
                    token2Align.spa.addNbrOfBlanks(System.Math.Min(nbrMissingBlanks, lengthFreeInLine));
                }
                linePrev = linePrev.getPreviousLine();
                token2Align = linePrev.getFirstTokenWithAlignmentGroup(ag, brLevel);
            }
        }

        /// <summary>
        /// Returns true if the token is identical to DELIMITER1 or DELIMITER2 or DELIMITER3, ignoring case.
        /// </summary>
        /// <param name="t"> token
        ///  </param>
        /// <returns><code>true</code> if current token is equal to one of the delimiters DELIMITER1 or DELIMITER2 or DELIMITER3 like ; / go</returns>
        private static bool? isDelimiter(Token t) {
            var text = t.getText();
            // Compares the whole token text with each of the three delimiter options by ordinal,
            // case-insensitive comparison; the result is never null.
            return text.Equals(gui.get(Option.DELIMITER1), System.StringComparison.OrdinalIgnoreCase) || text.Equals(gui.get(Option.DELIMITER2), System.StringComparison.OrdinalIgnoreCase)
                    || text.Equals(gui.get(Option.DELIMITER3), System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
