using System;
using com.velvotec.utilities.java;
using com.velvotec.api.enums;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;
using com.velvotec.api.options;
using com.velvotec.api.parser;
using com.velvotec.api.parser.anchor;
using com.velvotec.api.parser.keyword;
using com.velvotec.api.beautifier;

namespace com.velvotec.api
{
    // ------ API --------------------------------------------------
    public class SQLFormatter
    {   public const String RELEASE     = "Engine Release 6.24.03.22";
        /// <summary>
        /// The constants are returned as-is and never read by the formatting steps shown here.
        /// </summary>
        public const String RELEASEDATE = "2024-03-22";
        private TokenList tokenlist;
        public OptionsApi gui;

        /// <summary>
        /// The options object is used as given, so later changes made by the caller still affect
        /// the next call to formatSQL.
        /// </summary>
        public SQLFormatter(OptionsApi gui)
        {
            this.gui = gui;
        }

        public SQLFormatter()
        {
            gui = new OptionsApi();
        }

        /// <summary>
        /// Only a true flag does anything, and it switches token debugging off. Debugging stays off
        /// for any later call too, because nothing shown switches it back on.
        /// </summary>
        public virtual TokenList formatSQL(String unformattedStatement, bool debugOff)
        {
            if (debugOff == true)
            {   TokenDebug.setDebugOff();
            }
            return formatSQL(unformattedStatement);
        }

