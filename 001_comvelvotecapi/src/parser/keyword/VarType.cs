/*
 * Tags tokens that name data types for the current database dialect. initParser builds the regex
 * and string rule lists for KG.VAR_TYPE and creates one dialect instance whose constructor appends
 * that dialect's type names to the shared string list. It then sorts the regex rules and finishes
 * the string list, rebuilding all of this only when appOptions.ist(saveCurrentDB) is false. parse
 * then runs each non-skipped token through the regex rules and, when none match, through the
 * string rules. Most dialects share one list of 32 names; SQL Server, Snowflake and ClickHouse add
 * datetime2 and uniqueidentifier, PostgreSQL adds serial, and HyperSQL has its own list.
 */
using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.parser.regex;
using com.velvotec.api.tokens.token;
using com.velvotec.api.options;

namespace com.velvotec.api.parser.keyword
{
	public class VarType
	{

		protected internal const KG KWG = KG.VAR_TYPE;
		
		/// <summary>
		/// Both rule lists are static and shared with the dialect constructors, which fill
		/// stringList before initParser finishes it.
		/// </summary>
		protected internal static MatchRulesRegex rexList;
		protected internal static MatchRulesString stringList;
		
		protected internal static TokenList tokenlist;
		
		/// <summary>
		/// Dialect instance whose only use in parse is to call the private matching method; its
		/// type names live in the static stringList, not in the instance.
		/// </summary>
		private static VarType parser;
		private static DB saveCurrentDB;
		
		public static void initParser(TokenList tl)
		{
			tokenlist = tl;
			OptionsApi appOptions = tokenlist.getGui();
			// When this is true, the rule lists and parser from the earlier call are kept.
			// tokenlist is assigned before the check, so a new token list is still used.
			if (appOptions.ist(saveCurrentDB))
			{
				return;
			}
			
			// Saved before the rules are built so the next call can compare against it.
			saveCurrentDB = appOptions.getDb();
			
			// New lists are created before the dialect constructor runs, so its AddRange fills an
			// empty string list and no names from a previous dialect are carried over.
			rexList = new MatchRulesRegex(KG.VAR_TYPE);
			stringList = new MatchRulesString(KG.VAR_TYPE);
			
			// ANYSQL and unlisted databases fall back to Oracle, AZURE uses SQL Server, and
			// REDSHIFT, VERTICA and YELLOWBRICK share the PostgreSQL list.
			switch (saveCurrentDB.innerEnumValue)
			{
				case com.velvotec.api.enums.DB.InnerEnum.ANYSQL:
					parser = new Oracle();
					break;//set to default
				case com.velvotec.api.enums.DB.InnerEnum.AZURE:
					parser = new SQLServer();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.CLICKHOUSE:
					parser = new ClickHouse();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.DB2:
					parser = new VarType.DB2();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.HSQLDB:
					parser = new HyperSQL();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.INFORMIX:
					parser = new Informix();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.MSACCESS:
					parser = new MSAccess();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.MYSQL:
					parser = new MySQL();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.NETEZZASQL:
					parser = new Netezza();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.ORACLE:
					parser = new Oracle();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.POSTGRESQL:
					parser = new PostgreSQL();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.REDSHIFT:
					parser = new PostgreSQL();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.SNOWFLAKE:
					parser = new Snowflake();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.SQLSERVER:
					parser = new SQLServer();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.SYBASE:
					parser = new Sybase();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.TERADATA:
					parser = new Teradata();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.VERTICA:
					parser = new PostgreSQL();
					break;
				case com.velvotec.api.enums.DB.InnerEnum.YELLOWBRICK:
					parser = new PostgreSQL();
					break;
				default:
					parser = new Oracle();
					break;//set to default
			}
			
			// Sorting and finish come after the constructor so that the dialect's names are
			// already in the string list when it is finished.
			rexList.getRegexList().Sort();
			stringList.finish();
		}
		
		
		
		
		
