/*
 * Lists match outcomes: no regex match, or an equal, starts-with or ends-with match.
 */
namespace com.velvotec.api.enums
{
    public enum RegexFirstStringAction
    {
        NONE,       //No Regex match
        EQUAL,
        STARTWITH,
        ENDSWITH
    }
}
