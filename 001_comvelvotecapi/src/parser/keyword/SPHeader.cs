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
	using MatchResult = parser.regex.MatchResult;
	using MatchRulesRegex = parser.regex.MatchRulesRegex;
	using OptionsApi = options.OptionsApi;
	using Token = tokens.token.Token;
	using TokenList = tokens.token.TokenList;
	using TokenDebug = com.velvotec.utilities.java.TokenDebug;

	/// <summary>
	/// Finds the headers of stored procedures and functions: "create procedure name",
	/// "create or alter function name", "create or replace procedure name" ... The verb, the
	/// object kind and the name form one keyword group (KG.SP_HEADER, KN.PROCEDURE_HEADER or
	/// KN.FUNCTION_HEADER). A parameter list in brackets right after the name is marked for
	/// BracketCategory through the match action.
	/// </summary>
	public class SPHeader
	{
		protected internal const KG KWG = KG.SP_HEADER;

		protected internal static MatchRulesRegex rexList;
		protected internal static TokenList tokenlist;
		private static SPHeader parser;
		private static DB saveCurrentDB;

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
				case DB.InnerEnum.ANYSQL:
					parser = new Oracle();
					break;
				case DB.InnerEnum.AZURE:
					parser = new SQLServer();
					break;
				case DB.InnerEnum.DB2:
					parser = new DB2();
					break;
				case DB.InnerEnum.ORACLE:
					parser = new Oracle();
					break;
				case DB.InnerEnum.SQLSERVER:
					parser = new SQLServer();
					break;
				case DB.InnerEnum.SNOWFLAKE:
					parser = new SQLServer();
					break;
				case DB.InnerEnum.TERADATA:
					parser = new DB2();
					break;
				default:
					parser = new SPHeader();
					break;
			}
			rexList.getRegexList().Sort();
		}

		/// <summary>
		/// The header starts on a new line at the left; the parameters after it are indented one
		/// level.
		/// </summary>
		public static void applyRegexActionsDefault(Token token)
		{
			MatchAction act = token.key.getKeywordMatchActions(KG.SP_HEADER);
			if (act == null || act.getLbB() == null)
			{
				token.lbr.setNbrOfLinebreaks(1, null);
			}
			if (act == null || act.getIndA() == null)
			{
				token.ind.setIndent(null, 1);
			}
		}

		private static void setGeneralMatchRules()
		{
			rexList = new MatchRulesRegex(KG.SP_HEADER);
			// The name ends the group (\S+), so TokenList.groupTokens marks it as a name.
			rexList.add(@"(create|alter)( +or +(replace|alter))? +proc(edure)? +\S+", KN.PROCEDURE_HEADER);
			rexList.add(@"(create|alter)( +or +(replace|alter))? +function +\S+", KN.FUNCTION_HEADER);
			// A package holds procedures and functions: its IS or AS opens them as a procedure's
			// opens its declarations, and its END closes them.
			rexList.add(@"create( +or +replace)? +package( +body)? +\S+", KN.CREATE_PACKAGE);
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
			MatchResult result = null;
			foreach (Regex rex in rexList.getRegexList())
			{
				MatchResult r = rex.match(token);
				if (r != null && (result == null || r.getNbrOfTokensToConcat() > result.getNbrOfTokensToConcat()))
				{
					result = r;
				}
			}
			if (result == null)
			{
				return;
			}
			if (TokenDebug.isDebug())
			{
				token.dbg.addStack("RegexString matched: " + result.getMatchedRegex().getRegexString());
				token.dbg.addStack(result.getNbrOfTokensToConcat() + " tokens matched: " + result.getMatchedString());
			}
			token.groupTokens(result);

			// A bracket right after the name holds the parameters; without it (T-SQL "@p int, ...")
			// the next bracket belongs to a data type and must not be taken for the list.
			Token tName = token;
			for (int k = 1; k < result.getNbrOfTokensToConcat(); k++)
			{
				tName = tokenlist.getNextNoComment(tName);
			}
			if (tokenlist.getNextNoComment(tName).eq("("))
			{
				token.key.addMatchedKeyword(KWG, result.getKeywordName(), null, null, null, 1, Action.NEXT_BR_IN_SAME_STMT_HAS_SP_PARMLIST);
			}
			else
			{
				token.key.addMatchedKeyword(KWG, result.getKeywordName(), null, 1, null, 1);
			}
		}

		public static SPHeader getParser()
		{
			return parser;
		}

		protected internal class Oracle : SPHeader
		{
			protected internal Oracle()
			{
				rexList.add(@"create( +or +replace)?( +editionable| +noneditionable)? +procedure +\S+", KN.PROCEDURE_HEADER);
				rexList.add(@"create( +or +replace)?( +editionable| +noneditionable)? +function +\S+", KN.FUNCTION_HEADER);
				rexList.add(@"create( +or +replace)? +trigger +\S+", KN.PROCEDURE_HEADER);
				// A procedure or function of a package, or of the declarations of a block.
				rexList.add(@"procedure +\S+", KN.PROCEDURE_HEADER);
				rexList.add(@"function +\S+", KN.FUNCTION_HEADER);
			}
		}

		protected internal class DB2 : SPHeader
		{
			protected internal DB2()
			{
				rexList.add(@"(create|replace)( +or +replace)? +trigger +\S+", KN.PROCEDURE_HEADER);
				rexList.add(@"replace +procedure +\S+", KN.PROCEDURE_HEADER);
			}
		}

		protected internal class SQLServer : SPHeader
		{
			protected internal SQLServer()
			{
				rexList.add(@"(create|alter)( +or +alter)? +trigger +\S+", KN.PROCEDURE_HEADER);
			}
		}
	}

}
