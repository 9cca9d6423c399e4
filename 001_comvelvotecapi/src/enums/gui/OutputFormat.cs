/*
 * Lists output kinds: a string, two document forms and a token list.
 */
namespace com.velvotec.api.enums.gui
{
    public enum OutputFormat
    {
        STRING,
        JAVA_BLACKDOCUMENT,
        JAVA_COLOREDDOCUMENT,
        NPP_TOKENLIST
    }
}
