/*
 * Sets the line breaks and indentation of each token of stored-procedure code from the current
 * options. init stores the token list and its options in static fields and picks one subclass per
 * database setting. applyGui is then called for each token. It first carries the comma counter
 * forward from the previous non-empty token, then tries handlers in a fixed order: align and
 * flow-control tokens, AND/OR, concatenation, delimiters, brackets, commas. It stops at the first
 * handler that claims the token. Informix, DB2, MySQL and Oracle add their rules only for tokens
 * the base leaves; SQLServer and Teradata run theirs regardless, and SQLServer also works out
 * where IF, ELSE and WHILE bodies end so it can indent them and step back.
 */
namespace com.velvotec.api.beautifier
{
	using System;
	using OptionsApi = com.velvotec.api.options.OptionsApi;
	using Option = com.velvotec.api.options.Option;
	using Token = com.velvotec.api.tokens.token.Token;
	using TokenList = com.velvotec.api.tokens.token.TokenList;
	using DB = com.velvotec.api.enums.DB;
	using KN = com.velvotec.api.enums.KN;
	using KG = com.velvotec.api.enums.KG;
	using ConcatMode = com.velvotec.api.enums.ConcatMode;
	using Regex = com.velvotec.api.parser.regex.Regex;

	public class BeautifierSP
	{
		/// <summary>
		/// These fields are static and set only by init, so every subclass and static handler reads
		/// the token list and options of the latest init call. Before any init they are null.
		/// </summary>
		protected internal static OptionsApi gui;
		protected internal static TokenList tokenlist;
		protected internal static BeautifierSP beautifier;

		/// <summary>
		/// Picks the formatter from the database setting of tl's options. ANYSQL and ORACLE get
		/// Oracle, SNOWFLAKE and SQLSERVER get SQLServer, and any setting not listed gets the base
		/// class with no database rules.
		/// </summary>
		protected internal static BeautifierSP init(TokenList tl)
		{
			tokenlist = tl;
			gui = tl.getGui();

			switch (gui.getDb().innerEnumValue)
			{
			case DB.InnerEnum.ANYSQL:
				beautifier = new Oracle();
				break;
			case DB.InnerEnum.DB2:
				beautifier = new DB2();
				break;
			case DB.InnerEnum.INFORMIX:
				beautifier = new Informix();
				break;
			case DB.InnerEnum.MYSQL:
				beautifier = new MySQL();
				break;
			case DB.InnerEnum.ORACLE:
				beautifier = new Oracle();
				break;
			case DB.InnerEnum.SNOWFLAKE:
				beautifier = new SQLServer();
				break;
			case DB.InnerEnum.SQLSERVER:
				beautifier = new SQLServer();
				break;
			case DB.InnerEnum.TERADATA:
				beautifier = new Teradata();
				break;
			default:
				beautifier = new BeautifierSP();
				break;
			}

			return beautifier;
		}

