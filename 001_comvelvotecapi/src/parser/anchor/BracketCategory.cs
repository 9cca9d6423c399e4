/*
 * Marks each bracket in a token list with what it encloses (nested SQL, comma lists, conditions,
 * CASE, INSERT values, CTE columns, parameter lists, DDL create parameters, XML and PARTITION BY
 * lists), together with the line-break and indent settings that go with it. init stores the token
 * list and picks a dialect instance into static state that every pass reads, so init must run
 * first. Each public pass resets the list's loop index, walks the tokens not filtered out by the
 * skip values, and hands each token to virtual hooks. The base hooks cover the generic cases, and
 * the MySQL and Oracle subclasses add or replace dialect rules.
 */
using com.velvotec.api.enums;
using com.velvotec.api.parser.regex;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;
using com.velvotec.api.options;

namespace com.velvotec.api.parser.anchor
{
	public class BracketCategory
	{
		
		
		
		protected internal static TokenList tokenlist;
		
		private static BracketCategory parser;
		
		private static OptionsApi gui;
		
		public static void init(TokenList tl)
		{
			tokenlist = tl;
			gui = tl.getGui();
			
			// ANYSQL and ORACLE both get the Oracle rules and MYSQL gets the MySQL rules; every
			// other database gets only the base rules.
			switch (gui.getDb().innerEnumValue)
			{
			case com.velvotec.api.enums.DB.InnerEnum.ANYSQL:
				parser = new BracketCategory.Oracle();
				break;
			case com.velvotec.api.enums.DB.InnerEnum.MYSQL:
				parser = new BracketCategory.MySQL();
				break;
			case com.velvotec.api.enums.DB.InnerEnum.ORACLE:
				parser = new BracketCategory.Oracle();
				break;
			default:
				parser = new BracketCategory();
				break;
			}
		}
		
		
		
		
		
	
		/// <summary>
		/// Marks a bracket whose content starts with an SQL master keyword, as in ( SELECT ... ).
		/// parseOpenBracketInSQL returns early for a bracket already marked this way, so when the
		/// same bracket is marked here first, that later pass leaves it as it is.
		/// </summary>
		public static void parseBrSurroundsSQL(params Skip[] skipValues)
		{
			
			tokenlist.resetLoopIndex();
			
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);
				Bracket br = token.getBracket();
				
				if (br.getIndex() == 0)
				{
					continue; //skip zero token
				}
				
