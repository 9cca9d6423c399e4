/*
 * Finds the clauses of SQL statements in a token list (WHERE, FROM, GROUP BY, joins, JOIN ON,
 * MERGE branches and others) and records on each token which clause it starts, belongs to or ends.
 * initParser must run first: it stores the token list in static state, builds the shared regex
 * rule lists and picks a dialect subclass that adds its own rules and context checks.
 * parseAndAssign then matches keywords token by token, marks clause extents one keyword kind at a
 * time, derives JOIN ON clauses and finally tags AND/OR tokens by the clause they sit in. All
 * passes share the static token list, rule lists and dialect parser.
 */
namespace com.velvotec.api.parser.keyword
{
	using System.Collections.Generic;
	using DB = com.velvotec.api.enums.DB;
	using KG = com.velvotec.api.enums.KG;
	using KN = com.velvotec.api.enums.KN;
	using Action = com.velvotec.api.enums.Action;
	using Skip = com.velvotec.api.enums.Skip;
	using com.velvotec.api.tokens.token;
	using MatchRulesRegex = com.velvotec.api.parser.regex.MatchRulesRegex;
	using Regex = com.velvotec.api.parser.regex.Regex;
	using SQL = com.velvotec.api.tokens.SQL;
	using TokenList = com.velvotec.api.tokens.token.TokenList;
	using Option = com.velvotec.api.options.Option;
	using OptionsApi = com.velvotec.api.options.OptionsApi;


	public class SQLStructure
	{

	  protected internal const KG KWG = KG.SQL_STRUCTURE;

	  /// <summary>
	  /// General clause rules, tried only on tokens at the same bracket level as their statement's
	  /// master keyword; rexListJoin holds join rules, tried at any level.
	  /// </summary>
	  protected internal static MatchRulesRegex rexList;
	  protected internal static MatchRulesRegex rexListJoin;

	  protected internal static TokenList tokenlist;
	  /// <summary>
	  /// Dialect instance chosen in initParser; the static passes send every virtual call through
	  /// it.
	  /// </summary>
	  private static SQLStructure parser;

	  private static DB saveCurrentDB;

	  public static void initParser(TokenList tl)
	  {
		tokenlist = tl;
		OptionsApi gui = tokenlist.getGui();

		// When gui.ist accepts the saved database, everything below is skipped, so the rule lists
		// and dialect parser from the earlier call stay in use.
		if (gui.ist(saveCurrentDB))
		{
		  return;
		}
		else
		{
		  saveCurrentDB = gui.getDb();
		  // Creates fresh rule lists before the dialect constructor below appends to them, so
		  // switching database never leaves rules from the previous dialect or duplicates behind.
		  setGeneralMatchRules();
		}

	  switch (saveCurrentDB.innerEnumValue)
	  {
		// ANYSQL uses the Oracle rules, and AZURE below shares the SQL Server rules; an unlisted
		// database gets the base class, which adds no rules of its own.
		case DB.InnerEnum.ANYSQL :
		  parser = new Oracle();
		  break;
		case DB.InnerEnum.ORACLE :
		  parser = new Oracle();
		  break;
		case DB.InnerEnum.DB2 :
		  parser = new DB2();
		  break;
		case DB.InnerEnum.SQLSERVER :
		  parser = new SQLServer();
		  break;
		case DB.InnerEnum.TERADATA :
		  parser = new Teradata();
		  break;
		case DB.InnerEnum.INFORMIX :
			parser = new Informix();
			break;
		case DB.InnerEnum.AZURE :
			parser = new SQLServer();
			break;
		case DB.InnerEnum.SNOWFLAKE :
			parser = new Snowflake();
			break;
		default :
		  parser = new SQLStructure();
		  break;
	  }

	  // Sorted only after the dialect constructor has run, so general and dialect rules are
	  // ordered together.
	  rexList.getRegexList().Sort();
	  rexListJoin.getRegexList().Sort();
	}

