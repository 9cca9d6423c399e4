/*
 * Defines every formatter option as a single Option instance with its profile key, its value type,
 * its default string and, for choice options, the list of accepted names. Each constructor call
 * appends the new instance to valueList and takes the next ordinal, so values() and ordinal()
 * follow declaration order. Choice options build their name list during type initialization by
 * calling values() on the enum-style classes and keeping each constant's ToString. getFromString
 * maps a key back to its Option ignoring case, and getValues hands out a copy of the accepted
 * names.
 */
using System;
using com.velvotec.api.enums;
using com.velvotec.api.enums.gui;

namespace com.velvotec.api.options
{
	/// <summary>
	/// The options of a profile. Each has its name, which is also its key in the profile JSON, its
	/// type (BOOLEAN, NUMBER or STRING, the type names the extension's profile storage uses) and its
	/// default value as the profile stores it. A STRING option with a value set accepts only the
	/// names in getValues(); one without a value set accepts any text.
	/// values() lists every option in declaration order, for the settings screen.
	/// Name prefixes: ALI_ alignment, IND_ one more indent level, LBA_/LBB_ a line break after/before
	/// the keyword or sign, LB_ other line-break limits (LB_NBR_...: commas per line, ..._L1 on the
	/// first line), SP_ procedure code, EDIT_ changes to the text.
	/// The defaults give a plain layout: each clause keyword (SELECT, FROM, WHERE, GROUP BY, ORDER BY,
	/// HAVING) on a line of its own with its list indented below it, one item per line after a
	/// comma, AND/OR starting a line, sub-selects in brackets broken and indented, CASE with each
	/// WHEN/ELSE on a line, upper-case keywords, a page width of 100 and 4 blanks per level.
	/// </summary>
	public sealed class Option
	{
		/// <summary>
		/// getType returns one of these three strings, so code branches on an option's type by
		/// comparing it with these constants.
		/// </summary>
		public const string BOOLEAN = "boolean";
		public const string NUMBER = "number";
		public const string STRING = "string";

		// Declared before the options, because the constructor adds each option to the list.
		private static readonly System.Collections.Generic.List<Option> valueList = new System.Collections.Generic.List<Option>();
		/// <summary>
		/// Initialized before any option is built; each constructor reads and increments it, so
		/// ALI_AS gets ordinal 0 and every later option one more, matching its index in values().
		/// </summary>
		private static int nextOrdinal = 0;

