using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.parser.regex;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.parser.keyword
{
	/// <summary>
	/// The keywords of a procedure or function header. Structure.parse_SPH_SPS_Structure hands
	/// every token to parse before SPSFlowControl: a header (KG.SP_HEADER) opens a block on the
	/// shared stack, RETURNS, LANGUAGE and the header options align to it (KG.SP_HEADER_STRUCTURE),
	/// and the AS or IS that starts the body takes its place.
	/// </summary>
	public class SPHeaderStructure : Structure
	{
		protected internal const KG KWG = KG.SP_HEADER_STRUCTURE;

		protected internal static MatchRulesRegex rexList;
		protected internal static TokenList tokenlist;
		public static SPHeaderStructure parser;
		private static DB saveCurrentDB;

		public static void initParser(TokenList tl)
		{
			tokenlist = tl;
			OptionsApi gui = tokenlist.getGui();
			if (gui.ist(saveCurrentDB))
			{
				return;
			}
			saveCurrentDB = gui.getDb();
			setGeneralMatchRules();
			switch (saveCurrentDB.innerEnumValue)
			{
				case DB.InnerEnum.AZURE:
				case DB.InnerEnum.SQLSERVER:
				case DB.InnerEnum.SNOWFLAKE:
					parser = new SQLServer();
					break;
				case DB.InnerEnum.DB2:
				case DB.InnerEnum.TERADATA:
					parser = new DB2();
					break;
				default:
					parser = new SPHeaderStructure();
					break;
			}
			rexList.getRegexList().Sort();
		}

		/// <summary>
		/// Tentative keywords (KG.TEMP) only; parse decides on the stack whether the word belongs
		/// to an open header.
		/// </summary>
		private static void setGeneralMatchRules()
		{
			rexList = new MatchRulesRegex(KG.TEMP);
			rexList.add("as$", KN.AS, 1, 1, null, null);
			rexList.add("is$", KN.IS, 1, 1, null, null);
			rexList.add("returns$", KN.RETURNS, 1, null, null, null);
			rexList.add(@"language +\S+", KN.LANGUAGE, 1, null, null, null);
		}

		public virtual void parse(IList<Token> stack, Token token)
		{
			// A new header closes whatever the previous procedure left open, down to the
			// declarations it stands in (a procedure of a package).
			if (token.isAlso(KG.SP_HEADER))
			{
				while (stack.Count > 1 && !isDeclarations(stack[stack.Count - 1]))
				{
					stack.RemoveAt(stack.Count - 1);
				}
				checkStartHeader(KN.PROCEDURE_HEADER, KN.FUNCTION_HEADER, KN.CREATE_PACKAGE);
				return;
			}

			Token tLast = stack[stack.Count - 1];
			if (!tLast.isAlso(KG.SP_HEADER))
			{
				return;
			}
			// Words in the parameter brackets belong to the parameters.
			if (token.getBracketLevel() != tLast.getBracketLevel())
			{
				return;
			}

			// Oracle "function f return number is": SPStatement took RETURN for a statement.
			if (token.isAlso(KG.SP_STMT_STARTER, KN.RETURN) && tLast.eq(KN.FUNCTION_HEADER))
			{
				token.key.replace(KG.SP_STMT_STARTER, KN.RETURN, KWG, KN.RETURNS);
				token.key.setAlignToken(tLast);
				token.key.setAlignIncrement(0);
				return;
			}

			// A header without AS/IS ends at the first statement of the body, or at its ";" when
			// it has no body. A BEGIN right after it is left to SPSFlowControl, which puts it in
			// the header's place.
			if (token.key.getTempMatchedKeyword().eq(KN.BEGIN))
			{
				return;
			}
			if (token.isAlso(KG.SP_STMT_STARTER) || token.roleStmt.isStartSQL() || token.eq(";"))
			{
				stack.RemoveAt(stack.Count - 1);
				return;
			}

			// A flow keyword that SPStatement gave the token is kept for SPSFlowControl.
			if (!token.key.getTempMatchedKeyword().eq(KN.UNDEF) && !token.key.getTempMatchedKeyword().eq(KN.NONE))
			{
				return;
			}
			if (!rexList.match(token))
			{
				return;
			}
			parseHeaderKeyword(stack, tLast, token);
		}

		protected internal virtual void parseHeaderKeyword(IList<Token> stack, Token tLast, Token token)
		{
			MatchedKeyword temp = token.key.getTempMatchedKeyword();
			MatchAction ma = temp.getMatchActions();

			if (temp.eq(KN.AS) || temp.eq(KN.IS))
			{
				// "@p AS int" declares a parameter.
				if (tokenlist.getLastNoComment(token).getText().StartsWith("@"))
				{
					return;
				}
				// The body starts: AS aligns to the header and takes its place on the stack, open
				// for the declarations before the BEGIN.
				token.key.addMatchedKeyword(KWG, temp.getKName(), ma);
				token.key.setAlignToken(tLast);
				token.key.setAlignIncrement(0);
				stack[stack.Count - 1] = token;
				return;
			}

			checkIn(temp.getKName(), KWG, temp.getKName(), ma, 0);
		}

		protected internal class SQLServer : SPHeaderStructure
		{
			protected internal SQLServer()
			{
				rexList.add(@"with +(recompile|encryption|schemabinding|native_compilation|returns +null +on +null +input|called +on +null +input|execute +as +\S+)", KN.WITH, 1, null, null, null);
				rexList.add("for +replication$", KN.WITH, 1, null, null, null);
			}
		}

		protected internal class DB2 : SPHeaderStructure
		{
			protected internal DB2()
			{
				rexList.add(@"specific +\S+", KN.SPECIFIC, 1, null, null, null);
				rexList.add("(modifies|reads) +sql +data$", KN.MODIFIES_SQL_DATA, 1, null, null, null);
				rexList.add("contains +sql$", KN.MODIFIES_SQL_DATA, 1, null, null, null);
				rexList.add("no +sql$", KN.NO_SQL, 1, null, null, null);
				rexList.add("(not +)?deterministic$", KN.UNDEF, 1, null, null, null);
				rexList.add(@"external +name +\S+", KN.EXTERNAL_NAME, 1, null, null, null);
				rexList.add(@"dynamic +result +sets +\S+", KN.UNDEF, 1, null, null, null);
			}
		}
	}
}
