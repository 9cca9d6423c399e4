/*
 * Lists the supported database dialects as a class-based enumeration in which each constant holds
 * a name, an ordinal from declaration order, a matching InnerEnum value and a display text. The
 * static lookups translate among name, display text and ordinal, each by a linear scan over a
 * fresh array from values(). Lookups that return a DB, an ordinal or a text fall back to ANYSQL,
 * to 0 or to "AnySQL" instead of failing, while valueOf throws. getAllEntriesText lists the
 * display texts in ordinal order, so a list index and an ordinal name the same entry.
 */
using System;

namespace com.velvotec.api.enums
{
	public sealed class DB
	{
		/// <summary>
		/// ANYSQL is declared first and so takes ordinal 0. That is why the 0 that
		/// getOrdinalFromGuiText returns on a miss also names ANYSQL.
		/// </summary>
		public static readonly DB ANYSQL = new DB("ANYSQL", InnerEnum.ANYSQL, "AnySQL");
		public static readonly DB AZURE = new DB("AZURE", InnerEnum.AZURE, "Azure");
		public static readonly DB CLICKHOUSE = new DB("CLICKHOUSE", InnerEnum.CLICKHOUSE, "ClickHouse");
		public static readonly DB DB2 = new DB("DB2", InnerEnum.DB2, "DB2 zOS/UDB");
		public static readonly DB ORACLE = new DB("ORACLE", InnerEnum.ORACLE, "Oracle");
		public static readonly DB MSACCESS = new DB("MSACCESS", InnerEnum.MSACCESS, "MSAccess");
		public static readonly DB HSQLDB = new DB("HSQLDB", InnerEnum.HSQLDB, "HyperSQL");
		public static readonly DB MYSQL = new DB("MYSQL", InnerEnum.MYSQL, "MySQL");
		public static readonly DB INFORMIX = new DB("INFORMIX", InnerEnum.INFORMIX, "Informix");
		public static readonly DB NETEZZASQL = new DB("NETEZZASQL", InnerEnum.NETEZZASQL, "Netezza SQL");
		public static readonly DB POSTGRESQL = new DB("POSTGRESQL", InnerEnum.POSTGRESQL, "PostgreSQL");
		public static readonly DB SNOWFLAKE = new DB("SNOWFLAKE", InnerEnum.SNOWFLAKE, "Snowflake");
		public static readonly DB SQLSERVER = new DB("SQLSERVER", InnerEnum.SQLSERVER, "SQL Server");
		public static readonly DB REDSHIFT = new DB("REDSHIFT", InnerEnum.REDSHIFT, "Redshift SQL");
		public static readonly DB SYBASE = new DB("SYBASE", InnerEnum.SYBASE, "Sybase");
		public static readonly DB TERADATA = new DB("TERADATA", InnerEnum.TERADATA, "Teradata");
		public static readonly DB VERTICA = new DB("VERTICA", InnerEnum.VERTICA, "Vertica");
		public static readonly DB YELLOWBRICK = new DB("YELLOWBRICK", InnerEnum.YELLOWBRICK, "Yellowbrick");

		private static readonly System.Collections.Generic.List<DB> valueList = new System.Collections.Generic.List<DB>();

		static DB()
		{
			valueList.Add(ANYSQL);
			valueList.Add(AZURE);
			valueList.Add(CLICKHOUSE);
			valueList.Add(DB2);
			valueList.Add(ORACLE);
			valueList.Add(MSACCESS);
			valueList.Add(HSQLDB);
			valueList.Add(MYSQL);
			valueList.Add(INFORMIX);
			valueList.Add(NETEZZASQL);
			valueList.Add(POSTGRESQL);
			valueList.Add(SNOWFLAKE);
			valueList.Add(SQLSERVER);
			valueList.Add(REDSHIFT);
			valueList.Add(SYBASE);
			valueList.Add(TERADATA);
			valueList.Add(VERTICA);
			valueList.Add(YELLOWBRICK);
		}

		public enum InnerEnum
		{
			ANYSQL,
			AZURE,
			CLICKHOUSE,
			DB2,
			ORACLE,
			MSACCESS,
			HSQLDB,
			MYSQL,
			INFORMIX,
			NETEZZASQL,
			POSTGRESQL,
			SNOWFLAKE,
			SQLSERVER,
			REDSHIFT,
			SYBASE,
			TERADATA,
			VERTICA,
			YELLOWBRICK
		}