		/// <summary>
		/// This block, ALI_AS through SP_LB_NBR_COMMASPERLINE, runs in ordinal name order; values()
		/// and the ordinals follow the written order, so inserting an option gives every option
		/// below it an ordinal one higher.
		/// </summary>
		public static readonly Option ALI_AS = new Option("ALI_AS", BOOLEAN, "false");
		public static readonly Option ALI_ASPOSITION = new Option("ALI_ASPOSITION", BOOLEAN, "false");
		/// <summary>
		/// A NUMBER default is stored as digit text, here "40"; Option holds only strings, so
		/// turning it into a number is left to the reader of the profile.
		/// </summary>
		public static readonly Option ALI_ASPOSITIONVALUE = new Option("ALI_ASPOSITIONVALUE", NUMBER, "40");
		public static readonly Option ALI_ASSOCIATIONOPERATOR = new Option("ALI_ASSOCIATIONOPERATOR", BOOLEAN, "false");
		public static readonly Option ALI_COMMA = new Option("ALI_COMMA", BOOLEAN, "false");
		public static readonly Option ALI_COMMA_FUNCTIONLIST = new Option("ALI_COMMA_FUNCTIONLIST", BOOLEAN, "false");
		public static readonly Option ALI_COMMA_FUNCTIONLIST2 = new Option("ALI_COMMA_FUNCTIONLIST2", BOOLEAN, "false");
		public static readonly Option ALI_COMMA_FUNCTIONLIST3 = new Option("ALI_COMMA_FUNCTIONLIST3", BOOLEAN, "false");
		public static readonly Option ALI_COMMENT = new Option("ALI_COMMENT", BOOLEAN, "false");
		public static readonly Option ALI_CONCAT = new Option("ALI_CONCAT", BOOLEAN, "false");
		public static readonly Option ALI_DECLARATION = new Option("ALI_DECLARATION", BOOLEAN, "false");
		public static readonly Option ALI_EQUAL = new Option("ALI_EQUAL", BOOLEAN, "false");
		public static readonly Option ALI_LEFTPARACOMMENT = new Option("ALI_LEFTPARACOMMENT", BOOLEAN, "false");
		public static readonly Option ALI_MOVE_COMMALEFT = new Option("ALI_MOVE_COMMALEFT", BOOLEAN, "false");
		public static readonly Option ALI_MOVE_COMMALEFTBORDER = new Option("ALI_MOVE_COMMALEFTBORDER", BOOLEAN, "false");
		public static readonly Option ALI_OPERATOR = new Option("ALI_OPERATOR", BOOLEAN, "false");
		public static readonly Option ALI_RIGHTKEYWORD = new Option("ALI_RIGHTKEYWORD", BOOLEAN, "false");
		/// <summary>
		/// COLOR_SQL and COMMENTHOSTVARIABLE, like NOFORMATWHOLESQL further down, carry none of the
		/// name prefixes listed above.
		/// </summary>
		public static readonly Option COLOR_SQL = new Option("COLOR_SQL", BOOLEAN, "false");
		public static readonly Option COMMENTHOSTVARIABLE = new Option("COMMENTHOSTVARIABLE", BOOLEAN, "false");
		/// <summary>
		/// InputSQL.isDelimiter compares each token with these three values ignoring case: with the
		/// defaults ";" delimits wherever it stands, while "go" or "/" delimit only when alone on
		/// their input line, so the "/" in "x / 2" stays a division.
		/// </summary>
		public static readonly Option DELIMITER1 = new Option("DELIMITER1", STRING, ";");
		public static readonly Option DELIMITER2 = new Option("DELIMITER2", STRING, "GO");
		public static readonly Option DELIMITER3 = new Option("DELIMITER3", STRING, "/");
		/// <summary>
		/// The only EDIT_ option that defaults to true; both replacement options start as false.
		/// </summary>
		public static readonly Option EDIT_DEL_SPACES = new Option("EDIT_DEL_SPACES", BOOLEAN, "true");
		public static readonly Option EDIT_REPL_HOSTVARIABLE = new Option("EDIT_REPL_HOSTVARIABLE", BOOLEAN, "false");
		public static readonly Option EDIT_REPL_SINGLEQUOTE = new Option("EDIT_REPL_SINGLEQUOTE", BOOLEAN, "false");
		/// <summary>
		/// Accepts BIG, NONE or SMALL, the names of SQLAutoIndent.values() in that order; the
		/// default NONE is the same value SQLAutoIndent.getFromString falls back to, so an unset
		/// value and an unreadable one end up alike.
		/// </summary>
		public static readonly Option GEN_SQL_AUTO_IND = new Option("GEN_SQL_AUTO_IND", STRING, "NONE", names(SQLAutoIndent.values()));
		/// <summary>
		/// Of the IND_ options, only IND_AFT_SELECTBR, IND_CASEBRACKET, IND_CASE_THEN,
		/// IND_CASE_WHEN, IND_CREATEBRACKETINSIDE, IND_HAVING_AND, IND_JOINON and IND_WHERE_AND
		/// default to true.
		/// </summary>
		public static readonly Option IND_AFT_CONDITIONBR = new Option("IND_AFT_CONDITIONBR", BOOLEAN, "false");
		public static readonly Option IND_AFT_SELECTBR = new Option("IND_AFT_SELECTBR", BOOLEAN, "true");
		public static readonly Option IND_BEGIN_END = new Option("IND_BEGIN_END", BOOLEAN, "false");
		public static readonly Option IND_CASEBRACKET = new Option("IND_CASEBRACKET", BOOLEAN, "true");
		public static readonly Option IND_CASE_ELSE = new Option("IND_CASE_ELSE", BOOLEAN, "false");
		public static readonly Option IND_CASE_THEN = new Option("IND_CASE_THEN", BOOLEAN, "true");
		public static readonly Option IND_CASE_WHEN = new Option("IND_CASE_WHEN", BOOLEAN, "true");
		/// <summary>
		/// IND_CREATEBRACKETINSIDE defaults to true and IND_CREATEBRACKETOUTSIDE to false, so a
		/// fresh profile has just one of this pair set.
		/// </summary>
		public static readonly Option IND_CREATEBRACKETINSIDE = new Option("IND_CREATEBRACKETINSIDE", BOOLEAN, "true");
		public static readonly Option IND_CREATEBRACKETOUTSIDE = new Option("IND_CREATEBRACKETOUTSIDE", BOOLEAN, "false");
		public static readonly Option IND_DOUBLEMASTERKEYWORD = new Option("IND_DOUBLEMASTERKEYWORD", BOOLEAN, "false");
		public static readonly Option IND_HAVING_AND = new Option("IND_HAVING_AND", BOOLEAN, "true");
		public static readonly Option IND_IF_ELSE = new Option("IND_IF_ELSE", BOOLEAN, "false");
		public static readonly Option IND_IF_THEN = new Option("IND_IF_THEN", BOOLEAN, "false");
		public static readonly Option IND_INSERTBRACKET = new Option("IND_INSERTBRACKET", BOOLEAN, "false");
		public static readonly Option IND_JOIN = new Option("IND_JOIN", BOOLEAN, "false");
		/// <summary>
		/// IND_JOIN and IND_JOINON_AND default to false but IND_JOINON to true, so by default only
		/// the ON part gets the extra indent level.
		/// </summary>
		public static readonly Option IND_JOINON = new Option("IND_JOINON", BOOLEAN, "true");
		public static readonly Option IND_JOINON_AND = new Option("IND_JOINON_AND", BOOLEAN, "false");
		public static readonly Option IND_WHERE_AND = new Option("IND_WHERE_AND", BOOLEAN, "true");
		/// <summary>
		/// Many keywords have both an LBA_ and an LBB_ option, set independently; LBA_SELECT has no
		/// LBB_SELECT partner, so SELECT has only a break after it to switch.
		/// </summary>
		public static readonly Option LBA_AND = new Option("LBA_AND", BOOLEAN, "false");
		public static readonly Option LBA_CASE = new Option("LBA_CASE", BOOLEAN, "false");
		public static readonly Option LBA_CASE_ANDOR = new Option("LBA_CASE_ANDOR", BOOLEAN, "false");
		public static readonly Option LBA_CASE_ELSE = new Option("LBA_CASE_ELSE", BOOLEAN, "false");
		public static readonly Option LBA_CASE_THEN = new Option("LBA_CASE_THEN", BOOLEAN, "false");
		public static readonly Option LBA_CASE_WHEN = new Option("LBA_CASE_WHEN", BOOLEAN, "false");
		public static readonly Option LBA_CLOSECASEBRACKET = new Option("LBA_CLOSECASEBRACKET", BOOLEAN, "false");
		public static readonly Option LBA_CLOSECONDITIONBRACKET = new Option("LBA_CLOSECONDITIONBRACKET", BOOLEAN, "false");
		public static readonly Option LBA_CLOSECREATEBRACKET = new Option("LBA_CLOSECREATEBRACKET", BOOLEAN, "false");
		public static readonly Option LBA_CLOSEINSERTBRACKET = new Option("LBA_CLOSEINSERTBRACKET", BOOLEAN, "false");
		public static readonly Option LBA_CLOSESELECTBRACKET = new Option("LBA_CLOSESELECTBRACKET", BOOLEAN, "false");
		/// <summary>
		/// The comma defaults differ per statement: LBA_COMMA and LBA_COMMAUPDATE are true while
		/// LBA_COMMAINSERT is false, and inserts have their own per-line limit in
		/// LB_NBR_COMMASINSERTPERLINE.
		/// </summary>
		public static readonly Option LBA_COMMA = new Option("LBA_COMMA", BOOLEAN, "true");
		public static readonly Option LBA_COMMAINSERT = new Option("LBA_COMMAINSERT", BOOLEAN, "false");
		public static readonly Option LBA_COMMAUPDATE = new Option("LBA_COMMAUPDATE", BOOLEAN, "true");
		public static readonly Option LBA_CONCAT = new Option("LBA_CONCAT", BOOLEAN, "false");
		public static readonly Option LBA_CONDITIONBRACKET = new Option("LBA_CONDITIONBRACKET", BOOLEAN, "false");
		public static readonly Option LBA_DELETE = new Option("LBA_DELETE", BOOLEAN, "false");
		public static readonly Option LBA_FROM = new Option("LBA_FROM", BOOLEAN, "true");
		public static readonly Option LBA_GROUPBY = new Option("LBA_GROUPBY", BOOLEAN, "true");
		public static readonly Option LBA_HAVING = new Option("LBA_HAVING", BOOLEAN, "true");
		public static readonly Option LBA_HAVING_AND = new Option("LBA_HAVING_AND", BOOLEAN, "false");
		public static readonly Option LBA_IF = new Option("LBA_IF", BOOLEAN, "false");
		public static readonly Option LBA_IF_ELSE = new Option("LBA_IF_ELSE", BOOLEAN, "true");
		public static readonly Option LBA_IF_THEN = new Option("LBA_IF_THEN", BOOLEAN, "true");
		public static readonly Option LBA_INTO = new Option("LBA_INTO", BOOLEAN, "true");
		public static readonly Option LBA_JOIN = new Option("LBA_JOIN", BOOLEAN, "false");
		public static readonly Option LBA_JOINON_AND = new Option("LBA_JOINON_AND", BOOLEAN, "false");
		public static readonly Option LBA_JOIN_ON = new Option("LBA_JOIN_ON", BOOLEAN, "false");
		public static readonly Option LBA_OPENCASEBRACKET = new Option("LBA_OPENCASEBRACKET", BOOLEAN, "false");
		public static readonly Option LBA_OPENCREATEBRACKET = new Option("LBA_OPENCREATEBRACKET", BOOLEAN, "true");
		public static readonly Option LBA_OPENINSERTBRACKET = new Option("LBA_OPENINSERTBRACKET", BOOLEAN, "false");
		public static readonly Option LBA_ORDERBY = new Option("LBA_ORDERBY", BOOLEAN, "true");
		public static readonly Option LBA_SELECT = new Option("LBA_SELECT", BOOLEAN, "true");
		public static readonly Option LBA_SELECTBRACKET = new Option("LBA_SELECTBRACKET", BOOLEAN, "true");
		/// <summary>
		/// Like every option name, LBA_SEMIKOLON_DOUBLE is the profile key exactly as written, so
		/// renaming it changes which JSON entry is read.
		/// </summary>
		public static readonly Option LBA_SEMIKOLON_DOUBLE = new Option("LBA_SEMIKOLON_DOUBLE", BOOLEAN, "false");
		public static readonly Option LBA_SET_UPDATE = new Option("LBA_SET_UPDATE", BOOLEAN, "true");
		public static readonly Option LBA_UPDATE = new Option("LBA_UPDATE", BOOLEAN, "true");
		public static readonly Option LBA_WHERE = new Option("LBA_WHERE", BOOLEAN, "true");
		public static readonly Option LBA_WHERE_AND = new Option("LBA_WHERE_AND", BOOLEAN, "false");
		/// <summary>
		/// LBB_AND true with LBA_AND false puts the break before AND instead of after it; the
		/// WHERE, HAVING and JOIN ON variants default to the same split.
		/// </summary>
		public static readonly Option LBB_AND = new Option("LBB_AND", BOOLEAN, "true");
		public static readonly Option LBB_BLOCKCOMMENT = new Option("LBB_BLOCKCOMMENT", BOOLEAN, "false");
		/// <summary>
		/// Among the LBB_CASE options only WHEN, ELSE and END default to true; LBA_CASE and every
		/// LBA_CASE_ option default to false.
		/// </summary>
		public static readonly Option LBB_CASE = new Option("LBB_CASE", BOOLEAN, "false");
		public static readonly Option LBB_CASE_ANDOR = new Option("LBB_CASE_ANDOR", BOOLEAN, "false");
		public static readonly Option LBB_CASE_ELSE = new Option("LBB_CASE_ELSE", BOOLEAN, "true");
		public static readonly Option LBB_CASE_END = new Option("LBB_CASE_END", BOOLEAN, "true");
		public static readonly Option LBB_CASE_THEN = new Option("LBB_CASE_THEN", BOOLEAN, "false");
		public static readonly Option LBB_CASE_WHEN = new Option("LBB_CASE_WHEN", BOOLEAN, "true");
		public static readonly Option LBB_CLOSECASEBRACKET = new Option("LBB_CLOSECASEBRACKET", BOOLEAN, "false");
		public static readonly Option LBB_CLOSECONDITIONBRACKET = new Option("LBB_CLOSECONDITIONBRACKET", BOOLEAN, "false");
		/// <summary>
		/// By default only the closing CREATE and select brackets get a break before them; the
		/// case, condition and insert variants of LBB_CLOSE default to false.
		/// </summary>
		public static readonly Option LBB_CLOSECREATEBRACKET = new Option("LBB_CLOSECREATEBRACKET", BOOLEAN, "true");
		public static readonly Option LBB_CLOSEINSERTBRACKET = new Option("LBB_CLOSEINSERTBRACKET", BOOLEAN, "false");
		public static readonly Option LBB_CLOSESELECTBRACKET = new Option("LBB_CLOSESELECTBRACKET", BOOLEAN, "true");
		public static readonly Option LBB_COMMA = new Option("LBB_COMMA", BOOLEAN, "false");
		public static readonly Option LBB_COMMAINSERT = new Option("LBB_COMMAINSERT", BOOLEAN, "false");
		public static readonly Option LBB_COMMAUPDATE = new Option("LBB_COMMAUPDATE", BOOLEAN, "false");
		public static readonly Option LBB_CONCAT = new Option("LBB_CONCAT", BOOLEAN, "false");
		public static readonly Option LBB_CONDITIONBRACKET = new Option("LBB_CONDITIONBRACKET", BOOLEAN, "false");
		public static readonly Option LBB_FROM = new Option("LBB_FROM", BOOLEAN, "true");
		public static readonly Option LBB_GROUPBY = new Option("LBB_GROUPBY", BOOLEAN, "true");
		public static readonly Option LBB_HAVING = new Option("LBB_HAVING", BOOLEAN, "true");
		public static readonly Option LBB_HAVING_AND = new Option("LBB_HAVING_AND", BOOLEAN, "true");
		public static readonly Option LBB_IF_THEN = new Option("LBB_IF_THEN", BOOLEAN, "false");
		public static readonly Option LBB_INTO = new Option("LBB_INTO", BOOLEAN, "true");
		/// <summary>
		/// LBB_JOIN is true while LBA_JOIN, LBA_JOIN_ON and LBB_JOIN_ON are false, so by default
		/// JOIN starts a line and ON stays on the JOIN line.
		/// </summary>
		public static readonly Option LBB_JOIN = new Option("LBB_JOIN", BOOLEAN, "true");
		public static readonly Option LBB_JOINON_AND = new Option("LBB_JOINON_AND", BOOLEAN, "true");
		public static readonly Option LBB_JOIN_ON = new Option("LBB_JOIN_ON", BOOLEAN, "false");
		public static readonly Option LBB_LINECOMMENT = new Option("LBB_LINECOMMENT", BOOLEAN, "false");
		public static readonly Option LBB_OPENCASEBRACKET = new Option("LBB_OPENCASEBRACKET", BOOLEAN, "false");
		public static readonly Option LBB_OPENCREATEBRACKET = new Option("LBB_OPENCREATEBRACKET", BOOLEAN, "false");
		public static readonly Option LBB_OPENINSERTBRACKET = new Option("LBB_OPENINSERTBRACKET", BOOLEAN, "false");
		public static readonly Option LBB_ORDERBY = new Option("LBB_ORDERBY", BOOLEAN, "true");
		public static readonly Option LBB_SELECTBRACKET = new Option("LBB_SELECTBRACKET", BOOLEAN, "false");
		public static readonly Option LBB_SEMIKOLON = new Option("LBB_SEMIKOLON", BOOLEAN, "false");
		public static readonly Option LBB_SET_UPDATE = new Option("LBB_SET_UPDATE", BOOLEAN, "true");
		public static readonly Option LBB_WHERE = new Option("LBB_WHERE", BOOLEAN, "true");
		public static readonly Option LBB_WHERE_AND = new Option("LBB_WHERE_AND", BOOLEAN, "true");
		public static readonly Option LB_DOUBLEUNION = new Option("LB_DOUBLEUNION", BOOLEAN, "false");
		/// <summary>
		/// The comma limits are stored as digit text; every LB_NBR_ option defaults to "1" except
		/// the LIST3 pair, which default to "99".
		/// </summary>
		public static readonly Option LB_NBR_COMMASINFUNCTIONLIST = new Option("LB_NBR_COMMASINFUNCTIONLIST", NUMBER, "1");
		public static readonly Option LB_NBR_COMMASINFUNCTIONLIST2 = new Option("LB_NBR_COMMASINFUNCTIONLIST2", NUMBER, "1");
		public static readonly Option LB_NBR_COMMASINFUNCTIONLIST2_L1 = new Option("LB_NBR_COMMASINFUNCTIONLIST2_L1", NUMBER, "1");
		public static readonly Option LB_NBR_COMMASINFUNCTIONLIST3 = new Option("LB_NBR_COMMASINFUNCTIONLIST3", NUMBER, "99");
		public static readonly Option LB_NBR_COMMASINFUNCTIONLIST3_L1 = new Option("LB_NBR_COMMASINFUNCTIONLIST3_L1", NUMBER, "99");
		public static readonly Option LB_NBR_COMMASINFUNCTIONLIST_L1 = new Option("LB_NBR_COMMASINFUNCTIONLIST_L1", NUMBER, "1");
		public static readonly Option LB_NBR_COMMASINSERTPERLINE = new Option("LB_NBR_COMMASINSERTPERLINE", NUMBER, "1");
		public static readonly Option LB_NBR_COMMASPERLINE = new Option("LB_NBR_COMMASPERLINE", NUMBER, "1");
		public static readonly Option LB_ONELINESQL = new Option("LB_ONELINESQL", BOOLEAN, "false");
		/// <summary>
		/// The page width is held as the text "100"; Option stores it without parsing.
		/// </summary>
		public static readonly Option LB_PAGEWIDTH = new Option("LB_PAGEWIDTH", NUMBER, "100");
		public static readonly Option LB_STACKLISTGROUPBY = new Option("LB_STACKLISTGROUPBY", BOOLEAN, "true");
		public static readonly Option LB_STACKLISTORDERBY = new Option("LB_STACKLISTORDERBY", BOOLEAN, "true");
		public static readonly Option NOFORMATWHOLESQL = new Option("NOFORMATWHOLESQL", BOOLEAN, "false");
		/// <summary>
		/// SP_ options repeat the ALI_, IND_, LBA_, LBB_ and LB_NBR_ scheme for procedure code
		/// under keys of their own; by default the parameter bracket gets a break after its opening
		/// and before its closing bracket and is indented.
		/// </summary>
		public static readonly Option SP_ALI_ASSIGNMENT = new Option("SP_ALI_ASSIGNMENT", BOOLEAN, "false");
		public static readonly Option SP_ALI_EQUAL = new Option("SP_ALI_EQUAL", BOOLEAN, "false");
		public static readonly Option SP_IND_CONDITIONBR = new Option("SP_IND_CONDITIONBR", BOOLEAN, "true");
		public static readonly Option SP_IND_PARMBRACKET = new Option("SP_IND_PARMBRACKET", BOOLEAN, "true");
		public static readonly Option SP_LBA_CLOSECONDITIONBR = new Option("SP_LBA_CLOSECONDITIONBR", BOOLEAN, "false");
		public static readonly Option SP_LBA_CLOSEPARMBRACKET = new Option("SP_LBA_CLOSEPARMBRACKET", BOOLEAN, "false");
		public static readonly Option SP_LBA_COMMA = new Option("SP_LBA_COMMA", BOOLEAN, "true");
		public static readonly Option SP_LBA_OPENCONDITIONBR = new Option("SP_LBA_OPENCONDITIONBR", BOOLEAN, "false");
		public static readonly Option SP_LBA_OPENPARMBRACKET = new Option("SP_LBA_OPENPARMBRACKET", BOOLEAN, "true");
		public static readonly Option SP_LBB_CLOSECONDITIONBR = new Option("SP_LBB_CLOSECONDITIONBR", BOOLEAN, "false");
		public static readonly Option SP_LBB_CLOSEPARMBRACKET = new Option("SP_LBB_CLOSEPARMBRACKET", BOOLEAN, "true");
		public static readonly Option SP_LBB_COMMA = new Option("SP_LBB_COMMA", BOOLEAN, "false");
		public static readonly Option SP_LBB_OPENCONDITIONBR = new Option("SP_LBB_OPENCONDITIONBR", BOOLEAN, "false");
		public static readonly Option SP_LBB_OPENPARMBRACKET = new Option("SP_LBB_OPENPARMBRACKET", BOOLEAN, "false");
		public static readonly Option SP_LB_NBR_COMMASPERLINE = new Option("SP_LB_NBR_COMMASPERLINE", NUMBER, "1");

