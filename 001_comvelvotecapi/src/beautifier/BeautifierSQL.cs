/*
 * Applies SQL layout rules to tokens one at a time, setting each token's line breaks and
 * indentation from the options held by the token list. init stores the token list and its options
 * in static fields. It then picks an instance by database: either the base class or one of the
 * nested MySQL, PostgreSQL or Oracle subclasses. applyGui is the entry point for each token: it
 * updates the running comma count, then hands the token to the first matching handler for
 * delimiters, brackets, master keywords, structure keywords, CASE, concatenation, AND/OR or
 * commas. Because all state is static, init must run before any applyGui call, and a later init
 * replaces the state for every instance.
 */
using System;
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;



namespace com.velvotec.api.beautifier
{
    public class BeautifierSQL
    {
        /// <summary>
        /// Option source read by every rule; it is set by init from the token list and stays null
        /// until then.
        /// </summary>
        protected internal static OptionsApi gui;
        /// <summary>
        /// Token list used to look at neighbouring tokens; each call to init replaces it.
        /// </summary>
        protected internal static TokenList tokenlist;
        /// <summary>
        /// Last instance created by init, which is also what init returns.
        /// </summary>
        protected internal static BeautifierSQL beautifier;

        /// <summary>
        /// Stores the list and its options before choosing, so the returned instance already sees
        /// them. Several database values share a subclass: ANYSQL and ORACLE give Oracle; AZURE,
        /// POSTGRESQL, REDSHIFT, VERTICA and YELLOWBRICK give PostgreSQL; MYSQL gives MySQL. Any
        /// other value gives the base class, which has no dialect rules.
        /// </summary>
        protected internal static BeautifierSQL init(TokenList tl)
        {
            tokenlist = tl;
            gui = tl.getGui();

            switch (gui.getDb().innerEnumValue)
            {
                    case DB.InnerEnum.ANYSQL:
                        beautifier = new Oracle();
                        break;
                    case DB.InnerEnum.AZURE:
                        beautifier = new PostgreSQL();
                        break;
                    case DB.InnerEnum.MYSQL:
                        beautifier = new MySQL();
                        break;
                    case DB.InnerEnum.ORACLE:
                        beautifier = new Oracle();
                        break;
                    case DB.InnerEnum.POSTGRESQL:
                        beautifier = new PostgreSQL();
                        break;
                    case DB.InnerEnum.REDSHIFT:
                        beautifier = new PostgreSQL();
                        break;
                    case DB.InnerEnum.VERTICA:
                        beautifier = new PostgreSQL();
                        break;
                    case DB.InnerEnum.YELLOWBRICK:
                        beautifier = new PostgreSQL();
                        break;
                    default:
                        beautifier = new BeautifierSQL();
                        break;
            }

            return beautifier;
        }


        /// <summary>
        /// Sets line breaks only once the commas counted on the current line reach max; below that,
        /// the token's break settings stay as they were. Example: with max 3, lbb true and lba
        /// false, the first two commas are untouched and the third gets one break before and none
        /// after. Callers raise the count first, so max 1 breaks at every comma.
        /// </summary>
        protected internal static void setCommaLinebreak(Token token, int max, bool lbb, bool lba)
        {
            if (token.now.getCommasPerLine() >= max)
            {
                token.lbr.setNbrOfLinebreaks(lbb ? 1 : 0, lba ? 1 : 0);
            }
        }

        /// <summary>
        /// Returns true when the token is an AND/OR that this method formatted, and false
        /// otherwise, so applyGui can move on to the comma check. The WHERE, HAVING and JOIN ON
        /// cases are tested in that order and the first match wins; a plain AND_OR token borrows
        /// the WHERE options.
        /// </summary>
        private static bool beautifyAndOrSQL(Token token)
        {
            if (!token.isAlso(KN.AND_OR))
            {
                return false;
            }

            // BETWEEN
            if (token.eqLc("and") && tokenlist.getLastKeywordToken(token).eqLc("between"))
            {
                return false;
            }

            if (token.isAlso(KN.AND_OR_WHERE))
            {
                // Passes -1 rather than 0 when the after-option is off; the plain AND_OR fallback
                // further down passes 0 in that case, so the two paths are not interchangeable.
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_WHERE_AND) ? 1 : 0,
                                             gui.ist(Option.LBA_WHERE_AND) ? 1 : -1);

