using com.velvotec.api.enums;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.parser.regex
{
	/// <summary>
	/// One keyword a token was recognised as: its group and name, the format actions that go with
	/// it and (in testing mode) the match result it came from. A new one is no keyword: KG.NONE and
	/// KN.NONE.
	/// </summary>
	public class MatchedKeyword
	{
		private KG group = KG.NONE;
		private KN kname = KN.NONE;
		private MatchAction matchActions;
		private MatchResult matchResult;

		public MatchedKeyword(Token t)
		{
		}

		public virtual bool eq(KN kn)
		{
			return kname == kn;
		}

		public virtual bool eq(KG kg)
		{
			return group == kg;
		}

		public virtual KG getGroup()
		{
			return group;
		}

		public virtual void setGroup(KG kg)
		{
			group = kg;
		}

		public virtual KN getKName()
		{
			return kname;
		}

		public virtual void setKName(KN kn)
		{
			kname = kn;
		}

		public virtual MatchAction getMatchActions()
		{
			return matchActions;
		}

		public virtual void setMatchActions(MatchAction ma)
		{
			matchActions = ma;
		}

		/// <summary>
		/// Order: line breaks before, line breaks after, indent before, indent after (see MatchAction).
		/// </summary>
		public virtual void setMatchActions(int? lbB, int? lbA, int? indB, int? indA, params Action[] values)
		{
			matchActions = new MatchAction(lbB, lbA, indB, indA, values);
		}

		public virtual MatchResult getMatchResult()
		{
			return matchResult;
		}

		public virtual void setMatchResult(MatchResult mr)
		{
			matchResult = mr;
		}

		public override string ToString()
		{
			return group + ":" + kname;
		}
	}
}
