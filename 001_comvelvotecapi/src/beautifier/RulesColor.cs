/*
 * Gives each token a color group from its role and the statement options, skipping tokens in the
 * frozen zone. applyColorRules() does anything only when COLOR_SQL is on and NOFORMATWHOLESQL is
 * off, and then walks the token list once. For each token a default is set first, and a series of
 * checks can overwrite it, so a later matching check wins over an earlier one.
 */
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.beautifier
{
    /// <summary>
    /// Styles applied for all tokens.
    /// </summary>
    public class RulesColor
    {
        private static OptionsApi gui;
        private static TokenList tokenlist;
        /// <summary>
        /// Bracket colors repeat every this many nesting levels.
        /// </summary>
        private static sbyte nbrBracketColors = 8; // number of bracket level colors

        /// <summary>
        /// Initializes the color rules.
        /// </summary>
        /// <param name="tl">                statement </param>
        public static void init(TokenList tl)
        {
            tokenlist = tl;
            gui       = tl.getGui();
        }

        public static void applyColorRules()
        {
            if (!gui.ist(Option.COLOR_SQL) || gui.ist(Option.NOFORMATWHOLESQL))
            {
                return;
            }

            tokenlist.resetLoopIndex();
            while (tokenlist.hasMoreTokens())
            {
                Token token = tokenlist.getNextAfterHasMore(Skip.IS_IN_FROZEN_ZONE);
                applyColorRules(token);
            }
        }

        private RulesColor()
        {
        }

        public static void applyColorRules(Token token)
        {

            token.color.setColorGroup(TokenColorGroup.DEFAULT_04);

            // Tokens in a token group after its first take whatever color group the first token
            // holds at this moment, unless they are names; the return keeps every later rule from
            // touching them.
            if (token.roleToken.isInTokenGroupNotFirst() && !token.roleToken.isName())
            {
                token.color.setColorGroup(token.group.getFirstToken().color.getColorGroup());
                return;
            }

            // These three tests are separate ifs, so a token flagged as both comment and literal
            // ends with the literal color.
            if (token.roleToken.isInLineComment())
            {
                token.color.setColorGroup(TokenColorGroup.LINECOMMENT_03);
            }
            if (token.roleToken.isInParaComment())
            {
                token.color.setColorGroup(TokenColorGroup.BLOCKCOMMENT_05);
            }
            if (token.roleToken.isInLiteral())
            {
                token.color.setColorGroup(TokenColorGroup.GROUPLITERAL_07);
            }
            // Tokens outside the format zone stop here and keep the default, comment or literal
            // color.
            if (token.roleToken.isNotInFormatZone())
            {
                return;
            }
            // If more than one of these statement roles holds, the SQL rule runs last and its
            // color wins.
            if (token.roleStmt.isInSP())
            {
                applyColorSPToken(token);
            }
            if (token.roleStmt.isInDDL())
            {
                applyColorDDLToken(token);
            }
            if (token.roleStmt.isInSQL())
            {
                applyColorSqlToken(token);
            }
            if (token.eq("("))
            {
                // The bracket color is the bracket level modulo 8, so level 10 gives 2 and shares
                // its color with level 2; this replaces any keyword color set above.
                token.color.setColorGroup((sbyte) (token.getBracketLevel() % nbrBracketColors));
            }
            if (token.eq(")"))
            {
                token.color.setColorGroup((sbyte) (token.getBracketLevel() % nbrBracketColors));
            }
        }

        private static void applyColorSPToken(Token token)
        {
            // In each helper the first match returns, so header and statement-starter keywords are
            // not downgraded to the plain keyword color.
            if (token.isAlso(KG.SP_HEADER))
            {
                token.color.setColorGroup(TokenColorGroup.MASTERKEYWORD_06);
                return;
            }
            if (token.isAlso(KG.SP_STMT_STARTER))
            {
                token.color.setColorGroup(TokenColorGroup.RESERVEDWORD_02);
                return;
            }
            if (token.isKeyword())
            {
                token.color.setColorGroup(TokenColorGroup.RESERVEDWORD_02);
                return;
            }
        }

        private static void applyColorDDLToken(Token token)
        {
            if (token.isAlso(KG.DDL_MASTER))
            {
                token.color.setColorGroup(TokenColorGroup.MASTERKEYWORD_06);
                return;
            }
            if (token.isAlso(KG.DDL_STRUCTURE))
            {
                token.color.setColorGroup(TokenColorGroup.STRUCTUREKEYWORD_08);
                return;
            }
            if (token.isKeyword())
            {
                token.color.setColorGroup(TokenColorGroup.RESERVEDWORD_02);
                return;
            }
        }

        private static void applyColorSqlToken(Token token)
        {
            if (token.isAlso(KG.SQL_MASTER) || token.isAlso(KN.JOIN))
            {
                token.color.setColorGroup(TokenColorGroup.MASTERKEYWORD_06);
                return;
            }
            if (token.eq(KG.SQL_STRUCTURE))
            {
                token.color.setColorGroup(TokenColorGroup.STRUCTUREKEYWORD_08);
                return;
            }
            if (token.eq(KG.SQL_FUNCTION))
            {
                token.color.setColorGroup(TokenColorGroup.RESERVEDWORD_02);
                return;
            }
            // CASE keywords are tested before the generic keyword check so that they keep CASE_11.
            if (token.isAlso(KN.CASE, KN.WHEN_CASE, KN.THEN_CASE, KN.ELSE_CASE, KN.END_CASE))
            {
                token.color.setColorGroup(TokenColorGroup.CASE_11);
                return;
            }
            if (token.isKeyword())
            {
                token.color.setColorGroup(TokenColorGroup.RESERVEDWORD_02);
                return;
            }
        }
    }
}
