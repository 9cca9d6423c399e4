namespace com.velvotec.api.enums
{
    /// <summary>
    /// Is called by TokenList.skipToken(Skip[] skipRules, Token ti),
    /// Grew over time....not properly named, .....
    /// </summary>
    public enum Skip
    {
        IS_IN_COMMENT,      //any comment
        IS_KEYWORD,
        IS_NOT_KEYWORD,
        /// <summary>
        /// True only outside a frozen zone and outside a comment.
        /// </summary>
        NIFZ,               //not in FrozenZone and Comment
        NOT_1ST_IN_GROUP,   //ends at 1st token out of a group
        IS_IN_TOKEN_GROUP,  //ends at       token out of a group

        IS_IN_SP,
        IS_IN_FROZEN_ZONE,
        IS_NOT_IN_SQL,

        IS_IN_SQL_SEMICOLON,
        IS_NOT_IN_SQL_SEMICOLON,
        IS_IN_DDL,
        IS_NOT_IN_DDL,

        /// <summary>
        /// Marks the start of a statement, unlike the IS_IN variants, which mean "somewhere
        /// inside".
        /// </summary>
        IS_DDL,            //A new DDL statement
        IS_SQL,            //A new SQL statement

        IS_SP,
        IS_SP_HEADER,
        IS_DDL_MASTER_KEYWORD,
        IS_DDL_STRUCT_KEYWORD,
        IS_SQL_MASTER_KEYWORD,

        IS_IN_SQL,
        IS_NOT_IN_SP
    }
}