		public readonly InnerEnum innerEnumValue;
		private readonly string nameValue;
		private readonly int ordinalValue;
		private static int nextOrdinal = 0;

		/// <summary>
		/// The display text often differs from the name: SQLSERVER shows "SQL Server" and
		/// NETEZZASQL shows "Netezza SQL". Name lookups and text lookups therefore accept different
		/// strings.
		/// </summary>
		private readonly string guiText;

		internal DB(string name, InnerEnum innerEnum, string guiText)
		{
			this.guiText = guiText;

			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		public string getGuiText()
		{
			return guiText;
		}

		/// <summary>
		/// Returns the same value as ordinal().
		/// </summary>
		public int getOrdinal()
		{
			return ordinal();
		}


		/// <summary>
		/// Compares the constant name without regard to case, so "oracle" gives ORACLE. Anything
		/// else, null included, gives ANYSQL, and a caller cannot tell that fallback from a real
		/// ANYSQL.
		/// </summary>
		public static DB getFromString(string s)
		{
			DB[] allArray = values();

			foreach (DB temp in allArray)
			{
				if (temp.ToString().Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					return temp;
				}
			}

			return DB.ANYSQL;
		}

		/// <summary>
		/// Matches the display text without regard to case, so "sql server" gives SQLSERVER, while
		/// "SQLSERVER" falls through to ANYSQL.
		/// </summary>
		public static DB getFromGuiText(string s)
		{
			DB[] allArray = values();

			foreach (DB temp in allArray)
			{
				if (temp.guiText.Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					return temp;
				}
			}

			return DB.ANYSQL;
		}

		/// <summary>
		/// Performs the same match as getFromGuiText but reports whether it hit. This separates a
		/// real "AnySQL" from the fallback.
		/// </summary>
		public static bool checkGuiTextExists(string s)
		{
			DB[] allArray = values();

			foreach (DB temp in allArray)
			{
				if (temp.guiText.Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Ordinals run from 0 to 17; any other value, such as -1 or 18, yields ANYSQL.
		/// </summary>
		public static DB getFromOrdinal(int i)
		{
			DB[] allArray = values();

			foreach (DB temp in allArray)
			{
				if (temp.ordinal() == i)
				{
					return temp;
				}
			}

			return DB.ANYSQL;
		}

		/// <summary>
		/// Example: "Sql Server" returns 12, the position of SQLSERVER; unknown text returns 0.
		/// </summary>
		public static int getOrdinalFromGuiText(string text)
		{
			DB[] allArray = values();

			foreach (DB temp in allArray)
			{
				if (temp.guiText.Equals(text, StringComparison.OrdinalIgnoreCase))
				{
					return temp.ordinal();
				}
			}

			return 0;
		}

		/// <summary>
		/// Reverses getOrdinalFromGuiText: 12 gives "SQL Server", and an out-of-range value gives
		/// "AnySQL".
		/// </summary>
		public static string getGuiTextFromOrdinal(int i)
		{
			DB[] allArray = values();

			foreach (DB temp in allArray)
			{
				if (temp.ordinal() == i)
				{
					return temp.guiText;
				}
			}

			return DB.ANYSQL.guiText;

		}

		/// <summary>
		/// Entries follow values() order, so index i holds the text of the constant with ordinal i.
		/// A selected index can therefore go straight to getGuiTextFromOrdinal or getFromOrdinal.
		/// </summary>
		public static System.Collections.Generic.IList<string> getAllEntriesText() // for GUI popup
		{
			 System.Collections.Generic.IList<string> result = new System.Collections.Generic.List<string>();

			 DB[] allArray = values();

			 foreach (DB temp in allArray)
			 {
				  result.Add(temp.guiText);
			 }

			 return result;
		}


		public static DB[] values()
		{
			return valueList.ToArray();
		}

		public int ordinal()
		{
			return ordinalValue;
		}

		public override string ToString() 
		{
			return nameValue;
		}

		/// <summary>
		/// Unlike getFromString, this match is exact and case-sensitive, and a miss throws
		/// ArgumentException instead of returning ANYSQL.
		/// </summary>
		public static DB valueOf(string name)
		{
			foreach (DB enumInstance in DB.valueList)
			{
				if (enumInstance.nameValue == name)
				{
					return enumInstance;
				}
			}
			throw new System.ArgumentException(name);
		}
	}

}
