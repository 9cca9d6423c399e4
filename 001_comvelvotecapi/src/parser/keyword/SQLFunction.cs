/*
 * Marks function calls in a token list for the chosen SQL dialect. initParser stores the token
 * list and rebuilds the shared static rule lists only when appOptions.ist(saveCurrentDB) is false.
 * The rebuild first fills the general word list, then builds one dialect subclass whose
 * constructor appends that dialect's words and DECODE/IIF regex rules to the same static lists,
 * then sorts the rules and builds the word lookup. parse walks the tokens and hands each one to
 * that single instance. initParser must therefore have run before parse.
 */
using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.parser.regex;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.keyword
{
	/// <summary>
	/// Marks the built-in functions of a statement: a known function word directly followed by its
	/// opening bracket. Functions whose argument list gets its own comma layout (DECODE, IIF) are
	/// put in KG.MY_SQL_FUNCTION, which BracketCategory turns into a function-list bracket.
	/// </summary>
	public class SQLFunction
	{

		protected internal const KG KWG = KG.SQL_FUNCTION;

		/// <summary>
		/// Static and shared by every subclass, so each dialect constructor fills these same two
		/// lists instead of lists of its own.
		/// </summary>
		protected internal static MatchRulesRegex rexList;
		protected internal static MatchRulesString stringList;

		protected internal static TokenList tokenlist;

		/// <summary>
		/// The dialect instance built by initParser. Its class decides only which words were
		/// appended; every subclass inherits the base parse(Token).
		/// </summary>
		private static SQLFunction parser;
		/// <summary>
		/// The dialect the current lists were built for. It stays null until the first rebuild.
		/// </summary>
		private static DB saveCurrentDB;

		public static void initParser(TokenList tl)
		{
			// This is set before the early return, so a new token list is used even when the rules
			// from the last call are kept.
			tokenlist = tl;
			OptionsApi appOptions = tokenlist.getGui();
			if (appOptions.ist(saveCurrentDB))
			{
				return;
			}

			// From here on the static lists are rebuilt for this dialect.
			saveCurrentDB = appOptions.getDb();

			// Must run before the dialect parser is created, because each dialect constructor
			// appends its own words to the fresh lists built here.
			setGeneralMatchRules();

			// ANYSQL uses the Oracle words. Azure and Sybase share the SQL Server set, and
			// Redshift, Vertica and Yellowbrick share the PostgreSQL set. Any other dialect gets
			// only the general words and no regex rule.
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
				case com.velvotec.api.enums.DB.InnerEnum.MSACCESS:
					parser = new MSAccess();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.MYSQL:
					parser = new MySQL();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.POSTGRESQL:
					parser = new PostgreSQL();
					break;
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
				case com.velvotec.api.enums.DB.InnerEnum.DB2:
					parser = new DB2();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.TERADATA:
					parser = new Teradata();
					break;
				default:
					parser = new SQLFunction();
					break;
			}

			// Regex.CompareTo puts longer rule strings first. finish then builds the
			// case-insensitive lookup, so words added after it would not match until finish runs
			// again. A word listed twice, such as "greatest" in two dialect lists, becomes one set
			// entry.
			rexList.getRegexList().Sort();
			stringList.finish();
		}

		private static void setGeneralMatchRules()
		{
			// Fresh lists drop the words of the previously built dialect. Rules added with only a
			// KN take the group given here.
			rexList = new MatchRulesRegex(KG.MY_SQL_FUNCTION);
			stringList = new MatchRulesString(KG.SQL_FUNCTION);

			((List<string>)stringList.getStringList()).AddRange(new List<string>
			{
				"abs",
				"avg",
				"cast",
				"ceil",         "ceiling",
				"char_length",  "character_length",
				"coalesce",
				"concat",
				"count",
				"cume_dist",
				"dense_rank",
				"exp",
				"extract",
				"first_value",
				"floor",
				"grouping",
				"lag",
				"last_value",
				"lead",
				"length",
				"ln",
				"log",
				"lower",
				"ltrim",
				"max",
				"min",
				"mod",
				"ntile",
				"nullif",
				"percent_rank",
				"position",
				"power",
				"rank",
				"replace",
				"round",
				"row_number",
				"rtrim",
				"sign",
				"sqrt",
				"stddev",
				"substr",       "substring",
				"sum",
				"trim",
				"upper",
				"variance"
			});
		}

		/// <summary>
		/// Every token not skipped by skipValues is checked once against the function rules of the
		/// current dialect.
		/// </summary>
		public static void parse(params Skip[] skipValues)
		{
			// Starts again from the first token, so each call walks the whole list.
			tokenlist.resetLoopIndex();

			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				// The result is not used. A match records the keyword on the token itself.
				parser.parse(token);
			}
		}

		/// <summary>
		/// Only a word followed by "(" is a function call. A qualified name such as x.max( is a
		/// user function and a token that already is a keyword or an alias keeps its meaning.
		/// </summary>
		protected internal virtual bool parse(Token token)
		{
			if (token.isKeyword() || token.roleToken.isAlias())
			{
				return false;
			}

			// For example, "count" in "count(*)" goes on to the rule checks, while "count" in
			// "select count from t" stops here.
			if (!tokenlist.getNextNoComment(token).eq("("))
			{
				return false;
			}

			// For example, in "t.max(" the token before "max" is ".", so it returns false and
			// "max" stays unmarked.
			if (tokenlist.getLastNoComment(token).eq("."))
			{
				return false;
			}

			// The regex rules of the special functions take priority over the plain word list.
			bool isMatched = rexList.match(token);
			// When a regex rule matches, the word list is not tried, so a token gets at most one
			// of the two groups. For "decode (", the rule "decode$" matches only the joined text
			// of the first token, so one token is recorded with KN.MY_SQLFUNCTION_DECODE.
			if (!isMatched)
			{
				isMatched = stringList.match(token);
			}

			if (isMatched && TokenDebug.isDebug())
			{
				// Only in debug mode. It records the group and name the match left on the token's
				// key.
				token.dbg.addStack("function: " + token.key.getKG().ToString() + ":" + token.key.getKN().ToString());
			}

			return isMatched;
		}





		/// <summary>
		/// Its constructor appends the DECODE rule and the Oracle words to the shared static lists.
		/// </summary>
		protected internal class Oracle : SQLFunction
		{
			protected internal Oracle():base()
			{
				// With no group given, the rule takes rexList's group, and all four format values
				// stay null. The literal "decode" lets tokens starting with other text skip the
				// regular expression.
				rexList.add("decode$", KN.MY_SQLFUNCTION_DECODE);

				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"add_months",
					"chr",
					"greatest",
					"initcap",
					"instr",
					"last_day",
					"least",
					"listagg",
					"lpad",
					"months_between",
					"next_day",
					"nvl",          "nvl2",
					"regexp_instr", "regexp_like",   "regexp_replace", "regexp_substr",
					"rpad",
					"sys_context",
					"to_char",
					"to_date",
					"to_number",
					"to_timestamp",
					"translate",
					"trunc",
					"xmlagg",
					"xmlelement"
				});
			}
		}





		/// <summary>
		/// SQL Server, Azure and Sybase: IIF gets the function-list layout of its arguments.
		/// </summary>
		protected internal class SQLServer : SQLFunction
		{
			protected internal SQLServer():base()
			{
				// The same IIF rule as MSAccess and Snowflake. Each dialect builds its own copy
				// because the lists are rebuilt per dialect.
				rexList.add("iif$", KN.MY_SQLFUNCTION_IIF);

				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"charindex",
					"checksum",
					"choose",
					"concat_ws",
					"convert",
					"count_big",
					"datalength",
					"dateadd",
					"datediff",
					"datefromparts",
					"datename",
					"datepart",
					"day",
					"db_name",
					"eomonth",
					"format",
					"getdate",
					"getutcdate",
					"isdate",
					"isnull",
					"isnumeric",
					"left",
					"len",
					"month",
					"newid",
					"object_id",
					"object_name",
					"patindex",
					"quotename",
					"replicate",
					"reverse",
					"right",
					"scope_identity",
					"space",
					"str",
					"string_agg",
					"string_split",
					"stuff",
					"sysdatetime",
					"try_cast",
					"try_convert",
					"year"
				});
			}
		}





		protected internal class MSAccess : SQLFunction
		{
			protected internal MSAccess():base()
			{
				// Like SQLServer, MSAccess adds the IIF rule, so its IIF argument lists get the
				// function-list layout too.
				rexList.add("iif$", KN.MY_SQLFUNCTION_IIF);

				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"cdate",
					"cint",
					"clng",
					"cstr",
					"dateadd",
					"datediff",
					"datepart",
					"format",
					"instr",
					"isnull",
					"left",
					"len",
					"mid",
					"now",
					"nz",
					"right",
					"val"
				});
			}
		}





		/// <summary>
		/// IF( is left out on purpose: in MySQL it is handled as the IF keyword.
		/// </summary>
		protected internal class MySQL : SQLFunction
		{
			/// <summary>
			/// MySQL adds no regex rule, so every MySQL function gets only the plain SQL_FUNCTION
			/// group.
			/// </summary>
			protected internal MySQL():base()
			{
				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"concat_ws",
					"curdate",
					"date_add",
					"date_format",
					"date_sub",
					"datediff",
					"from_unixtime",
					"greatest",
					"group_concat",
					"ifnull",
					"instr",
					"least",
					"left",
					"locate",
					"lpad",
					"now",
					"right",
					"rpad",
					"str_to_date",
					"timestampdiff",
					"unix_timestamp"
				});
			}
		}





		protected internal class PostgreSQL : SQLFunction
		{
			/// <summary>
			/// These words serve the four dialects mapped to this class in initParser.
			/// </summary>
			protected internal PostgreSQL():base()
			{
				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"age",
					"array_agg",
					"date_part",
					"date_trunc",
					"generate_series",
					"greatest",
					"least",
					"left",
					"lpad",
					"now",
					"regexp_replace",
					"right",
					"rpad",
					"split_part",
					"string_agg",
					"to_char",
					"to_date",
					"to_number",
					"to_timestamp"
				});
			}
		}





		/// <summary>
		/// Snowflake knows both IIF and DECODE with their argument layouts.
		/// </summary>
		protected internal class Snowflake : SQLFunction
		{
			protected internal Snowflake():base()
			{
				// Snowflake adds two rules here. Their final order comes from the Sort in
				// initParser, not from this add order.
				rexList.add("decode$", KN.MY_SQLFUNCTION_DECODE);
				rexList.add("iif$", KN.MY_SQLFUNCTION_IIF);

				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"dateadd",
					"datediff",
					"date_trunc",
					"greatest",
					"ifnull",
					"least",
					"left",
					"listagg",
					"nvl",          "nvl2",
					"right",
					"split_part",
					"to_char",
					"to_date",
					"to_number",
					"to_timestamp",
					"try_cast"
				});
			}
		}





		protected internal class DB2 : SQLFunction
		{
			protected internal DB2():base()
			{
				// DB2 shares the DECODE rule with Oracle and Snowflake, but its word list is its
				// own.
				rexList.add("decode$", KN.MY_SQLFUNCTION_DECODE);

				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"char",
					"date",
					"days",
					"digits",
					"hex",
					"ifnull",
					"locate",
					"nvl",
					"posstr",
					"strip",
					"to_char",
					"to_date",
					"value",
					"varchar_format"
				});
			}
		}





		protected internal class Teradata : SQLFunction
		{
			/// <summary>
			/// Teradata adds only plain words and no regex rule.
			/// </summary>
			protected internal Teradata():base()
			{
				((List<string>)stringList.getStringList()).AddRange(new List<string>
				{
					"add_months",
					"index",
					"nullifzero",
					"oreplace",
					"otranslate",
					"to_char",
					"to_date",
					"to_number",
					"zeroifnull"
				});
			}
		}
	}
}
