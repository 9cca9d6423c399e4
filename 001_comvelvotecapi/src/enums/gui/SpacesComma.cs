/*
 * An enum-style set of the four comma-spacing choices; each constant is one instance with its
 * name, ordinal and InnerEnum value, and values() gives them in the declaration order the static
 * constructor fills in.
 */
namespace com.velvotec.api.enums.gui
{
	/// <summary>
	/// Blanks around commas.
	/// The constant name is the value stored in the profile.
	/// </summary>
	public sealed class SpacesComma
	{
		public static readonly SpacesComma NOAROUND = new SpacesComma("NOAROUND", InnerEnum.NOAROUND);
		public static readonly SpacesComma ONEAFTER = new SpacesComma("ONEAFTER", InnerEnum.ONEAFTER);
		public static readonly SpacesComma ONEAROUND = new SpacesComma("ONEAROUND", InnerEnum.ONEAROUND);
		public static readonly SpacesComma ONEBEFORE = new SpacesComma("ONEBEFORE", InnerEnum.ONEBEFORE);

		private static readonly System.Collections.Generic.List<SpacesComma> valueList = new System.Collections.Generic.List<SpacesComma>();

		/// <summary>
		/// Runs after all four constants are built, so valueList holds no null, and values()
		/// returns a new array of NOAROUND, ONEAFTER, ONEAROUND, ONEBEFORE.
		/// </summary>
		static SpacesComma()
		{
			valueList.Add(NOAROUND);
			valueList.Add(ONEAFTER);
			valueList.Add(ONEAROUND);
			valueList.Add(ONEBEFORE);
		}

		public enum InnerEnum
		{
			NOAROUND,
			ONEAFTER,
			ONEAROUND,
			ONEBEFORE
		}

		public readonly InnerEnum innerEnumValue;
		private readonly string nameValue;
		private readonly int ordinalValue;
		private static int nextOrdinal = 0;

		private SpacesComma(string name, InnerEnum innerEnum)
		{
			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		public string getText()
		{
			return ToString();
		}

		public static SpacesComma[] values()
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

		/// <summary>
		/// Case-sensitive and exact: "ONEAFTER" gives that constant, and any other text, null
		/// included, throws ArgumentException.
		/// </summary>
		public static SpacesComma valueOf(string name)
		{
			foreach (SpacesComma enumInstance in SpacesComma.valueList)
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
