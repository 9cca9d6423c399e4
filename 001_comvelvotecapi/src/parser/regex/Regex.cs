using System;
using System.Collections.Generic;
using System.Text;
using com.velvotec.api.enums;
using com.velvotec.api.tokens.token;
using RegexNet = System.Text.RegularExpressions.Regex;
using RegexOptions = System.Text.RegularExpressions.RegexOptions;

namespace com.velvotec.api.parser.regex
{
	/// <summary>
	/// A keyword rule: a regular expression that is matched against a token and the non-empty
	/// tokens after it, case-insensitively and anchored at the start of the token's text.
	/// The tokens' texts are joined as the concat mode says (one blank by default, none in
	/// ALL_ADJACENT_TOKENS, their own blanks in FIX_TOKENNBR_WITH_THEIRBLANKS). Comments are not
	/// matched across: the joining stops at the first token in a comment.
	/// Except in ALL_ADJACENT_TOKENS a match must end on a token boundary, and the longest one wins,
	/// so "union +all$" takes "union all" and "with +\S+" takes "with x". A "$" in the rule anchors
	/// the match at the end of the joined tokens. In ALL_ADJACENT_TOKENS the match may end inside a
	/// token; TokenList.concat(token, result, mode) then re-cuts the tokens to the matched string.
	/// </summary>
	public class Regex : IComparable<Regex>
	{
		/// <summary>
		/// Enough tokens for the longest rules ("when not matched by source then" is 6 words,
		/// "select distinct top ( 10 ) percent with ties" 9 tokens).
		/// </summary>
		protected internal const int NBR_OF_TOKENS_FOR_MATCHING_DEFAULT = 10;

		private static int counter;

		private readonly int creationNbr;
		private readonly string regexString;
		private readonly KG keywordGroup;
		private readonly KN keywordName;
		private MatchAction matchActions;

		private ConcatMode concatMode = ConcatMode.FIX_TOKENNBR_WITH_ONE_BLANK;
		private int nbrOfTokensForMatching = NBR_OF_TOKENS_FOR_MATCHING_DEFAULT;
		private string firstStringToTest;
		private RegexNet pattern;

		public Regex(string regex) : this(regex, KG.NONE, KN.UNDEF)
		{
		}

		public Regex(KG kg, KN kn, string regex) : this(regex, kg, kn)
		{
		}

		public Regex(string regex, KG kg, KN kn)
		{
			creationNbr = System.Threading.Interlocked.Increment(ref counter);
			regexString = regex;
			keywordGroup = kg;
			keywordName = kn;
			firstStringToTest = getFirstWord(regex);
			compile();
		}

		/// <summary>
		/// The literal word the rule starts with ("union" of "union +all$", "ins" of
		/// "ins( +into)?$"): a token whose text does not start with it is skipped without running the
		/// regular expression. It is "" (no test) when the rule starts with no literal word or has an
		/// alternative at its top level.
		/// </summary>
		private static string getFirstWord(string regex)
		{
			int depth = 0;
			for (int k = 0; k < regex.Length; k++)
			{
				char c = regex[k];
				if (c == '\\')
				{
					k++;
				}
				else if (c == '(' || c == '[')
				{
					depth++;
				}
				else if (c == ')' || c == ']')
				{
					depth--;
				}
				else if (c == '|' && depth == 0)
				{
					return "";
				}
			}
			int end = 0;
			while (end < regex.Length && (char.IsLetterOrDigit(regex[end]) || regex[end] == '_'))
			{
				end++;
			}
			// A quantifier after the word makes its last letter optional ("selects?").
			if (end > 0 && end < regex.Length && (regex[end] == '?' || regex[end] == '*' || regex[end] == '{'))
			{
				end--;
			}
			return regex.Substring(0, end);
		}

