using System;
using System.Collections.Generic;

namespace com.velvotec.api.parser.keyword
{
	using KG = enums.KG;
	using KN = enums.KN;
	using Action = enums.Action;
	using Skip = enums.Skip;
	using DB = enums.DB;
	using Regex = parser.regex.Regex;
	using MatchAction = parser.regex.MatchAction;
	using MatchRulesRegex = parser.regex.MatchRulesRegex;
	using OptionsApi = options.OptionsApi;
	using Token = tokens.token.Token;
	using TokenList = tokens.token.TokenList;
	using TokenDebug = com.velvotec.utilities.java.TokenDebug;

	/// <summary>
	/// The words that start a statement of a stored procedure. Plain statements (DECLARE, SET,
	/// RETURN, EXEC, PRINT, COMMIT …) get KG.SP_STMT_STARTER here. The flow words (BEGIN, END, IF,
	/// ELSE, WHILE, LOOP and the CASE words) get a tentative keyword (KG.TEMP) only: what they are
	/// (END of a BEGIN or of a CASE, ELSE of an IF or of a CASE) is decided on the stack by
	/// SPSFlowControl.
	/// </summary>
	public class SPStatement
	{
		protected internal const KG KWG = KG.SP_STMT_STARTER;

		protected internal static MatchRulesRegex rexList;
		protected internal static TokenList tokenlist;
		private static SPStatement parser;
		private static DB saveCurrentDB;
		private static IList<Regex> tempRules;

		public static void initParser(TokenList tl)
		{
			tokenlist = tl;
			OptionsApi gui = tokenlist.getGui();
			if (gui.ist(saveCurrentDB))
			{
				return;
			}
			saveCurrentDB = gui.getDb();
			setGeneralMatchRules();
			switch (saveCurrentDB.innerEnumValue)
			{
				case DB.InnerEnum.AZURE:
					parser = new SQLServer();
					break;
				case DB.InnerEnum.SQLSERVER:
					parser = new SQLServer();
					break;
				case DB.InnerEnum.SNOWFLAKE:
					parser = new SQLServer();
					break;
				case DB.InnerEnum.SYBASE:
					parser = new SQLServer();
					break;
				case DB.InnerEnum.DB2:
					parser = new DB2();
					break;
				case DB.InnerEnum.TERADATA:
					parser = new DB2();
					break;
				default:
					parser = new Oracle();
					break;
			}
			rexList.getRegexList().Sort();
			// Inside an SQL or a DDL only the tentative flow words are looked for; the second pass
			// keeps those of a CASE there.
			tempRules = new List<Regex>();
			foreach (Regex rex in rexList.getRegexList())
			{
				if (rex.getKeywordGroup() == KG.TEMP)
				{
					tempRules.Add(rex);
				}
			}
		}

		private static void setGeneralMatchRules()
		{
			rexList = new MatchRulesRegex(KG.SP_STMT_STARTER);
			rexList.add("declare$", KN.DECLARE);
			rexList.add("set$", KN.SET_IN_SP);
			rexList.add("return$", KN.RETURN);
			rexList.add("(exec|execute)$", KN.UNDEF);
			rexList.add("print$", KN.UNDEF);
			rexList.add("call$", KN.UNDEF);
			rexList.add("commit( +(work|tran|transaction))?$", KN.COMMIT_WORK);
			rexList.add("rollback( +(work|tran|transaction))?$", KN.UNDEF);
			rexList.add("goto$", KN.UNDEF);

			rexList.add("begin$", KG.TEMP, KN.BEGIN);
			rexList.add("end$", KG.TEMP, KN.END);
			rexList.add("if$", KG.TEMP, KN.IF);
			rexList.add("else$", KG.TEMP, KN.ELSE_IF);
			rexList.add("while$", KG.TEMP, KN.WHILE);
			rexList.add("case$", KG.TEMP, KN.CASE);
			rexList.add("when$", KG.TEMP, KN.WHEN);
			rexList.add("then$", KG.TEMP, KN.THEN);
		}

