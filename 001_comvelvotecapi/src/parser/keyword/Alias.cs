using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.keyword
{
	/// <summary>
	/// Marks the aliases of an SQL statement: the name after AS, a column alias written without AS
	/// at the end of a select item, and a table alias after a table name in FROM, JOIN, USING and
	/// UPDATE. The marked tokens get the alias alignment group (ALI_AS) and stay non-keywords for
	/// the letter case rules. Runs before the function and reserved word parsers, which leave alias
	/// tokens alone.
	/// </summary>
	public class Alias
	{

		protected internal static TokenList tokenlist;

		/// <summary>
		/// Words that end a table or select item and so can never be its alias. They are checked
		/// before the later parsers have marked them as keywords.
		/// </summary>
		private static readonly HashSet<string> noAlias = new HashSet<string>
		{
			"all",      "and",       "any",      "apply",    "as",       "asc",
			"between",  "by",        "case",     "collate",  "connect",  "cross",
			"desc",     "distinct",  "else",     "end",      "escape",   "except",
			"exists",   "fetch",     "for",      "from",     "full",     "group",
			"having",   "in",        "inner",    "intersect","into",     "is",
			"join",     "lateral",   "left",     "like",     "limit",    "minus",
			"natural",  "not",       "null",     "of",       "offset",   "on",
			"option",   "or",        "order",    "outer",    "over",     "partition",
			"pivot",    "qualify",   "returning","right",    "sample",   "select",
			"set",      "some",      "start",    "straight_join",  "tablesample",
			"then",     "top",       "union",    "unpivot",  "using",    "values",
			"when",     "where",     "window",   "with"
		};

		public static void init(TokenList tl)
		{
			tokenlist = tl;
		}

		/// <summary>
		/// The column aliases found so far, per statement, so GROUP BY and HAVING can refer to them.
		/// </summary>
		private static Dictionary<SQL, HashSet<string>> selectAliases;

		/// <summary>
		/// Every token not skipped by skipValues is checked once; handle alias &gt; from, join,
		/// group by, having: aliases are defined in the select list, FROM and JOIN, and a name in
		/// GROUP BY or HAVING that repeats a column alias of its statement is marked as well.
		/// </summary>
		public static void parse(params Skip[] skipValues)
		{
			selectAliases = new Dictionary<SQL, HashSet<string>>();
			tokenlist.resetLoopIndex();

			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				if (isAlias(token) || isAliasReference(token))
				{
					token.roleToken.setAlias();

					if (isInSelectList(token))
					{
						SQL sql = token.getSQL();
						if (!selectAliases.ContainsKey(sql))
						{
							selectAliases[sql] = new HashSet<string>();
						}
						selectAliases[sql].Add(token.getTextLower());
					}

					if (TokenDebug.isDebug())
					{
						token.dbg.addStack("alias after: " + tokenlist.getLastNoComment(token).getText());
					}
				}
			}
		}

		/// <summary>
		/// group by cnt / having cnt &gt; 1 where cnt is a column alias of the same statement.
		/// </summary>
		private static bool isAliasReference(Token token)
		{
			if (token.isKeyword() || !isName(token))
			{
				return false;
			}
			if (!token.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.GROUP_BY)
			    && !token.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.HAVING))
			{
				return false;
			}
			HashSet<string> aliases;
			return selectAliases.TryGetValue(token.getSQL(), out aliases) && aliases.Contains(token.getTextLower());
		}

		private static bool isAlias(Token token)
		{
			if (token.isKeyword() || !isName(token) || noAlias.Contains(token.getTextLower()))
			{
				return false;
			}

			// A name followed by "(" is a function, one followed by "." is a qualifier.
			Token next = tokenlist.getNextNoComment(token);
			if (next.eq("(") || next.eq("."))
			{
				return false;
			}

			Token prev = tokenlist.getLastNoComment(token);

			if (prev.eqLc("as"))
			{
				// CAST(x AS type): the word after AS is the target type, not an alias.
				if (token.getBracket().getIndex() != 0
				    && tokenlist.getFirstNoCommentBeforeBracket(token).eqLc("cast", "try_cast", "safe_cast"))
				{
					return false;
				}
				return true;
			}

			if (!isExpressionEnd(prev))
			{
				return false;
			}

			// select a b, c: the alias ends the select item.
			if (isInSelectList(token))
			{
				return isEndOfSelectItem(token, next);
			}

			// from t1 a, t2 b join t3 c on ...: the alias follows the table name.
			if (token.roleStruct.isInStructure(KN.JOIN_ON))
			{
				return false;
			}
			if (token.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.FROM)
			    || token.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.JOIN)
			    || token.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.USING)
			    || token.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.UPDATE))
			{
				return isAfterTableName(prev);
			}

			return false;
		}

		/// <summary>
		/// A plain or quoted name: it starts with a letter, "_", "@", "#", "[", "`" or a double
		/// quote. Numbers, literals, operators and brackets are no names.
		/// </summary>
		private static bool isName(Token token)
		{
			string s = token.getText();
			if (s.Length == 0)
			{
				return false;
			}
			char c = s[0];
			if (c == '"')
			{
				return token.roleToken.isStartDoubleQuotes() && token.roleToken.isEndDoubleQuotes();
			}
			if (c == '[' || c == '`')
			{
				return s.EndsWith(c == '[' ? "]" : "`", System.StringComparison.Ordinal);
			}
			if (token.roleToken.isNotInFormatZone())
			{
				return false;
			}
			return char.IsLetter(c) || c == '_' || c == '@' || c == '#';
		}

		/// <summary>
		/// The token before an alias ends an expression: a name, a number, a literal, ")" or the
		/// END of a CASE.
		/// </summary>
		private static bool isExpressionEnd(Token prev)
		{
			if (prev.eq(")") || prev.eqLc("end", "null", "true", "false"))
			{
				return true;
			}
			if (prev.roleToken.isEndLiteral())
			{
				return true;
			}
			string s = prev.getText();
			if (s.Length > 0 && char.IsDigit(s[0]))
			{
				return true;
			}
			return isName(prev) && !prev.isKeyword() && !noAlias.Contains(prev.getTextLower());
		}

		/// <summary>
		/// "select top n" is a master keyword without KN.SELECT, so its list has no SELECT
		/// structure: there the list is what lies on the master keyword's level before the FROM.
		/// </summary>
		private static bool isInSelectList(Token token)
		{
			if (token.roleStruct.isInStructOnSameLvlAsMasterKeyword(KN.SELECT))
			{
				return true;
			}
			Token master = token.getMasterKeywordSQL();
			if (!master.eqLc("select") || master.isAlso(KN.SELECT) || token.getBracketLevel() != master.getBracketLevel())
			{
				return false;
			}
			return !token.roleStruct.isInStructure(KN.FROM)
			    && !token.roleStruct.isInStructure(KN.JOIN)
			    && !token.roleStruct.isInStructure(KN.WHERE)
			    && !token.roleStruct.isInStructure(KN.GROUP_BY)
			    && !token.roleStruct.isInStructure(KN.HAVING)
			    && !token.roleStruct.isInStructure(KN.ORDER_BY);
		}

		private static bool isEndOfSelectItem(Token token, Token next)
		{
			if (next.eq(",") || next.eq(")") || next.eq(";") || next.roleToken.isDelimiter())
			{
				return true;
			}
			if (next == tokenlist.getZero().t0 || token.roleStmt.isEndSQL())
			{
				return true;
			}
			return next.isAlso(KG.SQL_STRUCTURE, KG.SQL_MASTER);
		}

		/// <summary>
		/// The token before the alias is a table name (a qualified one is followed back over its
		/// dots) or the ")" of a sub-select or table function. The name itself must follow a
		/// keyword, "," or "(", so the operands of a condition are not taken.
		/// </summary>
		private static bool isAfterTableName(Token prev)
		{
			if (prev.eq(")"))
			{
				return true;
			}
			if (prev.roleToken.isAlias())
			{
				return false;
			}
			Token before = tokenlist.getLastNoComment(prev);
			while (before.eq("."))
			{
				before = tokenlist.getLastNoComment(tokenlist.getLastNoComment(before));
			}
			return before.isKeyword() || before.eq(",") || before.eq("(");
		}
	}
}