		private void compile()
		{
			// Token-boundary modes: the whole joined text of the first k tokens must match.
			string p = concatMode == ConcatMode.ALL_ADJACENT_TOKENS ? @"\A(?:" + regexString + ")" : @"\A(?:" + regexString + @")\z";
			pattern = new RegexNet(p, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		}

		/// <summary>
		/// Returns the longest match at the token, or null.
		/// </summary>
		public virtual MatchResult match(Token token)
		{
			if (!isFirstStringMatching(token.getText()))
			{
				return null;
			}
			if (token.roleToken.isInComment())
			{
				return null;
			}

			// Join the texts and remember where each token's text ends.
			IList<int> ends = new List<int>();
			StringBuilder joined = new StringBuilder(token.getText());
			ends.Add(joined.Length);
			TokenList tl = token.getTokenlist();
			int max = tl.getMaxNbrOfTokens();
			for (int k = token.getIndex() + 1; ends.Count < nbrOfTokensForMatching && k <= max; k++)
			{
				Token tk = tl.getToken(k);
				if (concatMode == ConcatMode.ALL_ADJACENT_TOKENS && tk.isNotAdjacent())
				{
					break;
				}
				if (tk.isEmpty())
				{
					continue;
				}
				if (tk.roleToken.isInComment())
				{
					break;
				}
				switch (concatMode)
				{
					case ConcatMode.FIX_TOKENNBR_WITH_ONE_BLANK:
						joined.Append(' ');
						break;
					case ConcatMode.FIX_TOKENNBR_WITH_THEIRBLANKS:
						joined.Append(' ', tk.spa.getNbrOfBlanks());
						break;
					default:
						break;
				}
				joined.Append(tk.getText());
				ends.Add(joined.Length);
			}
			string s = joined.ToString();

			if (concatMode == ConcatMode.ALL_ADJACENT_TOKENS)
			{
				System.Text.RegularExpressions.Match m = pattern.Match(s);
				if (!m.Success || m.Length == 0)
				{
					return null;
				}
				// Every token the matched text reaches into counts.
				short nbr = 1;
				while (nbr < ends.Count && ends[nbr - 1] < m.Length)
				{
					nbr++;
				}
				return new MatchResult(this, m.Value, nbr);
			}

			// Longest first: the first k that matches wins.
			for (int k = ends.Count; k >= 1; k--)
			{
				string sk = s.Substring(0, ends[k - 1]);
				if (pattern.IsMatch(sk))
				{
					return new MatchResult(this, sk, (short)k);
				}
			}
			return null;
		}

		private bool isFirstStringMatching(string text)
		{
			if (string.IsNullOrEmpty(firstStringToTest))
			{
				return true;
			}
			// The first word may reach into the next adjacent token in ALL_ADJACENT_TOKENS.
			if (concatMode == ConcatMode.ALL_ADJACENT_TOKENS && text.Length < firstStringToTest.Length)
			{
				return firstStringToTest.StartsWith(text, StringComparison.OrdinalIgnoreCase);
			}
			return text.StartsWith(firstStringToTest, StringComparison.OrdinalIgnoreCase);
		}

		public virtual Regex setConcatMode(ConcatMode mode)
		{
			concatMode = mode;
			compile();
			return this;
		}

		/// <summary>
		/// Replaces the first word tested before matching; "" tests nothing.
		/// </summary>
		public virtual Regex setFirstStringToTest(string s)
		{
			firstStringToTest = s;
			return this;
		}

		public virtual Regex setNbrofTokensForMatching(int nbr)
		{
			nbrOfTokensForMatching = nbr;
			return this;
		}

		public virtual string getRegexString()
		{
			return regexString;
		}

		public virtual KG getKeywordGroup()
		{
			return keywordGroup;
		}

		public virtual KN getKeywordName()
		{
			return keywordName;
		}

		public virtual MatchAction getMatchActions()
		{
			return matchActions;
		}

		public virtual Regex setMatchActions(MatchAction ma)
		{
			matchActions = ma;
			return this;
		}

		/// <summary>
		/// Longer rule strings (the more specific rules, "union +all$" before "union$") come first,
		/// then alphabetical, then the order the rules were created in. The rule lists keep the
		/// longest match anyway; this order decides only between rules that match the same tokens,
		/// and makes the order after List.Sort (not stable) the same on every run.
		/// </summary>
		public virtual int CompareTo(Regex other)
		{
			int c = other.regexString.Length.CompareTo(regexString.Length);
			if (c == 0)
			{
				c = string.CompareOrdinal(regexString, other.regexString);
			}
			if (c == 0)
			{
				c = creationNbr.CompareTo(other.creationNbr);
			}
			return c;
		}

		public override string ToString()
		{
			return regexString + " " + keywordGroup + ":" + keywordName;
		}
	}
}
