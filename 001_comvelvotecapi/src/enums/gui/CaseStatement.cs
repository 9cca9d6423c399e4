/*
 * Models the case options NONE, UPPER and LOWER as a class-based enumeration whose ordinals 0 to 2
 * follow declaration order and whose text is the constant's name. getFromString,
 * getTextFromOrdinal and getOrdinalFromString convert among constant, text and ordinal. On a miss
 * they return NONE, its text or ordinal 0, whereas valueOf throws ArgumentException.
 */
using System;

namespace com.velvotec.api.enums.gui
{
	public sealed class CaseStatement
	{
		public static readonly CaseStatement NONE = new CaseStatement("NONE", InnerEnum.NONE);
		public static readonly CaseStatement UPPER = new CaseStatement("UPPER", InnerEnum.UPPER);
		public static readonly CaseStatement LOWER = new CaseStatement("LOWER", InnerEnum.LOWER);

		/// <summary>
		/// The static constructor fills this list after every constant exists, in the order the
		/// ordinals were handed out.
		/// </summary>
		private static readonly System.Collections.Generic.List<CaseStatement> valueList = new System.Collections.Generic.List<CaseStatement>();

		static CaseStatement()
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

		private CaseStatement(string name, InnerEnum innerEnum)
		{
			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		/// <summary>
		/// Example: "Lower" yields LOWER, while unmatched or null input yields NONE.
		/// </summary>
		public static CaseStatement getFromString(string s)
		{
			CaseStatement[] allArray = values();

			foreach (CaseStatement temp in allArray)
			{
				if (temp.ToString().Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					return temp;
				}
			}

			return CaseStatement.NONE;
		}

		/// <summary>
		/// Lets a caller tell a genuine "NONE" from the fallback of getFromString before using the
		/// result.
		/// </summary>
		public static bool checkFromStringOK(string s)
		{
			CaseStatement[] allArray = values();

			foreach (CaseStatement temp in allArray)
			{
				if (temp.getText().Equals(s, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Example: 1 gives "UPPER"; anything outside 0 to 2 gives "NONE" through getText.
		/// </summary>
		public static string getTextFromOrdinal(int i)
		{
			CaseStatement[] allArray = values();

			foreach (CaseStatement temp in allArray)
			{
				if (temp.ordinal() == i)
				{
					return temp.ToString(); // return the text of the selected type
				}
			}

			return CaseStatement.NONE.getText();

		}

		public static int getOrdinalFromString(string text)
		{
			CaseStatement[] allArray = values();

			foreach (CaseStatement temp in allArray)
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
		/// Joins the upper-cased type name and the text, so UPPER yields "CASESTATEMENT_UPPER".
		/// </summary>
		public string getName()
		{
			return this.GetType().Name.ToUpper() + "_" + getText();
		}


		/// <summary>
		/// The texts come in ordinal order, so an index taken from this array also works with
		/// getTextFromOrdinal.
		/// </summary>
		public static string[] getTextArray() // for GUI popup
		{
			 CaseStatement[] types = values();
			 string[] result = new string[types.Length];

			 for (int i = 0; i < types.Length; i++)
			 {
				  result[i] = types[i].getText();
			 }

			 return result;
		}


		/// <summary>
		/// Returns a new array on each call; valueList itself is not returned.
		/// </summary>
		public static CaseStatement[] values()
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

		public static CaseStatement valueOf(string name)
		{
			foreach (CaseStatement enumInstance in CaseStatement.valueList)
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
