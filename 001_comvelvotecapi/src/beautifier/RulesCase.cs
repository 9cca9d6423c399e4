using System.Text;

using com.velvotec.api.enums;
using com.velvotec.api.enums.gui;
using com.velvotec.api.options;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.beautifier {
    /// <summary>
    /// Styles applied for lower or upper case tokens and replaces escape chars.
    /// </summary>
    public class RulesCase {
    
        private static OptionsApi gui;
        private static TokenList tokenlist;

        public static void init(TokenList tl) {
            tokenlist = tl;
            gui = tl.getGui();
        }

        /// <summary>
        /// Applies lower or upper case styles for all tokens, also comments and escape strings.
        /// </summary>
        /// <param name="token"> token
        ///  </param>
        public static void applyGuiLowerUpperCase(Token token) {

            if (!token.roleToken.isInFormatZone()) {
                return;
            }

            // Statement-wide case wins over keyword and non-keyword case and also changes comments
            // and literals.
            if (gui.ist(CaseStatement.UPPER)) {
                // sets upper case also inside comments and escape strings
                token.setTextUpperCase();
            } else if (gui.ist(CaseStatement.LOWER)) {
                // sets lower case also inside comments and escape strings
                token.setTextLowerCase();
            } else if (token.isKeyword()) {
                if (gui.ist(CaseKeyword.UPPER)) {
                    token.setTextUpperCase();
                }
                // Both checks run in turn, so if both options were set, lower case would win.
                if (gui.ist(CaseKeyword.LOWER)) {
                    token.setTextLowerCase();
                }
            } else {
                if (gui.ist(CaseNonKeyword.UPPER)) {
                    token.setTextUpperCase();
                }
                if (gui.ist(CaseNonKeyword.LOWER)) {
                    token.setTextLowerCase();
                }
                if (gui.ist(CaseNonKeyword.CAMEL)) {

                    // The delimiters are kept as tokens, so each part between quote, dot, blank or
                    // underscore is capitalised on its own, e.g. my_table.col_a becomes
                    // My_Table.Col_A.
                    StringTokenizerUtil st = new StringTokenizerUtil(token.getText(), "\" . _", true);
                    StringBuilder newStr = new StringBuilder();
                    while (st.hasMoreTokens()) {
                        string part = st.nextToken();
                        if (part.Length > 0) {
                            newStr.Append(part.Substring(0, 1).ToUpper()).Append(part.Substring(1).ToLower());
                        }
                    }
                    token.setText(newStr.ToString());
                }
            }
        }

        public static void applyEscapeCharRules(Token token) {
            if (token.roleToken.isInDoubleQuotes() && token.roleToken.isEndDoubleQuotes()) {
                if (gui.ist(FormatLanguage.VBSTRING5)) {
                    token.replaceCharsInText("\"", "\"\"");
                } else if (!gui.ist(FormatLanguage.SQL)) { // only sql does not allow escape characters inside double quotes.
                    // The replacement string is a backslash, then another backslash, then a quote,
                    // so each double quote is written with a doubled backslash in front.
                    token.replaceCharsInText("\"", "\\\\\\\"");
                }
            }

            // do not replace quotes in comments, is equal to use token.roleToken.isInLiteral() 
            if (gui.ist(Option.EDIT_REPL_SINGLEQUOTE) && token.roleToken.isInLiteral()) {
                // Each embedded single quote is doubled, and the literal counter is raised once
                // per token, not per quote.
                token.replaceCharsInText("'", "''");
                token.getTokenlist().increaseNbrOfLiteralsReplaced();
            }

            // do not replace host-variables in comments
            if (gui.ist(Option.EDIT_REPL_HOSTVARIABLE)) {
                if (!token.roleToken.isInComment()) {
                    // Any non-comment token starting with a colon counts as a host variable and
                    // becomes a "?" placeholder, optionally keeping the old name in a block
                    // comment.
                    if (token.getText().StartsWith(":", System.StringComparison.Ordinal)) {
                        token.getTokenlist().increaseNbrOfHostVariableReplaced();
                        if (gui.ist(Option.COMMENTHOSTVARIABLE)) {
                            token.setText("? /* " + token.getText() + " */");
                        } else {
                            token.setText("?");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the lower or upper case styles to all tokens of the statement after all adjusting is finished.
        /// </summary>
        public static void applyGuiLowerUpperCase() {

            tokenlist.resetLoopIndex();
            while (tokenlist.hasMoreTokens()) {
                Token token = tokenlist.getNextAfterHasMore(Skip.NIFZ);
                applyGuiLowerUpperCase(token);
            }
        }

        private RulesCase() { }
    }
}
