using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.velvotec.api.enums;
using com.velvotec.api.enums.gui;

namespace com.velvotec.api.options
{
	/// <summary>
	/// The options of one profile, as the formatter reads them. A new instance holds the defaults of
	/// every Option; json2Table loads a profile over them. The table keeps each value as the profile
	/// stores it: "true"/"false" for a BOOLEAN, digits for a NUMBER, the constant name for a value
	/// set.
	/// </summary>
	public class OptionsApi
	{
		private readonly Dictionary<Option, string> table = new Dictionary<Option, string>();

		public OptionsApi()
		{
			foreach (Option option in Option.values())
			{
				table[option] = option.getDefault();
			}
		}

		public virtual string get(Option option)
		{
			return table[option];
		}

		/// <summary>
		/// A NUMBER option; json2Table lets only whole numbers in.
		/// </summary>
		public virtual int getInt(Option option)
		{
			return int.Parse(table[option], CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// True when a BOOLEAN option is on.
		/// </summary>
		public virtual bool ist(Option option)
		{
			return "true".Equals(table[option], StringComparison.OrdinalIgnoreCase);
		}

		public virtual bool istnot(Option option)
		{
			return !ist(option);
		}

		/// <summary>
		/// True when the profile's database is db.
		/// </summary>
		public virtual bool ist(DB db)
		{
			return getDb() == db;
		}

		public virtual bool ist(CaseKeyword c)
		{
			return c.ToString().Equals(get(Option.CASE_KEYWORD));
		}

		public virtual bool ist(CaseNonKeyword c)
		{
			return c.ToString().Equals(get(Option.CASE_NONKEYWORD));
		}

		public virtual bool ist(CaseStatement c)
		{
			return c.ToString().Equals(get(Option.CASE_STATEMENT));
		}

		public virtual bool ist(SpacesBracket s)
		{
			return s.ToString().Equals(get(Option.SPACES_BRACKET));
		}

		public virtual bool ist(SpacesComma s)
		{
			return s.ToString().Equals(get(Option.SPACES_COMMA));
		}

		public virtual bool ist(SpacesEqual s)
		{
			return s.ToString().Equals(get(Option.SPACES_EQUAL));
		}

		public virtual bool ist(EmptyLines e)
		{
			return e.ToString().Equals(get(Option.EMPTY_LINES));
		}

		public virtual bool ist(FormatLanguage f)
		{
			return f.ToString().Equals(get(Option.FORMAT_LANGUAGE));
		}

		public virtual DB getDb()
		{
			return DB.getFromString(get(Option.DATABASE));
		}

		/// <summary>
		/// The number of blanks of one indent level.
		/// </summary>
		public virtual int getSpacesPerLvl()
		{
			return getInt(Option.SPACES_PER_LVL);
		}

		/// <summary>
		/// The default profile: one flat JSON object of string values, one key per Option.
		/// </summary>
		public static string table2JsonDefault()
		{
			return new OptionsApi().table2Json();
		}

		private string table2Json()
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			foreach (Option option in Option.values())
			{
				dict[option.ToString()] = table[option];
			}
			return JsonConvert.SerializeObject(dict, Formatting.Indented);
		}

		/// <summary>
		/// Same as json2Table(json, true): a text that is not a JSON object throws.
		/// </summary>
		public virtual string json2Table(string json)
		{
			return json2Table(json, true);
		}

		/// <summary>
		/// Loads a profile over the table. Keys are matched to the options ignoring case; keys that
		/// name no option (RELEASE_GUI, OUTPUT_LANGUAGE, startList, endList, ...) are skipped. A
		/// value is taken when it fits the option's type: "true"/"false" in any case, a whole number,
		/// a name of the value set (for DATABASE also a DB display text), JSON booleans and numbers
		/// included. An option whose value does not fit gets its default, and the name of the first
		/// such option is returned; "" means every value was taken.
		/// throwOnError: when the text is not a JSON object, true lets the exception through (the
		/// command line reports it), false keeps the table as it is and returns "JSON" (the
		/// extension's formatting goes on with the defaults).
		/// </summary>
		public virtual string json2Table(string json, bool throwOnError)
		{
			JObject root;
			try
			{
				root = JObject.Parse(json);
			}
			catch (Exception)
			{
				if (throwOnError)
				{
					throw;
				}
				return "JSON";
			}

			string rejected = "";
			foreach (JProperty property in root.Properties())
			{
				Option option = Option.getFromString(property.Name);
				if (option == null)
				{
					continue;
				}

				string value = checkValue(option, property.Value);
				if (value == null)
				{
					table[option] = option.getDefault();
					if (rejected.Equals(""))
					{
						rejected = option.ToString();
					}
					continue;
				}
				table[option] = value;
			}
			return rejected;
		}

		/// <summary>
		/// The value as the table keeps it, or null when it does not fit the option.
		/// </summary>
		private static string checkValue(Option option, JToken token)
		{
			JValue jvalue = token as JValue;
			if (jvalue == null || jvalue.Value == null)
			{
				return null;
			}

			string text;
			if (jvalue.Type == JTokenType.Boolean)
			{
				text = ((bool)jvalue.Value) ? "true" : "false";
			}
			else
			{
				text = Convert.ToString(jvalue.Value, CultureInfo.InvariantCulture).Trim();
			}

			if (option.getType() == Option.BOOLEAN)
			{
				if (text.Equals("true", StringComparison.OrdinalIgnoreCase))
				{
					return "true";
				}
				if (text.Equals("false", StringComparison.OrdinalIgnoreCase))
				{
					return "false";
				}
				return null;
			}

			if (option.getType() == Option.NUMBER)
			{
				int i;
				if (int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i))
				{
					return i.ToString(CultureInfo.InvariantCulture);
				}
				return null;
			}

			string[] valueSet = option.getValues();
			if (valueSet == null)
			{
				return text;
			}
			foreach (string name in valueSet)
			{
				if (name.Equals(text, StringComparison.OrdinalIgnoreCase))
				{
					return name;
				}
			}
			if (option == Option.DATABASE && DB.checkGuiTextExists(text))
			{
				return DB.getFromGuiText(text).ToString();
			}
			return null;
		}
	}
}
