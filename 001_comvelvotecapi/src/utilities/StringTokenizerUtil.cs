using System;

/// <summary>
/// java.util.StringTokenizer: each character of delims is a delimiter. With returnDelims each
/// delimiter is returned as a token of its own; without it runs of delimiters only separate the
/// tokens. For example "my_table.col" with delims "._" and returnDelims gives my, _, table, ., col.
/// </summary>
public class StringTokenizerUtil
{
    private readonly string str;
    private readonly string delims;
    private readonly bool returnDelims;
    private int position;

    public StringTokenizerUtil(string str, string delims, bool returnDelims)
    {
        this.str = str;
        this.delims = delims;
        this.returnDelims = returnDelims;
        position = 0;
    }

    private bool isDelim(char c)
    {
        return delims.IndexOf(c) >= 0;
    }

    private int skipDelims(int pos)
    {
        if (returnDelims)
        {
            return pos;
        }
        while (pos < str.Length && isDelim(str[pos]))
        {
            pos++;
        }
        return pos;
    }

    public virtual bool hasMoreTokens()
    {
        return skipDelims(position) < str.Length;
    }

    /// <summary>
    /// Throws InvalidOperationException when no token is left, where Java throws
    /// NoSuchElementException.
    /// </summary>
    public virtual string nextToken()
    {
        position = skipDelims(position);
        if (position >= str.Length)
        {
            throw new InvalidOperationException("No more tokens");
        }
        int start = position;
        if (returnDelims && isDelim(str[position]))
        {
            position++;
            return str.Substring(start, 1);
        }
        while (position < str.Length && !isDelim(str[position]))
        {
            position++;
        }
        return str.Substring(start, position - start);
    }
}