	private static void setGeneralMatchRules()
	{
	  rexList = new MatchRulesRegex(KG.SQL_STRUCTURE);
	  rexListJoin = new MatchRulesRegex(KG.SQL_STRUCTURE);

	  rexList.add("where$",KN.WHERE,1,1,null,1);
	  rexList.add("where +exists$",KN.WHERE,1,1,null,1);
	  rexList.add("where +not +exists$",KN.WHERE,1,1,null,1);
	  rexList.add("from$",KN.FROM,1,1,null,1);
	  rexList.add("having$",KN.HAVING,1,1,null,1);
	  rexList.add("using$",KN.USING,1,1,0,1);
	  rexList.add("group +by$",KN.GROUP_BY,1,1,0,1);
	  rexList.add("order +by$",KN.ORDER_BY,1,1,0,1);
	  rexList.add("pivot$",KN.PIVOT,1,1,null,1);

	  rexList.add("limit$",KN.UNDEF,1,0,0,0);
	  rexList.add("for +update$",KN.UNDEF,1,null,null,null);
	  rexList.add("set$",KN.SET_IN_UPDATE,1,null,null,1);

	  rexListJoin.add("left +(outer +)?join",KN.JOIN,1,0,0,1);
	  rexListJoin.add("right +(outer +)?join",KN.JOIN,1,0,0,1);
	  rexListJoin.add("full +((inner|outer) +)?join",KN.JOIN,1,0,0,1);
	  rexListJoin.add("inner +join$",KN.JOIN,1,0,0,1);
	  rexListJoin.add("outer +join$",KN.JOIN,1,0,0,1);
	  rexListJoin.add("cross +apply$",KN.JOIN,1,0,0,1);
	  rexListJoin.add("outer +apply$",KN.JOIN,1,0,0,1);
	  rexListJoin.add("cross +join$",KN.JOIN,1,0,0,1);
	  rexListJoin.add("join$",KN.JOIN,1,0,0,1);
	}

	/// <summary>
	/// Each step depends on the one before: clause keywords must be matched before extents are
	/// assigned, JOIN extents must exist before "on" can be recognised inside them, and JOIN_ON
	/// extents must exist before AND/OR tokens are tagged.
	/// </summary>
	public static void parseAndAssign(params Skip[] skipValues)
	{
	  tokenlist.activateTokenRoleSQLStruct();
	  tokenlist.resetLoopIndex();
	  while (tokenlist.hasMoreTokens())
	  {
		Token token = tokenlist.getNextAfterHasMore(skipValues);

		// The join list is tried only when the general list fails, and without the bracket-level
		// restriction.
		bool matched = parser.parse(token, rexList, true);
		if (!matched)
		{
		  parser.parse(token, rexListJoin, false);
		}
	  }
	  assign2Structure();

	  parseAndAssignJoinOn();
	  parse_ANDOR_Struct();
	}

	private static void parse_ANDOR_Struct()
	{
	  tokenlist.resetLoopIndex();
	  while (tokenlist.hasMoreTokens())
	  {
		Token token = tokenlist.getNextAfterHasMore();

		parser.parse_ANDOR_Struct(token);
	  }
	}

	/// <summary>
	/// Handles only AND/OR tokens. A token inside several clauses is tagged for each one;
	/// AND_OR_STRUCT is added only when the token is at its master keyword's bracket level, the
	/// matching LBB option is on and the matching IND option is off.
	/// </summary>
	private void parse_ANDOR_Struct(Token token)
	{

	  if (!token.eqIgnoreCase("or","and"))
	  {
		return;
	  }

	  OptionsApi gui = tokenlist.getGui();

	  if (token.roleStruct.isInStructure(KN.WHERE))
	  {
		token.key.addMatchedKeyword(KG.RESERVED_WORD,KN.AND_OR_WHERE);
		if (token.isSameLevelAsMasterSQLKeyword() && gui.ist(Option.LBB_WHERE_AND) && !gui.ist(Option.IND_WHERE_AND))
		{
			token.key.addMatchedKeyword(KG.RESERVED_WORD,KN.AND_OR_STRUCT);
		}
	  }

	  if (token.roleStruct.isInStructure(KN.HAVING))
	  {
		token.key.addMatchedKeyword(KG.RESERVED_WORD,KN.AND_OR_HAVING);
		if (token.isSameLevelAsMasterSQLKeyword() && gui.ist(Option.LBB_HAVING_AND) && !gui.ist(Option.IND_HAVING_AND))
		{
			token.key.addMatchedKeyword(KG.RESERVED_WORD,KN.AND_OR_STRUCT);
		}
	  }

	  if (token.roleStruct.isInStructure(KN.JOIN_ON))
	  {
		token.key.addMatchedKeyword(KG.RESERVED_WORD,KN.JOIN_ON_ANDOR);
		if (token.isSameLevelAsMasterSQLKeyword() && gui.ist(Option.LBB_JOINON_AND) && !gui.ist(Option.IND_JOINON_AND))
		{
			token.key.addMatchedKeyword(KG.RESERVED_WORD,KN.AND_OR_STRUCT);
		}
	  }
	}


