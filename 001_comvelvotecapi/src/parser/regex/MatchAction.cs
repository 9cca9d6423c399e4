using System.Collections.Generic;
using com.velvotec.api.enums;

namespace com.velvotec.api.parser.regex
{
	/// <summary>
	/// The format actions a matched keyword carries: line breaks before and after it, indent before
	/// and after it, and extra Actions. A null value means "leave as it is" (the parsers' defaults,
	/// e.g. SQLMaster.applyRegexActionsDefault, fill in only the null values).
	/// The four ints are always given in the order lbB, lbA, indB, indA, the order RulesRegex
	/// applies them in (setNbrOfLinebreaks(lbB, lbA), setIndent(indB, indA)) and TokenKeyword names
	/// them (lbBefore, lbAfter, indentBefore, indentAfter).
	/// </summary>
	public class MatchAction
	{
		private readonly int? lbB;
		private readonly int? lbA;
		private readonly int? indB;
		private readonly int? indA;
		private readonly IList<Action> actions;

		public MatchAction(int? lbB, int? lbA, int? indB, int? indA, params Action[] values)
		{
			this.lbB = lbB;
			this.lbA = lbA;
			this.indB = indB;
			this.indA = indA;
			actions = new List<Action>(values ?? new Action[0]);
		}

		public virtual int? getLbB()
		{
			return lbB;
		}

		public virtual int? getLbA()
		{
			return lbA;
		}

		public virtual int? getIndB()
		{
			return indB;
		}

		public virtual int? getIndA()
		{
			return indA;
		}

		public virtual IList<Action> getActions()
		{
			return actions;
		}

		public override string ToString()
		{
			return "lbB:" + lbB + " lbA:" + lbA + " indB:" + indB + " indA:" + indA + " " + string.Join(",", actions);
		}
	}
}
