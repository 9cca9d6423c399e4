using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.parser.regex;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.keyword
{
	/// <summary>
	/// Marks the reserved words, literals and the data types the VarType lists leave out. Runs after
	/// the function and data type parsers, so it only takes tokens that are no keyword yet; AND, OR,
	/// NOT and the concatenation operator get their KN in every case, because the beautifiers lay
	/// them out by it.
	/// </summary>
	public class ReservedWord
	{

		protected internal const KG KWG = KG.RESERVED_WORD;

		protected internal static MatchRulesRegex rexList;
		protected internal static MatchRulesRegex rexListInBrackets;
		protected internal static MatchRulesString stringList;

		protected internal static TokenList tokenlist;

		private static ReservedWord parser;
		private static DB saveCurrentDB;

		/// <summary>
		/// Lists are rebuilt only when the selected database differs from the one saved at the last
		/// build, so the same dialect is never added twice.
		/// </summary>
		public static void initParser(TokenList tl)
		{
			tokenlist = tl;
			OptionsApi appOptions = tokenlist.getGui();
			if (appOptions.ist(saveCurrentDB))
			{
				return;
			}

			saveCurrentDB = appOptions.getDb();

			// Must run before the dialect parser is created, because each dialect constructor
			// appends its own rules to the fresh lists built here.
			setGeneralMatchRules();

			switch (saveCurrentDB.innerEnumValue)
			{
				case com.velvotec.api.enums.DB.InnerEnum.ANYSQL:
					parser = new Oracle();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.ORACLE:
					parser = new Oracle();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.AZURE:
					parser = new SQLServer();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.SQLSERVER:
					parser = new SQLServer();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.SYBASE:
					parser = new SQLServer();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.MYSQL:
					parser = new MySQL();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.POSTGRESQL:
					parser = new PostgreSQL();
					break;
				// Redshift, Vertica and Yellowbrick share the PostgreSQL list.
				case com.velvotec.api.enums.DB.InnerEnum.REDSHIFT:
					parser = new PostgreSQL();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.VERTICA:
					parser = new PostgreSQL();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.YELLOWBRICK:
					parser = new PostgreSQL();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.SNOWFLAKE:
					parser = new Snowflake();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.TERADATA:
					parser = new Teradata();
					break;
				default:
					parser = new ReservedWord();
					break;
			}

			// Sorting and finish run after the constructor has added its words, so the dialect's
			// entries are included in both.
			rexList.getRegexList().Sort();
			rexListInBrackets.getRegexList().Sort();
			stringList.finish();
		}

		private static void setGeneralMatchRules()
		{
			rexList = new MatchRulesRegex(KG.RESERVED_WORD);
			rexListInBrackets = new MatchRulesRegex(KG.RESERVED_WORD);
			stringList = new MatchRulesString(KG.RESERVED_WORD);

			// Reserved words of several words are grouped, so no line break splits them.
			rexList.add("is +not +null$", KN.UNDEF);
			rexList.add("is +null$", KN.UNDEF);
			rexList.add("not +null$", KN.UNDEF);
			rexList.add("not +like$", KN.UNDEF);
			rexList.add("not +between$", KN.UNDEF);
			rexList.add("not +in$", KN.UNDEF);
			rexList.add("partition +by$", KN.PARTITION_BY);
			rexList.add("primary +key$", KN.UNDEF);
			rexList.add("foreign +key$", KN.UNDEF);
			rexList.add("nulls +(first|last)$", KN.UNDEF);
			rexList.add("for +each +row$", KN.UNDEF);

			// Inside brackets the clause words are no clause of the statement: OVER (ORDER BY …),
			// WITHIN GROUP (ORDER BY …), the frame of a window.
			rexListInBrackets.add("order +by$", KN.UNDEF);
			rexListInBrackets.add("group +by$", KN.UNDEF);
			rexListInBrackets.add("(rows|range) +between$", KN.UNDEF);
			rexListInBrackets.add("unbounded +(preceding|following)$", KN.UNDEF);
			rexListInBrackets.add("current +row$", KN.UNDEF);

			((List<string>)stringList.getStringList()).AddRange(new List<string>
			{
				// reserved words
				"after",
				"all",
				"any",
				"as",
				"asc",
				"before",
				"between",
				"by",
				"cascade",
				"case",
				"check",
				"collate",
				"constraint",
				"cross",
				"cursor",
				"default",
				"desc",
				"distinct",
				"else",
				"end",
				"escape",
				"exists",
				"following",
				"for",
				"full",
				"in",
				"inner",
				"inout",
				"is",
				"join",
				"like",
				"natural",
				"not",
				"on",
				"out",
				"outer",
				"output",
				"over",
				"preceding",
				"references",
				"rows",
				"some",
				"then",
				"unbounded",
				"unique",
				"when",
				"with",
				"within",
				// literals
				"current_date",
				"current_time",
				"current_timestamp",
				"current_user",
				"false",
				"null",
				"true",
				// data types not in the VarType lists
				"blob",
				"clob",
				"double",
				"interval",
				"nchar",
				"precision",
				"varying"
			});
		}

		/// <summary>
		/// Every token not skipped by skipValues is checked once.
		/// </summary>
		public static void parse(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();

			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				parser.parse(token);
			}
		}

		/// <summary>
		/// Runs after the bracket categories are set: words that are clause keywords on the
		/// statement's level (ORDER BY, GROUP BY) are reserved words inside a bracket.
		/// </summary>
		public static void parseInBrackets(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();

			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				parser.parseInBrackets(token);
			}
		}

		protected internal virtual void parse(Token token)
		{
			if (parseOperator(token))
			{
				return;
			}

			if (token.isKeyword() || token.roleToken.isAlias())
			{
				return;
			}

			// Regex rules take priority; the plain string list is consulted only when no regex
			// rule matched.
			bool isMatched = rexList.match(token);
			if (!isMatched)
			{
				isMatched = stringList.match(token);
			}

			if (isMatched && TokenDebug.isDebug())
			{
				token.dbg.addStack("reserved: " + token.key.getKN().ToString());
			}
		}

		/// <summary>
		/// AND and OR get AND_OR besides the WHERE, HAVING or JOIN marks SQLStructure gave them, and
		/// AND_OR_CASE inside a CASE. NOT gets NOT, so a bracket after it is a condition, and ||
		/// gets CONCAT outside DDL.
		/// </summary>
		protected internal virtual bool parseOperator(Token token)
		{
			if (token.eqLc("and", "or"))
			{
				token.key.addMatchedKeyword(KG.RESERVED_WORD, KN.AND_OR);
				if (token.roleToken.isInCase())
				{
					token.key.addMatchedKeyword(KG.RESERVED_WORD, KN.AND_OR_CASE);
				}
				return true;
			}

			if (token.eqLc("not") && !token.isKeyword())
			{
				// NOT NULL, NOT LIKE, NOT IN and NOT BETWEEN are grouped as one reserved word.
				if (rexList.match(token))
				{
					return true;
				}
				token.key.addMatchedKeyword(KG.RESERVED_WORD, KN.NOT);
				return true;
			}

			if (token.eq("||") && !token.roleStmt.isInDDL())
			{
				token.key.addMatchedKeyword(KG.RESERVED_WORD, KN.CONCAT);
				return true;
			}

			return false;
		}

		protected internal virtual void parseInBrackets(Token token)
		{
			if (token.getBracket().getIndex() == 0)
			{
				return;
			}

			if (token.isKeyword() || token.roleToken.isAlias())
			{
				return;
			}

			rexListInBrackets.match(token);
		}





		protected internal class Oracle : ReservedWord
		{
			protected internal Oracle():base()
			{
				rexList.add("connect +by( +nocycle)?( +prior)?$", KN.UNDEF);
				rexList.add("start +with$", KN.UNDEF);

				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"exception",
					"level",
					"nclob",
					"nvarchar2",
					"prior",
					"raw",
					"rownum",
					"sysdate",
					"systimestamp"
				});
			}
		}





		protected internal class SQLServer : ReservedWord
		{
			protected internal SQLServer():base()
			{
				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"datetimeoffset",
					"identity",
					"image",
					"nolock",
					"ntext",
					"percent",
					"rowversion",
					"smalldatetime",
					"smallmoney",
					"sql_variant",
					"ties",
					"top",
					"varbinary",
					"xml"
				});
			}
		}





		protected internal class MySQL : ReservedWord
		{
			protected internal MySQL():base()
			{
				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"auto_increment",
					"longtext",
					"mediumint",
					"mediumtext",
					"separator",
					"tinytext",
					"unsigned",
					"varbinary"
				});
			}
		}





		protected internal class PostgreSQL : ReservedWord
		{
			protected internal PostgreSQL():base()
			{
				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"bigserial",
					"bytea",
					"ilike",
					"json",
					"jsonb",
					"lateral",
					"returning",
					"smallserial",
					"uuid"
				});
			}
		}





		protected internal class Snowflake : ReservedWord
		{
			protected internal Snowflake():base()
			{
				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"ilike",
					"lateral",
					"top",
					"variant"
				});
			}
		}





		protected internal class Teradata : ReservedWord
		{
			protected internal Teradata():base()
			{
				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"byteint",
					"casespecific",
					"format",
					"title"
				});
			}
		}
	}
}