	protected internal virtual bool parse(Token token, MatchRulesRegex rules, bool sameLvlAsMasterKeyword)
	{
	  // With the level flag set, a token in a deeper bracket than its statement's master keyword
	  // is rejected before any rule is tried.
	  if (sameLvlAsMasterKeyword && token.getBracketLevel() != token.getMasterKeywordSQL().getBracketLevel())
	  {
		return false;
	  }

	  // A token that already carries the structure keyword group is not matched again, so the first
	  // rule that matched it stays in place.
	  if (token.isAlso(KG.SQL_STRUCTURE))
	  {
		return false;
	  }
	  bool matched = rules.match(token);

	  if (!matched)
	  {
		// Dialect-specific context checks run only when no regex rule matched, through the static
		// parser rather than this instance.
		matched = parser.parseContext(token);
	  }
	  return matched;
	}

	/// <summary>
	/// For each master or structure keyword: the first token of a group stores the whole group
	/// length as the long value and its own length as the short one; a standalone token stores its
	/// own length in both. Later tokens of a group are skipped, so each keyword writes once.
	/// </summary>
	public static void calcFlexibleIndentLengthSQL(params Skip[] skipValues)
	{

	  tokenlist.resetLoopIndex();
	  while (tokenlist.hasMoreTokens())
	  {
		Token token = tokenlist.getNextAfterHasMore(skipValues);
		SQL sql = token.getSQL();

		if (token.isAlso(KG.SQL_MASTER,KG.SQL_STRUCTURE))
		{
		  if (token.roleToken.isStartTokenGroup())
		  {
			sql.setStructureLengthLong(token.group.getGroupLength());
			sql.setStructureLengthSmall(token.getLengthWithoutBlanks());
		  }

		  if (!token.roleToken.isInTokenGroup())
		  {
			sql.setStructureLengthLong(token.getLengthWithoutBlanks());
			sql.setStructureLengthSmall(token.getLengthWithoutBlanks());
		  }
		}
	  }
	}

	/// <summary>
	/// One full pass per clause kind in this order; each pass tracks a single open clause per
	/// statement through sql.now.
	/// </summary>
	private static void assign2Structure(params Skip[] skipValues)
	{
	  assign2Structure(KN.SELECT,skipValues);
	  assign2Structure(KN.FROM,skipValues);
	  assign2Structure(KN.WHERE,skipValues);
	  assign2Structure(KN.HAVING,skipValues);
	  assign2Structure(KN.GROUP_BY,skipValues);
	  assign2Structure(KN.ORDER_BY,skipValues);
	  assign2Structure(KN.JOIN,skipValues);
	  assign2Structure(KN.MERGE_OUTPUT,skipValues);
	  assign2Structure(KN.USING,skipValues);
	  assign2Structure(KN.UPDATE,skipValues);
	  assign2Structure(KN.SET_IN_UPDATE,skipValues);
	}

	private static void assign2Structure(KN kn, params Skip[] skipValues)
	{

	  tokenlist.resetLoopIndex();
	  while (tokenlist.hasMoreTokens())
	  {
		Token token = tokenlist.getNextAfterHasMore(skipValues);
		SQL sql = token.getSQL();

		// assign token start with DQ to KN Structure even in token group !
		if (token.roleToken.isInTokenGroupNotFirst())
		{
		  Token lastNotEmptyInGroup = token.getLastNonEmpty();
		  if (lastNotEmptyInGroup.roleStruct.isInStructure(kn))
		  {
			token.roleStruct.setInStructure(kn);
			if (lastNotEmptyInGroup.roleStruct.isSameBrLvlAsMasterKeyword())
			{
			  token.roleStruct.setSameBrLvlAsMasterKeyword();
			}
		  }
		  continue;
		}

		// Tested before the start check, so the starting keyword itself gets only the start mark,
		// and the tokens after it get membership.
		if (sql.now.isInStructure())
		{
		  token.roleStruct.setInStructure(kn);
		  if (token.getBracketLevel() == sql.getMasterKeyword().getBracketLevel())
		  {
			token.roleStruct.setSameBrLvlAsMasterKeyword();
		  }
		}

		if (!sql.now.isInStructure())
		{
		  // A clause opens only when none is open in this statement, so a second keyword of the
		  // same kind cannot nest inside an open one.
		  if (token.isAlso(kn))
		  {
			token.roleStruct.setStartStructure(kn);
			sql.now.setInStructure(true);
			if (token.getBracketLevel() == sql.getMasterKeyword().getBracketLevel())
			{
			  token.roleStruct.setSameBrLvlAsMasterKeyword();
			}
		  }
		}


		parseEndStructure(sql,token,kn);

	  }
	}