        /// <summary>
        /// Each call builds a new token list from the input and replaces the one kept from the
        /// previous call. getTokenlist and getFormattedSQLinString always refer to the latest call.
        /// </summary>
        public virtual TokenList formatSQL(String unformattedStatement)
        {   tokenlist = InputSQL.createTokenList(unformattedStatement, gui);

            #region nonSQLFormatting

            // When the whole SQL is not to be formatted, the line breaks from the input are copied
            // and no parser runs. This path skips initClassesWithTokenList, so the parsers keep
            // the token list from an earlier call.
            if (gui.ist(Option.NOFORMATWHOLESQL) == true)
            {   Beautifier.init(tokenlist);
                RulesLinebreak.copyLinebreakFromInput();
                tokenlist.createLineList();
                return tokenlist;
            }

            #endregion nonSQLFormatting

            #region initParsers

            // Every parser must be bound to the new token list before any parse call below,
            // because the parsers are static and would otherwise work on the list from the
            // previous call.
            initClassesWithTokenList();

            #endregion initParsers

            #region parser1stPass
            /*    ---------------------------------------------------
                  ------------1stPass Parser------------------------
                  1stPass: Identify comparison that must be ignored in parsing
                  ----------------------------------------------------
                  ----------------------------------------------------
             */
            // reduce tokenList
            // bind open to closed brackets
            ParserPreparer.prepareTokenlistForParsing();
            // convert -- comment to /* */ comment
            ParserPreparer.replaceLineComment();
            // remove not necessary brackets
            ParserPreparer.removeUnnecessaryBrackets(
                  Skip.NIFZ                // NIFZ ignore: do now run for SP Statement, 2nd pass
            );
            // assign all tokens in brackets and count commas in bracket
            ParserPreparer.assignTokenToBracketAndCountCommasInBracket();
            // Parse/identify DDL-Statements
            DDLMaster.parse(
                 Skip.IS_IN_COMMENT,              // comments ignore: would overwrite comment identification
                 Skip.NOT_1ST_IN_GROUP            // triggers parsing in multi line comment
            );
            // Identify DDL Statement begins thru templates mostly
            InDDL.parseStartDDL(
                 Skip.IS_IN_COMMENT,              // comments ignore: keyword in comments will be misinterpreted
                 Skip.NOT_1ST_IN_GROUP
            );        // generated structure tokens are set
            // Find > locate DDL END ;
            InDDL.parseEndDDL(default(Skip));
            // Orientate > anchor : definedBy grammar DDL[DDL]*;
            InDDL.parseInDDL();     // generated structure tokens
            // identify all keywords in a DDL Statement. some identifications are finished here
            Structure.parse_DDL_Structure(
                 Skip.IS_NOT_IN_DDL,              // grammar DDL ignore: keywords must be in DDL Statement to be identified
                 Skip.NIFZ,                       // NIFZ ignore   > do not run under NIFZ condition
                 Skip.NOT_1ST_IN_GROUP            // overlapping: do not parse token other than 1st in group
            );

            // Identify Master Statements
            SQLMaster.parse(
                 Skip.NIFZ,
                 Skip.IS_IN_TOKEN_GROUP
            );       // keyword starts master statement and must be recognized first

            // Identify SQL Statement begins thru templates mostly
            // it is possible to have more then 1 SELECT statement
            InSQL.parseStartSQL(
                 Skip.NIFZ,                       // NIFZ ignore
                 Skip.NOT_1ST_IN_GROUP            // overlapping: do not parse token other than 1st in group
            );        // generated structure tokens

            // Orientate > anchor : A SQL Statement is answered with ;
            // An SQL does not need to answer on ;, then [missing] is positioned before another initial word
            InSQL.parseInSQLSemicolon();// generated structure tokens

            // identify SQL that is not positioned in a SQL Semicolon Statement
            SQLStructure.parseMerge(
                 Skip.IS_NOT_IN_SQL_SEMICOLON,
                 Skip.IS_IN_COMMENT,              // comments ignore: keyword in comments will be misinterpreted
                 Skip.NOT_1ST_IN_GROUP
            );

            // SP header parsing runs after SQL start and end detection so that it can skip tokens
            // already marked as DDL.
            SPHeader.parse(
                 Skip.IS_IN_DDL,                   // IS_IN_DDL ignore
                 Skip.NIFZ,
                 Skip.NOT_1ST_IN_GROUP
            );

            // identify SP Statement begins
            SPStatement.parse(
                 Skip.NIFZ,
                 Skip.IS_SP_HEADER,
                 Skip.IS_IN_TOKEN_GROUP
            );
            // The second pass runs after the first SP statement pass, so it only sees tokens that
            // were not already taken by a statement.
            SPStatement.parse2ndPassTokenisSQL(
                 Skip.IS_IN_COMMENT,              // comments ignore: keyword in comments will be misinterpreted
                 Skip.NOT_1ST_IN_GROUP
            );

            // The structure is parsed only after both SP header and SP statement are known,
            // because it builds on both results.
            Structure.parse_SPH_SPS_Structure(
                 Skip.IS_IN_COMMENT,              // comments ignore: would overwrite comment identification
                 Skip.NOT_1ST_IN_GROUP            // overlapping: do not parse token other than 1st in group
            );

            // Flow control is parsed after the SP structure and before the SP start is located.
            SPSFlowControl.parse2ndPass(
                 Skip.IS_IN_COMMENT,              // comments ignore: keyword in comments will be misinterpreted
                 Skip.NOT_1ST_IN_GROUP            // overlapping: do not parse token other than 1st in group
            );

            // find structure related to SP
            InSP.parseStartSP(
                 Skip.IS_IN_COMMENT,              // comments ignore: keyword in comments will be misinterpreted
                 Skip.IS_IN_SQL,                     // SQL ignore, SP header may be in SQL
                 Skip.IS_IN_DDL                      // SQL ignore, SP header may be in SQL
            );        // generated structure tokens

            // Brackets around SQL must be categorised before the end of SQL inside brackets is
            // searched, because that search ends at the closing bracket.
            BracketCategory.parseBrSurroundsSQL(
                 Skip.NIFZ
            );        // identify CTE, SELECT, FUNCTION as brackets < precedes csl/prl

            // Orientate > anchor : A SQL inside Brackets is answered with )
            InSQL.parseEndSQL(
                 Skip.IS_IN_COMMENT,              // comments ignore: keyword in comments will be misinterpreted
                 Skip.NOT_1ST_IN_GROUP            // overlapping: do not parse token other than 1st in group
            );
            // 2nd Pass for SPStatements where QueryFlow is identified (to root) or not root
            InSQL.parseStartEndRootSQL(default(Skip));  // SP Statement is completed > determines CTE must be clean colset

            // This runs only after root SQL start and end are fixed, so its rule sets rely on the
            // statement depth found there.
            InSQL.parseInSQL();     // no generated structure tokens,
                                                       // children: prl, fcl, cds > identify format rule sets
                                                       // next all tokens are combined in linebreak rule sets

            // Orientate InSP : find AS: this identifies ENDSP
            InSP.parseEndSP(
                 Skip.IS_IN_COMMENT,              // comments ignore: keyword in comments will be misinterpreted
                 Skip.IS_IN_DDL,                  // IS_IN_DDL ignore
                 Skip.IS_IN_SQL                      // SQL ignore, SP header may be in SQL
            );

            // This must run after parseEndSP, because the SP range runs up to the end found there.
            InSP.parseInSP(
                 Skip.IS_IN_DDL,                  // IS_IN_DDL ignore
                 Skip.IS_IN_SQL                      // SQL ignore, SP header may be in SQL
            );     // value of statementdepth must be identified. SP Statement handled as 1st in SQL

            // Parse SQL Statement
            SQLStructure.parseAndAssign(
                 Skip.IS_IN_SP,                   // Structure ignore
                 Skip.NIFZ,
                 Skip.IS_IN_TOKEN_GROUP
            );

            // The flexible indent length depends on the SQL structure assigned in the step just
            // above.
            SQLStructure.calcFlexibleIndentLengthSQL(
                 Skip.IS_NOT_IN_SQL                  // grammar SQL ignore
            );
            // Aliases are parsed before functions and reserved words, so those later steps see
            // tokens already identified as aliases.
            Alias.parse(
                 Skip.IS_NOT_IN_SQL,              // grammar SQL ignore
                 Skip.IS_IN_COMMENT               // comments ignore: do not parse in comments
            );             // handle alias > from, join, group by, having

            // identify Function
            // first: handle function, default = broken
            SQLFunction.parse(
                 Skip.IS_NOT_IN_SQL,              // grammar SQL ignore
                 Skip.NIFZ,
                 Skip.IS_IN_TOKEN_GROUP
            );    // use regex to identify function size

            // identify VarType
            VarType.parse(
                 Skip.NIFZ,
                 Skip.IS_IN_TOKEN_GROUP
            );         // use regex to identify function size within or without brackets
            // identify Reserved Words: Data Types, Literals etc.
            ReservedWord.parse(
                 Skip.NIFZ,
                 Skip.NOT_1ST_IN_GROUP
            );          // reserved set where tokenset dependencies were resolved in Function

            // Regex-based bracket categories are set before the SQL, DDL and SP categories. This
            // order is the one the later bracket steps are built on.
            BracketCategory.parseBracketCategoryFromRegexAction(
                 Skip.NIFZ,
                 Skip.NOT_1ST_IN_GROUP,
                 Skip.IS_NOT_KEYWORD                 // overlapping: do not parse token other than 1st in group
            );      // identify cds CASE INSERT_VALUES GROUP_BY ORDER_BY OVER
            // identify prl ( "(...
            BracketCategory.parseBracketCategorySQL(
                 Skip.NIFZ,                       // NIFZ ignore: do now run during NIFZ condition
                 Skip.IS_IN_SP                    // Structure Skip, SQL always has to be in SP
            );    // identify prl, run before <csl> is also updated

            BracketCategory.parseBracketCategoryDDL(
                 Skip.NIFZ
            );

            // for all type SP formatting
            BracketCategory.parseBracketCategorySP(
                 Skip.NIFZ
            );

            // identify RESERVED WORD in brackets
            // appropriate bracket category was identified thru prl, group by, order by, iv
            ReservedWord.parseInBrackets(
                 Skip.NIFZ,                       // NIFZ ignore: parsing for all format types, remaining tokens are red regardless
                 Skip.NOT_1ST_IN_GROUP
            );     // 1st in group identifies high prio, overlapping parsing not desirable
            #endregion checkAgainstInputRulesAndBeautify
            // The beautifier needs the fully parsed list, so it is initialised only after every
            // parser step has run.
            Beautifier.init(tokenlist);
            // With one-line SQL only the line breaks are set. Case, colour, escape and alignment
            // rules are skipped.
            if (gui.ist(Option.LB_ONELINESQL) == true)
            {   RulesLinebreak.setLinebreak1LineSQL();
                tokenlist.createLineList();
                return tokenlist;
            }
            // Beautify runs before the case and colour rules.
            Beautifier.beautify();
            Beautifier.applyEscapeCharRules();
            RulesCase.applyGuiLowerUpperCase();
            RulesColor.applyColorRules();

            #region createFormattedSQLList
            //--------------------------------------------------------
            // Now processing the formatted SQL
            // Create LIST OF LINES, positioning tokens and calculating line length
            //--------------------------------------------------------
            tokenlist.createLineList();
            /*  -----------------------------------------------
                --------- frequency-based structure gap formatting ------
                determine where EOL are set.
                default: EOL before/after
                on the basis of alignment results , remove EAL or EOL, in order to reduce the line count for this structure
                Not EOL does not change the structure size, EOL does
                Basic concept is: no EOL within the structure.
                If the structure size is reduced, it may be positioned below or above the precursor structure, accordingly the
                length of this line may decrease
                Rule that is applied: the maximum of all line length is calculated.
                This structure is classified as dominant.
                Description: This structure is the piece of SQL, that has the biggest line length within a SP Statement
                or within the overall SQL,
                All other structures are set smaller in size
             */
            // Fixes > Long lines
            RulesAlignment.align(tokenlist);
            //term frequency
            RulesAlignment.align(tokenlist);
            #endregion createFormattedSQLList

            // Alignment is applied twice on the same list, so the second run starts from the
            // result of the first.
            return tokenlist;
        }

