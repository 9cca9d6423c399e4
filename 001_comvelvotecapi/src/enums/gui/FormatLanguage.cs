namespace com.velvotec.api.enums.gui
{
	/// <summary>
	/// The language the formatted SQL is written for. SQL leaves double quotes as they are,
	/// VBSTRING5 doubles them for a VB string.
	/// The constant name is the value stored in the profile.
	/// </summary>
	public sealed class FormatLanguage
	{
		public static readonly FormatLanguage SQL = new FormatLanguage("SQL", InnerEnum.SQL);
		public static readonly FormatLanguage VBSTRING5 = new FormatLanguage("VBSTRING5", InnerEnum.VBSTRING5);

		private static readonly System.Collections.Generic.List<FormatLanguage> valueList = new System.Collections.Generic.List<FormatLanguage>();

		static FormatLanguage()
		{
			valueList.Add(SQL);
			valueList.Add(VBSTRING5);
		}

		public enum InnerEnum
		{
			SQL,
			VBSTRING5
		}

		public readonly InnerEnum innerEnumValue;
		private readonly string nameValue;
		private readonly int ordinalValue;
		private static int nextOrdinal = 0;

		private FormatLanguage(string name, InnerEnum innerEnum)
		{
			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		public string getText()
		{
			return ToString();
		}

		public static FormatLanguage[] values()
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

		public static FormatLanguage valueOf(string name)
		{
			foreach (FormatLanguage enumInstance in FormatLanguage.valueList)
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
