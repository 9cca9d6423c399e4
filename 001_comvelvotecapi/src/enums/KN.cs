namespace com.velvotec.api.enums
{
    /// <summary>
    /// KeyWordConstants.java
    /// Each KeyWord has a unique KN value as input
    /// Further ingredients are:
    ///  ->EN           .English text description
    ///  ->KG           Group it has been assigned for searches
    ///  ->IM           Import Mode when BD is imported from input file or external Source
    ///  ->IC           Indent-Count value it has been assigned
    /// </summary>
    public enum KN
    {
      /// <summary>
      /// Each keyword has exactly one value here, which carries its text description, group, import
      /// mode and indent count.
      /// </summary>
      ADD_CONSTRAINT,         //ALTER

      /// <summary>
      /// Kept in the list but ignored by the formatter; the comment lines that follow show the
      /// syntax it stands for.
      /// </summary>
      AFTER_TRIGGER,          // NOT YET IN VelvoTec, Ignored
      //CREATE TRIGGER AND_OR_Name
      //        AFTER INSERT ON [dbo].[CAMPAIGN_STOP_CODE]
      //        FOR EACH ROW
      //BEGIN

      ALTER_FUNCTION,         //ALTER
      //ALTER FUNCTION [dbo].[TBLCES_COSTSCENARIO_GET](

      ALTER_INDEX,            //ALTER
      //ALTER      INDEX [primary_key_tfccointerlinkseqno_company1] ON [dbo].[TBLCO_INTERLINKSEQ]

      ALTER_PROCEDURE,        //ALTER
      //ALTER      PROCEDURE [dbo].[ACP_INSERT_FORM]

      ALTER_TABLE,            //ALTER

      /// <summary>
      /// There are four AND/OR variants, split by context (plain, CASE, WHERE, structural), so each
      /// can have its own indent behaviour.
      /// </summary>
      AND_OR,                 // WHERE and HAVING and nothing special
      AND_OR_CASE,            //WHERE DATEDIFF YEAR CAL.ENTERDATE, CURRENT DATE) BETWEEN 18 AND 124 THEN
      AND_OR_HAVING,          // NOT YET IN VelvoTec...
      AND_OR_STRUCT,          //BETWEEN 18 AND 124 THEN=@vv_last_valid_age')
      AND_OR_WHERE,           //WHERE    m.account not like '%CODE%'

      /// <summary>
      /// Covers both "DECLARE x INT" and "DECLARE x AS INT".
      /// </summary>
      AS,                     //DECLARE x INT; or DECLARE x AS INT;
      BEFORE_TRIGGER,         //See AFTER_TRIGGER  NOT YET IN VelvoTec, Ignored
      BEGIN,                  //Sinlge BEGIN for SP OR Begin-ATOMIC-END   for Functions(SQL/PSM)

      /// <summary>
      /// BEGIN TRANSACTION has no matching END, so it must not open a block that expects one.
      /// </summary>
      BEGIN_TRANS,            //BEGIN TRANSACTION      withOUT END TRANS
      BEGIN_WORK,             //Oracle and DB Like BEGIN-ENDE  NIOT inPSQL       BEGIN WORK    withOUT END WORK

      CASE,                   //Handle only CASE...ENDE inlcuding WHEN...THEN
      COMMA_STRUCT,           //BETWEEN 18,124 THEN=@vv_last_valid_age')

      COMMIT_WORK,

      CONCAT,                 // Not in DDL
      CREATE_FUNCTION,        //  CREATE FUNCTION [dbo].[TBLCES_COSTSCENARIO_GET](
      CREATE_INDEX,           //  CREATE   INDEX [primary...
      CREATE_PACKAGE,         //  CREATE   PACKAGE [primary...
      CREATE_PROCEDURE,       //  CREATE   PROCEDURE [dbo].[ACP_INSERT_FORM]
      CREATE_TABLE,           //  CREATE   TABLE [dbo].[campaign] without(
      CREATE_TRIGGER,         // NOT YET IN VelvoTec  CREATE     TRIGGER [primary...
      CREATE_TYPE,
      CREATE_ALTER_VIEW,
      CURSOR,                 //  DECLARE NNN CURSOR DATA TYPE

      DECLARE,                //  DECLARE
      DECLARE_CURSOR,         //  DECLARE
      DECLARE_TABLE,          //  DECLARE @vv_notReccords TABLE(vi_echepantos INT, vv_typeofprotoexecution CHAR(1

      DELETE,                 //  DELETE

      DO,                      //FOR x AS cuRECORDS CURSOR FOR tableAAA DO ...

      ELSE_CASE,               //  WHEN FF THEN XX ELSE
      ELSE_IF,                 //  ELSE IF COUNT...
      END,

      /// <summary>
      /// Closes the BEGIN of a procedure or function, whichever BEGIN came first; compare END_CASE,
      /// which closes only a CASE.
      /// </summary>
      END_BEGIN,               // SP/FUNC BEGIN   ENDE with ENDE independing which* BEGIN
      END_CASE,                // cLEANER ONLY. BEGIN-ENDE of CASE wo WHEN-Token of CASE
                               //   * (IF-BEGIN,WHILE-BEGIN,LOOP-BEGIN = without ENDE-Token, which KN right?
      END_FOREACH,
      END_FOR_LOOP,
      END_IF,
      END_WHILE,

      EXCEPTION,              // NOT INVelvoTec, Ignored
      //Exception EXCEPTION_NAME EXCEPTION1

      EXTERNAL_NAME,          // 17.06.2013 NEW is SP from Anditwh open source with Exceptiosn

      FETCH,
      FETCH_FIRST,            // *

      FOR,                    // Other-DBs    and DB2   and INFORMIX   FOR syntax
      FOREACH,                // DB2 specific FOR SYNTAX
      FOR_EACH_ROW,           // Other-DBs
      FOR_IN,                 // FOR Oracle
      FOR_INSERT_UPDATE_DELETE,
      FOR_LOOP,               // DB2,INFORMIX,SQLSERVER

      FROM,

      FUNCTION_END,           // End is: RETURN .....ENDE
      FUNCTION_HEADER,

      /// <summary>
      /// GO is a statement marker, which is also entered as an END.
      /// </summary>
      GO,                     //Marker  "GO" will be also entered as and END...GO

      GROUP_BY,               // JOIN

      HAVING,

      IF,                     // Trigger IF within SQL Statement with then....else.. Not IF-(THEN)-ELSE-ENDIF
      INSERT,
      INSERT_ALL,             // Oracle
      INSERT_ELSE,            // Oracle
      INSERT_FIRST,           // Oracle
      INSERT_INTO,
      INSERT_VALUES,
      INSERT_WHEN,            // Oracle

      IS,

      JOIN,
      JOIN_ON,
      JOIN_ON_ANDOR,

      LABEL,

      LANGUAGE,

      LOOP,
      END_LOOP,

      MERGE,
      MERGE_INTO,
      MERGE_OUTPUT,           //OUTPUT INSERTED.accountNbr, INSERTED.testColuimn
      MERGE_USING_ON,
      MERGE_WHEN,

      MODIFIES_SQL_DATA,      //Switch from NO-SQL to SQL /PSM  proc into STMT-List

      MY_SQLFUNCTION_DECODE,
      MY_SQLFUNCTION_IIF,
      MY_SQLFUNCTION_GROUP1,

      /// <summary>
      /// Can span several lines, starting at the first word and ending at the closing parenthesis.
      /// </summary>
      MY_SQLFUNCTION_GROUP2,  // Ends with (...) over several lines, searches over 1stWord + ( + NIFZ(ends ), closes a mod() as 3rd+4th+5th-Token
      /// <summary>
      /// Stays on one line, starting at the first "(".
      /// </summary>
      MY_SQLFUNCTION_GROUP3,  // Ends with xxx(...) one      lines, as group2, but Start just at 1st ( and ends with ),no 2nd Token

      NO_SQL,
      NOT,
      ON,
      ORDER_BY,
      PARTITION_BY,
      PIVOT,         // MS SQL SERVER IIF1 IIF2 IIF3..
      PRIMARY_INDEX, //DB2


      PROCEDURE_END,          // PSQL  SP    BEGIN-ENDE with optional LABEL for SP,not yet FUNC
      PROCEDURE_HEADER,

      REFERENCING,           //DB2 INSERT INTO ...  REFERENCING ..
      REPEAT,                //DB2
      END_REPEAT,            //DB2

      RETURN,                //Handling is special

      RETURNING,

      /// <summary>
      /// Gives the function header a statement list that ends at LANGUAGE.
      /// </summary>
      RETURNS,               // Function  REUTRN and Language has STMT-List and EndOfList==Language, KN==KN.RETURN better increase of IC within Header

      SELECT,
      SELECT_FETCH_INTO,     //DB2 /PSM specific  on same line only

      SEMICOLON,             //STMT-Seperator/Line-Comment
      SET_IN_SP,             //SP                   PSM SET-STMt*   STMT-List wop INTO
      SET_IN_UPDATE,         //UPD-STMT          SQL                STMT-Lsit

      SPECIFIC,

      THEN,                 // Trigger IF within SQL Statement with then....else.. Not IF-THEN..-ELSE-ENDIF
      THEN_CASE,
      THEN_IF,              // Not in DDL

      TRUNCATE_TABLE,

      TYPE,                //DB2 SQL specific

      UNION,

      UPDATE,              // UPDATE Works for different SQLs SQL,PSM,...
      USING,

      WHEN,                // Trigger WHEN, does not imply Indents
      WHEN_CASE,

      WHERE,

      WHILE,

      WITH,             //  (a,b) as select   WITH RR USE AND KEEP UPDATE LOCKS;
      WITH_NO_DATA,
      WITH_CTE,

      /// <summary>
      /// Used to clear one field in BD.
      /// </summary>
      NONE,             //Used to delete 1 Field in BD with NONE

      /// <summary>
      /// Stands for a token that is not a keyword at all, as distinct from NONE.
      /// </summary>
      UNDEF             //No KW in JAVA/BD
    }
}
