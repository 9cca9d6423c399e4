using com.velvotec.api.enums;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.anchor
{
	/// <summary>
	/// Anchors the parts of a stored procedure: its header (SP_HEADER, up to AS/IS) and each
	/// statement (SP_STMT_STARTER such as DECLARE, SET, IF, BEGIN, END). A part runs up to its ";"
	/// or up to the next part, SQL or DDL at its level; its tokens outside SQL and DDL point to its
	/// first token (Token.getSPS).
	/// </summary>
	public class InSP
	{
		protected internal static TokenList tokenlist;

		public static void init(TokenList tl)
		{
			tokenlist = tl;
		}

		public static void parseStartSP(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				if (token.roleToken.isInTokenGroupNotFirst())
				{
					continue;
				}
				// An assignment "x := …" after a ";" is a statement too, as SET is, and so is a
				// declaration (SPSFlowControl gave it a tentative DECLARE).
				if (token.isAlso(KG.SP_HEADER, KG.SP_STMT_STARTER) || token.key.getTempMatchedKeyword().eq(KN.DECLARE)
					|| tokenlist.getNextNoComment(token).eq(":=") && tokenlist.getLastNoComment(token).eq(";"))
				{
					token.roleStmt.setStartSP();
					token.setSPS(token);
				}
			}
		}

		/// <summary>
		/// A header ends at its AS or IS; any part ends at its ";" (included), before a delimiter
		/// such as GO, and before the next part, SQL or DDL that starts at its bracket level.
		/// </summary>
		public static void parseEndSP(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				if (token.roleStmt.isStartSP())
				{
					Token tEnd = findEnd(token);
					tEnd.roleStmt.setEndSP();
					if (TokenDebug.isDebug())
					{
						token.dbg.addStack("end SP ix: " + tEnd.getIndex());
					}
				}
			}
		}

		/// <summary>
		/// Tokens of a part that are not in an SQL or a DDL lie in the part and are formatted as
		/// SP (BeautifierSP).
		/// </summary>
		public static void parseInSP(params Skip[] skipValues)
		{
			Token tSPS = null;

			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore();

				if (token.roleStmt.isStartSP())
				{
					tSPS = token;
				}
				if (tSPS != null && !token.roleStmt.isInSQL() && !token.roleStmt.isInDDL())
				{
					token.setSPS(tSPS);
					token.roleStmt.setInSP();
					token.roleStmt.setSP();
				}
				if (token.roleStmt.isEndSP())
				{
					tSPS = null;
				}
			}
		}

		private static Token findEnd(Token tStart)
		{
			int level = tStart.getBracketLevel();
			bool header = tStart.isAlso(KG.SP_HEADER);
			Token tLastCode = tStart;
			Token token = tStart.getNextNonEmpty();

			while (token != tokenlist.getZero().t0)
			{
				if (token.roleToken.isInComment())
				{
					token = token.getNextNonEmpty();
					continue;
				}
				if (token.eq(";") && !token.roleStmt.isInSQL())
				{
					return token;
				}
				if (token.roleToken.isDelimiter() && !token.eq(";"))
				{
					return tLastCode;
				}
				if (token.getBracketLevel() <= level)
				{
					if (token.roleStmt.isStartSP() || token.roleStmt.isStartSQL() || token.roleStmt.isStartDDL())
					{
						return tLastCode;
					}
					// AS/IS ends the header; "@p AS int" is a parameter.
					if (header && token.eqLc("as", "is") && !tokenlist.getLastNoComment(token).getText().StartsWith("@"))
					{
						return token;
					}
				}
				tLastCode = token;
				token = token.getNextNonEmpty();
			}
			return tLastCode;
		}
	}
}
