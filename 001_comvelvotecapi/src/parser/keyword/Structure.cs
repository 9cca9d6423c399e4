/*
 * Tracks how structure keywords open, continue and close blocks, using one stack of opening tokens
 * that the static helpers share. Each pass seeds a fresh stack with the list's zero token, walks
 * the tokens, and hands the stack and the current token to the DDL parser or to the procedure
 * header and flow-control parsers. The check helpers read the current token from the static field
 * the loop sets, so they only work during a pass. A start pushes its token, an in-between keyword
 * aligns to the top token, and an end aligns to the top token and pops it.
 */
using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.parser.regex;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.keyword
{

	public class Structure
	{
		private static IList<Token> structStack;
		
		private static Token token;
		
		private static TokenList tokenlist;

		public static void initParser(TokenList tl)
		{
			tokenlist = tl;
		}

		
		
		public static void parse_DDL_Structure(params Skip[] skipValues)
		{
			
			// A new list per pass, seeded with the zero token, gives the first top-of-stack lookup
			// something to read and keeps entries from an earlier pass out.
			structStack = new List<Token>();
			getStructStack().Add(tokenlist.getZero().t0);
			tokenlist.resetLoopIndex();
			
			while (tokenlist.hasMoreTokens())
			{
				
				token = tokenlist.getNextAfterHasMore(skipValues);
				
				DDLStructure.parser.parse(getStructStack(), token);
				
				if (TokenDebug.isDebug())
				{
					token.dbg.addStack("[StackToken]: " + getStructStack().ToString());
					token.dbg.addStack("curr. Stack : " + getStructStack()[getStructStack().Count - 1].key.getAllKNames()?.ToString());
				}
			}
		}
		
		
		public static void parse_SPH_SPS_Structure(params Skip[] skipValues)
		{
			
			structStack = new List<Token>();
			getStructStack().Add(tokenlist.getZero().t0);
			tokenlist.resetLoopIndex();
			
			while (tokenlist.hasMoreTokens())
			{
				
				token = tokenlist.getNextAfterHasMore(skipValues);
				
				// Header rules run before flow-control rules on each token, so flow control sees
				// any change the header parser made to the stack for that token.
				SPHeaderStructure.parser.parse(getStructStack(), token);
				
				SPSFlowControl.parser.parse(getStructStack(), token);
				
				if (TokenDebug.isDebug())
				{
					token.dbg.addStack("[StackToken]: " + getStructStack().ToString());
					token.dbg.addStack("curr. Stack : " + getStructStack()[getStructStack().Count - 1].key.getAllKNames()?.ToString());
				}
			}
		}
		
		
		
		protected internal static bool checkStart(KN kn, KG kg, MatchAction ma)
		{
			
			// A token that already has an align token was matched earlier, and the start, in and
			// end checks all skip it.
			if (token.key.isAlignToken())
			{
				return false;
			}
			
			if (token.key.getTempMatchedKeyword().eq(kn))
			{
				token.key.addMatchedKeyword(kg, kn, ma);
				token.key.setAlignToken(token);
				
				if (token.eq(KN.CASE))
				{
					token.roleToken.setInCase();
				}
				
				getStructStack().Add(token);
				
				return true;
			}
			
			return false;
		}
		
		
		
		
		
		
		
		protected internal static bool checkStart(KG kg, KN kn, MatchAction ma)
		{
			return checkStart(kn, kg, ma);
		}
			
		
		
		
		/// <summary>
		/// Unlike checkStart, this compares the token itself rather than its temporarily matched
		/// keyword, records no matched keyword and skips the align check; the first matching name
		/// wins.
		/// </summary>
		protected internal static bool checkStartHeader(params KN[] kns)
		{
			
			foreach (KN kn in kns)
			{
				if (token.eq(kn))
				{
					getStructStack().Add(token);
					token.key.setAlignToken(token);
					return true;
				}
			}
			return false;
		}


		
		
		
		protected internal static bool checkIn(KN knOld, KG kg, KN knNew, MatchAction ma, int incr)
		{
			
			if (token.key.isAlignToken())
			{
				return false;
			}

			Token tLast = getStructStack()[getStructStack().Count - 1];
			
			// With CASE on top, the token is marked as inside a CASE even when it matches nothing
			// here.
			if (tLast.eq(KN.CASE))
			{
				token.roleToken.setInCase();
			}
			
			if (token.key.getTempMatchedKeyword().eq(knOld))
			{
				token.key.addMatchedKeyword(kg, knNew, ma);
				// The token aligns with the opening token on top, shifted by incr, and the stack
				// is left unchanged.
				token.key.setAlignToken(tLast);
				token.key.setAlignIncrement(incr);
				return true;
			}
			
			return false;
		}


		
		
		
		
		
		protected internal static bool checkIn(KG kg, KN knOld, KN knNew, MatchAction ma, int incr)
		{
			return checkIn(knOld, kg, knNew, ma, incr);
		}
		
		
		
		
		
		protected internal static bool checkIn(KG kg, KN knOld, MatchAction ma, int incr)
		{	
			return checkIn(knOld, kg, knOld, ma, incr);
		}

		
		
		
		
		
		

		protected internal static bool checkEnd(KG kwg, KN knOld)
		{
			return checkEnd(knOld, kwg, knOld);
		}

		protected internal static bool checkEnd(KG kwg, KN knOld, KN knNew)
		{
			return checkEnd(knOld, kwg, knNew);
		}
		
		protected internal static bool checkEnd(KN knOld, KG kgNew)
		{
			return checkEnd(knOld, kgNew, knOld);
		}

		protected internal static bool checkEnd(KN knOld, KG kwg, KN knNew)
		{
			Token tLast = getStructStack()[getStructStack().Count - 1];
			// Here the CASE role is set before the align check, so even a token matched earlier is
			// marked when CASE is on top.
			if (tLast.eq(KN.CASE))
			{
				token.roleToken.setInCase();
			}
			
			if (token.key.isAlignToken())
			{
				return false;
			}
			
			if (token.key.getTempMatchedKeyword().eq(knOld))
			{
				token.key.addMatchedKeyword(kwg, knNew, null);
				token.key.setAlignToken(tLast);
				
				// The end keyword is aligned to its opener before the opener is popped. For
				// example, with the stack [zero, start token], the end aligns to the start token
				// and leaves [zero].
				getStructStack().RemoveAt(getStructStack().Count - 1);
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// A block on the stack whose declarations are open: the IS or AS after a header, or a
		/// DECLARE that opens a block. The BEGIN of its body closes it.
		/// </summary>
		protected internal static bool isDeclarations(Token t)
		{
			return t.isAlso(KG.SP_HEADER_STRUCTURE, KN.IS) || t.isAlso(KG.SP_HEADER_STRUCTURE, KN.AS) || t.isAlso(KG.SP_STMT_STARTER, KN.DECLARE);
		}

		public static IList<Token> getStructStack()
		{
			return structStack;
		}
	}
}