	/// <summary>
	/// Closes an open clause on the current token when it ends the statement, when the next
	/// non-comment token is the list's zero token, another structure keyword or a closing SQL
	/// bracket. Example: in "select a from t where x = 1", the FROM pass opens at "from", and "t"
	/// gets the end mark because "where" follows.
	/// </summary>
	private static void parseEndStructure(SQL sql, Token token, KN kn)
	{

		if (sql.now.isInStructure())
		{
			if (token.roleStmt.isEndSQL())
			{
			  token.roleStruct.setEndStructure(kn);
			  sql.now.setInStructure(false);
			  return;
			}
		}


	 Token tNext = tokenlist.getNextNoComment(token);

	  if (sql.now.isInStructure())
	  {
		if (tNext == tokenlist.getZero().t0)
		{
		  token.roleStruct.setEndStructure(kn);
		  sql.now.setInStructure(false);
		  return;
		}

		if (tNext.isAlso(KG.SQL_STRUCTURE))
		{
		  token.roleStruct.setEndStructure(kn);
		  sql.now.setInStructure(false);
		  return;

		}

		if (tNext.isCloseSQLBracket())
		{
		  token.roleStruct.setEndStructure(kn);
		  sql.now.setInStructure(false);
		  return;
		}

	  }
	  // The last token of a nested statement followed directly by the last token of an enclosing
	  // statement whose clause is still open takes the end mark for that outer clause, and the
	  // outer flag is cleared, so the following token is no longer treated as inside it.
	  if (token.roleStmt.isEndSQL())
	  {
		SQL sqlNext = tNext.getSQL();

		if (sql.getLevel() > sqlNext.getLevel() && sqlNext.now.isInStructure())
		{
		  if (tNext.roleStmt.isEndSQL())
		  {
			token.roleStruct.setEndStructure(kn);
			sqlNext.now.setInStructure(false);
		  }
		}
	  }
	}



	/// <summary>
	/// Returns true only when it tags the token, so dialect overrides call this first and add their
	/// own cases only after it fails. "values" counts only under an INSERT master keyword at the
	/// same level, and "into" only under FETCH or SELECT.
	/// </summary>
	protected internal virtual bool parseContext(Token token)
	{

	  if (token.eqLc("values") && token.roleStmt.isInSQLMasterKeywordSameLvl(KN.INSERT))
	  {
		token.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.INSERT_VALUES,1,null,null,1);
		return true;
	  }

	  if (token.eqLc("into") && token.roleStmt.isInSQLMasterKeywordSameLvl(KN.FETCH,KN.SELECT))
	  {
		token.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.SELECT_FETCH_INTO,1,null,null,1);
		return true;
	  }