        /// <summary>
        /// Every parser holds static state. Each one listed here must be re-bound on every call, or
        /// it keeps a stale list.
        /// </summary>
        private void initClassesWithTokenList()
        {   Structure.initParser(tokenlist);
            SQLStructure.initParser(tokenlist);
            ParserPreparer.init(tokenlist);
            SQLMaster.initParser(tokenlist);
            DDLMaster.initParser(tokenlist);
            SPHeader.initParser(tokenlist);
            SPStatement.initParser(tokenlist);
            InSQL.init(tokenlist);
            InDDL.init(tokenlist);
            InSP.init(tokenlist);
            Alias.init(tokenlist);
            SQLFunction.initParser(tokenlist);
            VarType.initParser(tokenlist);
            ReservedWord.initParser(tokenlist);
            DDLStructure.initParser(tokenlist);
            SPHeaderStructure.initParser(tokenlist);
            SPSFlowControl.initParser(tokenlist);
            BracketCategory.init(tokenlist);
        }

        public virtual TokenList getTokenlist()
        {
            return tokenlist;
        }

        /// <summary>
        /// This throws if formatSQL has not been called first, because tokenlist is still null.
        /// </summary>
        public virtual String getFormattedSQLinString()
        {
            return new OutputSQL(tokenlist).getFormattedSQLinString();
        }
    }

}
