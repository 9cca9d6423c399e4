using System;
using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.regex
{
	/// <summary>
	/// Plain words of one keyword group (the data types of VarType): a token whose text is one of
	/// them, ignoring case, gets the group. Fill getStringList(), then call finish() once before
	/// matching.
	/// </summary>
	public class MatchRulesString
	{
		private readonly KG kwg;
		private readonly List<string> stringList = new List<string>();
		private HashSet<string> stringSet;

		public MatchRulesString(KG kg)
		{
			kwg = kg;
		}

		public virtual IList<string> getStringList()
		{
			return stringList;
		}

		/// <summary>
		/// Builds the lookup from the words added so far.
		/// </summary>
		public virtual void finish()
		{
			stringSet = new HashSet<string>(stringList, StringComparer.OrdinalIgnoreCase);
		}

		public virtual bool match(Token token)
		{
			if (!stringSet.Contains(token.getText()))
			{
				return false;
			}
			if (TokenDebug.isDebug())
			{
				token.dbg.addStack("String matched: " + token.getText());
			}
			token.key.addMatchedKeyword(kwg);
			return true;
		}
	}
}
