using com.velvotec.api.enums;

namespace com.velvotec.api.parser.regex
{
	/// <summary>
	/// One successful match of a Regex at a token: the rule, the text it matched (the tokens'
	/// texts joined as the rule's concat mode joins them) and how many non-empty tokens that text
	/// covers. Group, name and actions are the rule's.
	/// </summary>
	public class MatchResult
	{
		private readonly Regex matchedRegex;
		private readonly string matchedString;
		private readonly short nbrOfTokensToConcat;

		public MatchResult(Regex regex, string matchedString, short nbrOfTokensToConcat)
		{
			matchedRegex = regex;
			this.matchedString = matchedString;
			this.nbrOfTokensToConcat = nbrOfTokensToConcat;
		}

		public virtual Regex getMatchedRegex()
		{
			return matchedRegex;
		}

		public virtual string getMatchedString()
		{
			return matchedString;
		}

		/// <summary>
		/// The number of tokens the match covers, the start token included; TokenList.groupTokens
		/// groups them when there are two or more.
		/// </summary>
		public virtual short getNbrOfTokensToConcat()
		{
			return nbrOfTokensToConcat;
		}

		public virtual KG getKeywordGroup()
		{
			return matchedRegex.getKeywordGroup();
		}

		public virtual KN getKeywordName()
		{
			return matchedRegex.getKeywordName();
		}

		public virtual MatchAction getMatchActions()
		{
			return matchedRegex.getMatchActions();
		}

		public override string ToString()
		{
			return nbrOfTokensToConcat + ":" + matchedString + " <- " + matchedRegex.getRegexString();
		}
	}
}