		// The value sets. Their values are the constant names; DATABASE also accepts the display
		// text of a DB, e.g. "SQL Server".
		public static readonly Option DATABASE = new Option("DATABASE", STRING, "SQLSERVER", names(DB.values()));
		/// <summary>
		/// Each value set is fixed when Option is initialized: names() calls values() on the
		/// enum-style class, whose static constructor runs before that call and fills its list, and
		/// keeps each constant's ToString.
		/// </summary>
		public static readonly Option CASE_KEYWORD = new Option("CASE_KEYWORD", STRING, "UPPER", names(CaseKeyword.values()));
		public static readonly Option CASE_NONKEYWORD = new Option("CASE_NONKEYWORD", STRING, "NONE", names(CaseNonKeyword.values()));
		public static readonly Option CASE_STATEMENT = new Option("CASE_STATEMENT", STRING, "NONE", names(CaseStatement.values()));
		/// <summary>
		/// Each default from here to FORMAT_LANGUAGE is one of its set's names: ONEOUTSIDE is the
		/// last of NOAROUND, ONEAROUND, ONEINSIDE, ONEOUTSIDE, ONEAFTER and ONEAROUND are in their
		/// sets, and ONE and SQL are in those of EmptyLines and FormatLanguage.
		/// </summary>
		public static readonly Option SPACES_BRACKET = new Option("SPACES_BRACKET", STRING, "ONEOUTSIDE", names(SpacesBracket.values()));
		public static readonly Option SPACES_COMMA = new Option("SPACES_COMMA", STRING, "ONEAFTER", names(SpacesComma.values()));
		public static readonly Option SPACES_EQUAL = new Option("SPACES_EQUAL", STRING, "ONEAROUND", names(SpacesEqual.values()));
		public static readonly Option EMPTY_LINES = new Option("EMPTY_LINES", STRING, "ONE", names(EmptyLines.values()));
		public static readonly Option FORMAT_LANGUAGE = new Option("FORMAT_LANGUAGE", STRING, "SQL", names(FormatLanguage.values()));
		// Spaces per indent level (OptionsApi.getSpacesPerLvl).
		public static readonly Option SPACES_PER_LVL = new Option("SPACES_PER_LVL", NUMBER, "4");

