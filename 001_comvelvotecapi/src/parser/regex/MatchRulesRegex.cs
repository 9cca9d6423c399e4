using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.regex
{
	/// <summary>
	/// The keyword rules of one keyword group. match tries every rule at a token and keeps the
	/// longest match (most tokens, then longest text, then the first in list order, see
	/// Regex.CompareTo); the match is recorded on the token and its tokens are grouped.
	///
	/// The four ints of add are, in this order: line breaks before the keyword, line breaks after
	/// it, indent before it, indent after it (lbB, lbA, indB, indA; null leaves the value as it is).
	/// That is the order RulesRegex applies them in (setNbrOfLinebreaks(lbB, lbA),
	/// setIndent(indB, indA)), and it fits the rules: "where$" 1,1,null,1 puts "where" on a new
	/// line, breaks after it and indents its condition; "limit$" 1,0,0,0 only breaks before it.
	/// </summary>
	public class MatchRulesRegex
	{
		private readonly KG kwg;
		private readonly List<Regex> regexList = new List<Regex>();

		public MatchRulesRegex(KG kg)
		{
			kwg = kg;
		}

		public virtual void add(string regex)
		{
			add(regex, kwg, KN.UNDEF, (MatchAction)null);
		}

		public virtual void add(string regex, KN kn, params Action[] values)
		{
			add(regex, kwg, kn, null, null, null, null, values);
		}

		public virtual void add(string regex, KG kg, KN kn, params Action[] values)
		{
			add(regex, kg, kn, null, null, null, null, values);
		}

		public virtual void add(string regex, int? lbB, int? lbA, int? indB, int? indA, params Action[] values)
		{
			add(regex, kwg, KN.UNDEF, lbB, lbA, indB, indA, values);
		}

		public virtual void add(string regex, KN kn, int? lbB, int? lbA, int? indB, int? indA, params Action[] values)
		{
			add(regex, kwg, kn, lbB, lbA, indB, indA, values);
		}

		public virtual void add(string regex, KG kg, KN kn, int? lbB, int? lbA, int? indB, int? indA, params Action[] values)
		{
			add(regex, kg, kn, new MatchAction(lbB, lbA, indB, indA, values));
		}

		public virtual void add(string regex, KG kg, KN kn, MatchAction ma)
		{
			regexList.Add(new Regex(regex, kg, kn).setMatchActions(ma));
		}

		public virtual List<Regex> getRegexList()
		{
			return regexList;
		}

		/// <summary>
		/// The rules whose keyword name is one of kns, in list order.
		/// </summary>
		public virtual IList<Regex> filterRegexListByKN(ICollection<KN> kns)
		{
			IList<Regex> filtered = new List<Regex>();
			foreach (Regex rex in regexList)
			{
				if (kns.Contains(rex.getKeywordName()))
				{
					filtered.Add(rex);
				}
			}
			return filtered;
		}

		public virtual bool match(Token token)
		{
			return match(token, regexList);
		}

		/// <summary>
		/// Matches the token against the given rules; on a match the keyword is added to the token
		/// and the matched tokens are grouped.
		/// </summary>
		public virtual bool match(Token token, IList<Regex> rules)
		{
			MatchResult best = null;
			foreach (Regex rex in rules)
			{
				MatchResult result = rex.match(token);
				if (result == null)
				{
					continue;
				}
				if (best == null
					|| result.getNbrOfTokensToConcat() > best.getNbrOfTokensToConcat()
					|| (result.getNbrOfTokensToConcat() == best.getNbrOfTokensToConcat() && result.getMatchedString().Length > best.getMatchedString().Length))
				{
					best = result;
				}
			}
			if (best == null)
			{
				return false;
			}
			if (TokenDebug.isDebug())
			{
				token.dbg.addStack("RegexString matched: " + best.getMatchedRegex().getRegexString());
				token.dbg.addStack(best.getNbrOfTokensToConcat() + " tokens matched: " + best.getMatchedString());
			}
			token.key.addMatchedKeyword(best);
			token.groupTokens(best);
			return true;
		}
	}
}
