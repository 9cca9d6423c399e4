using System;

namespace com.velvotec.api.enums.gui
{
	/// <summary>
	/// How far the text after a master keyword is indented: NONE by the spaces per level,
	/// BIG past the longest structure keyword, SMALL past the shortest.
	/// The constant name is the value stored in the profile.
	/// </summary>
	public sealed class SQLAutoIndent
	{
		public static readonly SQLAutoIndent BIG = new SQLAutoIndent("BIG", InnerEnum.BIG);
		public static readonly SQLAutoIndent NONE = new SQLAutoIndent("NONE", InnerEnum.NONE);
		public static readonly SQLAutoIndent SMALL = new SQLAutoIndent("SMALL", InnerEnum.SMALL);

		private static readonly System.Collections.Generic.List<SQLAutoIndent> valueList = new System.Collections.Generic.List<SQLAutoIndent>();

		static SQLAutoIndent()
		{
			valueList.Add(BIG);
			valueList.Add(NONE);
			valueList.Add(SMALL);
		}

		public enum InnerEnum
		{
			BIG,
			NONE,
			SMALL
		}

		public readonly InnerEnum innerEnumValue;
		private readonly string nameValue;
		private readonly int ordinalValue;
		private static int nextOrdinal = 0;

		private SQLAutoIndent(string name, InnerEnum innerEnum)
		{
			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		/// <summary>
		/// Ignores case, so "big" gives BIG. A null or unknown string gives NONE.
		/// </summary>
		public static SQLAutoIndent getFromString(string s)
		{
			SQLAutoIndent[] allArray = values();
			foreach (SQLAutoIndent temp in allArray)
			{
				if (temp.ToString().Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					return temp;
				}
			}
			return NONE;
		}

		public string getText()
		{
			return ToString();
		}

		public static SQLAutoIndent[] values()
		{
			return valueList.ToArray();
		}

		public int ordinal()
		{
			return ordinalValue;
		}

		public override string ToString()
		{
			return nameValue;
		}

		public static SQLAutoIndent valueOf(string name)
		{
			foreach (SQLAutoIndent enumInstance in SQLAutoIndent.valueList)
			{
				if (enumInstance.nameValue == name)
				{
					return enumInstance;
				}
			}
			throw new System.ArgumentException(name);
		}
	}

}