		/// <summary>
		/// The profile key, also returned by ToString and matched by getFromString.
		/// </summary>
		private readonly string nameValue;
		/// <summary>
		/// Index of the option in values(), fixed by declaration order.
		/// </summary>
		private readonly int ordinalValue;
		private readonly string type;
		private readonly string defaultValue;
		/// <summary>
		/// Accepted names of a choice option, null for any other; handed out only as a copy.
		/// </summary>
		private readonly string[] valueSet;

		/// <summary>
		/// Options without a value set pass null here, and getValues then reports null.
		/// </summary>
		private Option(string name, string type, string defaultValue) : this(name, type, defaultValue, null)
		{
		}

		private Option(string name, string type, string defaultValue, string[] valueSet)
		{
			nameValue = name;
			ordinalValue = nextOrdinal++;
			this.type = type;
			this.defaultValue = defaultValue;
			this.valueSet = valueSet;
			// Appending on construction is what fills values() and what getFromString searches;
			// each option is built once through this constructor, so each appears once, in
			// declaration order.
			valueList.Add(this);
		}

		/// <summary>
		/// Builds an array parallel to all, with result[i] = all[i].ToString(); for
		/// SpacesEqual.values() that gives {"NOAROUND", "ONEAROUND"}.
		/// </summary>
		private static string[] names<T>(T[] all)
		{
			string[] result = new string[all.Length];
			for (int i = 0; i < all.Length; i++)
			{
				result[i] = all[i].ToString();
			}
			return result;
		}

