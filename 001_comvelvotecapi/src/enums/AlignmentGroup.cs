/*
 * Defines the alignment groups as a class-based enumeration: each constant carries a name, an
 * ordinal, a matching InnerEnum value and two short string codes, justify and bracketLimit. The
 * constants are built once during static initialization. The static constructor then collects them
 * into valueList, which backs values() and valueOf. Ordinals come from a shared counter in
 * declaration order, so ordinal(), the InnerEnum position and the index in values() agree for
 * every constant.
 */
namespace com.velvotec.api.enums
{
	public sealed class AlignmentGroup
	{
		/// <summary>
		/// Static field initializers run in textual order, so these constants take ordinals 0
		/// through 16 from top to bottom. The number inside a name is not the ordinal:
		/// ALIGNGROUP_10_CONCATS gets 9 and ALIGNGROUP_12_COMMAS gets 11.
		/// </summary>
		public static readonly AlignmentGroup ALIGNGROUP_1_SPEQUAL = new AlignmentGroup("ALIGNGROUP_1_SPEQUAL", InnerEnum.ALIGNGROUP_1_SPEQUAL, "R", "N");
		public static readonly AlignmentGroup ALIGNGROUP_1_SQLEQUAL = new AlignmentGroup("ALIGNGROUP_1_SQLEQUAL", InnerEnum.ALIGNGROUP_1_SQLEQUAL, "R", "N");
		public static readonly AlignmentGroup ALIGNGROUP_2_AS = new AlignmentGroup("ALIGNGROUP_2_AS", InnerEnum.ALIGNGROUP_2_AS, "L", "N");
		public static readonly AlignmentGroup ALIGNGROUP_3_DECLARE = new AlignmentGroup("ALIGNGROUP_3_DECLARE", InnerEnum.ALIGNGROUP_3_DECLARE, "L", "N");
		public static readonly AlignmentGroup ALIGNGROUP_4_LINECOMMENTS = new AlignmentGroup("ALIGNGROUP_4_LINECOMMENTS", InnerEnum.ALIGNGROUP_4_LINECOMMENTS, "R", "Y");
		public static readonly AlignmentGroup ALIGNGROUP_5_SPOPERATORS = new AlignmentGroup("ALIGNGROUP_5_SPOPERATORS", InnerEnum.ALIGNGROUP_5_SPOPERATORS, "R", "N");
		public static readonly AlignmentGroup ALIGNGROUP_6_SPASSOCOPERATOR = new AlignmentGroup("ALIGNGROUP_6_SPASSOCOPERATOR", InnerEnum.ALIGNGROUP_6_SPASSOCOPERATOR, "L", "N");
		public static readonly AlignmentGroup ALIGNGROUP_7_SPOPERATOR = new AlignmentGroup("ALIGNGROUP_7_SPOPERATOR", InnerEnum.ALIGNGROUP_7_SPOPERATOR, "R", "N");
		public static readonly AlignmentGroup ALIGNGROUP_8_XMLPATH = new AlignmentGroup("ALIGNGROUP_8_XMLPATH", InnerEnum.ALIGNGROUP_8_XMLPATH, "L", "N");
		public static readonly AlignmentGroup ALIGNGROUP_10_CONCATS = new AlignmentGroup("ALIGNGROUP_10_CONCATS", InnerEnum.ALIGNGROUP_10_CONCATS, "R", "Y");
		public static readonly AlignmentGroup ALIGNGROUP_11_JOINON = new AlignmentGroup("ALIGNGROUP_11_JOINON", InnerEnum.ALIGNGROUP_11_JOINON, "R", "Y");
		public static readonly AlignmentGroup ALIGNGROUP_12_COMMAS = new AlignmentGroup("ALIGNGROUP_12_COMMAS", InnerEnum.ALIGNGROUP_12_COMMAS, "R", "N");
		public static readonly AlignmentGroup ALIGNGROUP_13_COMMAS = new AlignmentGroup("ALIGNGROUP_13_COMMAS", InnerEnum.ALIGNGROUP_13_COMMAS, "R", "N");
		public static readonly AlignmentGroup ALIGNGROUP_14_COMMAS = new AlignmentGroup("ALIGNGROUP_14_COMMAS", InnerEnum.ALIGNGROUP_14_COMMAS, "R", "N");
		public static readonly AlignmentGroup ALIGNGROUP_15_COMMAS = new AlignmentGroup("ALIGNGROUP_15_COMMAS", InnerEnum.ALIGNGROUP_15_COMMAS, "R", "N");
		public static readonly AlignmentGroup ALIGNGROUP_16_ALIAS = new AlignmentGroup("ALIGNGROUP_16_ALIAS", InnerEnum.ALIGNGROUP_16_ALIAS, "R", "Y");
		/// <summary>
		/// NONE is the only constant with empty codes, so getJustify and getBracketLimit return ""
		/// for it.
		/// </summary>
		public static readonly AlignmentGroup NONE = new AlignmentGroup("NONE", InnerEnum.NONE, "", "");