				if (token.isAlso(KG.SQL_MASTER))
				{
					// Only a keyword whose preceding non-comment token is the opening bracket
					// itself qualifies; a keyword that comes later inside the bracket does not.
					if (tokenlist.getLastNoComment(token).eq("("))
					{
						br.setSurroundsSQL(true);
						br.setSurroundsCommaList(true);
						token.key.setSurroundedByBracket(true);
					}
				}
			}
		}
		
		
		/// <summary>
		/// Opening brackets go to parseOpenBracketInSQL. Every other token goes to
		/// parseTokenInBracket, which does nothing in the base class and handles =&gt; in the
		/// Oracle rules.
		/// </summary>
		public static void parseBracketCategorySQL(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				if (token.eq("("))
				{
					parser.parseOpenBracketInSQL(token);
				}
					
				else
				{
					parser.parseTokenInBracket(token);
				}
			}
		}
			
			protected internal virtual void parseTokenInBracket(Token token)
			{
			}
			
		
		
		
		public static void parseBracketCategorySP(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);
				
				parser.parseBracketCategorySP(token);
			}
		}
		
		
		
		
		
		public static void parseBracketCategoryDDL(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);

				parser.parseBracketCategoryDDL(token);
			}
		}
		
		
		
		
		
		
		
		/// <summary>
		/// Applies actions attached to a keyword during regex matching, and skips tokens that have
		/// no match actions. Both actions may be present on one token; they then both work on the
		/// same next bracket of its statement.
		/// </summary>
		public static void parseBracketCategoryFromRegexAction(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);
				
				MatchAction matchAction = token.key.getKeywordMatchActions();
				
				if (matchAction == null)
				{
					continue;
				}

								
				if (matchAction.getActions().Contains(Action.NEXT_BR_IN_SAME_STMT_HAS_SP_PARMLIST))
				{
					Bracket br = tokenlist.getNextBracketInSameStmt(token);
					br.setSurroundsSPParms(true);
					br.setSurroundsCommaList(true);
					br.setPrimaryIndentIncreaseBefore(true);
					br.setPrimaryIndentIncreaseAfter(true);
					// Line breaks are switched on only when the bracket holds at least one comma,
					// so a one-item list such as (x) stays on one line.
					if (br.getNbrCommas() > 0)
					{
						br.setLB(true, true);
					}
				}
				
				if (matchAction.getActions().Contains(Action.NEXT_BR_IN_SAME_STMT_HAS_TOKEN_LIST))
				{
					Bracket br = tokenlist.getNextBracketInSameStmt(token);
					br.setSurroundsCommaList(true);
					br.setPrimaryIndentIncreaseBefore(true);
					br.setPrimaryIndentIncreaseAfter(true);
					if (br.getNbrCommas() > 0)
					{
						br.setLB(true, true);
					}
				}
			}
		}

			/// <summary>
			/// The checks run in order, and most of them return at the first fit. A CTE column list
			/// does not return, so the same bracket can still pick up later marks. A MySQL function
			/// list, an INSERT value list, a condition bracket and a CASE bracket each end the
			/// search.
			/// </summary>
			protected internal virtual void parseOpenBracketInSQL(Token tOpenBr)
			{
				
				Bracket br = tOpenBr.getBracket();
				if (br.isSurroundsSQL()) //Tested in B090
				{
					return;
				}
				
				Token tLast = tokenlist.getLastNoBracketNoComment(tOpenBr);
				Token tMaster = tOpenBr.getMasterKeywordSQL();
				Bracket masterBr = tMaster.getBracket();

				
				if (tMaster.isAlso(KN.WITH_CTE))
				{
					// Only a bracket exactly one level inside the WITH keyword's bracket counts.
					// For example, a master at level 0 and a bracket at level 1 match, but a
					// bracket at level 2 does not.
					if (masterBr.getLevel() == br.getLevel() - 1)
					{
						br.setSurroundsCTECols(true); //this is a list of columns
						br.setSurroundsCommaList(true);
						br.setPrimaryIndentIncreaseAfter(true);
						br.setLB(true, true);
					}
				}
				
				if (tLast.isAlso(KG.MY_SQL_FUNCTION)) //table return list in Functions for MySQL
				{
					br.setSurroundsFunctionList(true);
					br.setSurroundsCommaList(true);
					br.setPrimaryIndentToCursor(true);
					br.setLB(false, false);
				
					return;
				}
				
				if (tMaster.isAlso(KN.INSERT))
				{
					// The INSERT check uses the same one-level rule: INSERT at level 1 and the
					// bracket at level 2 match, while a function call's bracket nested deeper in
					// the values does not.
					if (tMaster.getBracketLevel() == tOpenBr.getBracketLevel() - 1)
					{
						br.setSurroundsInsertValues(true); //this is a list of values
						br.setSurroundsCommaList(true);
						br.setLB(true, true);
							
						return;
					}
				}
				
				// A bracket after WHERE, CASE, HAVING, AND/OR, JOIN ON or NOT holds a condition,
				// so its comma-list mark is explicitly cleared.
				if (tLast.isAlso(KN.WHERE, KN.CASE, KN.HAVING, KN.AND_OR, KN.JOIN_ON, KN.NOT))
				{
					br.setSurroundsCondition(true);
					br.setSurroundsCommaList(false);
					return;
				}
				
				Token tNext = tokenlist.getNextNoBracketNoComment(tOpenBr);
				if (tNext.isAlso(KN.CASE))
				{
					br.setSurroundsCase(true);
					br.setPrimaryIndentIncreaseAfter(true);
					br.setLB(true, true);
					return;
				}
				
				if (tLast.eqLc("over"))
				{
					if (tNext.isAlso(KN.PARTITION_BY))
					{
						br.setForPartition(true);
						br.setSurroundsCommaList(true);
						br.setPrimaryIndentToCursor(true);
						br.setLB(true, true);
						br.setPrimaryIndentIncreaseAfter(true);
					}
				}
			}
			
			protected internal virtual void parseBracketCategorySP(Token token)
			{
			}
			
			/// <summary>
			/// Only an opening bracket one level directly under a CREATE TABLE or CREATE INDEX
			/// token is taken as its parameter list, so brackets nested inside column definitions
			/// are left alone.
			/// </summary>
			protected internal virtual void parseBracketCategoryDDL(Token token)
			{
				
				Bracket br = token.getBracket();
				if (!token.eq("("))
				{
					return;
				}
				
				Token tDDL = token.getDDL();
				
				if (tDDL.isAlso(KN.CREATE_TABLE, KN.CREATE_INDEX) && tDDL.getBracketLevel() == token.getBracketLevel() - 1)
				{
					br.setSurroundsCommaList(true);
					br.setSurroundsDDLCreateParms(true);
				}
				
			}
			
		
		public class MySQL : BracketCategory
		{
			/// <summary>
			/// MySQL marks only brackets after object or record as comma lists, without the line
			/// breaks and indent that the Oracle rules add.
			/// </summary>
			protected internal override void parseBracketCategorySP(Token token)
			{
				
				if (!token.eq("("))
				{
					return;
				}

				Token tLast = BracketCategory.tokenlist.getLastNoBracketNoComment(token);
				
				Bracket bracket = token.getBracket();
				
				if (tLast.eqLc("object", "record"))
				{
					bracket.setSurroundsCommaList(true);														//B094A
				}
			}
		}
		
		
		
		
		
		//Oracle BRACKET STYLE REGION - PARSER ROUTINES
