/*
 * An enum-style set of the four bracket-spacing choices, each a single instance carrying its name,
 * an ordinal and the matching InnerEnum value. The static constructor fills valueList once every
 * constant exists, so values() returns them in declaration order, and valueOf maps a stored
 * profile name back to its instance.
 */
namespace com.velvotec.api.enums.gui
{
	/// <summary>
	/// Blanks around brackets.
	/// The constant name is the value stored in the profile.
	/// </summary>
	public sealed class SpacesBracket
	{
		public static readonly SpacesBracket NOAROUND = new SpacesBracket("NOAROUND", InnerEnum.NOAROUND);
		public static readonly SpacesBracket ONEAROUND = new SpacesBracket("ONEAROUND", InnerEnum.ONEAROUND);
		public static readonly SpacesBracket ONEINSIDE = new SpacesBracket("ONEINSIDE", InnerEnum.ONEINSIDE);
		public static readonly SpacesBracket ONEOUTSIDE = new SpacesBracket("ONEOUTSIDE", InnerEnum.ONEOUTSIDE);

		private static readonly System.Collections.Generic.List<SpacesBracket> valueList = new System.Collections.Generic.List<SpacesBracket>();

		static SpacesBracket()
		{
			valueList.Add(NOAROUND);
			valueList.Add(ONEAROUND);
			valueList.Add(ONEINSIDE);
			valueList.Add(ONEOUTSIDE);
		}

		public enum InnerEnum
		{
			NOAROUND,
			ONEAROUND,
			ONEINSIDE,
			ONEOUTSIDE
		}

		public readonly InnerEnum innerEnumValue;
		private readonly string nameValue;
		private readonly int ordinalValue;
		private static int nextOrdinal = 0;

		/// <summary>
		/// Ordinals come from nextOrdinal in creation order, so NOAROUND gets 0 and ONEOUTSIDE gets
		/// 3.
		/// </summary>
		private SpacesBracket(string name, InnerEnum innerEnum)
		{
			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		public string getText()
		{
			return ToString();
		}

		public static SpacesBracket[] values()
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
		/// Matches the name exactly, case included: "ONEINSIDE" gives that constant, while
		/// "oneinside", null or an unknown name throws ArgumentException.
		/// </summary>
		public static SpacesBracket valueOf(string name)
		{
			foreach (SpacesBracket enumInstance in SpacesBracket.valueList)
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
