namespace com.velvotec.api.enums
{
    /// <summary>
    /// Carries a formatting action for a token.
    /// </summary>
    public enum Action
    {
        NONE,
        GUI,
        NEXT_BR_IN_SAME_STMT_HAS_TOKEN_LIST,
        NEXT_BR_IN_SAME_STMT_HAS_SP_PARMLIST,
        PRIMARY_INDENT_NULL
    }
    //PRIMARY_INDENT_NULL is for DDL Objects, BD with Indent = 0
}
