namespace com.velvotec.api.enums.gui
{
	/// <summary>
	/// How empty lines of the input are kept: ALL keeps every one, ONE keeps at most one
	/// in a row.
	/// The constant name is the value stored in the profile.
	/// </summary>
	public sealed class EmptyLines
	{
		public static readonly EmptyLines ALL = new EmptyLines("ALL", InnerEnum.ALL);
		public static readonly EmptyLines ONE = new EmptyLines("ONE", InnerEnum.ONE);

		private static readonly System.Collections.Generic.List<EmptyLines> valueList = new System.Collections.Generic.List<EmptyLines>();

		static EmptyLines()
		{
			valueList.Add(ALL);
			valueList.Add(ONE);
		}

		public enum InnerEnum
		{
			ALL,
			ONE
		}

		public readonly InnerEnum innerEnumValue;
		private readonly string nameValue;
		private readonly int ordinalValue;
		private static int nextOrdinal = 0;

		private EmptyLines(string name, InnerEnum innerEnum)
		{
			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		public string getText()
		{
			return ToString();
		}

		public static EmptyLines[] values()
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

		public static EmptyLines valueOf(string name)
		{
			foreach (EmptyLines enumInstance in EmptyLines.valueList)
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
