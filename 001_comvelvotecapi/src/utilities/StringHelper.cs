using com.velvotec.utilities.java;

/// <summary>
/// String helpers for the code ported from Java.
/// </summary>
public static class StringHelper
{
    /// <summary>
    /// Splits the text at each match of the regex delimiter. With trimTrailingEmptyStrings the
    /// empty strings at the end are dropped, as Java String.split does; without it every part is
    /// kept. For example {"profile":"p2.json"} split at " gives {, profile, :, p2.json, }.
    /// </summary>
    public static string[] Split(string source, string regexDelimiter, bool trimTrailingEmptyStrings)
    {
        if (trimTrailingEmptyStrings)
        {
            return StringUtil.Split(source, regexDelimiter);
        }
        return System.Text.RegularExpressions.Regex.Split(source, regexDelimiter);
    }
}
