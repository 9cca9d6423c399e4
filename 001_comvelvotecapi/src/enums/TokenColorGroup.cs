/*
 * Enumerates the token color groups as a class-based enumeration whose constants carry only a
 * name, an ordinal and a matching InnerEnum value. Ordinals follow declaration order, and the
 * two-digit suffix of each name equals its ordinal, from DUMMY_00 at 0 to ADDEDINDENT_15 at 15.
 * getFromOrdinal turns a number back into a constant and falls back to DEFAULT_04, while valueOf
 * takes an exact name and throws on a miss.
 */
using System;

namespace com.velvotec.api.enums
{

	public sealed class TokenColorGroup
	{
		/// <summary>
		/// getFromOrdinal matches on position, not on the suffix. Inserting a constant anywhere but
		/// the end would shift every later ordinal away from its suffix.
		/// </summary>
		public static readonly TokenColorGroup DUMMY_00 = new TokenColorGroup("DUMMY_00", InnerEnum.DUMMY_00);
		public static readonly TokenColorGroup DUMMY_01 = new TokenColorGroup("DUMMY_01", InnerEnum.DUMMY_01);
		public static readonly TokenColorGroup RESERVEDWORD_02 = new TokenColorGroup("RESERVEDWORD_02", InnerEnum.RESERVEDWORD_02);
		public static readonly TokenColorGroup LINECOMMENT_03 = new TokenColorGroup("LINECOMMENT_03", InnerEnum.LINECOMMENT_03);
		public static readonly TokenColorGroup DEFAULT_04 = new TokenColorGroup("DEFAULT_04", InnerEnum.DEFAULT_04);
		public static readonly TokenColorGroup BLOCKCOMMENT_05 = new TokenColorGroup("BLOCKCOMMENT_05", InnerEnum.BLOCKCOMMENT_05);
		public static readonly TokenColorGroup MASTERKEYWORD_06 = new TokenColorGroup("MASTERKEYWORD_06", InnerEnum.MASTERKEYWORD_06);
		public static readonly TokenColorGroup GROUPLITERAL_07 = new TokenColorGroup("GROUPLITERAL_07", InnerEnum.GROUPLITERAL_07);
		public static readonly TokenColorGroup STRUCTUREKEYWORD_08 = new TokenColorGroup("STRUCTUREKEYWORD_08", InnerEnum.STRUCTUREKEYWORD_08);
		public static readonly TokenColorGroup COLUMN_09 = new TokenColorGroup("COLUMN_09", InnerEnum.COLUMN_09);
		public static readonly TokenColorGroup SPKEYWORD_10 = new TokenColorGroup("SPKEYWORD_10", InnerEnum.SPKEYWORD_10);
		public static readonly TokenColorGroup CASE_11 = new TokenColorGroup("CASE_11", InnerEnum.CASE_11);
		public static readonly TokenColorGroup RESERVEDWORDS_12 = new TokenColorGroup("RESERVEDWORDS_12", InnerEnum.RESERVEDWORDS_12);
		public static readonly TokenColorGroup ADDEDWHITESPACE_13 = new TokenColorGroup("ADDEDWHITESPACE_13", InnerEnum.ADDEDWHITESPACE_13);
		public static readonly TokenColorGroup ADDEDLINEBREAK_14 = new TokenColorGroup("ADDEDLINEBREAK_14", InnerEnum.ADDEDLINEBREAK_14);
		public static readonly TokenColorGroup ADDEDINDENT_15 = new TokenColorGroup("ADDEDINDENT_15", InnerEnum.ADDEDINDENT_15);

		/// <summary>
		/// The static constructor fills this list after all constants exist. Its order drives
		/// values(), getFromOrdinal and valueOf.
		/// </summary>
		private static readonly System.Collections.Generic.List<TokenColorGroup> valueList = new System.Collections.Generic.List<TokenColorGroup>();

		static TokenColorGroup()
		{
			valueList.Add(DUMMY_00);
			valueList.Add(DUMMY_01);
			valueList.Add(RESERVEDWORD_02);
			valueList.Add(LINECOMMENT_03);
			valueList.Add(DEFAULT_04);
			valueList.Add(BLOCKCOMMENT_05);
			valueList.Add(MASTERKEYWORD_06);
			valueList.Add(GROUPLITERAL_07);
			valueList.Add(STRUCTUREKEYWORD_08);
			valueList.Add(COLUMN_09);
			valueList.Add(SPKEYWORD_10);
			valueList.Add(CASE_11);
			valueList.Add(RESERVEDWORDS_12);
			valueList.Add(ADDEDWHITESPACE_13);
			valueList.Add(ADDEDLINEBREAK_14);
			valueList.Add(ADDEDINDENT_15);
		}

		public enum InnerEnum
		{
			DUMMY_00,
			DUMMY_01,
			RESERVEDWORD_02,
			LINECOMMENT_03,
			DEFAULT_04,
			BLOCKCOMMENT_05,
			MASTERKEYWORD_06,
			GROUPLITERAL_07,
			STRUCTUREKEYWORD_08,
			COLUMN_09,
			SPKEYWORD_10,
			CASE_11,
			RESERVEDWORDS_12,
			ADDEDWHITESPACE_13,
			ADDEDLINEBREAK_14,
			ADDEDINDENT_15
		}

		public readonly InnerEnum innerEnumValue;
		private readonly string nameValue;
		private readonly int ordinalValue;
		/// <summary>
		/// Static initializers run in textual order, so the constants above count up from this
		/// field's default of zero before this line executes.
		/// </summary>
		private static int nextOrdinal = 0;

		private TokenColorGroup(string name, InnerEnum innerEnum)
		{
			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		/// <summary>
		/// Returns the same value as ordinal().
		/// </summary>
		public int getOrdinal()
		{
			return ordinal();
		}


		/// <summary>
		/// Scans for the matching ordinal: 5 gives BLOCKCOMMENT_05, while 16 or -1 match nothing
		/// and give DEFAULT_04.
		/// </summary>
		public static TokenColorGroup getFromOrdinal(int i)
		{
			TokenColorGroup[] allArray = values();

			foreach (TokenColorGroup temp in allArray)
			{
				if (temp.ordinal() == i)
				{
					return temp;
				}
			}

			return DEFAULT_04;
		}


		/// <summary>
		/// Returns a new copy on each call, so changes a caller makes do not reach valueList.
		/// </summary>
		public static TokenColorGroup[] values()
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
		/// Matches the name with case: "DEFAULT_04" works, while "default_04" throws
		/// ArgumentException.
		/// </summary>
		public static TokenColorGroup valueOf(string name)
		{
			foreach (TokenColorGroup enumInstance in TokenColorGroup.valueList)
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
