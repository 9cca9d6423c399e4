using System;

namespace com.velvotec.api.parser.keyword
{
	using KG = enums.KG;
	using KN = enums.KN;
	using Action = enums.Action;
	using Skip = enums.Skip;
	using DB = enums.DB;
	using MatchAction = parser.regex.MatchAction;
	using MatchRulesRegex = parser.regex.MatchRulesRegex;
	using OptionsApi = options.OptionsApi;
	using Token = tokens.token.Token;
	using TokenList = tokens.token.TokenList;
	using TokenDebug = com.velvotec.utilities.java.TokenDebug;

	/// <summary>
	/// Finds the start of DDL statements: the verb and the object kind as one keyword group
	/// ("create table", "alter index", "create or replace view", "drop procedure"). Procedure and
	/// function headers that open a body, and packages, are left to SPHeader.
	/// </summary>
	public class DDLMaster
	{
		protected internal const KG KWG = KG.DDL_MASTER;

		protected internal static MatchRulesRegex rexList;
		protected internal static TokenList tokenlist;
		private static DDLMaster parser;
		private static DB saveCurrentDB;

		public static void initParser(TokenList tl)
		{
			tokenlist = tl;
			OptionsApi gui = tokenlist.getGui();
			// The rules depend only on the database dialect, so they are kept when it has not
			// changed since the last call.
			if (gui.ist(saveCurrentDB))
			{
				return;
			}
			saveCurrentDB = gui.getDb();
			// Must run before the subclass is created, because each subclass constructor appends
			// its dialect rules to the new rexList.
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
					parser = new Teradata();
					break;
				default:
					parser = new DDLMaster();
					break;
			}
			rexList.getRegexList().Sort();
		}

		/// <summary>
		/// A DDL statement starts on a new line; the lines it wraps into are indented one level.
		/// </summary>
		public static void applyRegexActionsDefault(Token token)
		{
			MatchAction act = token.key.getKeywordMatchActions(KG.DDL_MASTER);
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
			rexList = new MatchRulesRegex(KG.DDL_MASTER);

			rexList.add("create( +(global|local))?( +(temporary|temp))? +table$", KN.CREATE_TABLE);
			rexList.add("create( +unique)?( +(clustered|nonclustered))? +index$", KN.CREATE_INDEX);
			rexList.add("create( +or +replace)? +view$", KN.CREATE_ALTER_VIEW);
			rexList.add("create( +or +replace)? +type$", KN.CREATE_TYPE);
			rexList.add("create +(schema|sequence|synonym|database|role|user)$", KN.UNDEF);

			rexList.add("alter +table$", KN.ALTER_TABLE);
			rexList.add("alter +index$", KN.ALTER_INDEX);
			rexList.add("alter +view$", KN.CREATE_ALTER_VIEW);
			rexList.add("alter +(schema|sequence|database|role|user)$", KN.UNDEF);

			rexList.add("drop +(table|view|index|procedure|proc|function|trigger|type|package|schema|sequence|synonym|database|role|user)$", KN.UNDEF);
			rexList.add("truncate +table$", KN.TRUNCATE_TABLE);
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
			if (rexList.match(token))
			{
				if (TokenDebug.isDebug())
				{
					token.dbg.addStack("DDL master: " + token.key.getKN().ToString());
				}
			}
		}

		public static DDLMaster getParser()
		{
			return parser;
		}

		protected internal class Oracle : DDLMaster
		{
			protected internal Oracle()
			{
				rexList.add("create( +or +replace)?( +(no)?force)?( +editionable| +noneditionable)? +view$", KN.CREATE_ALTER_VIEW);
				rexList.add("create( +or +replace)? +type( +body)?$", KN.CREATE_TYPE);
				rexList.add("create +global +temporary +table$", KN.CREATE_TABLE);
				rexList.add("create( +unique| +bitmap)? +index$", KN.CREATE_INDEX);
			}
		}

		protected internal class DB2 : DDLMaster
		{
			protected internal DB2()
			{
				rexList.add("create( +or +replace)? +alias$", KN.UNDEF);
				rexList.add("declare +global +temporary +table$", KN.CREATE_TABLE);
			}
		}

		protected internal class SQLServer : DDLMaster
		{
			protected internal SQLServer()
			{
				rexList.add("create +or +alter +view$", KN.CREATE_ALTER_VIEW);
				rexList.add("create( +unique)?( +(clustered|nonclustered))? +columnstore +index$", KN.CREATE_INDEX);
				rexList.add("drop +(table|view|index|procedure|proc|function|trigger|type|schema|sequence|synonym) +if +exists$", KN.UNDEF);
			}
		}

		protected internal class Teradata : DDLMaster
		{
			protected internal Teradata()
			{
				rexList.add("create( +(set|multiset))?( +(global +temporary|volatile))? +table$", KN.CREATE_TABLE);
				rexList.add("(create +|replace +|create +or +replace +)view$", KN.CREATE_ALTER_VIEW);
			}
		}
	}

}