		/// <summary>
		/// The static constructor fills this list after every field initializer has run, so all
		/// constants exist before they are added. Its order is the order in which values() and
		/// valueOf see them.
		/// </summary>
		private static readonly System.Collections.Generic.List<AlignmentGroup> valueList = new System.Collections.Generic.List<AlignmentGroup>();

		static AlignmentGroup()
		{
			valueList.Add(ALIGNGROUP_1_SPEQUAL);
			valueList.Add(ALIGNGROUP_1_SQLEQUAL);
			valueList.Add(ALIGNGROUP_2_AS);
			valueList.Add(ALIGNGROUP_3_DECLARE);
			valueList.Add(ALIGNGROUP_4_LINECOMMENTS);
			valueList.Add(ALIGNGROUP_5_SPOPERATORS);
			valueList.Add(ALIGNGROUP_6_SPASSOCOPERATOR);
			valueList.Add(ALIGNGROUP_7_SPOPERATOR);
			valueList.Add(ALIGNGROUP_8_XMLPATH);
			valueList.Add(ALIGNGROUP_10_CONCATS);
			valueList.Add(ALIGNGROUP_11_JOINON);
			valueList.Add(ALIGNGROUP_12_COMMAS);
			valueList.Add(ALIGNGROUP_13_COMMAS);
			valueList.Add(ALIGNGROUP_14_COMMAS);
			valueList.Add(ALIGNGROUP_15_COMMAS);
			valueList.Add(ALIGNGROUP_16_ALIAS);
			valueList.Add(NONE);
		}

		/// <summary>
		/// Each member sits at the same position as its constant, so (int)innerEnumValue equals
		/// ordinal(). A switch can use these members, which it cannot do with the readonly class
		/// instances.
		/// </summary>
		public enum InnerEnum
		{
			ALIGNGROUP_1_SPEQUAL,
			ALIGNGROUP_1_SQLEQUAL,
			ALIGNGROUP_2_AS,
			ALIGNGROUP_3_DECLARE,
			ALIGNGROUP_4_LINECOMMENTS,
			ALIGNGROUP_5_SPOPERATORS,
			ALIGNGROUP_6_SPASSOCOPERATOR,
			ALIGNGROUP_7_SPOPERATOR,
			ALIGNGROUP_8_XMLPATH,
			ALIGNGROUP_10_CONCATS,
			ALIGNGROUP_11_JOINON,
			ALIGNGROUP_12_COMMAS,
			ALIGNGROUP_13_COMMAS,
			ALIGNGROUP_14_COMMAS,
			ALIGNGROUP_15_COMMAS,
			ALIGNGROUP_16_ALIAS,
			NONE
		}

		public readonly InnerEnum innerEnumValue;
		private readonly string nameValue;
		private readonly int ordinalValue;
		/// <summary>
		/// The constants above are created before this initializer runs, so they count up from the
		/// field's default of zero.
		/// </summary>
		private static int nextOrdinal = 0;

		/// <summary>
		/// Holds "R" or "L" for each constant above and "" for NONE; getJustify returns it
		/// unchanged.
		/// </summary>
		private readonly string justify;
		/// <summary>
		/// Holds "Y" or "N" for each constant and "" for NONE; getBracketLimit returns it
		/// unchanged.
		/// </summary>
		private readonly string bracketLimit;

		private AlignmentGroup(string name, InnerEnum innerEnum, string justify, string bracketLimit)
		{
			this.justify = justify;
			this.bracketLimit = bracketLimit;

			nameValue = name;
			ordinalValue = nextOrdinal++;
			innerEnumValue = innerEnum;
		}

		public string getJustify()
		{
			return justify;
		}

		public string getBracketLimit()
		{
			return bracketLimit;
		}

		/// <summary>
		/// List.ToArray builds a new array on each call, so a caller may change it without
		/// affecting valueList.
		/// </summary>
		public static AlignmentGroup[] values()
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
		/// Matches the declared name exactly and with case: "NONE" finds NONE, but "none" does not.
		/// Any miss, null included, throws ArgumentException.
		/// </summary>
		public static AlignmentGroup valueOf(string name)
		{
			foreach (AlignmentGroup enumInstance in AlignmentGroup.valueList)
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
