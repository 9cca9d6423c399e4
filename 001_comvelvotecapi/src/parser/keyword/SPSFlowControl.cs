using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.parser.regex;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.keyword
{
	/// <summary>
	/// The nesting of the flow words of a procedure on Structure's stack. The tentative keywords
	/// of SPStatement become real ones here: BEGIN and CASE open a block, END closes the innermost
	/// one (END_BEGIN or END_CASE) and aligns to its start, WHEN/THEN/ELSE inside a CASE align to
	/// the CASE, ELSE outside a CASE aligns to its IF. The base rules are those of the dialects
	/// with END IF / END LOOP (IF and LOOP open a block too), declaration sections before BEGIN and
	/// EXCEPTION handlers; SQL Server has none of these, so there IF opens no block and ELSE finds
	/// its IF on the same BEGIN level.
	/// </summary>
	public class SPSFlowControl : Structure
	{
		protected internal const KG KWG = KG.SP_STMT_STARTER;

		protected internal static TokenList tokenlist;
		public static SPSFlowControl parser;
		private static DB saveCurrentDB;

		public static void initParser(TokenList tl)
		{
			tokenlist = tl;
			OptionsApi gui = tokenlist.getGui();
			if (gui.ist(saveCurrentDB))
			{
				parser.reset();
				return;
			}
			saveCurrentDB = gui.getDb();
			switch (saveCurrentDB.innerEnumValue)
			{
				case DB.InnerEnum.AZURE:
				case DB.InnerEnum.SQLSERVER:
				case DB.InnerEnum.SNOWFLAKE:
				case DB.InnerEnum.SYBASE:
					parser = new SQLServer();
					break;
				default:
					parser = new SPSFlowControl();
					break;
			}
			parser.reset();
		}

		protected internal virtual void reset()
		{
		}

		public virtual void parse(IList<Token> stack, Token token)
		{
			// GO or "/" ends the batch: nothing stays open across it.
			if (token.roleToken.isDelimiter() && !token.eq(";"))
			{
				while (stack.Count > 1)
				{
					stack.RemoveAt(stack.Count - 1);
				}
				reset();
				return;
			}

			MatchedKeyword temp = token.key.getTempMatchedKeyword();
			if (parseCase(stack, token, temp))
			{
				return;
			}
			parseFlow(stack, token, temp);
		}

		/// <summary>
		/// CASE … WHEN … THEN … ELSE … END, in SQL and in procedure code alike. The words are
		/// reserved words: a CASE starts no statement of the procedure.
		/// </summary>
		protected internal virtual bool parseCase(IList<Token> stack, Token token, MatchedKeyword temp)
		{
			if (temp.eq(KN.CASE))
			{
				checkStart(KN.CASE, KG.RESERVED_WORD, null);
				return true;
			}
			Token tLast = stack[stack.Count - 1];
			if (!tLast.eq(KN.CASE))
			{
				return false;
			}
			if (temp.eq(KN.WHEN))
			{
				checkIn(KN.WHEN, KG.RESERVED_WORD, KN.WHEN_CASE, null, 1);
				return true;
			}
			if (temp.eq(KN.THEN))
			{
				checkIn(KN.THEN, KG.RESERVED_WORD, KN.THEN_CASE, null, 2);
				return true;
			}
			if (temp.eq(KN.ELSE_IF))
			{
				checkIn(KN.ELSE_IF, KG.RESERVED_WORD, KN.ELSE_CASE, null, 1);
				return true;
			}
			if (temp.eq(KN.END))
			{
				checkEnd(KN.END, KG.RESERVED_WORD, KN.END_CASE);
				token.roleToken.setEndCase();
				return true;
			}
			return false;
		}

		protected internal virtual void parseFlow(IList<Token> stack, Token token, MatchedKeyword temp)
		{
			Token tLast = stack[stack.Count - 1];

			if (parseDeclarations(stack, token, temp))
			{
				return;
			}
			if (temp.eq(KN.BEGIN))
			{
				// The BEGIN of a body takes the place of its header, or of the IS, AS or DECLARE
				// before its declarations, and goes back to its level.
				if (tLast.isAlso(KG.SP_HEADER) || isDeclarations(tLast))
				{
					stack.RemoveAt(stack.Count - 1);
					checkStart(KN.BEGIN, KWG, null);
					token.key.setAlignToken(tLast);
					return;
				}
				checkStart(KN.BEGIN, KWG, null);
				return;
			}
			if (temp.eq(KN.END))
			{
				// An END with no BEGIN open closes the procedures of a package.
				if (!parseEnd(stack, KN.BEGIN, KN.END, KN.END_BEGIN) && isDeclarations(tLast))
				{
					checkEnd(KN.END, KWG, KN.END_BEGIN);
				}
				parseLabel(token);
				return;
			}
			// EXCEPTION on the level of its BEGIN; WHEN … THEN one level in, the handler one further.
			if (temp.eq(KN.EXCEPTION) && tLast.isAlso(KWG, KN.BEGIN) && checkStart(KN.EXCEPTION, KWG, null))
			{
				token.key.setAlignToken(tLast);
				return;
			}
			if (tLast.eq(KN.EXCEPTION) && (temp.eq(KN.WHEN) || temp.eq(KN.THEN)))
			{
				checkIn(temp.getKName(), KWG, temp.getKName(), temp.eq(KN.THEN) ? new MatchAction(0, 1, null, 1) : null, 1);
				return;
			}
			if (temp.eq(KN.IF))
			{
				// IF opens a block that END IF closes; the body is indented by the IF rules.
				checkStart(KN.IF, KWG, null);
				return;
			}
			if (temp.eq(KN.THEN) && tLast.eq(KN.IF))
			{
				checkIn(KN.THEN, KWG, KN.THEN_IF, null, 0);
				return;
			}
			if (temp.eq(KN.ELSE_IF) && tLast.eq(KN.IF))
			{
				checkIn(KN.ELSE_IF, KWG, KN.ELSE_IF, null, 0);
				return;
			}
			if (temp.eq(KN.END_IF))
			{
				parseEnd(stack, KN.IF, KN.END_IF, KN.END_IF);
				return;
			}
			if (temp.eq(KN.LOOP))
			{
				// WHILE … LOOP and FOR … LOOP: the LOOP opens the block, its body is indented; it stays
				// on the line of its WHILE or FOR.
				checkStart(KN.LOOP, KWG, new MatchAction(isLoopOfWhileFor(token) ? 0 : (int?)null, 1, null, 1));
				return;
			}
			if (temp.eq(KN.END_LOOP))
			{
				parseEnd(stack, KN.LOOP, KN.END_LOOP, KN.END_LOOP);
			}
		}

		/// <summary>
		/// A DECLARE outside any block, and every DECLARE of Oracle, opens the declarations of a
		/// block; elsewhere (MySQL, DB2) it is a statement of its block. A declaration, or a
		/// procedure or function of a package, starts one level in from the IS, AS or DECLARE it
		/// stands in; the tentative DECLARE makes it a statement for InSP.
		/// </summary>
		private static bool parseDeclarations(IList<Token> stack, Token token, MatchedKeyword temp)
		{
			Token tLast = stack[stack.Count - 1];
			if (token.isAlso(KWG, KN.DECLARE) && (stack.Count == 1 || tokenlist.getGui().ist(DB.ORACLE)))
			{
				stack.Add(token);
				return true;
			}
			if (token == tLast && token.isAlso(KG.SP_HEADER) && isDeclarations(stack[stack.Count - 2]))
			{
				token.key.setAlignToken(stack[stack.Count - 2]);
				token.key.setAlignIncrement(1);
				return true;
			}
			Token tPrev = tokenlist.getLastNoComment(token);
			if (isDeclarations(tLast) && (temp.eq(KN.UNDEF) || temp.eq(KN.NONE)) && !token.isKeyword() && (tPrev == tLast || tPrev.eq(";")))
			{
				token.key.addAlignedKeyword(KG.TEMP, KN.DECLARE, tLast, 1);
				return true;
			}
			return false;
		}

		/// <summary>
		/// A name between END and its ";" is the label of the block (END f_tax;).
		/// </summary>
		private static void parseLabel(Token token)
		{
			Token tLabel = tokenlist.getNextNoComment(token);
			if (tLabel != tokenlist.getZero().t0 && !tLabel.eq(";") && tokenlist.getNextNoComment(tLabel).eq(";"))
			{
				tLabel.key.addMatchedKeyword(KG.TEMP, KN.LABEL);
			}
		}

		/// <summary>
		/// True when the statement of the LOOP starts with WHILE or FOR.
		/// </summary>
		private static bool isLoopOfWhileFor(Token token)
		{
			Token t = tokenlist.getLastNoComment(token);
			while (t != tokenlist.getZero().t0 && !t.eq(";") && !t.roleToken.isDelimiter())
			{
				if (t.key.getTempMatchedKeyword().eq(KN.WHILE) || t.eqLc("for"))
				{
					return true;
				}
				if (t.isAlso(KWG) || t.key.getTempMatchedKeyword().eq(KN.BEGIN) || t.key.getTempMatchedKeyword().eq(KN.THEN) || t.key.getTempMatchedKeyword().eq(KN.ELSE_IF))
				{
					return false;
				}
				t = tokenlist.getLastNoComment(t);
			}
			return false;
		}

		/// <summary>
		/// Closes the innermost open block of kind knStart. Blocks left open inside it (a CASE
		/// without END, an IF without END IF) are closed with it.
		/// </summary>
		protected internal static bool parseEnd(IList<Token> stack, KN knStart, KN knOld, KN knNew)
		{
			int i = stack.Count - 1;
			while (i > 0 && !stack[i].isAlso(KWG, knStart))
			{
				i--;
			}
			if (i == 0)
			{
				return false;
			}
			while (stack.Count - 1 > i)
			{
				stack.RemoveAt(stack.Count - 1);
			}
			return checkEnd(knOld, KWG, knNew);
		}

		/// <summary>
		/// Statement words that the stack pass left without keyword (an END without BEGIN, WHILE
		/// and IF of SQL Server, an ELSE without IF) still start a statement of the procedure.
		/// </summary>
		public static void parse2ndPass(params Skip[] skipValues)
		{
			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);
				MatchedKeyword temp = token.key.getTempMatchedKeyword();
				if (token.isAlso(KWG) || token.isAlso(KG.RESERVED_WORD, KN.END_CASE))
				{
					continue;
				}
				if (token.roleToken.isInCase() && (temp.eq(KN.WHEN) || temp.eq(KN.THEN) || temp.eq(KN.ELSE_IF) || temp.eq(KN.END)))
				{
					continue;
				}
				if (temp.eq(KN.BEGIN) || temp.eq(KN.END) || temp.eq(KN.IF) || temp.eq(KN.ELSE_IF) || temp.eq(KN.WHILE)
					|| temp.eq(KN.LOOP) || temp.eq(KN.END_IF) || temp.eq(KN.END_LOOP))
				{
					if (TokenDebug.isDebug())
					{
						token.dbg.addStack("SP statement without block: " + temp.getKName().ToString());
					}
					token.key.addMatchedKeyword(KWG, temp.getKName());
				}
			}
		}

		/// <summary>
		/// No END IF: an IF governs the statement or BEGIN block after its condition, so it opens
		/// no block on the stack. An ELSE belongs to the last IF on its BEGIN level that has no ELSE
		/// yet.
		/// </summary>
		protected internal class SQLServer : SPSFlowControl
		{
			private IList<Token> ifList;
			private IList<int> ifLevel;

			protected internal override void reset()
			{
				ifList = new List<Token>();
				ifLevel = new List<int>();
			}

			protected internal override void parseFlow(IList<Token> stack, Token token, MatchedKeyword temp)
			{
				if (temp.eq(KN.BEGIN))
				{
					checkStart(KN.BEGIN, KWG, null);
					return;
				}
				if (temp.eq(KN.END))
				{
					if (parseEnd(stack, KN.BEGIN, KN.END, KN.END_BEGIN))
					{
						// The IFs inside the closed block can take no ELSE any more.
						while (ifList.Count > 0 && ifLevel[ifLevel.Count - 1] > stack.Count)
						{
							ifList.RemoveAt(ifList.Count - 1);
							ifLevel.RemoveAt(ifLevel.Count - 1);
						}
					}
					return;
				}
				if (temp.eq(KN.IF))
				{
					token.key.addMatchedKeyword(KWG, KN.IF, null);
					token.key.setAlignToken(token);
					ifList.Add(token);
					ifLevel.Add(stack.Count);
					return;
				}
				if (temp.eq(KN.ELSE_IF))
				{
					int i = ifList.Count - 1;
					if (i >= 0 && ifLevel[i] == stack.Count)
					{
						token.key.addAlignedKeyword(KWG, KN.ELSE_IF, ifList[i], 0);
						ifList.RemoveAt(i);
						ifLevel.RemoveAt(i);
					}
					return;
				}
				if (temp.eq(KN.WHILE))
				{
					token.key.addMatchedKeyword(KWG, KN.WHILE, null);
				}
			}
		}
	}
}