                // Only AND/OR tokens marked as structural are aligned to the statement's master
                // keyword; the others keep only their line breaks.
                if (token.isAlso(KN.AND_OR_STRUCT))
                {
                    beautifyAndOrStruct(token);
                }

                return true;
            }

            if (token.isAlso(KN.AND_OR_HAVING))
            {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_HAVING_AND) ? 1 : 0,
                                             gui.ist(Option.LBA_HAVING_AND) ? 1 : -1);
                if (token.isAlso(KN.AND_OR_STRUCT))
                {
                    beautifyAndOrStruct(token);
                }

                return true;
            }

            if (token.isAlso(KN.JOIN_ON_ANDOR))
            {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_JOINON_AND) ? 1 : 0,
                                             gui.ist(Option.LBA_JOINON_AND) ? 1 : -1);

                if (token.isAlso(KN.AND_OR_STRUCT))
                {
                    beautifyAndOrStruct(token);

                    // Each enabled option adds one aligned step on top of beautifyAndOrStruct.
                    // With IND_JOIN, IND_JOINON, IND_JOINON_AND and IND_DOUBLEMASTERKEYWORD all
                    // on, the AND sits four steps right of the master keyword. That is the three
                    // steps of the JOIN ON path in beautifySQLStructureKeyword plus one for
                    // IND_JOINON_AND.
                    if (gui.ist(Option.IND_JOIN))
                    {
                        token.ind.moveAligned(1);
                    }

                    if (gui.ist(Option.IND_JOINON))
                    {
                        token.ind.moveAligned(1);
                    }

                    if (gui.ist(Option.IND_JOINON_AND))
                    {
                        token.ind.moveAligned(1);
                    }
                }

                return true;
            }

            // Fallback for AND/OR outside WHERE, HAVING and JOIN ON; it reuses the WHERE options
            // but writes 0 rather than -1 after.
            if (token.eq(KN.AND_OR))
            {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_WHERE_AND) ? 1 : 0,
                                             gui.ist(Option.LBA_WHERE_AND) ? 1 : 0);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Locks the token's alignment to its statement's master keyword at offset 0 and indents
        /// what follows by one level. With IND_DOUBLEMASTERKEYWORD it also moves the token one more
        /// step right.
        /// </summary>
        private static void beautifyAndOrStruct(Token token)
        {
            token.ind.alignAndLock(token.getMasterKeywordSQL(), 0);
            token.ind.setIndent(null, 1);

            if (gui.ist(Option.IND_DOUBLEMASTERKEYWORD))
            {
                token.ind.moveAligned(1);
            }
        }

        /// <summary>
        /// Every structure keyword is first aligned to its statement's master keyword; the branches
        /// then add indentation steps and line breaks per keyword. JOIN and JOIN ON are tested
        /// before the others, so IND_DOUBLEMASTERKEYWORD is applied once on each path. A structure
        /// keyword that matches no branch keeps only the alignment.
        /// </summary>
        private static void beautifySQLStructureKeyword(Token token)
        {
            token.ind.alignAndLock(token.getSQL().getMasterKeyword(), 0);

            if (token.isAlso(KN.JOIN))
            {
                if (gui.ist(Option.IND_JOIN))
                {
                    token.ind.moveAligned(1);
                }

                if (gui.ist(Option.IND_DOUBLEMASTERKEYWORD))
                {
                    token.ind.moveAligned(1);
                }

                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_JOIN) ? 1 : 0,
                                             gui.ist(Option.LBA_JOIN) ? 1 : 0);
            }
            else if (token.isAlso(KN.JOIN_ON))
            {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_JOIN_ON) ? 1 : 0,
                                             gui.ist(Option.LBA_JOIN_ON) ? 1 : 0);

                if (gui.ist(Option.IND_JOIN))
                {
                    token.ind.moveAligned(1);
                }

                if (gui.ist(Option.IND_JOINON))
                {
                    token.ind.moveAligned(1);
                }

                if (gui.ist(Option.IND_DOUBLEMASTERKEYWORD))
                {
                    token.ind.moveAligned(1);
                }

                // Indents the text after ON by one level.
                token.ind.setIndent(null, 1);
            }
            else
            {
                if (gui.ist(Option.IND_DOUBLEMASTERKEYWORD))
                {
                    token.ind.moveAligned(1);
                }

                // Only the first matching kind gets line breaks, so a token belonging to several
                // of these kinds follows the earliest branch.
                if (token.isAlso(KN.FROM))
                {
                    token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_FROM) ? 1 : 0,
                                                 gui.ist(Option.LBA_FROM) ? 1 : 0);
                }
                else if (token.isAlso(KN.SET_IN_UPDATE))
                {
                    token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_SET_UPDATE) ? 1 : 0,
                                                 gui.ist(Option.LBA_SET_UPDATE) ? 1 : 0);
                }
                else if (token.isAlso(KN.SELECT_FETCH_INTO))
                {
                    token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_INTO) ? 1 : 0,
                                                 gui.ist(Option.LBA_INTO) ? 1 : 0);
                }
                else if (token.isAlso(KN.HAVING))
                {
                    token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_HAVING) ? 1 : 0,
                                                 gui.ist(Option.LBA_HAVING) ? 1 : 0);
                }
                else if (token.isAlso(KN.WHERE))
                {
                    token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_WHERE) ? 1 : 0,
                                                 gui.ist(Option.LBA_WHERE) ? 1 : 0);
                }
                else if (token.isAlso(KN.ORDER_BY))
                {
                    token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_ORDERBY) ? 1 : 0,
                                                 gui.ist(Option.LBA_ORDERBY) ? 1 : 0);
                }
                else if (token.isAlso(KN.GROUP_BY))
                {
                    token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_GROUPBY) ? 1 : 0,
                                                 gui.ist(Option.LBA_GROUPBY) ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Sets breaks for statement-starting keywords; most branches pass null for the side they
        /// leave unchanged, usually the break before.
        /// </summary>
        private static void beautifySQLMasterKeyword(Token token)
        {
            if (token.isAlso(KN.SELECT))
            {
                token.lbr.setNbrOfLinebreaks(null, gui.ist(Option.LBA_SELECT) ? 1 : 0);

                // irgendwie komisch... normalerweise wenn keine Linebreak VOR SELECT dann auch keinen hinter dem SELECT!
                if (tokenlist.getLastNoComment(token).eq("(") && !gui.ist(Option.LBA_SELECTBRACKET))
                {
                    token.lbr.setNbrOfLinebreaks(0, null);
                }
            }
            else if (token.isAlso(KN.MERGE))
            {
                // MERGE always gets one break after, regardless of any option.
                token.lbr.setNbrOfLinebreaks(null, 1);
            }
            else if (token.isAlso(KN.UPDATE))
            {
                token.lbr.setNbrOfLinebreaks(null, gui.ist(Option.LBA_UPDATE)
                                                 ? 1
                                                 : 0);
            }
            else if (token.isAlso(KN.DELETE))
            {
                token.lbr.setNbrOfLinebreaks(null, gui.ist(Option.LBA_DELETE)
                                                 ? 1
                                                 : 0);
            }
            else if (token.isAlso(KN.INSERT))
            {
                // INSERT is left unchanged here, yet applyGui still reports it as handled.
                return;
            }
            else if (token.isAlso(KN.UNION))
            {
                // UNION is reset to no indentation on both sides and gets the same number of
                // breaks before and after: 2 with LB_DOUBLEUNION, otherwise 1.
                token.ind.setIndent(0, 0);
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LB_DOUBLEUNION) ? 2 : 1,
                                             gui.ist(Option.LB_DOUBLEUNION) ? 2 : 1);
            }
        }

        /// <summary>
        /// Always returns true, so applyGui treats every delimiter as handled, including ones this
        /// method leaves unchanged.
        /// </summary>
        private static bool beautifyDelimiterSQL(Token token)
        {
            // A delimiter whose align token is a DDL master keyword is returned untouched.
            if (token.key.isAlignToken() && token.key.getAlignToken().eq(KG.DDL_MASTER))
            {
                return true;
            }

            // Aligns to the master keyword of the root statement, so a delimiter ending a nested
            // statement lines up with the root statement's keyword rather than the inner one.
            token.ind.alignAndLock(token.getSQL().getRootSQL().getMasterKeyword(), 0);

            // Without LBB_SEMIKOLON the delimiter stays on its statement's line, even after a
            // keyword that asks for a break after itself (OPEN c1;).
            token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_SEMIKOLON) ? 1 : -1,
                                         gui.ist(Option.LBA_SEMIKOLON_DOUBLE) ? 2 : 1);
            return true;
        }

        /// <summary>
        /// Only commas marked COMMA_STRUCT are changed: they get one indent level after and are
        /// aligned with the master keyword, plus one optional extra step. The mark can come from
        /// checkMoveCommaLeftBorder, which runs just before this in applyGui.
        /// </summary>
        private static void beautifyCommaIndentSQL(Token tComma)
        {
            if (tComma.isAlso(KN.COMMA_STRUCT))
            {
                tComma.ind.setIndent(null, 1);
                tComma.ind.alignAndLock(tComma.getSQL().getMasterKeyword(), 0);

                if (gui.ist(Option.IND_DOUBLEMASTERKEYWORD))
                {
                    tComma.ind.moveAligned(1);
                }
            }
        }


        /// <summary>
        /// Commas that cannot take a break inside their bracket are skipped without touching the
        /// counters. Otherwise the per-line and per-bracket counters are both raised first, so the
        /// decisions below include this comma; the first comma on a line sees 1.
        /// </summary>
        protected internal virtual void beautifyCommaLinebreakSQL(Token tComma)
        {
            if (!tComma.commaInBracketCanGetLinebreak())
            {
                // no linebreak
            }
            else
            {
                tComma.now.increaseCommasPerLine();
                Bracket bracket = tComma.getBracket();
                // The per-bracket count feeds the function-list limits below, while the per-line
                // count feeds setCommaLinebreak.
                bracket.increaseNowNbrCommas();

                // Function argument lists pick their limits by the function group of the name
                // before the bracket. DECODE and IIF use the fixed limits 1 and 2, and any other
                // function gets no break from here.
                if (bracket.isSurroundsFunctionList())
                {
                    // Steps back from the opening bracket past brackets and comments to reach the
                    // function name.
                    Token tLast = tokenlist.getLastNoBracketNoComment(tComma.getBracket().getStartToken());
                    if (tLast.isAlso(KN.MY_SQLFUNCTION_GROUP1))
                    {
                        Beautifier.setCommaLinebreakFuncList(tComma, bracket.getNowNbrCommas(), gui.getInt(Option.LB_NBR_COMMASINFUNCTIONLIST_L1), gui.getInt(Option.LB_NBR_COMMASINFUNCTIONLIST));
                    }
                    else if (tLast.isAlso(KN.MY_SQLFUNCTION_GROUP2))
                    {
                        Beautifier.setCommaLinebreakFuncList(tComma, bracket.getNowNbrCommas(), gui.getInt(Option.LB_NBR_COMMASINFUNCTIONLIST2_L1), gui.getInt(Option.LB_NBR_COMMASINFUNCTIONLIST2));
                    }
                    else if (tLast.isAlso(KN.MY_SQLFUNCTION_GROUP3))
                    {
                        Beautifier.setCommaLinebreakFuncList(tComma, bracket.getNowNbrCommas(), gui.getInt(Option.LB_NBR_COMMASINFUNCTIONLIST3_L1), gui.getInt(Option.LB_NBR_COMMASINFUNCTIONLIST3));
                    }
                    else if (tLast.isAlso(KN.MY_SQLFUNCTION_DECODE, KN.MY_SQLFUNCTION_IIF))
                    {
                        Beautifier.setCommaLinebreakFuncList(tComma, bracket.getNowNbrCommas(), 1, 2);
                    }
                    else
                    {
                        // no output for default value in function call
                    }
                }
                else if (bracket.isSurroundsInsertValues())
                {
                    // VALUES lists use their own per-line limit and break options.
                    setCommaLinebreak(tComma, gui.getInt(Option.LB_NBR_COMMASINSERTPERLINE), gui.ist(Option.LBB_COMMAINSERT), gui.ist(Option.LBA_COMMAINSERT));
                }
                else if (tComma.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.GROUP_BY))
                {
                    if (gui.ist(Option.LB_STACKLISTGROUPBY))
                    {
                        setCommaLinebreak(tComma, gui.getInt(Option.LB_NBR_COMMASPERLINE), gui.ist(Option.LBB_COMMA), gui.ist(Option.LBA_COMMA));
                        checkMoveCommaLeftBorder(tComma);
                    }
                }
                else if (tComma.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.ORDER_BY))
                {
                    if (gui.ist(Option.LB_STACKLISTORDERBY))
                    {
                        setCommaLinebreak(tComma, gui.getInt(Option.LB_NBR_COMMASPERLINE), gui.ist(Option.LBB_COMMA), gui.ist(Option.LBA_COMMA));
                        checkMoveCommaLeftBorder(tComma);
                    }
                }
                else
                {
                    // Commas in a MERGE OUTPUT clause get no break set by this method.
                    if (tComma.roleStruct.isInStructure(KN.MERGE_OUTPUT))
                    {
                        return;
                    }

                    // Commas at the same bracket depth as a WITH keyword separate CTEs. A limit of
                    // 1 breaks at every one of them, since the counter is already at least 1.
                    if (tComma.getMasterKeywordSQL().isAlso(KN.WITH_CTE) && tComma.getBracketLevel() == tComma.getMasterKeywordSQL().getBracketLevel())
                    {
                        setCommaLinebreak(tComma, 1, gui.ist(Option.LBB_COMMA), gui.ist(Option.LBA_COMMA));
                    }
                    else if (tComma.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.SELECT))
                    {
                        setCommaLinebreak(tComma, gui.getInt(Option.LB_NBR_COMMASPERLINE), gui.ist(Option.LBB_COMMA), gui.ist(Option.LBA_COMMA));
                        checkMoveCommaLeftBorder(tComma);
                    }
                    else if (tComma.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.SET_IN_UPDATE))
                    {
                        // SET and FROM lists also use a limit of 1, so each assignment or table
                        // goes on its own line whenever their break options are on.
                        setCommaLinebreak(tComma, 1, gui.ist(Option.LBB_COMMAUPDATE), gui.ist(Option.LBA_COMMAUPDATE));
                        checkMoveCommaLeftBorder(tComma);
                    }
                    else if (tComma.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.FROM))
                    {
                        setCommaLinebreak(tComma, 1, gui.ist(Option.LBB_COMMA), gui.ist(Option.LBA_COMMA));
                        checkMoveCommaLeftBorder(tComma);
                    }
                    else setCommaLinebreak(tComma, gui.getInt(Option.LB_NBR_COMMASPERLINE), gui.ist(Option.LBB_COMMA), gui.ist(Option.LBA_COMMA));
                }
            }
        }

        /// <summary>
        /// Runs after the break has been set. If the comma now has a break before it and
        /// ALI_MOVE_COMMALEFTBORDER is on, it is tagged COMMA_STRUCT, which makes
        /// beautifyCommaIndentSQL align it with the master keyword.
        /// </summary>
        private static void checkMoveCommaLeftBorder(Token tComma)
        {
            if (tComma.lbr.getNbrOfLinebreaksBeforeT() > 0 && gui.ist(Option.ALI_MOVE_COMMALEFTBORDER))
            {
                tComma.key.addMatchedKeyword(KG.RESERVED_WORD, KN.COMMA_STRUCT);
            }
        }


        /// <summary>
        /// Carries the comma count over from the previous non-empty token, so each token knows how
        /// many commas precede it on its line. A token with a line break starts the count again.
        /// With LBB_COMMA on, a token right after a comma that has a break also starts again.
        /// Example: in a, b, c the commas count 1 and 2; a line break before b would make the
        /// second comma count 1.
        /// </summary>
        private static void initCommaCounterSQL(Token token)
        {
            Token tokenLast = token.getLastNonEmpty();

            token.now.setCommasPerLine(tokenLast.now.getCommasPerLine());

            if (token.hasLinebreak())
            {
                token.now.resetCommasPerLine();
            }
            if (gui.ist(Option.LBB_COMMA))
            {
                // nach ","

                if (tokenLast.eq(",") && tokenLast.hasLinebreak())
                {
                    token.now.resetCommasPerLine();
                }
            }
        }

        /// <summary>
        /// Closing brackets are aligned with their opening token, then given breaks according to
        /// what the bracket surrounds; other brackets reuse the bracket's own before and after
        /// flags.
        /// </summary>
        private static void beautifyCloseBracketSQL(Token token)
        {
            Bracket bracket = token.getBracket();

            token.ind.alignAndLock(bracket.getStartToken(), 0);

            // SQL subqueries and CTE column lists share the same closing-bracket options.
            if (bracket.isSurroundsSQL() || bracket.isSurroundsCTECols())
            {
                // select/cte
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CLOSESELECTBRACKET) ? 1 : 0,
                                             gui.ist(Option.LBA_CLOSESELECTBRACKET) ? 1 : 0);
            }
            else if (bracket.isSurroundsCondition())
            {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CLOSECONDITIONBRACKET) ? 1 : 0,
                                             gui.ist(Option.LBA_CLOSECONDITIONBRACKET) ? 1 : 0);
            }
            else if (bracket.isSurroundsCase())
            {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CLOSECASEBRACKET) ? 1 : 0,
                                             gui.ist(Option.LBA_CLOSECASEBRACKET) ? 1 : 0);
            }
            else if (bracket.isSurroundsInsertValues())
            {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CLOSEINSERTBRACKET) ? 1 : 0,
                                             gui.ist(Option.LBA_CLOSEINSERTBRACKET) ? 1 : 0);
            }
            else
            {
                token.lbr.setNbrOfLinebreaks(bracket.hasLbb() ? 1 : 0,
                                             bracket.hasLba() ? 1 : 0);

                // When the opening bracket raised the indent before itself, the closing bracket
                // lowers the indent after it by one.
                if (bracket.isPrimaryIndentIncreaseBefore())
                {
                    token.ind.setIndent(null, -1);
                }
            }
        }

        /// <summary>
        /// Only literal opening brackets are indented; what the bracket surrounds decides whether
        /// the text inside gets one more level.
        /// </summary>
        private static void beautifyOpenBracketIndentSQL(Token token)
        {
            if (token.notEq("("))
            {
                return;
            }

            Bracket bracket = token.getBracket();

            if (bracket.isSurroundsSQL() || bracket.isSurroundsCTECols())
            {
                // select/cte
                token.ind.setIndent(null, gui.ist(Option.IND_AFT_SELECTBR) ? 1 : 0);
            }
            else if (bracket.isSurroundsInsertValues())
            {

                // A VALUES bracket directly followed by SELECT gets no indent from here.
                if (!tokenlist.getNextNoBracketNoComment(token).isAlso(KN.SELECT))
                {
                    token.ind.setIndent(bracket.isPrimaryIndentIncreaseBefore() ? 1 : 0,
                                        gui.ist(Option.IND_INSERTBRACKET) ? 1 : 0);
                    // Stores the chosen after-indent on the bracket object, where
                    // isPrimaryIndentIncreaseAfter can read it later.
                    bracket.setPrimaryIndentIncreaseAfter(gui.ist(Option.IND_INSERTBRACKET));
                }
            }
            else if (bracket.isSurroundsCondition())
            {
                token.ind.setIndent(null, gui.ist(Option.IND_AFT_CONDITIONBR) ? 1 : 0);
            }
            else if (bracket.isForXML())
            {
                token.ind.setIndent(null, 1);
            }
            else token.ind.setIndent(bracket.isPrimaryIndentIncreaseBefore() ? 1 : 0,
                                     bracket.isPrimaryIndentIncreaseAfter() ? 1 : 0);
        }

        /// <summary>
        /// Returns true when one of the rules handled the token and false when none applied;
        /// subclasses call it first and then add their own rules. The checks run in a fixed order
        /// and the first match returns, so a token that is both a master and a structure keyword
        /// gets only the master treatment.
        /// </summary>
        protected internal virtual bool applyGui(Token token)
        {
            // The comma counter is updated for every token, including those outside the format
            // zone, so counts stay continuous across such tokens.
            initCommaCounterSQL(token);

            if (token.roleToken.isNotInFormatZone())
            {
                return true;
            }

            // Delimiters are checked before brackets and keywords, and processing always ends here
            // for them.
            if (token.roleToken.isDelimiter())
            {
                return beautifyDelimiterSQL(token);
            }

            // BRACKETS ()
            if (token.eq("("))
            {
                // Breaks and indentation for opening brackets are written by separate methods into
                // separate settings.
                beautifyOpenBracketLinebreakSQL(token);
                beautifyOpenBracketIndentSQL(token);
                return true;
            }

            if (token.eq(")"))
            {
                beautifyCloseBracketSQL(token);
                return true;
            }

            // Master-Keywords
            if (token.isAlso(KG.SQL_MASTER))
            {
                beautifySQLMasterKeyword(token);
                return true;
            }

            if (token.isAlso(KG.SQL_STRUCTURE))
            {
                beautifySQLStructureKeyword(token);
                return true;
            }

            // CASE handling is tried only for tokens that carry an align token; if it declines,
            // the token falls through to the later checks.
            if (token.key.isAlignToken())
            {
                if (Beautifier.beautifyCase(token))
                {
                    return true;
                }
            }

            if (Beautifier.beautifyConcat(token))
            {
                return true;
            }

            if (beautifyAndOrSQL(token))
            {
                return true;
            }

            // ,
            if (token.eq(","))
            {
                // The break step may tag the comma COMMA_STRUCT, so it must run before the indent
                // step, which acts only on that tag.
                beautifyCommaLinebreakSQL(token);
                beautifyCommaIndentSQL(token);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when a rule for the bracket applied. FOR XML brackets are forced to no
        /// breaks before any other kind is checked.
        /// </summary>
        protected internal virtual bool beautifyOpenBracketLinebreakSQL(Token token)
        {
            Bracket bracket = token.getBracket();
            // Previous non-empty token, used to see what the bracket follows.
            Token tokenLast = token.getLastNonEmpty();

            if (bracket.isForXML())
            {
                token.lbr.setNbrOfLinebreaks(0, 0);
                return true;
            }

            if (bracket.isSurroundsSQL() || bracket.isSurroundsCTECols())
            {
                // select/cte
                if (tokenLast.isAlso(KG.SQL_STRUCTURE))
                {
                    return true;
                }

                if (tokenlist.getLastNoComment(token).eq(","))
                {
                    return true;
                }

                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_SELECTBRACKET) ? 1 : 0,
                                             gui.ist(Option.LBA_SELECTBRACKET) ? 1 : 0);
                return true;
            }

            if (bracket.isSurroundsInsertValues())
            {
                token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_OPENINSERTBRACKET) ? 1 : 0,
                                             gui.ist(Option.LBA_OPENINSERTBRACKET) ? 1 : 0);
                return true;
            }

            if (bracket.isSurroundsCase())
            {
                Beautifier.beautifyLinebreakCase(token);
                return true;
            }

            // The steps build the result in sequence, and later ones override earlier ones.
            // Example: for WHERE ( with both options off, the before side is untouched because
            // WHERE is a structure keyword, and the after side becomes 0. For x AND ( with
            // LBB_CONDITIONBRACKET off, the before side stays unchanged. Inside CASE without
            // LBB_CASE_WHEN, both sides end at 0.
            if (bracket.isSurroundsCondition())
            {
                if (gui.ist(Option.LBA_CONDITIONBRACKET))
                {
                    token.lbr.setNbrOfLinebreaks(null, 1);
                }

                if (!tokenLast.isAlso(KG.SQL_STRUCTURE))
                {
                    if (gui.ist(Option.LBB_CONDITIONBRACKET))
                    {
                        token.lbr.setNbrOfLinebreaks(1, null);
                    }

                    if (!gui.ist(Option.LBB_CONDITIONBRACKET) && !tokenLast.eqLc("and", "or"))
                    {
                        token.lbr.setNbrOfLinebreaks(0, null);
                    }
                }

                if (!gui.ist(Option.LBA_CONDITIONBRACKET))
                {
                    token.lbr.setNbrOfLinebreaks(null, 0);
                }

                if (token.roleToken.isInCase())
                {
                    if (!gui.ist(Option.LBB_CASE_WHEN))
                    {
                        token.lbr.setNbrOfLinebreaks(0, 0);
                    }
                }

                return true;
            }

            // Rest
            if (bracket.hasLba() || bracket.hasLbb())
            {
                token.lbr.setNbrOfLinebreaks(bracket.hasLbb() ? 1 : 0,
                                             bracket.hasLba() ? 1 : 0);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds MySQL comma and IF rules on top of the base rules.
        /// </summary>
        public sealed class MySQL : BeautifierSQL
        {
            protected internal override bool applyGui(Token token)
            {
                // The base result is ignored: this method returns true for every comma and false
                // for every other token, whatever the base did.
                base.applyGui(token);

                if (token.eq(","))
                {
                    // Commas after LIMIT or OFFSET, as in LIMIT 10, 20, get no breaks on either
                    // side.
                    if (tokenlist.getLastKeywordToken(token).eqLc("limit", "offset"))
                    {
                        token.lbr.setNbrOfLinebreaks(0, 0);
                    }

                    return true; // per default aus
                } 

                return false;
            }

            protected internal override bool beautifyOpenBracketLinebreakSQL(Token token)
            {
                // An opening bracket right after IF gets no breaks and skips the base bracket
                // rules.
                if (token.getLastNonEmpty().eq(KN.IF))
                {
                    token.lbr.setNbrOfLinebreaks(0, 0);
                    return true;
                }
                return base.beautifyOpenBracketLinebreakSQL(token);
            }
        }

        /// <summary>
        /// Uses the same comma rule as MySQL. In addition, a token reading option gets a break
        /// after it, though false is still returned.
        /// </summary>
        public sealed class PostgreSQL : BeautifierSQL
        {
           protected internal override bool applyGui(Token token)
            {
                base.applyGui(token);

                if (token.eq(","))
                {
                    if (tokenlist.getLastKeywordToken(token).eqLc("limit", "offset"))
                    {
                        token.lbr.setNbrOfLinebreaks(0, 0);
                    }

                    return true; // per default aus
                }
                
                if (token.eqLc("option"))
                {
                    token.lbr.setNbrOfLinebreaks(null, 1);
                }

                return false;
            }
        }
        
        /// <summary>
        /// Oracle rules applied after the base rules; the base result is ignored here as well.
        /// </summary>
        public sealed class Oracle : BeautifierSQL
        {
            protected internal override bool applyGui(Token token)
            {
                base.applyGui(token);
                
                // Tokens whose text begins with & get a break before them and end processing.
                if (token.getText().StartsWith("&", System.StringComparison.Ordinal))
                {
                    token.lbr.setNbrOfLinebreaks(1, null);
                    return true;
                }
                
                Bracket bracket = token.getBracket();

                // Inside a partition bracket, PARTITION BY starts a new line and indents what
                // follows. ORDER BY starts a new line, steps back one level before itself and
                // indents again after.
                if (bracket.isForPartition())
                {
                    if (token.isAlso(KN.PARTITION_BY))
                    {
                        token.lbr.setNbrOfLinebreaks(1, null);
                        token.ind.setIndent(null, 1);
                        return true;
                    }

                    if (token.isAlso(KN.ORDER_BY))
                    {
                        token.lbr.setNbrOfLinebreaks(1, null);
                        token.ind.setIndent(-1, 1);
                        return true;
                    }
                }
                
                // Regexp
                Token tokenLast = tokenlist.getLastNoBracketNoComment(token);
                if (tokenLast.eqLc("regexp_replace"))
                {
                    token.lbr.setNbrOfLinebreaks(1, 0);
                    token.ind.setIndent(null, 1);
                }

                return false;
            }
        }
    }
}
