/*
 * Models the case options NONE, UPPER and LOWER as a class-based enumeration with ordinals 0 to 2,
 * and each constant's text is its own name. The static helpers convert between text and ordinal.
 * Unknown input maps to NONE, to "NONE" or to 0 instead of failing; only valueOf throws.
 */
using System;

namespace com.velvotec.api.enums.gui
{
	public sealed class CaseKeyword
	{
		public static readonly CaseKeyword NONE = new CaseKeyword("NONE", InnerEnum.NONE);
		public static readonly CaseKeyword UPPER = new CaseKeyword("UPPER", InnerEnum.UPPER);
		public static readonly CaseKeyword LOWER = new CaseKeyword("LOWER", InnerEnum.LOWER);

		private static readonly System.Collections.Generic.List<CaseKeyword> valueList = new System.Collections.Generic.List<CaseKeyword>();

		static CaseKeyword()
		{
			valueList.Add(NONE);
			valueList.Add(UPPER);
			valueList.Add(LOWER);
		}

		public enum InnerEnum
		{
			NONE,
			UPPER,
			LOWER
		}

		public readonly InnerEnum innerEnumValue;
		private readonly string nameValue;
		private readonly int ordinalValue;
		private static int nextOrdinal = 0;

		private CaseKeyword(string name, InnerEnum innerEnum)
		{
			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		/// <summary>
		/// Compares the name without regard to case: "upper" gives UPPER, while null or "Title"
		/// gives NONE.
		/// </summary>
		public static CaseKeyword getFromString(string s)
		{
			CaseKeyword[] allArray = values();
			foreach (CaseKeyword temp in allArray)
			{
				if (temp.ToString().Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					return temp;
				}
			}
			return NONE;
		}

		/// <summary>
		/// Returns true only for "NONE", "UPPER" or "LOWER" in any letter case, so a caller can
		/// tell a real NONE from the fallback of getFromString.
		/// </summary>
		public static bool checkFromStringOK(string s)
		{
			CaseKeyword[] allArray = values();
			foreach (CaseKeyword temp in allArray)
			{
				if (temp.getText().Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Example: 2 gives "LOWER"; values outside 0 to 2 give "NONE".
		/// </summary>
		public static string getTextFromOrdinal(int i)
		{
			CaseKeyword[] allArray = values();
			foreach (CaseKeyword temp in allArray)
			{
				if (temp.ordinal() == i)
				{
					return temp.ToString(); // return the text of the selected type
				}
			}
			return NONE.getText();
		}

		/// <summary>
		/// Example: "lower" returns 2, and anything unmatched returns NONE's ordinal.
		/// </summary>
		public static int getOrdinalFromString(string text)
		{
			CaseKeyword[] allArray = values();
			foreach (CaseKeyword temp in allArray)
			{
				if (temp.ToString().Equals(text, StringComparison.OrdinalIgnoreCase))
				{
					return temp.ordinal();
				}
			}

			return 0; // hide, none
		}


		public string getText()
		{
			return ToString();
		}

		/// <summary>
		/// Prefixes the upper-cased runtime type name, so UPPER gives "CASEKEYWORD_UPPER".
		/// </summary>
		public string getName()
		{
			return this.GetType().Name.ToUpper() + "_" + getText();
		}

		/// <summary>
		/// Entries follow ordinal order, so an index chosen from this array can go straight to
		/// getTextFromOrdinal.
		/// </summary>
		public static string[] getTextArray() // for GUI popup
		{
			 CaseKeyword[] types = values();
			 string[] result = new string[types.Length];

			 for (int i = 0; i < types.Length; i++)
			 {
				  result[i] = types[i].getText();
			 }

			 return result;
		}


		public static CaseKeyword[] values()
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

		public static CaseKeyword valueOf(string name)
		{
			foreach (CaseKeyword enumInstance in CaseKeyword.valueList)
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
