using System;
using System.Collections.Generic;
using com.velvotec.utilities.java;
using com.velvotec.api.options;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api
{
    /// <summary>
    /// The tokenizer: splits the SQL text into the tokens of a new TokenList and records on each
    /// token the blanks and line breaks that stood in front of it in the input.
    /// Token shapes:
    ///  - a word: identifier, keyword, @variable, #temp name, $name, or a name with dots such as
    ///    t1.id, dbo.x, t.*, [dbo].[x], "s"."t" (the dots stay inside the token);
    ///  - a number, also 1.5, .5 and 1.5e-3;
    ///  - a host variable :name;
    ///  - a string literal '...' (with '' inside, and an N, E, X or B prefix);
    ///  - a quoted name "...", [...] or `...` (and names joined to it with dots);
    ///  - a line comment "--..." up to the end of its line, and a paragraph comment "/* ... */",
    ///    each as its words (what stands between blanks and line breaks);
    ///  - an operator of two or three characters (&lt;&gt;, !=, &lt;=, &gt;=, :=, =&gt;, ||, **, ::, ...);
    ///  - any other character alone: ( ) , ; + - * / = &lt; &gt; . : ...
    /// Comments, literals and quoted names carry their role (a comment's first word its start, the
    /// others inside and its last word its end; a literal or quoted name start and end on the same
    /// token), so they are outside the format zone from the start; a token equal to DELIMITER1..3
    /// is marked as delimiter.
    /// </summary>
    public class InputSQL
    {
        private enum Kind
        {
            OTHER,
            LINECOMMENT,
            PARACOMMENT,
            COMMENTWORD,
            LITERAL,
            QUOTEDNAME
        }

        /// <summary>
        /// Operators of several characters, the longer ones first, so "->>" is found before "->".
        /// </summary>
        private static readonly string[] operators =
        {
            "->>", "<=>",
            "<>", "!=", "<=", ">=", ":=", "=>", "||", "**", "::", "=*", "*=", "=:",
            "+=", "-=", "/=", "%=", "&=", "|=", "^=", "!<", "!>", "->"
        };

        private const int BLANKS_PER_TAB = 4;

        private InputSQL()
        {
        }

        public static TokenList createTokenList(string sql, OptionsApi gui)
        {
            TokenList tokenlist = new TokenList(gui);
            IList<Kind> kinds = new List<Kind>();
            // The token being filled: blanks and breaks go to it until its text is known. The last
            // one stays empty and is the slot that finaliseTokenList excludes.
            Token token = tokenlist.addTokenWithoutText();
            int pos = 0;
            int len = sql == null ? 0 : sql.Length;
            // The end of the comment being read: up to there each word is a token of its own.
            int commentEnd = 0;

            while (pos < len)
            {
                char c = sql[pos];
                if (c == '\r' || c == '\n')
                {
                    // \r\n counts as one break; blanks before a break do not belong to the token
                    if (c == '\r' && pos + 1 < len && sql[pos + 1] == '\n')
                    {
                        pos++;
                    }
                    token.inp.addNbrOfLinebreaksInputSQL(1);
                    token.inp.setNbrOfBlanks(0);
                    pos++;
                    continue;
                }
                if (char.IsWhiteSpace(c))
                {
                    token.inp.addNbrOfBlanksInputSQL(c == '\t' ? BLANKS_PER_TAB : 1);
                    pos++;
                    continue;
                }

                Kind kind = Kind.COMMENTWORD;
                int end = pos < commentEnd ? pos : endOfToken(sql, pos, out kind);
                if (kind == Kind.LINECOMMENT || kind == Kind.PARACOMMENT)
                {
                    commentEnd = end;
                    end = pos;
                }
                while (end < commentEnd && !char.IsWhiteSpace(sql[end]))
                {
                    end++;
                }
                token.setText(sql.Substring(pos, end - pos));
                kinds.Add(kind);
                pos = end;
                token = tokenlist.addTokenWithoutText();
            }
            token.setText("");

            tokenlist.finaliseTokenList();
            setRoles(tokenlist, kinds, gui);
            return tokenlist;
        }

        /// <summary>
        /// A comment's words get start, inside and end of its zone; literals and quoted names get
        /// start and end on the same token; delimiters are marked. kinds[0] belongs to token 1.
        /// </summary>
        private static void setRoles(TokenList tokenlist, IList<Kind> kinds, OptionsApi gui)
        {
            for (int i = 1; i <= kinds.Count; i++)
            {
                Token t = tokenlist.getToken(i);
                switch (kinds[i - 1])
                {
                    case Kind.LINECOMMENT:
                        t.roleToken.setStartLineComment();
                        break;

                    case Kind.PARACOMMENT:
                        t.roleToken.setStartParaComment();
                        break;

                    case Kind.COMMENTWORD:
                        if (tokenlist.getToken(i - 1).roleToken.isInLineComment())
                        {
                            t.roleToken.setInLineComment();
                        }
                        else
                        {
                            t.roleToken.setInParaComment();
                        }
                        break;

                    case Kind.LITERAL:
                        t.roleToken.setStartLiteral();
                        t.roleToken.setEndLiteral();
                        break;

                    case Kind.QUOTEDNAME:
                        t.roleToken.setStartDoubleQuotes();
                        t.roleToken.setEndDoubleQuotes();
                        break;

                    default:
                        if (isDelimiter(tokenlist, t, i == kinds.Count, gui))
                        {
                            t.roleToken.setDelimiter(true);
                        }
                        break;
                }
                // The last word of a comment ends it.
                if (t.roleToken.isInComment() && (i == kinds.Count || kinds[i] != Kind.COMMENTWORD))
                {
                    if (t.roleToken.isInLineComment())
                    {
                        t.roleToken.setEndLineComment();
                    }
                    else
                    {
                        t.roleToken.setEndParaComment();
                    }
                }
            }
        }

        /// <summary>
        /// A token equal to DELIMITER1, 2 or 3 (ignoring case). A ";" delimits wherever it stands; a
        /// word or other sign (GO, /) only when it stands alone on its input line, so that a
        /// division or a column named go stays what it is.
        /// </summary>
        private static bool isDelimiter(TokenList tokenlist, Token t, bool last, OptionsApi gui)
        {
            string text = t.getText();
            if (!(text.Equals(gui.get(Option.DELIMITER1), StringComparison.OrdinalIgnoreCase)
                || text.Equals(gui.get(Option.DELIMITER2), StringComparison.OrdinalIgnoreCase)
                || text.Equals(gui.get(Option.DELIMITER3), StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }
            if (text.Equals(";"))
            {
                return true;
            }
            bool aloneBefore = t.getIndex() == 1 || t.inp.getNbrOfLinebreaks() > 0;
            bool aloneAfter = last || tokenlist.getToken(t.getIndex() + 1).inp.getNbrOfLinebreaks() > 0;
            return aloneBefore && aloneAfter;
        }

        /// <summary>
        /// Returns the position after the token that starts at pos (a non-blank character).
        /// </summary>
        private static int endOfToken(string s, int pos, out Kind kind)
        {
            kind = Kind.OTHER;
            int len = s.Length;
            char c = s[pos];
            char n = pos + 1 < len ? s[pos + 1] : '\0';

            if (c == '-' && n == '-')
            {
                kind = Kind.LINECOMMENT;
                int i = pos + 2;
                while (i < len && s[i] != '\r' && s[i] != '\n')
                {
                    i++;
                }
                return i;
            }
            if (c == '/' && n == '*')
            {
                kind = Kind.PARACOMMENT;
                int i = s.IndexOf("*/", pos + 2, StringComparison.Ordinal);
                return i < 0 ? len : i + 2;
            }
            if (c == '\'')
            {
                kind = Kind.LITERAL;
                return endOfQuoted(s, pos, '\'');
            }
            if (c == '"' || c == '[' || c == '`')
            {
                kind = Kind.QUOTEDNAME;
                return endOfName(s, pos);
            }
            if (c == '.' && char.IsDigit(n))
            {
                return endOfNumber(s, pos);
            }
            if (char.IsDigit(c))
            {
                return endOfNumber(s, pos);
            }
            if (isWordChar(c))
            {
                // N'abc', E'abc', X'0F', B'01': the prefix belongs to the literal
                if (n == '\'' && "NnEeXxBb".IndexOf(c) >= 0)
                {
                    kind = Kind.LITERAL;
                    return endOfQuoted(s, pos + 1, '\'');
                }
                int i = endOfName(s, pos);
                if (containsQuotedPart(s, pos, i))
                {
                    kind = Kind.QUOTEDNAME;
                }
                return i;
            }
            // host variable :name
            if (c == ':' && isWordChar(n) && !char.IsDigit(n))
            {
                return endOfName(s, pos + 1);
            }
            foreach (string op in operators)
            {
                if (string.CompareOrdinal(s, pos, op, 0, op.Length) == 0)
                {
                    // "=:" only where the colon does not start a host variable (a=:b is "=" ":b")
                    if (op.Equals("=:") && pos + 2 < len && isWordChar(s[pos + 2]))
                    {
                        continue;
                    }
                    return pos + op.Length;
                }
            }
            return pos + 1;
        }

        private static bool isWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';
        }

        /// <summary>
        /// A name: word characters and quoted parts, joined by dots (t1.id, dbo.x, [dbo].[x], t.*).
        /// </summary>
        private static int endOfName(string s, int pos)
        {
            int len = s.Length;
            int i = pos;
            while (i < len)
            {
                char c = s[i];
                if (c == '"' || c == '`')
                {
                    i = endOfQuoted(s, i, c);
                }
                else if (c == '[')
                {
                    i = endOfQuoted(s, i, ']');
                }
                else if (isWordChar(c))
                {
                    while (i < len && isWordChar(s[i]))
                    {
                        i++;
                    }
                }
                else
                {
                    return i;
                }
                // a dot continues the name only when a name part or * follows it
                if (i + 1 < len && s[i] == '.')
                {
                    char n = s[i + 1];
                    if (n == '*')
                    {
                        return i + 2;
                    }
                    if (isWordChar(n) || n == '"' || n == '`' || n == '[')
                    {
                        i++;
                        continue;
                    }
                }
                return i;
            }
            return i;
        }

        /// <summary>
        /// From the opening quote at pos to after the closing one; a doubled closing quote ('' or
        /// "" or ]]) stays inside. Unterminated: up to the end of the text.
        /// </summary>
        private static int endOfQuoted(string s, int pos, char close)
        {
            int len = s.Length;
            int i = pos + 1;
            while (i < len)
            {
                if (s[i] == close)
                {
                    if (i + 1 < len && s[i + 1] == close)
                    {
                        i += 2;
                        continue;
                    }
                    return i + 1;
                }
                i++;
            }
            return len;
        }

        private static bool containsQuotedPart(string s, int from, int to)
        {
            for (int i = from; i < to; i++)
            {
                if (s[i] == '"' || s[i] == '[' || s[i] == '`')
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Digits with one decimal point and an exponent (1, 1.5, .5, 1e10, 1.5E-3); letters right
        /// after the digits (0x1F, 1abc) stay in the token.
        /// </summary>
        private static int endOfNumber(string s, int pos)
        {
            int len = s.Length;
            int i = pos;
            while (i < len && char.IsDigit(s[i]))
            {
                i++;
            }
            if (i + 1 < len && s[i] == '.' && char.IsDigit(s[i + 1]))
            {
                i++;
                while (i < len && char.IsDigit(s[i]))
                {
                    i++;
                }
            }
            else if (i < len && s[i] == '.' && !(i + 1 < len && (isWordChar(s[i + 1]) || s[i + 1] == '.')))
            {
                // "1." as a number
                i++;
            }
            if (i < len && (s[i] == 'e' || s[i] == 'E'))
            {
                int j = i + 1;
                if (j < len && (s[j] == '+' || s[j] == '-'))
                {
                    j++;
                }
                if (j < len && char.IsDigit(s[j]))
                {
                    i = j;
                    while (i < len && char.IsDigit(s[i]))
                    {
                        i++;
                    }
                }
            }
            while (i < len && isWordChar(s[i]))
            {
                i++;
            }
            return i;
        }
    }
}
