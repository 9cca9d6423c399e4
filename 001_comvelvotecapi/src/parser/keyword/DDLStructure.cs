using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.parser.regex;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.keyword
{
	/// <summary>
	/// The keywords inside a DDL statement. Structure.parse_DDL_Structure hands every token in a
	/// DDL to parse: a DDL master keyword opens a block on the stack, the clause keywords of the
	/// statement (AS of a view, ADD/DROP/ALTER COLUMN of an ALTER TABLE) align to it, and the
	/// delimiter closes it.
	/// </summary>
	public class DDLStructure : Structure
	{
		protected internal const KG KWG = KG.DDL_STRUCTURE;

		protected internal static MatchRulesRegex rexList;
		protected internal static TokenList tokenlist;
		public static DDLStructure parser;
		private static DB saveCurrentDB;

		public static void initParser(TokenList tl)
		{
			tokenlist = tl;
			OptionsApi gui = tokenlist.getGui();
			if (gui.ist(saveCurrentDB))
			{
				return;
			}
			saveCurrentDB = gui.getDb();
			setGeneralMatchRules();
			switch (saveCurrentDB.innerEnumValue)
			{
				case DB.InnerEnum.AZURE:
				case DB.InnerEnum.SQLSERVER:
				case DB.InnerEnum.SNOWFLAKE:
					parser = new SQLServer();
					break;
				default:
					parser = new DDLStructure();
					break;
			}
			rexList.getRegexList().Sort();
		}

		/// <summary>
		/// The rules give the tentative keyword (KG.TEMP) only; parse decides on the stack whether
		/// the word is a clause of the open DDL statement.
		/// </summary>
		private static void setGeneralMatchRules()
		{
			rexList = new MatchRulesRegex(KG.TEMP);
			rexList.add("as$", KN.AS, 1, null, null, null);
			rexList.add("add( +constraint)?$", KN.ADD_CONSTRAINT, 1, null, null, null);
			rexList.add("drop( +(column|constraint))?$", KN.UNDEF, 1, null, null, null);
			rexList.add("alter +column$", KN.UNDEF, 1, null, null, null);
			rexList.add("modify$", KN.UNDEF, 1, null, null, null);
		}

		public virtual void parse(IList<Token> stack, Token token)
		{
			// A new DDL statement closes whatever the previous one left open (a statement without
			// delimiter).
			if (token.isAlso(KG.DDL_MASTER))
			{
				while (stack.Count > 1)
				{
					stack.RemoveAt(stack.Count - 1);
				}
				stack.Add(token);
				token.key.setAlignToken(token);
				return;
			}

			Token tLast = stack[stack.Count - 1];
			if (!tLast.isAlso(KG.DDL_MASTER))
			{
				return;
			}

			if (token.roleToken.isDelimiter())
			{
				token.key.addMatchedKeyword(KG.TEMP, KN.SEMICOLON);
				checkEnd(KN.SEMICOLON, KWG);
				return;
			}

			// Clause keywords count only on the statement's own bracket level; "as" in a cast or a
			// column alias of the view's select is not a clause of the DDL.
			if (token.getBracketLevel() != tLast.getBracketLevel())
			{
				return;
			}
			token.key.addMatchedKeyword(KG.TEMP, KN.UNDEF);
			if (!rexList.match(token))
			{
				return;
			}
			parseClause(tLast, token);
		}

		protected internal virtual void parseClause(Token tLast, Token token)
		{
			MatchAction ma = token.key.getTempMatchedKeyword().getMatchActions();

			// AS of CREATE VIEW / CREATE TABLE ... AS SELECT: only right before the query.
			if (token.key.getTempMatchedKeyword().eq(KN.AS))
			{
				Token next = tokenlist.getNextNoBracketNoComment(token);
				if (next.isAlso(KG.SQL_MASTER) || next.eqLc("select", "with"))
				{
					checkIn(KN.AS, KWG, KN.AS, ma, 0);
				}
				return;
			}

			if (tLast.isAlso(KN.ALTER_TABLE))
			{
				checkIn(token.key.getTempMatchedKeyword().getKName(), KWG, token.key.getTempMatchedKeyword().getKName(), ma, 1);
			}
		}

		protected internal class SQLServer : DDLStructure
		{
			protected internal SQLServer()
			{
				rexList.add("with +(schemabinding|encryption|view_metadata)$", KN.WITH, 1, null, null, null);
			}

			protected internal override void parseClause(Token tLast, Token token)
			{
				// CREATE VIEW v WITH SCHEMABINDING AS: the option goes on its own line.
				if (token.key.getTempMatchedKeyword().eq(KN.WITH) && tLast.isAlso(KN.CREATE_ALTER_VIEW))
				{
					checkIn(KN.WITH, KWG, KN.WITH, token.key.getTempMatchedKeyword().getMatchActions(), 0);
					return;
				}
				base.parseClause(tLast, token);
			}
		}
	}
}
