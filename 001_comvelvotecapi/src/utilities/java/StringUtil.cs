using System.Collections.Generic;
using System.Text;

namespace com.velvotec.utilities.java
{
    /// <summary>
    /// String functions with the behaviour of their Java counterparts.
    /// </summary>
    public class StringUtil
    {
        private StringUtil()
        {
        }

        /// <summary>
        /// A count of zero or less gives "".
        /// </summary>
        public static string repeat(char c, int count)
        {
            if (count <= 0)
            {
                return "";
            }
            return new string(c, count);
        }

        public static string repeat(string s, int count)
        {
            if (count <= 0 || string.IsNullOrEmpty(s))
            {
                return "";
            }
            StringBuilder sb = new StringBuilder(s.Length * count);
            for (int i = 0; i < count; i++)
            {
                sb.Append(s);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Java String.replaceAll: every match of regex is replaced. In the replacement, as in
        /// Java, a backslash takes the next character literally and $n inserts group n; so the
        /// replacement \\\" writes \" .
        /// </summary>
        public static string replaceAll(string text, string regex, string replacement)
        {
            return System.Text.RegularExpressions.Regex.Replace(text, regex, toNetReplacement(replacement));
        }

        /// <summary>
        /// Java String.split: the text between the matches of regex. Empty strings at the end are
        /// dropped, and a match of zero width at the start gives no leading empty string. Text
        /// without a match gives the text itself.
        /// </summary>
        public static string[] Split(string text, string regex)
        {
            List<string> parts = new List<string>();
            int start = 0;
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(text, regex))
            {
                if (m.Index == 0 && m.Length == 0)
                {
                    continue;
                }
                // A zero-width match at the end of the text adds no part.
                if (m.Length == 0 && m.Index >= text.Length)
                {
                    continue;
                }
                parts.Add(text.Substring(start, m.Index - start));
                start = m.Index + m.Length;
            }
            if (parts.Count == 0)
            {
                return new string[] { text };
            }
            parts.Add(text.Substring(start));
            int count = parts.Count;
            while (count > 0 && parts[count - 1].Length == 0)
            {
                count--;
            }
            return parts.GetRange(0, count).ToArray();
        }

        /// <summary>
        /// Turns a Java replacement string into the .NET form: an escaped character becomes
        /// literal text ($ doubled), $n and ${name} stay group references.
        /// </summary>
        private static string toNetReplacement(string replacement)
        {
            StringBuilder sb = new StringBuilder(replacement.Length);
            for (int i = 0; i < replacement.Length; i++)
            {
                char c = replacement[i];
                if (c == '\\' && i + 1 < replacement.Length)
                {
                    i++;
                    c = replacement[i];
                    sb.Append(c == '$' ? "$$" : c.ToString());
                }
                else if (c == '$' && i + 1 < replacement.Length && (char.IsDigit(replacement[i + 1]) || replacement[i + 1] == '{'))
                {
                    sb.Append(c);
                }
                else if (c == '$')
                {
                    sb.Append("$$");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
