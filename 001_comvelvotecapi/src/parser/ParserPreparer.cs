using System;
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser
{
	/// <summary>
	/// First steps of the 1st pass: brackets are bound, comments are prepared and every token learns
	/// its innermost bracket, so that the keyword and anchor parsers can work on the list.
	/// </summary>
	public class ParserPreparer
	{
		protected internal static TokenList tokenlist;

		private static OptionsApi gui;

		public static void init(TokenList tl)
		{
			tokenlist = tl;
			gui = tl.getGui();
		}

		/// <summary>
		/// Binds each open bracket to its closing one: "(" opens a new bracket one level deeper
		/// and carries it, the matching ")" carries the same bracket. A ")" without an open bracket
		/// stays at the root bracket.
		/// </summary>
		public static void prepareTokenlistForParsing()
		{
			BracketList bracketlist = tokenlist.getBracketlist();

			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(Skip.NIFZ);

				if (token.eq("("))
				{
					token.setBracket(bracketlist.addBracket(token));
				}
				else if (token.eq(")"))
				{
					Bracket br = bracketlist.getNowBr();
					if (br.getLevel() == 0)
					{
						if (TokenDebug.isDebug())
						{
							token.dbg.addStack("no open bracket");
						}
						continue;
					}
					token.setBracket(br);
					bracketlist.closeBracket();
				}
			}
			bracketlist.finaliseBracketList();
		}

		/// <summary>
		/// With one-line SQL a "--" comment would swallow the code after it, so it is written as
		/// a /* */ comment: its first word's "--" becomes "/*" and its last word gets " */"; a "*/"
		/// inside its words is split by a blank so the comment stays closed at its end. Otherwise
		/// line comments stay as they are.
		/// </summary>
		public static void replaceLineComment()
		{
			if (!gui.ist(Option.LB_ONELINESQL))
			{
				return;
			}

			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore();

				if (!token.roleToken.isInLineComment())
				{
					continue;
				}
				string text = token.getText().Replace("*/", "* /");
				if (token.roleToken.isStartLineComment())
				{
					text = "/*" + text.Substring(2);
					tokenlist.setLineCommentReplaced(true);
				}
				if (token.roleToken.isEndLineComment())
				{
					text = text + " */";
				}
				token.setText(text);
			}
		}

		/// <summary>
		/// A bracket pair whose whole content is one other pair loses the outer pair, so "((x))"
		/// becomes "(x)"; each removed pair is counted, and the brackets are then bound again. The
		/// texts of the inner pair are the ones emptied, so the blanks and line breaks of the input
		/// around the whole stay. The outer pair stays when the inner one holds nothing, a comma at
		/// its own level (a row value such as "((1, 2))") or a sub-select, which the outer pair gives
		/// another meaning (IN ((SELECT ...)) is a list of one value). The tokens the skip values skip
		/// are left alone.
		/// </summary>
		public static void removeUnnecessaryBrackets(params Skip[] skipValues)
		{
			int removed = tokenlist.getNbrOfBracketsRemoved();

			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(skipValues);
				Token tInner = token.getNextNonEmpty();
				Token tInnerClose = getClosingBracket(tInner);

				while (token.eq("(") && tInner.eq("(") && tInnerClose.getNextNonEmpty() == getClosingBracket(token)
					&& tInner.getNextNonEmpty() != tInnerClose && !tInner.getNextNonEmpty().eqLc("select", "with") && !hasCommaAtOwnLevel(tInner, tInnerClose))
				{
					tInner.setToNull();
					tInnerClose.setToNull();
					tokenlist.increaseNbrOfBracketsRemoved();
					tInner = token.getNextNonEmpty();
					tInnerClose = getClosingBracket(tInner);
				}
			}
			if (tokenlist.getNbrOfBracketsRemoved() > removed)
			{
				tokenlist.setBracketlist(new BracketList(tokenlist));
				prepareTokenlistForParsing();
			}
		}

		/// <summary>
		/// The ")" bound to the bracket of the given "(", or t0.
		/// </summary>
		private static Token getClosingBracket(Token open)
		{
			for (Token t = open.getNextNonEmpty(); open.eq("(") && t != tokenlist.getZero().t0; t = t.getNextNonEmpty())
			{
				if (t.eq(")") && t.getBracket() == open.getBracket())
				{
					return t;
				}
			}
			return tokenlist.getZero().t0;
		}

		private static bool hasCommaAtOwnLevel(Token open, Token close)
		{
			int depth = 0;
			for (Token t = open.getNextNonEmpty(); t != close; t = t.getNextNonEmpty())
			{
				depth += t.eq("(") ? 1 : t.eq(")") ? -1 : 0;
				if (depth == 0 && t.eq(","))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Each token between "(" and ")" gets its innermost bracket (the brackets themselves got
		/// theirs in prepareTokenlistForParsing), and each bracket counts the commas directly inside
		/// it; a comma of a number such as 1,000 is not counted.
		/// </summary>
		public static void assignTokenToBracketAndCountCommasInBracket()
		{
			Bracket br = tokenlist.getZero().b0;

			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore();

				if (token.roleToken.isInFormatZone() && token.eq("("))
				{
					br = token.getBracket();
					continue;
				}
				if (token.roleToken.isInFormatZone() && token.eq(")"))
				{
					// The bracket after ")" is the nearest open one of a lower level.
					br = tokenlist.getBracketlist().getFirstBrLowerLvl(token.getBracket());
					continue;
				}

				token.setBracket(br);

				if (token.roleToken.isInFormatZone() && token.eq(",") && !token.isNumericComma())
				{
					br.incrementNbrCommas();
				}
			}
		}

		/// <summary>
		/// A number that reached the list split at its decimal point ("1" "." "5", written without
		/// blanks) is joined into one token. Beautifier.init calls this also for NOFORMATWHOLESQL,
		/// where the parsers were not bound to a list yet.
		/// </summary>
		public static void concatenateDecimalNumber()
		{
			if (tokenlist == null)
			{
				return;
			}

			tokenlist.resetLoopIndex();
			while (tokenlist.hasMoreTokens())
			{
				Token token = tokenlist.getNextAfterHasMore(Skip.NIFZ);

				if (!isDigits(token.getText()))
				{
					continue;
				}
				Token tDot = token.getNextNonEmpty();
				Token tFraction = tDot.getNextNonEmpty();
				if (tDot.eq(".") && tDot.isAdjacent() && tFraction.isAdjacent() && isDigits(tFraction.getText()))
				{
					token.setText(token.getText() + "." + tFraction.getText());
					tDot.setToNull();
					tFraction.setToNull();
				}
			}
		}

		private static bool isDigits(string s)
		{
			if (s.Length == 0)
			{
				return false;
			}
			foreach (char c in s)
			{
				if (!char.IsDigit(c))
				{
					return false;
				}
			}
			return true;
		}
	}
}
