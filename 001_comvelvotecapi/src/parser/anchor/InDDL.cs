using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.anchor
{
	/// <summary>
	/// Anchors the DDL statements: a DDL master keyword (CREATE TABLE, ALTER …) starts one, which
	/// runs up to its ";" or up to the next statement; every token in it points to its master
	/// keyword (Token.getDDL).
	/// </summary>
	public class InDDL
	{
		protected internal static TokenList tokenlist;

		/// <summary>
		/// Words that start another statement when a DDL has no ";". The SQL and SP parsers run
		/// later, so they are known here by their text.
		/// </summary>
		private static readonly string[] nextStatement = { "create", "alter", "drop", "truncate", "grant", "revoke", "begin", "declare", "exec", "execute", "print", "use", "go", "if" };

		private static readonly string[] sqlMaster = { "select", "insert", "update", "delete", "merge", "with" };

		public static void init(TokenList tl)
		{
			tokenlist = tl;
		}

		public static void parseStartDDL(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				if (token.isAlso(KG.DDL_MASTER))
				{
					token.roleStmt.setStartDDL();
					token.setDDL(token);
				}
			}
		}

		/// <summary>
		/// A DDL ends at its ";" (included), or before a delimiter such as GO, before the next DDL,
		/// before a word that starts another statement or an ELSE, and before an SQL master keyword at its
		/// level that is not its query (the query follows AS, as in CREATE VIEW … AS SELECT).
		/// </summary>
		public static void parseEndDDL(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				if (token.roleStmt.isStartDDL())
				{
					Token tEnd = findEnd(token);
					tEnd.roleStmt.setEndDDL();
					tEnd.setDDL(token);
					if (TokenDebug.isDebug())
					{
						token.dbg.addStack("end DDL ix: " + tEnd.getIndex());
					}
				}
			}
		}

		/// <summary>
		/// Every token from a DDL's start to its end lies in it and points to its master keyword.
		/// </summary>
		public static void parseInDDL()
		{
			Token tDDL = null;

			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore();

				if (token.roleStmt.isStartDDL())
				{
					tDDL = token;
				}
				if (tDDL == null)
				{
					continue;
				}
				token.setDDL(tDDL);
				token.roleStmt.setInDDL();
				token.roleStmt.setDDL();
				if (token.roleStmt.isEndDDL())
				{
					tDDL = null;
				}
			}
		}

		private static Token findEnd(Token tStart)
		{
			int level = tStart.getBracketLevel();
			bool query = false;
			int cases = 0;
			Token tLastCode = tStart;
			Token token = tStart.getNextNonEmpty();

			while (token != tokenlist.getZero().t0)
			{
				if (token.roleToken.isInComment())
				{
					token = token.getNextNonEmpty();
					continue;
				}
				if (token.eq(";"))
				{
					return token;
				}
				if (token.roleToken.isDelimiter() || token.roleStmt.isStartDDL())
				{
					return tLastCode;
				}
				if (token.getBracketLevel() <= level && token.roleToken.isInFormatZone())
				{
					Token tLast = tokenlist.getLastNoComment(token);
					cases += token.eqLc("case") ? 1 : token.eqLc("end") && cases > 0 ? -1 : 0;
					// An ELSE outside a CASE is that of the IF whose body the DDL is.
					if (token.eqLc(nextStatement) && !(token.eqLc("if") && token.getNextNonEmpty().eqLc("exists", "not")) || token.eqLc("else") && cases == 0)
					{
						return tLastCode;
					}
					if (token.eqLc(sqlMaster) && !tLast.eqLc("on") && !(token.eqLc("with") && token.getNextNonEmpty().eq("(")))
					{
						if (!query && !tLast.eqLc("as"))
						{
							return tLastCode;
						}
						query = true;
					}
				}
				tLastCode = token;
				token = token.getNextNonEmpty();
			}
			return tLastCode;
		}
	}
}