	  return false;
	}

	/// <summary>
	/// "on" is recognised only inside a JOIN clause assigned earlier, then JOIN_ON extents are
	/// marked by the same per-kind pass.
	/// </summary>
	private static void parseAndAssignJoinOn()
	{
	  tokenlist.resetLoopIndex();
	  while (tokenlist.hasMoreTokens())
	  {
		Token token = tokenlist.getNextAfterHasMore();
		parser.parseOn(token);
	  }
	  assign2Structure(KN.JOIN_ON);
	}

	protected internal virtual bool parseOn(Token token)
	{
	  if (token.eqLc("on") && token.roleStruct.isInStructure(KN.JOIN))
	  {
		token.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.JOIN_ON);
		return true;
	  }

	  return false;
	}

	/// <summary>
	/// Runs only the MERGE_WHEN and MERGE_OUTPUT rules over every token; with a dialect that added
	/// neither kind, no token matches here. Needs initParser to have built rexList.
	/// </summary>
	public static void parseMerge(params Skip[] skipValues)
	{
	  IList<Regex> mergeRules = rexList.filterRegexListByKN(new List<KN>(){KN.MERGE_WHEN, KN.MERGE_OUTPUT});

	  tokenlist.resetLoopIndex();
	  while (tokenlist.hasMoreTokens())
	  {
		Token token = tokenlist.getNextAfterHasMore(skipValues);

		rexList.match(token,mergeRules);
	  }
	}


	/// <summary>
	/// Used for both ANYSQL and ORACLE. Its constructor extends the shared static lists, so it must
	/// only be built right after setGeneralMatchRules.
	/// </summary>
	protected internal class Oracle : SQLStructure
	{
	  protected internal Oracle()
	  {
		rexList.add("with +read +only$",KN.UNDEF,1,null,null,null);
		rexList.add("order +siblings +by",KN.ORDER_BY,1,1,0,1);

		rexList.add("when +matched +then",KN.MERGE_WHEN,1,1,0,1);
		rexList.add("when +not +matched +then",KN.MERGE_WHEN,1,1,0,1);
	  }

	  protected internal override bool parseContext(Token t)
	  {
		// The base check runs first, so "values" under a plain INSERT keeps INSERT_VALUES before
		// the multi-table INSERT FIRST/ALL cases are tried.
		if (base.parseContext(t))
		{
		  return true;
		}


		if (t.eqLc("when") && t.roleStmt.isInSQLMasterKeywordSameLvl(KN.INSERT_FIRST,KN.INSERT_ALL))
		{
		  t.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.INSERT_WHEN,1,null,null,1);
		  return true;
		}

		if (t.eqLc("else") && t.roleStmt.isInSQLMasterKeywordSameLvl(KN.INSERT_FIRST,KN.INSERT_ALL))
		{
		  t.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.INSERT_ELSE,1,1,null,1);
		  return true;
		}

		if (t.eqLc("into") && t.roleStmt.isInSQLMasterKeywordSameLvl(KN.INSERT_FIRST,KN.INSERT_ALL))
		{
		  // Unlike the base "values" tag, these two carry an action telling later steps that the
		  // next bracket in the statement holds a token list.
		  t.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.INSERT_INTO,1,null,null,null,Action.NEXT_BR_IN_SAME_STMT_HAS_TOKEN_LIST);
		  return true;
		}

		if (t.eqLc("values") && t.roleStmt.isInSQLMasterKeywordSameLvl(KN.INSERT_FIRST,KN.INSERT_ALL))
		{
		  t.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.INSERT_VALUES,1,null,null,null,Action.NEXT_BR_IN_SAME_STMT_HAS_TOKEN_LIST);
		  return true;
		}
		return false;
	  }

	  protected internal override bool parseOn(Token token)
	  {

		if (base.parseOn(token))
		{
		  return true;
		}

		// Besides join conditions, "on" inside a USING clause is tagged as the merge source
		// condition; DB2, SQLServer, Snowflake and Teradata repeat this check.
		if (token.eqLc("on") && token.roleStruct.isInStructure(KN.USING))
		{
		  token.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.MERGE_USING_ON,1,null,null,1);
		  return true;
		}
		return false;
	  }
	}



	/// <summary>
	/// Adds DB2 statement endings and merge branches; context checks stay those of the base class.
	/// </summary>
	protected internal class DB2 : SQLStructure
	{
	  protected internal DB2()
	  {
		rexList.add("for +read +only$",KN.UNDEF,1,null,null,null);
		rexList.add("with +ur$",KN.UNDEF,1,0,0,1);
		rexList.add("fetch +first$",KN.UNDEF,1,0,null,null);

		rexList.add("when +matched +then",KN.MERGE_WHEN,1,1,0,1);
		rexList.add("when +not +matched +then",KN.MERGE_WHEN,1,1,0,1);
	  }

	  protected internal override bool parseOn(Token token)
	  {

		if (base.parseOn(token))
		{
		  return true;
		}


		if (token.eqLc("on") && token.roleStruct.isInStructure(KN.USING))
		{
		  token.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.MERGE_USING_ON,1,null,null,1);
		  return true;
		}

		return false;
	  }

	}


	/// <summary>
	/// Also used for AZURE. Its merge branch patterns accept the optional "by target", "by source"
	/// and "then" parts.
	/// </summary>
	protected internal class SQLServer : SQLStructure
	{
	  protected internal SQLServer()
	  {
		rexList.add("output$",KN.MERGE_OUTPUT,1,null,1,null);

		rexList.add("when +matched( +then)?",KN.MERGE_WHEN,1,1,0,1);
		rexList.add("when +not +matched( +by +target)?( +then)?",KN.MERGE_WHEN,1,1,0,1);
		rexList.add("when +not +matched +by +source( +then)?",KN.MERGE_WHEN,1,1,0,1);
	  }

	  protected internal override bool parseContext(Token token)
	  {
		if (base.parseContext(token))
		{
		  return true;
		}

		// Runs after the base "into" check for FETCH/SELECT, so only an "into" under a MERGE
		// master keyword reaches this tag.
		if (token.eqLc("into") && token.roleStmt.isInSQLMasterKeywordSameLvl(KN.MERGE))
		{
		  token.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.MERGE_INTO,1,1,null,1);
		  return true;
		}

		return false;
	  }


	  protected internal override bool parseOn(Token token)
	  {

		if (base.parseOn(token))
		{
		  return true;
		}
		if (token.eqLc("on") && token.roleStruct.isInStructure(KN.USING))
		{
		  token.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.MERGE_USING_ON,1,null,null,1);
		  return true;
		}
		return false;
	  }

	}


	/// <summary>
	/// Uses the same merge rules and context checks as SQLServer, plus a "qualify" rule.
	/// </summary>
	protected internal class Snowflake : SQLStructure
	{
		protected internal Snowflake()
		{
			rexList.add("qualify$",KN.UNDEF,1,1,null,1);
			rexList.add("output$",KN.MERGE_OUTPUT,1,null,1,null);

			rexList.add("when +matched( +then)?",KN.MERGE_WHEN,1,1,0,1);
			rexList.add("when +not +matched( +by +target)?( +then)?",KN.MERGE_WHEN,1,1,0,1);
			rexList.add("when +not +matched +by +source( +then)?",KN.MERGE_WHEN,1,1,0,1);
		}

		protected internal override bool parseContext(Token token)
		{
			if (base.parseContext(token))
			{
				return true;
			}

			if (token.eqLc("into") && token.roleStmt.isInSQLMasterKeywordSameLvl(KN.MERGE))
			{
				token.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.MERGE_INTO,1,1,null,1);
				return true;
			}

			return false;
		}


		protected internal override bool parseOn(Token token)
		{

			if (base.parseOn(token))
			{
				return true;
			}
			if (token.eqLc("on") && token.roleStruct.isInStructure(KN.USING))
			{
				token.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.MERGE_USING_ON,1,null,null,1);
				return true;
			}
			return false;
		}

	}

	/// <summary>
	/// Adds rules through the single-pattern add overload, including three exception join forms in
	/// the join list; matching and context checks are those of the base class.
	/// </summary>
	protected internal class Informix : SQLStructure
	{
		protected internal Informix()
		{
			rexList.add("order +siblings +by",KN.ORDER_BY,1,1,0,1);
			rexList.add("queryno@");

			rexListJoin.add("exception +join");
			rexListJoin.add("left +exception +join");
			rexListJoin.add("right +exception +join");
		}
	}


	/// <summary>
	/// Its merge branch patterns are anchored at the end, unlike the Oracle and DB2 ones, and
	/// "qualify", "sample" and "with" are added as unnamed clause keywords.
	/// </summary>
	protected internal class Teradata : SQLStructure
	{
	  protected internal Teradata()
	  {
		rexList.add("when +matched +then$",KN.MERGE_WHEN,1,1,0,1);
		rexList.add("when +not +matched +then$",KN.MERGE_WHEN,1,1,0,1);

		rexList.add("qualify$",KN.UNDEF,1,0,0,1);
		rexList.add("sample$",KN.UNDEF,1,0,0,1);
		rexList.add("with$",KN.UNDEF,1,0,0,1);
	  }

	  protected internal override bool parseOn(Token token)
	  {

		if (base.parseOn(token))
		{
		  return true;
		}
		if (token.eqLc("on") && token.roleStruct.isInStructure(KN.USING))
		{
		  token.key.addMatchedKeyword(KG.SQL_STRUCTURE,KN.MERGE_USING_ON,1,null,null,1);
		  return true;
		}

		return false;
	  }

	}

	}
}