		private static bool beautifyAndOr(Token token)
		{
			if (token.eq(KN.AND_OR))
			{
				// Each side is one break or none. For example, with only LBB_AND on this gives (1,
				// 0): the keyword starts a line and its operand follows on the same line.
				token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_AND) ? 1 : 0, gui.ist(Option.LBA_AND) ? 1 : 0);
				return true;
			}
			return false;
		}

		private static bool beautifyDelimiter(Token token)
		{
			if (!token.roleToken.isDelimiter())
			{
				return false;
			}
			// A delimiter always gets one break after it, so the next statement starts a new line.
			token.lbr.setNbrOfLinebreaks(-1, 1);
			return true;
		}

		/// <summary>
		/// Claims every "(" and picks its rules by what the bracket encloses, tested in this order:
		/// SQL, a condition, procedure parameters, CASE, and otherwise the bracket's own break and
		/// indent flags. Because it returns true for any "(", the later handlers never see one.
		/// </summary>
		private static bool beautifyOpenBracketSP(Token token)
		{
			if (token.notEq("("))
			{
				return false;
			}

			com.velvotec.api.tokens.Bracket bracket = token.getBracket();

			if (bracket.isSurroundsSQL())
			{
				token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_SELECTBRACKET) ? 1 : 0, gui.ist(Option.LBA_SELECTBRACKET) ? 1 : 0);
				token.ind.setIndent(0, gui.ist(Option.IND_AFT_SELECTBR) ? 1 : 0);
				return true;
			}

			if (bracket.isSurroundsCondition())
			{
				if (gui.ist(Option.SP_IND_CONDITIONBR))
				{
					token.ind.setIndent(null, 1);
				}
				if (gui.ist(Option.SP_LBA_OPENCONDITIONBR))
				{
					token.lbr.setNbrOfLinebreaks(null, 1);
				}
				if (!gui.ist(Option.SP_LBA_OPENCONDITIONBR))
				{
					token.lbr.setNbrOfLinebreaks(null, 0);
				}
				// Outside CASE, with SP_LBB_OPENCONDITIONBR off, the break before is cleared
				// unless the bracket follows AND or OR. In that case it is left as set earlier, so
				// "AND (" keeps whatever AND gave after itself.
				if (!token.roleToken.isInCase())
				{
					if (gui.ist(Option.SP_LBB_OPENCONDITIONBR))
					{
						token.lbr.setNbrOfLinebreaks(1, null);
					}
					if (!gui.ist(Option.SP_LBB_OPENCONDITIONBR))
					{
						if (!token.getLastNonEmpty().eqLc("and", "or"))
						{
							token.lbr.setNbrOfLinebreaks(0, null);
						}
					}
				}
				// Inside CASE with LBB_CASE_WHEN off, the bracket gets no break on either side,
				// which overrides the after-break chosen above.
				if (token.roleToken.isInCase())
				{
					if (!gui.ist(Option.LBB_CASE_WHEN))
					{
						token.lbr.setNbrOfLinebreaks(0, 0);
					}
				}
				return true;
			}

			if (bracket.isSurroundsSPParms())
			{
				// Breaks around a parameter bracket only when it holds at least one comma, so f(a)
				// stays inline while f(a, b) follows the SP_*_OPENPARMBRACKET options. Either way
				// it is aligned and locked to getSPS with increment 1.
				if (bracket.getNbrCommas() > 0)
				{
					token.lbr.setNbrOfLinebreaks(gui.ist(Option.SP_LBB_OPENPARMBRACKET) ? 1 : 0, gui.ist(Option.SP_LBA_OPENPARMBRACKET) ? 1 : 0);
				}
				token.ind.alignAndLock(token.getSPS(), 1);
				if (gui.ist(Option.SP_IND_PARMBRACKET))
				{
					token.ind.setIndent(null, 1);
				}
				return true;
			}

			if (bracket.isSurroundsCase())
			{
				Beautifier.beautifyLinebreakCase(token);
				if (gui.ist(Option.IND_CASEBRACKET))
				{
					token.ind.setIndent(null, 1);
				}
				// With LBB_OPENCASEBRACKET on, the indent before is raised unless the bracket
				// follows a comma.
				if (gui.ist(Option.LBB_OPENCASEBRACKET))
				{
					if (!token.getLastNonEmpty().eq(","))
					{
						token.ind.setIndent(1, null);
					}
				}
				return true;
			}

			token.ind.setIndent(bracket.isPrimaryIndentIncreaseBefore() ? 1 : 0, bracket.isPrimaryIndentIncreaseAfter() ? 1 : 0);
			token.lbr.setNbrOfLinebreaks(bracket.hasLbb() ? 1 : 0, bracket.hasLba() ? 1 : 0);

			return true;
		}

		/// <summary>
		/// Base IF rules, which SQLServer overrides. IF, ELSE and END IF align to
		/// key.getAlignToken, so branches line up with their IF. An option that is off gives -1
		/// after, and applyGui then zeroes the next token's break before. For example, with LBA_IF
		/// off the condition stays on the IF line.
		/// </summary>
		protected internal virtual bool beautifyIf(Token token)
		{
			if (token.eq(KN.IF))
			{
				token.lbr.setNbrOfLinebreaks(1, gui.ist(Option.LBA_IF) ? 1 : -1);
				token.ind.setIndent(null, 1);
				return true;
			}
			if (token.eq(KN.THEN_IF))
			{
				token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_IF_THEN) ? 1 : -1, gui.ist(Option.LBA_IF_THEN) ? 1 : -1);
				token.ind.alignAndLock(token.key.getAlignToken(), gui.ist(Option.IND_IF_THEN) ? 1 : 0);
				// The body after THEN, and after ELSE below, sits one level deeper than the
				// aligned keyword.
				token.ind.setIndentLevelsAfterT(1);
				return true;
			}
			if (token.eq(KN.ELSE_IF))
			{
				// ELSIF and ELSEIF keep their condition on their line, as IF does.
				token.lbr.setNbrOfLinebreaks(1, gui.ist(token.eqLc("elsif", "elseif") ? Option.LBA_IF : Option.LBA_IF_ELSE) ? 1 : -1);
				token.ind.alignAndLock(token.key.getAlignToken(), gui.ist(Option.IND_IF_ELSE) ? 1 : 0);
				token.ind.setIndentLevelsAfterT(1);
				return true;
			}
			if (token.eq(KN.END_IF))
			{
				token.lbr.setNbrOfLinebreaks(1, null);
				token.ind.alignAndLock(token.key.getAlignToken(), 0);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds no comma indent by default; SQLServer and Teradata override it. applyGui calls it
		/// right after beautifyCommaLinebreak.
		/// </summary>
		protected internal virtual void beautifyCommaIndent(Token tComma)
		{
		}

		/// <summary>
		/// The SP_*_COMMA options apply only once the current line counts max commas or more. With
		/// max 3, the first two commas stay inline and the third gets the option breaks. A max of 0
		/// or 1 applies them at every comma.
		/// </summary>
		protected internal static void setCommaLinebreakParms(Token token, int max)
		{
			if (token.now.getCommasPerLine() < max)
			{
				return;
			}

			token.lbr.setNbrOfLinebreaks(gui.ist(Option.SP_LBB_COMMA) ? 1 : 0, gui.ist(Option.SP_LBA_COMMA) ? 1 : 0);
		}

		/// <summary>
		/// Each comma that may break is counted both on its line and in its bracket before the
		/// choice is made. Parameter-list commas follow the per-line limit, and any other bracket's
		/// comma always gets a break after it.
		/// </summary>
		protected internal virtual void beautifyCommaLinebreak(Token tComma)
		{
			if (!tComma.commaInBracketCanGetLinebreak())
			{
				return;
			}

			tComma.now.increaseCommasPerLine();
			com.velvotec.api.tokens.Bracket bracket = tComma.getBracket();
			bracket.increaseNowNbrCommas();

			if (bracket.isSurroundsSPParms())
			{
				setCommaLinebreakParms(tComma, gui.getInt(Option.SP_LB_NBR_COMMASPERLINE));
				return;
			}

			tComma.lbr.setNbrOfLinebreaks(null, 1);
		}

		/// <summary>
		/// Passes the comma count and the split-by-comma flag from the previous non-empty token to
		/// this one, so both values travel token by token through the list. A token that has a line
		/// break starts its line's count again. applyGui runs this before the format-zone check, so
		/// the chain also continues through unformatted tokens.
		/// </summary>
		private static void initCommaCounter(Token token)
		{
			Token lastToken = token.getLastNonEmpty();

			token.now.setCommasPerLine(lastToken.now.getCommasPerLine());

			if (token.hasLinebreak())
			{
				token.now.resetCommasPerLine();
			}

			token.now.setSpStmtSplitByComma(lastToken.now.isSpStmtSplitByComma());
		}

		private static bool beautifyBegin(Token token)
		{
			if (token.eq(KN.BEGIN))
			{
				token.lbr.setNbrOfLinebreaks(1, 1);

				// A BEGIN that is the first of its align group indents before only by option and
				// one level after itself.
				if (token.key.isFirstAlignToken())
				{
					token.ind.setIndent(gui.ist(Option.IND_BEGIN_END) ? 1 : 0, 1);
				}
				else
				{
					// The BEGIN of a body on the level of its header or declarations (SPSFlowControl).
					token.ind.alignAndLock(token.key.getAlignToken(), token.key.getAlignIncrement() + (gui.ist(Option.IND_BEGIN_END) ? 1 : 0));
					token.ind.setIndentLevelsAfterT(1);
				}
				return true;
			}
			// The END of a BEGIN starts a line at its BEGIN's column. getEndOfStatement relies on
			// an END's align token being its BEGIN.
			if (token.isAlso(KN.END_BEGIN))
			{
				// A label keeps its END's line: END f_tax;
				token.lbr.setNbrOfLinebreaks(1, token.getNextNonEmpty().key.getTempMatchedKeyword().eq(KN.LABEL) ? 0 : 1);
				token.ind.alignAndLock(token.key.getAlignToken(), 0);
				// With BEGIN/END indenting on, END undoes the extra level after it so the code
				// that follows goes back to the outer column; it keeps the levels of the IF bodies
				// it ends (SQLServer.indentBody).
				token.ind.setIndentLevelsAfterT(token.ind.getIndentLevelsAfterT() + (gui.ist(Option.IND_BEGIN_END) ? -1 : 0));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true once a handler has claimed the token. Subclasses read this to decide
		/// whether to add their own rules.
		/// </summary>
		protected internal virtual bool applyGui(Token token)
		{
			initCommaCounter(token);

			if (token.roleToken.isNotInFormatZone())
			{
				return false;
			}

			// An after-count of -1 on the previous token means this token starts with no break
			// before it. Later handlers may still set one.
			if (token.getLastNonEmpty().lbr.getNbrOfLinebreaksAfterT() == -1)
			{
				token.lbr.setNbrOfLinebreaksBeforeT(0);
			}

			if (beautify_Structure_FlowControl(token))
			{
				return true;
			}
			if (beautifyAndOr(token))
			{
				return true;
			}
			if (Beautifier.beautifyConcat(token))
			{
				return true;
			}

			if (beautifyDelimiter(token))
			{
				return true;
			}
			if (beautifyOpenBracketSP(token))
			{
				return true;
			}
			if (beautifyCloseBracketSP(token))
			{
				return true;
			}

			if (token.eq(","))
			{
				beautifyCommaLinebreak(token);
				beautifyCommaIndent(token);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Claims every align token even when no CASE, IF or BEGIN rule matches. Header-structure
		/// tokens start a line, and an align token that is not first in its group aligns to the
		/// first with its increment. Tokens that are not align tokens fall through to the later
		/// handlers.
		/// </summary>
		private bool beautify_Structure_FlowControl(Token token)
		{
			if (!token.key.isAlignToken())
			{
				return false;
			}

			if (token.eq(KG.SP_STMT_STARTER))
			{
				if (Beautifier.beautifyCase(token))
				{
					return true;
				}
				if (beautifyIf(token))
				{
					return true;
				}
				if (beautifyBegin(token))
				{
					return true;
				}
			}

			if (token.eq(KG.SP_HEADER_STRUCTURE))
			{
				token.lbr.setNbrOfLinebreaksBeforeT(1);
			}

			if (token.key.isNotFirstAlignToken())
			{
				token.ind.alignAndLock(token.key.getAlignToken(), token.key.getAlignIncrement());
			}

			return true;
		}

		private bool beautifyCloseBracketSP(Token token)
		{
			if (token.notEq(")"))
			{
				return false;
			}
			com.velvotec.api.tokens.Bracket bracket = token.getBracket();

			// temporary alignment can be changed later by parms and others
			token.ind.alignAndLock(bracket.getStartToken(), 0);

			if (bracket.isSurroundsSQL())
			{
				token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CLOSESELECTBRACKET) ? 1 : 0, gui.ist(Option.LBA_CLOSESELECTBRACKET) ? 1 : 0);
				return true;
			}

			if (bracket.isSurroundsCondition())
			{
				token.lbr.setNbrOfLinebreaks(gui.ist(Option.SP_LBB_CLOSECONDITIONBR) ? 1 : 0, gui.ist(Option.SP_LBA_CLOSECONDITIONBR) ? 1 : 0);
				return true;
			}

			if (bracket.isSurroundsSPParms())
			{
				if (gui.ist(Option.SP_LBB_CLOSEPARMBRACKET))
				{
					if (bracket.getNbrCommas() > 0)
					{
						token.lbr.setNbrOfLinebreaks(1, null);
					}
					else
					{
						token.lbr.setNbrOfLinebreaks(0, null);
					}
				}
				else
				{
					token.lbr.setNbrOfLinebreaks(0, null);
				}
				token.lbr.setNbrOfLinebreaks(null, gui.ist(Option.SP_LBA_CLOSEPARMBRACKET) ? 1 : 0);
				return true;
			}

			if (bracket.isSurroundsCase())
			{
				token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_CLOSECASEBRACKET) ? 1 : 0, gui.ist(Option.LBA_CLOSECASEBRACKET) ? 1 : 0);
				return true;
			}
			token.lbr.setNbrOfLinebreaks(bracket.hasLbb() ? 1 : 0, bracket.hasLba() ? 1 : 0);
			// When the bracket raised the indent before its "(", the ")" lowers it by one after
			// itself.
			if (bracket.isPrimaryIndentIncreaseBefore())
			{
				token.ind.setIndent(null, -1);
			}
			return true;
		}

		public sealed class Informix : BeautifierSP
		{
			/// <summary>
			/// Tokens outside the format zone are reported as handled here, so the caller gets true
			/// for them.
			/// </summary>
			protected internal override bool applyGui(Token token)
			{
				if (base.applyGui(token))
				{
					return true;
				}

				if (token.roleToken.isNotInFormatZone())
				{
					return true;
				}

				if (token.eq(",") && token.commaInBracketCanGetLinebreak())
				{
					token.lbr.setNbrOfLinebreaks(gui.ist(Option.LBB_COMMA) ? 1 : 0, gui.ist(Option.LBA_COMMA) ? 1 : 0);
					return true;
				}

				if (token.isAlso(KN.BEGIN))
				{
					token.lbr.setNbrOfLinebreaks(1, 1);
					token.ind.setIndent(null, 1);
					return true;
				}

				// IS or AS not followed by NULL or NOT, which excludes "IS NULL" and "IS NOT
				// NULL", opens a body. It gets breaks on both sides, one level out before itself
				// and one level in after.
				if (token.eqLc("is", "as"))
				{
					Token next = token.getNextNonEmpty();
					if (!next.eqLc("null", "not"))
					{
						token.lbr.setNbrOfLinebreaks(1, 1);
						token.ind.setIndent(-1, 1);
					}
					return true;
				}

				return false;
			}
		}

		public sealed class DB2 : BeautifierSP
		{
			protected internal override bool applyGui(Token token)
			{
				if (base.applyGui(token))
				{
					return true;
				}

				// A BEGIN directly after THEN, ELSE, ELSIF or ELSEIF, skipping comments, stays one
				// level in. Any other BEGIN also steps one level out before itself.
				if (token.eqLc("begin"))
				{
					token.lbr.setNbrOfLinebreaks(1, 1);
					token.ind.setIndent(null, 1);
					if (!tokenlist.getLastNoComment(token).eqLc("then", "else", "elsif", "elseif"))
					{
						token.ind.setIndent(-1, null);
					}
					return true;
				}

				if (token.eqLc("is", "as"))
				{
					Token next = token.getNextNonEmpty();
					if (!next.eqLc("null", "not"))
					{
						token.lbr.setNbrOfLinebreaks(1, 1);
						token.ind.setIndent(-1, 1);
					}
					return true;
				}

				return false;
			}
		}

		public sealed class MySQL : BeautifierSP
		{
			protected internal override bool applyGui(Token token)
			{
				if (base.applyGui(token))
				{
					return true;
				}

				if (token.roleToken.isNotInFormatZone())
				{
					return false;
				}

				// The previous token is found by skipping brackets and comments, so "object (" is
				// matched even with a comment in between.
				Token lastToken = tokenlist.getLastNoBracketNoComment(token);

				if (token.eq("("))
				{
					// needed by create or replace type ... object/record
					if (lastToken.eqLc("object", "record"))
					{
						token.lbr.setNbrOfLinebreaks(1, 1);
						token.ind.setIndent(null, 1);
					}
					return true;
				}

				// mysql-parsing error
				if (token.eqLc("begin"))
				{
					token.lbr.setNbrOfLinebreaks(1, 1);
					token.ind.setIndent(null, 1);
					if (!tokenlist.getLastNoComment(token).eqLc("then", "else", "elsif", "elseif"))
					{
						token.ind.setIndent(-1, null);
					}
					return true;
				}

				// mysql-parsing error
				if (token.isAlso(KN.AS))
				{
					token.lbr.setNbrOfLinebreaks(1, 1);
					token.ind.setIndent(-1, 1);
					return true;
				}

				// mysql-parsing error
				if (token.eqLc("if"))
				{
					token.lbr.setNbrOfLinebreaks(1, null);
					return true;
				}

				if (token.eq("("))
				{
					if (lastToken.isAlso(KN.IF))
					{
						token.lbr.setNbrOfLinebreaks(1, 0);
						token.ind.setIndent(null, 1);
					}
					return true;
				}

				return false;
			}
		}

		public sealed class Oracle : BeautifierSP
		{
			protected internal override bool applyGui(Token token)
			{
				if (base.applyGui(token))
				{
					return true;
				}

				Token nextToken = token.getNextNonEmpty();

				// A "-" whose next token began a new line in the input keeps that break after it.
				// This runs before the format-zone check, so it also applies outside the zone.
				if (token.eq("-") && nextToken.inp.getNbrOfLinebreaks() > 0)
				{
					token.lbr.setNbrOfLinebreaks(null, 1);
					return true;
				}

				if (token.roleToken.isNotInFormatZone())
				{
					return true;
				}

				Token lastToken = token.getLastNonEmpty();

				// A token starting with "@", not after SET and alone on its input line, gets its
				// own line one level out. It counts as alone when it starts a new line and the
				// next token also does, or when it is the last token.
				if (token.getText().StartsWith("@", StringComparison.Ordinal) && !lastToken.eqLc("set"))
				{
					if (token.inp.getNbrOfLinebreaks() > 0)
					{
						if (nextToken.inp.getNbrOfLinebreaks() > 0 || token.isLastToken())
						{
							token.lbr.setNbrOfLinebreaks(1, 1);
							token.ind.setIndent(-1, null);
							return true;
						}
					}
				}

				if (token.eqLc("declare"))
				{
					token.lbr.setNbrOfLinebreaks(1, 1);
					token.ind.setIndent(null, 1);
					return true;
				}

				return false;
			}
		}

		public sealed class SQLServer : BeautifierSP
		{
			protected internal override bool applyGui(Token token)
			{
				// The base result is ignored, so the split-by-comma bookkeeping below runs for
				// every token in the format zone.
				base.applyGui(token);

				if (token.roleToken.isNotInFormatZone())
				{
					return false;
				}

				if (token.roleStmt.isStartSP())
				{
					token.now.setSpStmtSplitByComma(false);
				}
				// A statement split at top-level commas was indented one level by
				// beautifyCommaIndent. The statement's end takes that level back, before itself
				// or, when the next token starts SQL, after itself. It also clears the flag that
				// initCommaCounter carries forward.
				if (token.roleStmt.isEndSP())
				{
					if (token.now.isSpStmtSplitByComma())
					{
						token.ind.setIndent(-1, null);
						token.now.setSpStmtSplitByComma(false);
					}
				}

				if (token.getNextNonEmpty().roleStmt.isStartSQL())
				{
					if (token.now.isSpStmtSplitByComma())
					{
						token.ind.setIndent(null, -1);
						token.now.setSpStmtSplitByComma(false);
					}
				}

				if (token.isAlso(KG.SP_HEADER))
				{
					token.lbr.setNbrOfLinebreaks(null, 1);
					return true;
				}

				if (token.isAlso(KG.SP_STMT_STARTER))
				{
					if (beautifyIf(token))
					{
						return true;
					}
					if (token.isAlso(KN.WHILE))
					{
						indentBody(token);
					}

					if (token.getLastNonEmpty().now.isSpStmtSplitByComma())
					{
						token.ind.setIndent(-1, null);
					}

					return true;
				}

				// all labels without linebreaks
				Regex regEx = (new Regex(KG.NONE, KN.LABEL, "\\w+:$")).setFirstStringToTest("").setNbrofTokensForMatching(2);
				regEx.setConcatMode(ConcatMode.FIX_TOKENNBR_WITH_THEIRBLANKS);
				if (regEx.match(token) == null)
				{
					return false;
				}
				tokenlist.concat(token, 2, ConcatMode.FIX_TOKENNBR_WITHOUT_BLANKS);
				token.ind.alignAndLock(tokenlist.getZero().t0, 0);
				return true;
			}

			/// <summary>
			/// The first comma at the same bracket level as the getSPS token marks the statement as
			/// split and indents its continuation by the comma options. This happens once per
			/// statement, because the flag blocks repeats until an end or SQL start clears it.
			/// Commas under a header token are skipped.
			/// </summary>
			protected internal override void beautifyCommaIndent(Token token)
			{
				if (token.eq(","))
				{
					Token tokenSPS = token.getSPS();

					if (tokenSPS.eq(KG.SP_HEADER))
					{
						return;
					}

					if (token.getBracketLevel() == tokenSPS.getBracketLevel())
					{
						if (!token.now.isSpStmtSplitByComma())
						{
							if (gui.ist(Option.LBA_COMMA))
							{
								token.ind.setIndent(null, 1);
							}
							if (gui.ist(Option.LBB_COMMA))
							{
								token.ind.setIndent(1, null);
							}
							token.now.setSpStmtSplitByComma(true);
						}
					}
				}
			}

			/// <summary>
			/// An ELSE that also matches ELSE_CASE is left to other rules. IF and ELSE here get
			/// their body indent from indentBody instead of alignment.
			/// </summary>
			protected internal override bool beautifyIf(Token token)
			{
				if (token.isAlso(KN.IF))
				{
					token.lbr.setNbrOfLinebreaks(1, gui.ist(Option.LBA_IF) ? 1 : 0);
					indentBody(token);
					return true;
				}
				if (token.isAlso(KN.ELSE_IF))
				{
					if (token.isAlso(KN.ELSE_CASE))
					{
						return false;
					}
					token.lbr.setNbrOfLinebreaks(1, gui.ist(Option.LBA_IF_ELSE) ? 1 : 0);
					indentBody(token);
					return true;
				}

				return false;
			}

			/// <summary>
			/// IF, ELSE and WHILE govern the statement or BEGIN block after their condition. Before a
			/// BEGIN, and an ELSE before the IF of an ELSE IF, they add no indent level after
			/// themselves; one statement without BEGIN is one level in, and the token that ends it
			/// takes the level back for the statement after it, once for each IF, ELSE or WHILE it ends.
			/// </summary>
			private static void indentBody(Token token)
			{
				Token tBody = getBody(token);
				if (addsNoLevel(token, tBody))
				{
					token.ind.setIndentLevelsAfterT(0);
					return;
				}
				token.ind.setIndentLevelsAfterT(1);
				int levels = 0;
				Token tEnd = getEndOfBody(token, ref levels);
				// Min keeps the deepest step-back when several bodies end at one token. In IF a
				// WHILE b SET x = 1;, the IF pass counts both levels and sets -2 on ";". WHILE's
				// later -1 then loses to the min.
				tEnd.ind.setIndentLevelsAfterT(System.Math.Min(tEnd.ind.getIndentLevelsAfterT(), -levels));
			}

			private static bool addsNoLevel(Token token, Token tBody)
			{
				return tBody.isAlso(KG.SP_STMT_STARTER, KN.BEGIN) || token.isAlso(KN.ELSE_IF) && tBody.isAlso(KG.SP_STMT_STARTER, KN.IF);
			}

			/// <summary>
			/// The end of the body of an IF, ELSE or WHILE. A body that is an IF or WHILE ends with
			/// its own body, and an IF with the body of the ELSE after it: in T-SQL an ELSE belongs
			/// to the nearest IF. levels counts the IF, ELSE and WHILE whose bodies end at the token
			/// returned and that add a level.
			/// </summary>
			private static Token getEndOfBody(Token token, ref int levels)
			{
				Token tBody = getBody(token);
				levels += addsNoLevel(token, tBody) ? 0 : 1;
				if (!tBody.isAlso(KG.SP_STMT_STARTER, KN.IF) && !tBody.isAlso(KG.SP_STMT_STARTER, KN.WHILE))
				{
					return getEndOfStatement(tBody);
				}
				// outer holds the count from before the inner body. In IF a IF b x; ELSE y;, the
				// ELSE belongs to IF b, so the count goes back to outer and the outer IF ends at
				// y; with levels 2.
				int outer = levels;
				Token tEnd = getEndOfBody(tBody, ref levels);
				Token tElse = tokenlist.getNextNoComment(tEnd);
				if (tBody.isAlso(KN.IF) && tElse.isAlso(KG.SP_STMT_STARTER, KN.ELSE_IF))
				{
					levels = outer;
					tEnd = getEndOfBody(tElse, ref levels);
				}
				return tEnd;
			}

			/// <summary>
			/// The first token after the condition of an IF or WHILE, or after an ELSE.
			/// </summary>
			private static Token getBody(Token token)
			{
				// Walks over non-empty tokens until one is flagged isEndSP or the list ends, then
				// takes the next non-comment token.
				Token tEnd = token;
				while (!tEnd.roleStmt.isEndSP() && !tEnd.isLastToken())
				{
					tEnd = tEnd.getNextNonEmpty();
				}
				return tokenlist.getNextNoComment(tEnd);
			}

			/// <summary>
			/// A statement ends at its ";", or before the next statement on its bracket level; an SQL
			/// runs on through the SQL that follows it (INSERT … SELECT). A group of words (ROLLBACK
			/// TRAN) ends at its first token, whose levels the others take over; a BEGIN block at
			/// its END.
			/// </summary>
			private static Token getEndOfStatement(Token tStart)
			{
				// For a BEGIN, this first skips to the END whose align token is that BEGIN,
				// passing over nested pairs. It then walks to ";". It stops earlier before a token
				// at this bracket level or an outer one that is a delimiter other than ";", or
				// that starts an SP or DDL statement, or that starts SQL when tStart does not.
				Token token = tStart;
				while (tStart.isAlso(KG.SP_STMT_STARTER, KN.BEGIN) && !token.isLastToken() && !(token.isAlso(KN.END_BEGIN) && token.key.getAlignToken() == tStart))
				{
					token = token.getNextNonEmpty();
				}
				while (!token.isLastToken() && !token.eq(";"))
				{
					Token tNext = tokenlist.getNextNoCommentNoGroup(token);
					if (tNext.getBracketLevel() <= tStart.getBracketLevel() && (tNext.roleToken.isDelimiter() && tNext.notEq(";")
						|| tNext.roleStmt.isStartSP() || tNext.roleStmt.isStartDDL() || tNext.roleStmt.isStartSQL() && !tStart.roleStmt.isStartSQL()))
					{
						break;
					}
					token = tNext;
				}
				return token;
			}
		}

		public sealed class Teradata : BeautifierSP
		{
			/// <summary>
			/// Same split-by-comma and header rules as SQLServer, but a statement starter only
			/// steps back after a split statement. There is no IF, WHILE or label handling.
			/// </summary>
			protected internal override bool applyGui(Token token)
			{
				base.applyGui(token);

				if (token.roleToken.isNotInFormatZone())
				{
					return false;
				}

				if (token.roleStmt.isStartSP())
				{
					token.now.setSpStmtSplitByComma(false);
				}
				if (token.roleStmt.isEndSP())
				{
					if (token.now.isSpStmtSplitByComma())
					{
						token.ind.setIndent(-1, null);
						token.now.setSpStmtSplitByComma(false);
					}
				}

				if (token.getNextNonEmpty().roleStmt.isStartSQL())
				{
					if (token.now.isSpStmtSplitByComma())
					{
						token.ind.setIndent(null, -1);
						token.now.setSpStmtSplitByComma(false);
					}
				}

				if (token.isAlso(KG.SP_HEADER))
				{
					token.lbr.setNbrOfLinebreaks(null, 1);
					return true;
				}

				if (token.isAlso(KG.SP_STMT_STARTER))
				{
					if (token.getLastNonEmpty().now.isSpStmtSplitByComma())
					{
						token.ind.setIndent(-1, null);
					}
					return true;
				}

				return false;
			}

			/// <summary>
			/// Same split rule as SQLServer.beautifyCommaIndent: the first comma at the getSPS
			/// bracket level indents by the comma options and sets the flag.
			/// </summary>
			protected internal override void beautifyCommaIndent(Token token)
			{
				if (token.eq(","))
				{
					Token tokenSPS = token.getSPS();

					if (tokenSPS.eq(KG.SP_HEADER))
					{
						return;
					}

					if (token.getBracketLevel() == tokenSPS.getBracketLevel())
					{
						if (!token.now.isSpStmtSplitByComma())
						{
							if (gui.ist(Option.LBA_COMMA))
							{
								token.ind.setIndent(null, 1);
							}
							if (gui.ist(Option.LBB_COMMA))
							{
								token.ind.setIndent(1, null);
							}
							token.now.setSpStmtSplitByComma(true);
						}
					}
				}
			}
		}
	}

}
