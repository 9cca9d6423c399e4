/*
 * Models the case options NONE, UPPER, LOWER and CAMEL as a class-based enumeration whose ordinals
 * 0 to 3 follow declaration order and whose text is each constant's name. Lookups by text or by
 * ordinal fall back to NONE, "NONE" or 0 when nothing matches; only valueOf throws. getTextArray
 * returns the texts in ordinal order, so its indexes equal the ordinals.
 */
using System;

namespace com.velvotec.api.enums.gui
{
	public sealed class CaseNonKeyword
	{
		public static readonly CaseNonKeyword NONE = new CaseNonKeyword("NONE", InnerEnum.NONE);
		public static readonly CaseNonKeyword UPPER = new CaseNonKeyword("UPPER", InnerEnum.UPPER);
		public static readonly CaseNonKeyword LOWER = new CaseNonKeyword("LOWER", InnerEnum.LOWER);
		/// <summary>
		/// Of the three case types shown here, only this one has CAMEL, so ordinal 3 is valid for
		/// this type alone.
		/// </summary>
		public static readonly CaseNonKeyword CAMEL = new CaseNonKeyword("CAMEL", InnerEnum.CAMEL);

		private static readonly System.Collections.Generic.List<CaseNonKeyword> valueList = new System.Collections.Generic.List<CaseNonKeyword>();

		static CaseNonKeyword()
		{
			valueList.Add(NONE);
			valueList.Add(UPPER);
			valueList.Add(LOWER);
			valueList.Add(CAMEL);
		}

		public enum InnerEnum
		{
			NONE,
			UPPER,
			LOWER,
			CAMEL
		}

		public readonly InnerEnum innerEnumValue;
		private readonly string nameValue;
		private readonly int ordinalValue;
		private static int nextOrdinal = 0;

		private CaseNonKeyword(string name, InnerEnum innerEnum)
		{
			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		/// <summary>
		/// Ignores case: "camel" gives CAMEL, while null or any other text gives NONE.
		/// </summary>
		public static CaseNonKeyword getFromString(string s)
		{
			CaseNonKeyword[] allArray = values();

			foreach (CaseNonKeyword temp in allArray)
			{
				if (temp.ToString().Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					return temp;
				}
			}

			return CaseNonKeyword.NONE;
		}

		/// <summary>
		/// Reports whether getFromString would find a real match, since NONE is both a value and
		/// the fallback there.
		/// </summary>
		public static bool checkFromStringOK(string s)
		{
			CaseNonKeyword[] allArray = values();

			foreach (CaseNonKeyword temp in allArray)
			{
				if (temp.getText().Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Example: 3 gives "CAMEL", while 4 or -1 give "NONE".
		/// </summary>
		public static string getTextFromOrdinal(int i)
		{
			CaseNonKeyword[] allArray = values();

			foreach (CaseNonKeyword temp in allArray)
			{
				if (temp.ordinal() == i)
				{
					return temp.ToString(); // return the text of the selected type
				}
			}

			return CaseNonKeyword.NONE.getText();

		}

		/// <summary>
		/// Example: "Camel" gives 3, and no match gives 0.
		/// </summary>
		public static int getOrdinalFromString(string text)
		{
			CaseNonKeyword[] allArray = values();

			foreach (CaseNonKeyword temp in allArray)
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
		/// Joins the upper-cased type name and the text, so CAMEL yields "CASENONKEYWORD_CAMEL".
		/// </summary>
		public string getName()
		{
			return this.GetType().Name.ToUpper() + "_" + getText();
		}


		public static string[] getTextArray() // for GUI popup
		{
			 CaseNonKeyword[] types = values();
			 string[] result = new string[types.Length];

			 for (int i = 0; i < types.Length; i++)
			 {
				  result[i] = types[i].getText();
			 }

			 return result;
		}


		public static CaseNonKeyword[] values()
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
		/// Matches with case, so "camel" throws ArgumentException here even though getFromString
		/// accepts it.
		/// </summary>
		public static CaseNonKeyword valueOf(string name)
		{
			foreach (CaseNonKeyword enumInstance in CaseNonKeyword.valueList)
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
