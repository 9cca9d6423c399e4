/*
 * Sets how many line breaks come before and after each token, and some blanks, from the input
 * layout and the options of the token list. init must run first, since it stores the list and its
 * options in static fields that every other method reads. copyLinebreakFromInput and
 * setLinebreak1LineSQL walk the whole list, while applyFinal and checkMaxLineLength handle one
 * given token. In applyFinal the steps run in a fixed order, and a later step can override a count
 * set by an earlier one.
 */
using System;
using com.velvotec.api.enums;
using com.velvotec.api.enums.gui;
using com.velvotec.api.options;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.beautifier {
    public class RulesLinebreak {
        private static OptionsApi gui;
        private static TokenList tokenlist;

        private RulesLinebreak() { }


        public static void init(TokenList tl) {
            gui = tl.getGui();
            tokenlist = tl;
        }


        /// <summary>
        /// Restores the input line breaks and blanks on every token, with no line breaks after the
        /// token.
        /// </summary>
        public static void copyLinebreakFromInput() {
            // The list keeps its own loop position, so each walk resets it before starting.
            tokenlist.resetLoopIndex();
            while (tokenlist.hasMoreTokens()) {
                Token t = tokenlist.getNextAfterHasMore();
                t.lbr.setNbrOfLinebreaks(t.inp.getNbrOfLinebreaks(), 0);
                t.spa.setNbrOfBlanks(t.inp.getNbrOfBlanks());
            }
        }


        /// <summary>
        /// A GO or / keeps its own line, and a /* */ comment the lines inside it. Then it stops at
        /// the first token outside SQL, so only a leading SQL statement is joined onto one line.
        /// </summary>
        public static void setLinebreak1LineSQL() {
            tokenlist.resetLoopIndex();
            while (tokenlist.hasMoreTokens()) {
                Token t = tokenlist.getNextAfterHasMore();
                keepDelimiterLine(t);
                // Tokens inside a block comment, after its opening token, get their input line
                // breaks back, so the comment's inner lines survive.
                if (t.roleToken.isInParaComment() && !t.roleToken.isStartParaComment()) {
                    t.lbr.setNbrOfLinebreaks(t.inp.getNbrOfLinebreaks(), null);
                }
                // The previous token's breaks after it become a floor for this token's breaks
                // before, e.g. the 1 set after a GO makes this token start a new line.
                t.lbr.setNbrOfLinebreaksBeforeTMax(t.getLastNonEmpty().lbr.getNbrOfLinebreaksAfterT());
                if (t.lbr.getNbrOfLinebreaksBeforeT() > 0) {
                    t.spa.setNbrOfBlanks(t.inp.getNbrOfBlanks());
                }
            }
            tokenlist.resetLoopIndex();
            while (tokenlist.hasMoreTokens()) {
                Token t = tokenlist.getNextAfterHasMore();
                remove1LineSQLLinebreak(t);
                if (!t.roleStmt.isInSQL()) {
                    return;
                }

                RulesSpaces.add1LineSQLSpace(t);
            }
        }


        /// <summary>
        /// setLinebreakComment runs first because it may clear the previous token's breaks after,
        /// which the floor on the next line then reads as 0; the small-SQL join runs before kept
        /// empty lines, which only act where a break is left.
        /// </summary>
        public static void applyFinal(Token token) {
            setLinebreakComment(token);
            token.lbr.setNbrOfLinebreaksBeforeTMax(token.getLastNonEmpty().lbr.getNbrOfLinebreaksAfterT());
            keepDelimiterLine(token);
            removeSmallSQLLinebreak(token);
            applyGuiKeepEmptyLines(token);
            if (token.getIndex() == 1) {
                token.lbr.setNbrOfLinebreaks(1, null);
            }
        }


        /// <summary>
        /// A delimiter other than ";" (GO, /) is one only where it stood alone on its input line,
        /// and it keeps that line: a break before it and one after it.
        /// </summary>
        private static void keepDelimiterLine(Token token) {
            if (token.roleToken.isDelimiter() && token.notEq(";")) {
                token.lbr.setNbrOfLinebreaksBeforeTMax(1);
                token.lbr.setNbrOfLinebreaksAfterT(Math.Max(1, token.lbr.getNbrOfLinebreaksAfterT()));
            }
        }


        /// <summary>
        /// At a comment's first token the previous token's breaks after are cleared, so the comment
        /// rules below decide its break; a token can also get the rules for following a comment's
        /// end.
        /// </summary>
        private static void setLinebreakComment(Token token) {
            if (token.roleToken.isStartComment()) {
                token.getLastNonEmpty().lbr.setNbrOfLinebreaksAfterT(0);
                setLinebreakStartComment(token);
            }

            if (token.getLastNonEmpty().roleToken.isEndComment()) {
                setLinebreakEndComment(token);
            }
        }


        private static void setLinebreakStartComment(Token token) {
            if (token.roleToken.isStartParaComment()) {
                if (gui.ist(Option.LBB_BLOCKCOMMENT)) {
                    token.lbr.setNbrOfLinebreaks(1, null);
                    return;
                }
            }

            // A line comment that stood on its own line in the input keeps one break; one that
            // trailed code gets a break only with LBB_LINECOMMENT. A block comment without
            // LBB_BLOCKCOMMENT is left unchanged here.
            if (token.roleToken.isStartLineComment()) {
                if (token.inp.getNbrOfLinebreaks() > 0) {
                    token.lbr.setNbrOfLinebreaks(1, null);
                    return;
                }

                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_LINECOMMENT) ? 1 : 0, null);
            }
        }


        /// <summary>
        /// Only raises a token that already starts a line and had more breaks in the input:
        /// computed 1 and input 3 gives 3 under ALL and 2 under ONE; computed 2 and input 2 stays
        /// 2.
        /// </summary>
        private static void applyGuiKeepEmptyLines(Token token) {
            if (gui.ist(EmptyLines.ALL)) {
                if (token.lbr.getNbrOfLinebreaksBeforeT() > 0) {
                    if (token.inp.getNbrOfLinebreaks() > token.lbr.getNbrOfLinebreaksBeforeT()) {
                        token.lbr.setNbrOfLinebreaks(token.inp.getNbrOfLinebreaks(), null);
                    }
                }
            }
            else if (gui.ist(EmptyLines.ONE)) {
                if (token.lbr.getNbrOfLinebreaksBeforeT() > 0) {
                    if (token.inp.getNbrOfLinebreaks() > token.lbr.getNbrOfLinebreaksBeforeT()) {
                        token.lbr.setNbrOfLinebreaks(2, null);
                    }
                }
            }
        }


        /// <summary>
        /// If the length from calcLineLength, plus the extras below, passes LB_PAGEWIDTH, a token
        /// not yet starting a line wraps with no blanks, e.g. width 80 and length 85.
        /// </summary>
        public static void checkMaxLineLength(Token token) {
            token.now.calcLineLength();
            int length = token.now.getLineLength();
            Token next = token.getNextNonEmpty();
            if (token.eq("("))
            {
                length = length + next.getText().Length  + next.spa.getNbrOfBlanks();                
            }
            // For a function name before a bracket, the tokens inside that bracket are added, so
            // the name wraps if the whole call would pass the width.
            if (token.isAlso(KG.SQL_FUNCTION) && next.eq("(")) {
                var tokensFunction = token.getTokenlist().getTokensinBrackets(next);
                foreach (var tokenF in tokensFunction) {
                    length += tokenF.getLengthWithBlanks();
                }
            }

            if (length > gui.getInt(Option.LB_PAGEWIDTH)) {
                if (token.lbr.getNbrOfLinebreaksBeforeT() == 0) {
                    token.lbr.setNbrOfLinebreaks(1, null);
                    token.spa.setNbrOfBlanks(0);
                    token.now.calcLineLength();
                }

                // A token inside a line comment that does not start with "--" gets "-- " in front,
                // since on a new line it would otherwise read as code.
                if (token.roleToken.isInLineComment() && !token.getText().StartsWith("--", StringComparison.Ordinal)) {
                    token.setText("-- " + token.getText());
                    token.now.calcLineLength();
                }
            }
        }


        private static void setLinebreakEndComment(Token token) {
            Token last = token.getLastNonEmpty();
            // A line comment runs to the end of its line, so the token after it needs at least one
            // break.
            if (last.roleToken.isEndLineComment()) {
                token.lbr.setNbrOfLinebreaksBeforeTMax(1);
            }

            // After a block comment, a token that was on a new line in the input keeps its input
            // breaks under EmptyLines.ALL and gets exactly one otherwise; LBB_BLOCKCOMMENT then
            // forces at least one.
            if (last.roleToken.isEndParaComment()) {
                if (token.inp.getNbrOfLinebreaks() > 0) {
                    if (gui.ist(EmptyLines.ALL)) {
                        token.lbr.setNbrOfLinebreaks(token.inp.getNbrOfLinebreaks(), null);
                    }
                    else {
                        token.lbr.setNbrOfLinebreaks(1, null);
                    }
                }

                if (gui.ist(Option.LBB_BLOCKCOMMENT)) {
                    token.lbr.setNbrOfLinebreaksBeforeTMax(1);
                }
            }
        }


        /// <summary>
        /// Each token of a small SQL statement except its first loses its breaks before; comment
        /// tokens and a token right after a comment's end keep them, so a line comment cannot
        /// swallow the code after it.
        /// </summary>
        private static void removeSmallSQLLinebreak(Token token) { 
            if (token.roleToken.isInComment()) {
                return;
            }

            if (token.lbr.getNbrOfLinebreaksBeforeT() == 0) {
                return;
            }

            if (token.roleStmt.isInSmallSQL()) {
                if (!token.roleStmt.isStartSQL()) {
                    if (!token.getLastNonEmpty().roleToken.isEndComment()) {
                        token.lbr.setNbrOfLinebreaks(0, null);
                    }
                }
            }
        }


        /// <summary>
        /// Clears breaks both before and after each SQL token outside comments;
        /// setLinebreak1LineSQL uses it to put a statement on one line.
        /// </summary>
        public static void remove1LineSQLLinebreak(Token token) {
            if (token.roleToken.isInComment()) {
                return;
            }

            if (token.roleStmt.isInSQL()) {
                token.lbr.setNbrOfLinebreaks(0, 0);
            }
        }
    }
}
