namespace com.velvotec.api.enums
{
    /// <summary>
    /// Classifies all KeyWords into specific groups, ingredient for keyWordConstants
    /// Used to reduce keyWords to search from for a certain KeyWord Group (like DDL, the SQL, SP)
    /// Used by kwConstants
    /// Values in use     by ctrlFind.cs
    ///     Define and Set by kwConstants.cs (setGroup)
    /// </summary>
    public enum KG
    {
      /// <summary>
      /// Each group narrows the keywords to be searched; new keywords need a group here, set in
      /// kwConstants.
      /// </summary>
      SQL_MASTER,          //SELECT,UPDATE,DELETE,INSERT,MERGE,TRUNCATE
      SQL_STRUCTURE,       //JOIN,ORDER_BY,GROUP_BY,
      DDL_MASTER,          //CREATE,ALTER
      DDL_STRUCTURE,       //VIEW,PROCEDURE,...

      SP_HEADER,
      SP_HEADER_STRUCTURE,

      SP_STMT_STARTER,

      SQL_FUNCTION,
      MY_SQL_FUNCTION,

      VAR_TYPE,
      RESERVED_WORD,
      TEMP,
      /// <summary>
      /// The fallback group for keywords that have no group.
      /// </summary>
      NONE
    }
}