		/// <summary>
		/// Every token not skipped by skipValues is checked once against the data-type rules of the
		/// current dialect.
		/// </summary>
		public static void parse(params Skip[] skipValues)
		{
		
			// Resetting the loop index makes this pass start from the first token even if another
			// pass left the shared list part way through.
			tokenlist.resetLoopIndex();
			
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);
				
				// Relies on initParser having run at least once to set parser and both rule lists.
				parser.parse(token);
			}
        }
		private void parse(Token token)
		{
			// A regex match takes precedence, so a string rule never runs for a token that a regex
			// rule already matched.
			bool isMatched = rexList.match(token);
			if (!isMatched)
			{
				stringList.match(token);
			}
		}

		
		
		
		
		/// <summary>
		/// Default list, also used for ANYSQL and any database without its own case. It includes
		/// the PL/SQL attribute suffixes %rowtype and %type alongside the plain type names.
		/// </summary>
		protected internal class Oracle : VarType
		{
		
			protected internal Oracle():base()
			{
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
					"%rowtype",
					"%type",
					"bigint",
					"binary",
					"bit",
					"boolean",
					"byteint",
					"char",         "character",
					"constant",
					"date",
					"datetime",
					"dec",          "decimal",
					"float",
					"int",          "integer",
					"long",
					"money",
					"number",
					"numeric",
					"nvarchar",
					"real",
					"simple_integer",
					"smallint",
					"text",
					"time",
					"timestamp",
					"tinyint",
					"varchar",      "varchar2",
					"varray"
				});
			}
		}
		
		
		
		
		
		
		
		
		/// <summary>
		/// Holds the same 32 names as the Oracle list.
		/// </summary>
		protected internal class DB2 : VarType
		{
		
			protected internal DB2():base()
			{
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
					"%rowtype",
					"%type",
					"bigint",
					"binary",
					"bit",
					"boolean",
					"byteint",
					"char", "character",
					"constant",
					"date",
					"datetime",
					"dec", "decimal",
					"float",
					"int", "integer",
					"long",
					"money",
					"number",
					"numeric",
					"nvarchar",
					"real",
					"simple_integer",
					"smallint",
					"text",
					"time",
					"timestamp",
					"tinyint",
					"varchar", "varchar2",
					"varray"
				});
			}
		}
		
		
		
		
		
		
		
		
		
		
		/// <summary>
		/// Also used for AZURE. It extends the common list with datetime2 and uniqueidentifier,
		/// giving 34 names.
		/// </summary>
		protected internal class SQLServer : VarType
		{
	
			protected internal SQLServer():base()
			{
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
						"%rowtype",
						"%type",
						"bigint",
						"binary",
						"bit",
						"boolean",
						"byteint",
						"char",       	"character",
						"constant",
						"date",
						"datetime",
						"datetime2",
						"dec",      	"decimal",
						"float",
						"int",      "integer",
						"long",
						"money",
						"number",
						"numeric",
						"nvarchar",
						"real",
						"simple_integer",
						"smallint",
						"text",
						"time",
						"timestamp",
						"tinyint",
						"uniqueidentifier",
						"varchar",  "varchar2",
						"varray"
				});
				
			}
		}
		
		
		
		
		
		
		
		
		
		
		
		/// <summary>
		/// Same 34 names as the SQL Server list, including datetime2 and uniqueidentifier.
		/// </summary>
		protected internal class Snowflake : VarType
		{
		
			protected internal Snowflake():base()
			{
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
					"%rowtype",
					"%type",
					"bigint",
					"binary",
					"bit",
					"boolean",
					"byteint",
					"char", "character",
					"constant",
					"date",
					"datetime",
					"datetime2",
					"dec", "decimal",
					"float",
					"int", "integer",
					"long",
					"money",
					"number",
					"numeric",
					"nvarchar",
					"real",
					"simple_integer",
					"smallint",
					"text",
					"time",
					"timestamp",
					"tinyint",
					"uniqueidentifier",
					"varchar", "varchar2",
					"varray"
				});
			}
		}	
		
		
		
		
		
		
		
		
		
		/// <summary>
		/// Same 34 names as the SQL Server list.
		/// </summary>
		protected internal class ClickHouse : VarType
		{
			
			
			protected internal ClickHouse():base()
			{
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
					"%rowtype",
					"%type",
					"bigint",
					"binary",
					"bit",
					"boolean",
					"byteint",
					"char", "character",
					"constant",
					"date",
					"datetime",
					"datetime2",
					"dec", "decimal",
					"float",
					"int", "integer",
					"long",
					"money",
					"number",
					"numeric",
					"nvarchar",
					"real",
					"simple_integer",
					"smallint",
					"text",
					"time",
					"timestamp",
					"tinyint",
					"uniqueidentifier",
					"varchar", "varchar2",
					"varray"
				});
			}
		}
		
		
		
		
		
		
		
		
		/// <summary>
		/// Same 32 names as the Oracle list.
		/// </summary>
		protected internal class Informix : VarType
		{
		
			
			protected internal Informix():base()
			{
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
					"%rowtype",
					"%type",
					"bigint",
					"binary",
					"bit",
					"boolean",
					"byteint",
					"char", "character",
					"constant",
					"date",
					"datetime",
					"dec", "decimal",
					"float",
					"int", "integer",
					"long",
					"money",
					"number",
					"numeric",
					"nvarchar",
					"real",
					"simple_integer",
					"smallint",
					"text",
					"time",
					"timestamp",
					"tinyint",
					"varchar", "varchar2",
					"varray"
				});
				
			}
		}
		
		
		
		
		
		
		

		/// <summary>
		/// Unlike the other dialects, this list is upper case and has no %rowtype or %type entries.
		/// It adds BLOB, CLOB, DOUBLE, INTERVAL, UUID, VARBINARY, LONGVARBINARY and LONGVARCHAR.
		/// </summary>
		protected internal class HyperSQL : VarType
		{
			/// <summary>
			/// VARYING and ZONE are single words from multi-word types such as CHARACTER VARYING
			/// and TIME WITH TIME ZONE, listed as their own entries because parse checks one token
			/// at a time.
			/// </summary>
			protected internal HyperSQL():base()
			{
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
					"BIGINT",
					"BINARY",
					"BIT",
					"BIT",
					"BLOB",
					"BOOLEAN",
					"CHAR", "CHARACTER",
					"CLOB",
					"DATE",
					"DEC", "DECIMAL",
					"DOUBLE",
					"FLOAT",
					"INT", "INTEGER",
					"INTERVAL",
					"TINYINT",
					"LONGVARBINARY",
					"LONGVARCHAR",
					"NUMERIC",
					"OTHER",
					"SMALLINT",
					"TIME",
					"TIMES",
					"TIMESTAMP",
					"TIMESTAMPS",
					"UUID",
					"VARBINARY",
					"VARCHAR",
					"VARYING",
					"ZONE"
				});
			}
		}
		
		
		
		
		
		
		/// <summary>
		/// Same 32 names as the Oracle list.
		/// </summary>
		protected internal class MSAccess : VarType
		{
		
			
			protected internal MSAccess():base()
			{
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
						"%rowtype",
						"%type",
						"bigint",
						"binary",
						"bit",
						"boolean",
						"byteint",
						"char",         "character",
						"constant",
						"date",
						"datetime",
						"dec",          "decimal",
						"float",
						"int",          "integer",
						"long",
						"money",
						"number",
						"numeric",
						"nvarchar",
						"real",
						"simple_integer",
						"smallint",
						"text",
						"time",
						"timestamp",
						"tinyint",
						"varchar",      "varchar2",
						"varray"
				});
				
			}
		}
		
		
		
		/// <summary>
		/// Same 32 names as the Oracle list.
		/// </summary>
		protected internal class Netezza : VarType
		{
	
			
			protected internal Netezza():base()
			{
				
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
					"%rowtype",
					"%type",
					"bigint",
					"binary",
					"bit",
					"boolean",
					"byteint",
					"char", "character",
					"constant",
					"date",
					"datetime",
					"dec", "decimal",
					"float",
					"int", "integer",
					"long",
					"money",
					"number",
					"numeric",
					"nvarchar",
					"real",
					"simple_integer",
					"smallint",
					"text",
					"time",
					"timestamp",
					"tinyint",
					"varchar", "varchar2",
					"varray"
				});
				
			}
		}
		
		
		
		/// <summary>
		/// Used for POSTGRESQL, REDSHIFT, VERTICA and YELLOWBRICK; it is the common list plus
		/// serial, 33 names.
		/// </summary>
		protected internal class PostgreSQL : VarType
		{
		
			protected internal PostgreSQL():base()
			{
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
					"%rowtype",
					"%type",
					"bigint",
					"binary",
					"bit",
					"boolean",
					"byteint",
					"char", "character",
					"constant",
					"date",
					"datetime",
					"dec", "decimal",
					"float",
					"int", "integer",
					"long",
					"money",
					"number",
					"numeric",
					"nvarchar",
					"real",
					"serial",
					"simple_integer",
					"smallint",
					"text",
					"time",
					"timestamp",
					"tinyint",
					"varchar", "varchar2",
					"varray"
				});
			}
		}
		
		
		
		
		/// <summary>
		/// Same 32 names as the Oracle list.
		/// </summary>
		protected internal class Sybase : VarType
		{
		
			
			protected internal Sybase():base()
			{
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
					"%rowtype",
					"%type",
					"bigint",
					"binary",
					"bit",
					"boolean",
					"byteint",
					"char", "character",
					"constant",
					"date",
					"datetime",
					"dec", "decimal",
					"float",
					"int", "integer",
					"long",
					"money",
					"number",
					"numeric",
					"nvarchar",
					"real",
					"simple_integer",
					"smallint",
					"text",
					"time",
					"timestamp",
					"tinyint",
					"varchar", "varchar2",
					"varray"
				});
			}
		}
		
		
		/// <summary>
		/// Same 32 names as the Oracle list; the MySQL bracket rules live separately in
		/// BracketCategory.MySQL.
		/// </summary>
		protected internal class MySQL : VarType
		{
		
			protected internal MySQL():base()
			{
				
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
					"%rowtype",
					"%type",
					"bigint",
					"binary",
					"bit",
					"boolean",
					"byteint",
					"char", "character",
					"constant",
					"date",
					"datetime",
					"dec", "decimal",
					"float",
					"int", "integer",
					"long",
					"money",
					"number",
					"numeric",
					"nvarchar",
					"real",
					"simple_integer",
					"smallint",
					"text",
					"time",
					"timestamp",
					"tinyint",
					"varchar", "varchar2",
					"varray"
				});
			}
		}
		
		
		
		
		
		
		/// <summary>
		/// Same 32 names as the Oracle list.
		/// </summary>
		protected internal class Teradata : VarType
		{
		
			
			protected internal Teradata():base()
			{
				((List<string>)VarType.stringList.getStringList()).AddRange(new List<string>
				{
					"%rowtype",
					"%type",
					"bigint",
					"binary",
					"bit",
					"boolean",
					"byteint",
					"char", "character",
					"constant",
					"date",
					"datetime",
					"dec",	 "decimal",
					"float",
					"int",	 "integer",
					"long",
					"money",
					"number",
					"numeric",
					"nvarchar",
					"real",
					"simple_integer",
					"smallint",
					"text",
					"time",
					"timestamp",
					"tinyint",
					"varchar",	 "varchar2",
					"varray"
				});
				
			}
		}
	}
}
