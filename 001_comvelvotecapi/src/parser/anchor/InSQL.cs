using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.parser.regex;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.anchor
{
	/// <summary>
	/// Anchors the SQL statements: each SQL master keyword starts an SQL (TokenList's SQLList),
	/// which ends at a semicolon, before the next statement, or at the ")" of its sub-select
	/// bracket. Statements that follow each other in one query (INSERT … SELECT, WITH … SELECT,
	/// SELECT … UNION SELECT, MERGE … THEN UPDATE) and sub-selects share one root SQL.
	/// </summary>
	public class InSQL
	{
		protected internal static TokenList tokenlist;

		/// <summary>
		/// Words that start a statement of a procedure; outside a CASE and at the level of the root
		/// statement they end an SQL written without semicolon. The SP parsers run later, so the
		/// words are known here by their text.
		/// </summary>
		private static readonly string[] spStarters = { "begin", "end", "else", "if", "while", "declare", "return", "exec", "execute", "print", "set", "raiserror", "throw", "commit", "rollback", "goto", "break", "continue", "elsif", "elseif", "loop", "use", "go" };

		/// <summary>
		/// A master keyword after these words is part of another clause ("on delete cascade",
		/// "after insert", "grant select", "for insert, update" of a trigger), not the start of an
		/// SQL; only a SELECT may follow "for" (a cursor's query).
		/// </summary>
		private static readonly string[] noSQLBefore = { "on", "after", "before", "of", ",", "grant", "revoke", "deny" };

		public static void init(TokenList tl)
		{
			tokenlist = tl;
		}

		/// <summary>
		/// Each SQL master keyword (the first token of its group) starts an SQL.
		/// </summary>
		public static void parseStartSQL(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				if (!token.isAlso(KG.SQL_MASTER))
				{
					continue;
				}
				Token tLast = tokenlist.getLastNoComment(token);
				if (tLast.eqLc(noSQLBefore) || tLast.eqLc("for") && !token.isAlso(KN.SELECT))
				{
					// It stays a reserved word, so no master keyword rule breaks the line at it.
					KN kn = token.key.getKN();
					foreach (MatchedKeyword mk in token.key.getMatchedKeywords())
					{
						if (mk.getGroup() == KG.SQL_MASTER)
						{
							kn = mk.getKName();
						}
					}
					token.key.replace(KG.SQL_MASTER, kn, KG.RESERVED_WORD, kn);
					continue;
				}

				// Every SQL starts as its own root; parseInSQLSemicolon joins it to its root.
				SQL sql = tokenlist.getSqllist().addSql(token, true);
				token.roleStmt.setStartSQL();
				token.setSQL(sql);
			}
		}

		/// <summary>
		/// Finds where each SQL ends and marks the tokens in it. An SQL ends at ";" (included), at
		/// the ")" that closes the bracket it starts in (included), before a delimiter such as GO,
		/// before a DDL statement, before a word that starts a procedure statement, and before the
		/// next master keyword at its level; that keyword continues the same root SQL when it
		/// belongs to the same query (UNION, INSERT … SELECT, WITH … SELECT, MERGE). A comment
		/// between two statements belongs to neither.
		/// </summary>
		public static void parseInSQLSemicolon()
		{
			IList<SQL> stack = new List<SQL>();
			IList<Token> pendingComments = new List<Token>();
			SQL root = null;
			Token lastInSQL = tokenlist.getZero().t0;
			int caseCount = 0;

			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore();

				if (token.roleToken.isInComment())
				{
					if (stack.Count > 0)
					{
						pendingComments.Add(token);
					}
					continue;
				}

				if (stack.Count > 0)
				{
					SQL top = stack[stack.Count - 1];

					if (token.roleToken.isDelimiter() && !token.eq(";")
						|| token.isAlso(KG.DDL_MASTER)
						|| caseCount == 0 && token.getBracketLevel() <= root.getLevel() && isSPStarter(token, top))
					{
						endSQLs(stack, 0, lastInSQL);
						pendingComments.Clear();
						caseCount = 0;
						root = null;
					}
					else if (token.roleStmt.isStartSQL() && token.getBracketLevel() <= top.getLevel())
					{
						bool sameQuery = continuesQuery(token, top, root);
						endSQLs(stack, sameQuery ? stack.Count - 1 : 0, lastInSQL);
						pendingComments.Clear();
						if (!sameQuery)
						{
							caseCount = 0;
							root = null;
						}
					}
				}

				if (token.roleStmt.isStartSQL())
				{
					if (root == null)
					{
						root = token.getSQL();
					}
					else
					{
						token.getSQL().setRootSql(root);
					}
					stack.Add(token.getSQL());
				}

				if (stack.Count == 0)
				{
					continue;
				}

				SQL sqlNow = stack[stack.Count - 1];
				foreach (Token tComment in pendingComments)
				{
					setInSQL(tComment, sqlNow);
				}
				pendingComments.Clear();
				setInSQL(token, sqlNow);
				lastInSQL = token;

				if (token.eqLc("case"))
				{
					caseCount++;
				}
				else if (token.eqLc("end") && caseCount > 0)
				{
					caseCount--;
				}

				if (token.eq(")") && token.getBracketLevel() > 0)
				{
					// The ")" closing the bracket of a sub-select ends it and all deeper ones.
					int i = stack.Count;
					while (i > 0 && stack[i - 1].getLevel() >= token.getBracketLevel())
					{
						i--;
					}
					if (i < stack.Count)
					{
						endSQLs(stack, i, token);
						if (stack.Count == 0)
						{
							caseCount = 0;
							root = null;
						}
					}
				}
				else if (token.eq(";"))
				{
					endSQLs(stack, 0, token);
					caseCount = 0;
					root = null;
				}
			}

			// The statements still open at the end of the input end at their last token.
			endSQLs(stack, 0, lastInSQL);
		}

		/// <summary>
		/// The ")" of a bracket around an SQL (found by BracketCategory.parseBrSurroundsSQL) ends
		/// the SQL inside it; parseInSQLSemicolon has set these ends, here the bracket's flag is
		/// checked against them.
		/// </summary>
		public static void parseEndSQL(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				if (!token.isCloseSQLBracket() || token.roleStmt.isEndSQL())
				{
					continue;
				}
				// An SQL in the bracket that was not ended yet (its end was set behind the bracket)
				// ends at the bracket.
				SQL sql = token.getSQL();
				if (sql.getLevel() == token.getBracketLevel() && sql != tokenlist.getZero().sql0)
				{
					sql.setEndToken(token);
					token.roleStmt.setEndSQL();
				}
			}
		}

		/// <summary>
		/// Marks the end token of each root SQL: the token after it aligns to the root's master
		/// keyword (RulesIndention). A root SQL in brackets, as in SET @x = (SELECT …), ends at its
		/// ")" as a plain SQL end, so the token after it aligns to the statement before the bracket.
		/// </summary>
		public static void parseStartEndRootSQL(params Skip[] skipValues)
		{
			SQLList sqllist = tokenlist.getSqllist();
			foreach (SQL sql in sqllist.getSqlTokenList())
			{
				if (sql == tokenlist.getZero().sql0)
				{
					continue;
				}
				if (sql.isEqualRootSQL())
				{
					Token tEnd = rootEndToken(sql);
					if (tEnd.isCloseSQLBracket() && sql.getLevel() == tEnd.getBracketLevel())
					{
						continue;
					}
					tEnd.roleStmt.setEndRootSQL();
					if (TokenDebug.isDebug())
					{
						tEnd.dbg.addStack("root SQL ix: " + sql.getIndex());
					}
				}
			}
		}

		/// <summary>
		/// The tokens in an SQL are formatted as SQL (BeautifierSQL): isSQL follows isInSQL. The
		/// query of a DDL (CREATE VIEW … AS SELECT) stays in the DDL but is formatted as SQL.
		/// </summary>
		public static void parseInSQL()
		{
			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore();

				if (token.roleStmt.isInSQL())
				{
					token.roleStmt.setSQL();
					token.roleStmt.setDDL(false);
				}
			}
		}

		private static void setInSQL(Token token, SQL sql)
		{
			token.setSQL(sql);
			token.roleStmt.setInSQL();
			token.roleStmt.setInSQLSemicolon();
		}

		/// <summary>
		/// Ends the statements from index from to the top of the stack at tEnd and takes them off.
		/// </summary>
		private static void endSQLs(IList<SQL> stack, int from, Token tEnd)
		{
			while (stack.Count > from)
			{
				SQL sql = stack[stack.Count - 1];
				sql.setEndToken(tEnd);
				tEnd.roleStmt.setEndSQL();
				stack.RemoveAt(stack.Count - 1);
			}
		}

		/// <summary>
		/// The last end token of the statements that share this root.
		/// </summary>
		private static Token rootEndToken(SQL root)
		{
			Token tEnd = root.getEndToken();
			foreach (SQL sql in tokenlist.getSqllist().getSqlTokenList())
			{
				if (sql.getRootSQL() == root && sql.getEndToken().getIndex() > tEnd.getIndex())
				{
					tEnd = sql.getEndToken();
				}
			}
			return tEnd;
		}

		/// <summary>
		/// True when the master keyword at the level of the open statement continues the same
		/// query instead of starting a new one.
		/// </summary>
		private static bool continuesQuery(Token token, SQL top, SQL root)
		{
			Token tLast = tokenlist.getLastNoComment(token);
			Token tMaster = top.getMasterKeyword();
			Token tRoot = root.getMasterKeyword();

			if (token.isAlso(KN.UNION) || tLast.isAlso(KN.UNION) || tMaster.isAlso(KN.UNION))
			{
				return true;
			}
			if (tMaster.isAlso(KN.WITH_CTE))
			{
				return true;
			}
			if (tMaster.isAlso(KN.INSERT, KN.INSERT_ALL, KN.INSERT_FIRST) && token.isAlso(KN.SELECT))
			{
				return true;
			}
			return tRoot.isAlso(KN.MERGE);
		}

		private static bool isSPStarter(Token token, SQL top)
		{
			if (!token.eqLc(spStarters))
			{
				return false;
			}
			// SET of an UPDATE (also in MERGE … THEN UPDATE SET)
			if (token.eqLc("set") && top.getMasterKeyword().isAlso(KN.UPDATE))
			{
				return false;
			}
			// IF(…) is a function in MySQL
			if (token.eqLc("if") && token.getNextNonEmpty().eq("(") && token.getNextNonEmpty().isAdjacent())
			{
				return false;
			}
			return true;
		}
	}
}
