/*
 * Recognizes the keywords that begin SQL statements (select, insert, update, delete, merge, fetch
 * and set operators) and common table expression heads in a token list. initParser must run before
 * parse. It stores the token list and, unless the options already report the saved database,
 * rebuilds the shared static rule list and picks a dialect subclass whose constructor appends its
 * own rules to that same list before it is sorted. parse then hands each token to the chosen
 * instance. A static inSQL flag, set by a rule match and cleared by ";", decides whether a token
 * is tested as a WITH head.
 */
using System;
using System.Runtime.CompilerServices;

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
	using Option = options.Option;
	using OptionsApi = options.OptionsApi;
	using Token = tokens.token.Token;
	using TokenList = tokens.token.TokenList;
	using TokenDebug = com.velvotec.utilities.java.TokenDebug;

	public class SQLMaster
	{
		protected internal const KG KWG = KG.SQL_MASTER;

		/// <summary>
		/// Shared by the base class and every dialect subclass, whose constructors add to it, so it
		/// must exist before a subclass is constructed.
		/// </summary>
		protected internal static MatchRulesRegex rexList;
		protected internal static TokenList tokenlist;
		private static SQLMaster parser;
		/// <summary>
		/// The database the current rule list and parser were built for, used to skip an expensive
		/// rebuild.
		/// </summary>
		private static DB saveCurrentDB;
		private static Regex regexWITH_CTE_Head;
		private static Regex regexWITH_CTE_Name;
		/// <summary>
		/// True from a matched statement keyword until the next ";"; while it is true, WITH is not
		/// checked as a CTE head.
		/// </summary>
		private static bool inSQL;

		public static void initParser(TokenList tl)
		{
			inSQL = false;
			// Only when this head pattern fits, for example "with recursive t as (", is the
			// shorter name pattern used to group "with recursive t".
			regexWITH_CTE_Head = new Regex(@"with( +recursive)? +\S+( +as)? *\(");
			regexWITH_CTE_Name = new Regex(@"with +(recursive +)?\S+", KG.SQL_MASTER, KN.WITH_CTE);
			tokenlist = tl;
			OptionsApi gui = tokenlist.getGui();
			// Same database as last time: the existing rules and parser instance are kept.
			if (gui.ist(saveCurrentDB))
			{
				return;
			}
			//it is expensive to reCreate the parser, so do it only when needed
			saveCurrentDB = gui.getDb();
			// Must come before the switch, because the dialect constructors add to the list it
			// creates.
			setGeneralMatchRules();
			switch (saveCurrentDB.innerEnumValue)
			{
				// ANYSQL takes the Oracle rules; AZURE and SNOWFLAKE share the SQLServer rules.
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
					parser = new SQLMaster();
					break;
			}
			// Sorted only after the dialect rules have been added, so they are ordered together
			// with the general ones.
			rexList.getRegexList().Sort();
		}

		/// <summary>
		/// Supplies defaults when the keyword has no matching action or that action leaves getLbB
		/// or getIndA null: one line break, and an indent of 2 with IND_DOUBLEMASTERKEYWORD,
		/// otherwise 1.
		/// </summary>
		public static void applyRegexActionsDefault(Token token)
		{
			MatchAction act = token.key.getKeywordMatchActions(KG.SQL_MASTER);
			if (act == null || act.getLbB() == null)
			{
				token.lbr.setNbrOfLinebreaks(1, null);
			}
			if (act == null || act.getIndA() == null)
			{
				OptionsApi gui = token.getTokenlist().getGui();
				token.ind.setIndent(null, gui.ist(Option.IND_DOUBLEMASTERKEYWORD) ? 2 : 1);
			}
		}

		private static void setGeneralMatchRules()
		{
			rexList = new MatchRulesRegex(KG.SQL_MASTER);
			rexList.add("select$", KN.SELECT);
			rexList.add("select +(distinct|all)$", KN.SELECT);

			rexList.add("insert$", KN.INSERT, Action.GUI);
			rexList.add("insert +into$", KN.INSERT, Action.GUI);
			rexList.add("update$", KN.UPDATE);
			rexList.add("delete$", KN.DELETE);
			rexList.add("merge$", KN.MERGE);
			rexList.add("fetch$", KN.FETCH);

			rexList.add("intersect$", KN.UNION);
			rexList.add("except$", KN.UNION);
			rexList.add("minus$", KN.UNION);
			rexList.add("union$", KN.UNION);
			rexList.add("union +all$", KN.UNION);
		}

		public static void parse(params Skip[] skipValues)
		{
			// Resetting the index lets parse run over the same list again.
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
			// A semicolon ends the statement, so a following WITH can again start a CTE.
			if (token.eq(";"))
			{
				inSQL = false;
				return;
			}
			if (rexList.match(token))
			{
				inSQL = true;
				return;
			}
			if (!inSQL)
			{
				parser.parseWITH_CTE(token);
			}
		}

		protected internal virtual bool parseWITH_CTE(Token token)
		{
			Token pre = tokenlist.getLastNoComment(token);
			// In "start with", WITH is not a CTE head, so nothing is grouped.
			if (token.eqIgnoreCase("with") && pre.eqIgnoreCase("start"))
			{
				return false;
			}
			MatchResult result = regexWITH_CTE_Head.match(token);
			if (result != null)
			{
				result = regexWITH_CTE_Name.match(token);
				if (result != null)
				{
					if (TokenDebug.isDebug())
					{
						token.dbg.addStack("RegexString matched: " + result.getMatchedRegex().getRegexString());
						token.dbg.addStack(result.getNbrOfTokensToConcat() + " tokens matched: " + result.getMatchedString());
					}
					// The matched keyword is recorded, then the matched tokens are joined into
					// this one.
					token.key.addMatchedKeyword(result);
					token.groupTokens(result);
					return true;
				}
			}
			return false;
		}

		public static SQLMaster getParser()
		{
			return parser;
		}

		protected internal class Oracle : SQLMaster
		{
			protected internal Oracle()
			{
				// These patterns have no "$", so they can also match a longer token sequence.
				rexList.add("insert +first", KN.INSERT_FIRST);
				rexList.add("insert +all", KN.INSERT_ALL);
				rexList.add("merge +into", KN.MERGE);
			}	
		}

		protected internal class DB2 : SQLMaster
		{
			protected internal DB2()
			{
				rexList.add("merge +into", KN.MERGE);
				// Registered under the SQL_STRUCTURE group rather than this master group.
				rexList.add("fetch +first", KG.SQL_STRUCTURE, KN.FETCH_FIRST, 1, null, null, null);
			}
		}

		protected internal class SQLServer : SQLMaster
		{
			protected internal SQLServer()
			{
				// Takes in the whole TOP clause, for example "select distinct top (10) percent".
				rexList.add(@"select +(distinct +)?top *(\( *)?\S+ *(\) *)?(percent *)?(with ties)?", KN.UNDEF);
				rexList.add("merge$", KN.MERGE);
				rexList.add(@"open( +global)? +\S+", 1, 1, null, 0);
				rexList.add(@"close( +global)? +\S+", 1, 1, null, 0);
				rexList.add(@"deallocate( +global)? +\S+", 1, null, null, 0);
				rexList.add("fetch( +next| +prior| +first| +last| +absolute| +relative)", KN.FETCH, 1, null, null, null);
			}
		}

		protected internal class Teradata : SQLMaster
		{
			protected internal Teradata()
			{
				// Teradata's abbreviated statement keywords, each end-anchored like the general
				// rules.
				rexList.add("ins( +into)?$", KN.INSERT, Action.GUI);
				rexList.add("upd$", KN.UPDATE);
				rexList.add("sel$", KN.SELECT);
				rexList.add("del$", KN.DELETE);
				rexList.add("merge( +into)?$", KN.MERGE);
			}
		}
	}

}
