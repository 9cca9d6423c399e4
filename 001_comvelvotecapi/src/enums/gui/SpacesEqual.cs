/*
 * An enum-style pair of equal-sign spacing choices, NOAROUND and ONEAROUND, each one instance with
 * its name, its ordinal (0 and 1, in declaration order) and its InnerEnum value.
 */
namespace com.velvotec.api.enums.gui
{
	/// <summary>
	/// Blanks around the equal sign.
	/// The constant name is the value stored in the profile.
	/// </summary>
	public sealed class SpacesEqual
	{
		public static readonly SpacesEqual NOAROUND = new SpacesEqual("NOAROUND", InnerEnum.NOAROUND);
		public static readonly SpacesEqual ONEAROUND = new SpacesEqual("ONEAROUND", InnerEnum.ONEAROUND);

		private static readonly System.Collections.Generic.List<SpacesEqual> valueList = new System.Collections.Generic.List<SpacesEqual>();

		/// <summary>
		/// Fills valueList once both constants exist, so values() and valueOf see them in
		/// declaration order.
		/// </summary>
		static SpacesEqual()
		{
			valueList.Add(NOAROUND);
			valueList.Add(ONEAROUND);
		}

		public enum InnerEnum
		{
			NOAROUND,
			ONEAROUND
		}

		public readonly InnerEnum innerEnumValue;
		private readonly string nameValue;
		private readonly int ordinalValue;
		private static int nextOrdinal = 0;

		private SpacesEqual(string name, InnerEnum innerEnum)
		{
			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		public string getText()
		{
			return ToString();
		}

		/// <summary>
		/// Returns a new array on each call, so changing it leaves valueList untouched.
		/// </summary>
		public static SpacesEqual[] values()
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
		/// Compares names exactly, so "onearound" or null throws ArgumentException instead of
		/// falling back to a default.
		/// </summary>
		public static SpacesEqual valueOf(string name)
		{
			foreach (SpacesEqual enumInstance in SpacesEqual.valueList)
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