		/// <summary>
		/// BOOLEAN, NUMBER or STRING.
		/// </summary>
		public string getType()
		{
			return type;
		}

		/// <summary>
		/// The default as the profile stores it: "true"/"false", digits, or text.
		/// </summary>
		public string getDefault()
		{
			return defaultValue;
		}

		/// <summary>
		/// The names a value-set option accepts, in the order of its type's values(); null for
		/// every other option.
		/// </summary>
		public string[] getValues()
		{
			// Clones, so a caller editing the returned array cannot change the option's accepted
			// names; each call gives a new array.
			return valueSet == null ? null : (string[])valueSet.Clone();
		}

		/// <summary>
		/// Ignores case, so "lba_comma" gives LBA_COMMA. A null or unknown name gives null.
		/// </summary>
		public static Option getFromString(string s)
		{
			// Linear search in declaration order that returns the first name matching while
			// ignoring case.
			foreach (Option temp in valueList)
			{
				if (temp.nameValue.Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					return temp;
				}
			}
			return null;
		}

		public static Option[] values()
		{
			// A new array on each call, with ALI_AS first and SPACES_PER_LVL last.
			return valueList.ToArray();
		}

		public int ordinal()
		{
			return ordinalValue;
		}

		public override string ToString()
		{
			// The name as declared, such as "LBA_COMMA", which is also the profile key.
			return nameValue;
		}
	}

}