//B094B
		public class Oracle : BracketCategory
		{
			/// <summary>
			/// The base checks run first. Because the XML check follows them, it still applies when
			/// the base method returned early, for example for a bracket already marked as
			/// surrounding SQL.
			/// </summary>
			protected internal override void parseOpenBracketInSQL(Token token)
			{
				base.parseOpenBracketInSQL(token);

				Bracket br = token.getBracket();

				Token tLast = BracketCategory.tokenlist.getLastNoBracketNoComment(token);

				if (tLast.eqLc("xmltable", "xmlexists"))
				{
					br.setForXML(true);
					br.setSurroundsCommaList(true);
				}
			}

			/// <summary>
			/// A named-argument arrow marks the bracket it sits in, so a call like f(a =&gt; 1, b
			/// =&gt; 2) gets the comma-list, line-break and cursor-indent marks.
			/// </summary>
			protected internal override void parseTokenInBracket(Token token)
			{
				if (!token.eq("=>"))
				{
					return;
				}

				Bracket br = token.getBracket();
				
				br.setSurroundsCommaList(true);
				br.setPrimaryIndentIncreaseAfter(true);											
				br.setLB(true, true);
				br.setPrimaryIndentToCursor(true);												
			}

			/// <summary>
			/// In procedure code a =&gt; token marks its bracket as a parameter list. An opening
			/// bracket after object or record gets a comma list with line breaks, and any other
			/// token is ignored.
			/// </summary>
			protected internal override void parseBracketCategorySP(Token token)
			{
				
				Bracket br = token.getBracket();

				if (token.eq("=>"))
				{
					br.setSurroundsSPParms(true);										//B097C
					br.setSurroundsCommaList(true);
					br.setPrimaryIndentToCursor(true);
				}
				
				else if (!token.eq("("))
				{
					return;
				}
				else
				{

					Token tLast = BracketCategory.tokenlist.getLastNoBracketNoComment(token);
					if (tLast.eqLc("object", "record"))
					{
						br.setSurroundsCommaList(true);									//B094C
						br.setLB(true, true);
						br.setPrimaryIndentIncreaseAfter(true);
					}
				}
			}
		}
	}
}