		public static void parse(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);
				parser.parse(token);
			}
		}

		/*
		this method is called for every token once till parse is ready
		*/
		private void parse(Token token)
		{
			// The tentative keyword of an earlier pass (DDLStructure) is cleared.
			token.key.addMatchedKeyword(KG.TEMP, KN.UNDEF);

			// "END" at the end of its line is a plain END: "END" + "IF …" on the next line are two
			// statements, not END IF.
			Token next = tokenlist.getNextNoComment(token);
			if (token.eqLc("end") && next != tokenlist.getZero().t0 && next.inp.getNbrOfLinebreaks() > 0)
			{
				token.key.addMatchedKeyword(KG.TEMP, KN.END);
				return;
			}

			// The SET of an UPDATE and the like belong to their SQL: no statement starts there.
			if (isInSQLorDDL(token))
			{
				rexList.match(token, tempRules);
				return;
			}
			rexList.match(token);
		}

		private static bool isInSQLorDDL(Token token)
		{
			if (token.roleStmt.isInDDL())
			{
				return true;
			}
			return token.roleStmt.isInSQLSemicolon() && !token.roleStmt.isStartSQL();
		}

		/// <summary>
		/// Second pass over the tentative flow words: one that lies in an SQL or a DDL is SQL there
		/// (MySQL's IF(…) function, DROP … IF EXISTS, a column named begin), not the start of a
		/// block, and loses its tentative keyword. The CASE words stay for SPSFlowControl.
		/// </summary>
		public static void parse2ndPassTokenisSQL(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);
				if (!isInSQLorDDL(token))
				{
					continue;
				}
				if (token.key.getTempMatchedKeyword().eq(KN.IF) || token.key.getTempMatchedKeyword().eq(KN.WHILE)
					|| token.key.getTempMatchedKeyword().eq(KN.BEGIN) || token.key.getTempMatchedKeyword().eq(KN.LOOP))
				{
					if (TokenDebug.isDebug())
					{
						token.dbg.addStack("SP flow word in SQL/DDL: " + token.key.getTempMatchedKeyword().getKName().ToString());
					}
					token.key.addMatchedKeyword(KG.TEMP, KN.UNDEF);
				}
			}
		}

		public static SPStatement getParser()
		{
			return parser;
		}

		/// <summary>
		/// A statement of a procedure, and a header word such as AS or RETURNS, starts on a new
		/// line. The words of a CASE are left to the CASE rules.
		/// </summary>
		public virtual void applyRegexActionsDefault(Token token)
		{
			if (token.isAlso(KN.CASE, KN.WHEN_CASE, KN.THEN_CASE, KN.ELSE_CASE, KN.END_CASE))
			{
				return;
			}
			MatchAction act = token.key.getKeywordMatchActions(KG.SP_STMT_STARTER);
			if (act == null)
			{
				act = token.key.getKeywordMatchActions(KG.SP_HEADER_STRUCTURE);
			}
			if (act == null || act.getLbB() == null)
			{
				token.lbr.setNbrOfLinebreaks(1, null);
			}
		}

		protected internal class Oracle : SPStatement
		{
			protected internal Oracle()
			{
				rexList.add("(elsif|elseif)$", KG.TEMP, KN.ELSE_IF);
				rexList.add("end +if$", KG.TEMP, KN.END_IF);
				rexList.add("end +loop$", KG.TEMP, KN.END_LOOP);
				rexList.add("end +case$", KG.TEMP, KN.END);
				rexList.add("end +while$", KG.TEMP, KN.END_LOOP);
				rexList.add("loop$", KG.TEMP, KN.LOOP);
				// WHILE … DO and FOR … DO: DO opens the body as LOOP does.
				rexList.add("do$", KG.TEMP, KN.LOOP);
				rexList.add("exception$", KG.TEMP, KN.EXCEPTION);
				rexList.add("open$", KN.UNDEF);
				rexList.add("close$", KN.UNDEF);
				rexList.add("exit$", KN.UNDEF);
				rexList.add("raise$", KN.UNDEF);
			}
		}

		protected internal class DB2 : Oracle
		{
			protected internal DB2()
			{
				rexList.add("end +for$", KG.TEMP, KN.END_LOOP);
				rexList.add("end +repeat$", KG.TEMP, KN.END_LOOP);
				rexList.add("repeat$", KG.TEMP, KN.LOOP);
				rexList.add("leave$", KN.UNDEF);
				rexList.add("iterate$", KN.UNDEF);
				rexList.add("signal$", KN.UNDEF);
			}
		}

		protected internal class SQLServer : SPStatement
		{
			protected internal SQLServer()
			{
				rexList.add("begin +(distributed +)?(tran|transaction)$", KN.BEGIN_TRANS);
				rexList.add("begin +(try|catch)$", KG.TEMP, KN.BEGIN);
				rexList.add("end +(try|catch)$", KG.TEMP, KN.END);
				rexList.add("save +(tran|transaction)$", KN.UNDEF);
				rexList.add("raiserror$", KN.UNDEF);
				rexList.add("throw$", KN.UNDEF);
				rexList.add("waitfor$", KN.UNDEF);
				rexList.add("break$", KN.UNDEF);
				rexList.add("continue$", KN.UNDEF);
				rexList.add("use$", KN.UNDEF);
			}
		}
	}

}
