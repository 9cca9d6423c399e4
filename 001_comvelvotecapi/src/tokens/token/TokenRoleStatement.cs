using System.Linq;
using com.velvotec.api.enums;
using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token
{
    /// <summary>
    /// The statement roles of a token, set by the anchor parsers InSQL, InDDL and InSP: whether it
    /// belongs to an SQL, DDL or SP statement (isSQL, isDDL, isSP: formatted by that statement's
    /// beautifier), starts or ends one, or lies inside one. The skip rules of TokenList read them:
    /// IS_SQL/IS_DDL/IS_SP, IS_IN_SQL/IS_IN_DDL/IS_IN_SP, IS_NOT_IN_SQL/IS_NOT_IN_SP (IS_NOT_IN_DDL reads !isInDDL),
    /// IS_IN_SQL_SEMICOLON/IS_NOT_IN_SQL_SEMICOLON. Every flag starts false. Each setter sets its
    /// flag; setDDL takes the new value, true when left out.
    /// </summary>
    public class TokenRoleStatement
    {
        private readonly Token token;

        private bool sql;
        private bool startSQL;
        private bool endSQL;
        private bool endRootSQL;
        private bool inSQL;
        private bool inSQLSemicolon;
        private bool inSmallSQL;

        private bool ddl;
        private bool startDDL;
        private bool endDDL;
        private bool inDDL;

        private bool sp;
        private bool startSP;
        private bool endSP;
        private bool inSP;

        public TokenRoleStatement(Token t)
        {
            token = t;
        }

        private void trace(bool b)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(b);
            }
        }

        // SQL
        public virtual bool isSQL()
        {
            return sql;
        }

        public virtual void setSQL()
        {
            trace(true);
            sql = true;
        }

        public virtual bool isStartSQL()
        {
            return startSQL;
        }

        public virtual void setStartSQL()
        {
            trace(true);
            startSQL = true;
        }

        public virtual bool isEndSQL()
        {
            return endSQL;
        }

        public virtual void setEndSQL()
        {
            trace(true);
            endSQL = true;
        }

        /// <summary>
        /// The end of the outermost statement of a nested SQL.
        /// </summary>
        public virtual bool isEndRootSQL()
        {
            return endRootSQL;
        }

        public virtual void setEndRootSQL()
        {
            trace(true);
            endRootSQL = true;
        }

        public virtual bool isInSQL()
        {
            return inSQL;
        }

        public virtual bool isNotInSQL()
        {
            return !inSQL;
        }

        public virtual void setInSQL()
        {
            trace(true);
            inSQL = true;
        }

        /// <summary>
        /// Inside an SQL statement that runs up to its semicolon (or to where the next statement
        /// starts).
        /// </summary>
        public virtual bool isInSQLSemicolon()
        {
            return inSQLSemicolon;
        }

        public virtual void setInSQLSemicolon()
        {
            trace(true);
            inSQLSemicolon = true;
        }

        /// <summary>
        /// Inside an SQL statement short enough to be written on one line.
        /// </summary>
        public virtual bool isInSmallSQL()
        {
            return inSmallSQL;
        }

        public virtual void setInSmallSQL()
        {
            trace(true);
            inSmallSQL = true;
        }

        /// <summary>
        /// True when the token is in an SQL statement whose master keyword is one of the given
        /// names and lies at the master keyword's bracket level, e.g. the VALUES of an INSERT but
        /// not a VALUES inside a bracket of it.
        /// </summary>
        public virtual bool isInSQLMasterKeywordSameLvl(params KN[] values)
        {
            if (!inSQL)
            {
                return false;
            }

            Token master = token.getMasterKeywordSQL();
            if (token.getBracketLevel() != master.getBracketLevel())
            {
                return false;
            }

            return values.Any(kn => master.isAlso(kn));
        }

        // DDL
        public virtual bool isDDL()
        {
            return ddl;
        }

        public virtual void setDDL(bool b = true)
        {
            trace(b);
            ddl = b;
        }

        public virtual bool isStartDDL()
        {
            return startDDL;
        }

        public virtual void setStartDDL()
        {
            trace(true);
            startDDL = true;
        }

        public virtual bool isEndDDL()
        {
            return endDDL;
        }

        public virtual void setEndDDL()
        {
            trace(true);
            endDDL = true;
        }

        public virtual bool isInDDL()
        {
            return inDDL;
        }

        public virtual void setInDDL()
        {
            trace(true);
            inDDL = true;
        }

        // SP
        public virtual bool isSP()
        {
            return sp;
        }

        public virtual void setSP()
        {
            trace(true);
            sp = true;
        }

        public virtual bool isStartSP()
        {
            return startSP;
        }

        public virtual void setStartSP()
        {
            trace(true);
            startSP = true;
        }

        public virtual bool isEndSP()
        {
            return endSP;
        }

        public virtual void setEndSP()
        {
            trace(true);
            endSP = true;
        }

        public virtual bool isInSP()
        {
            return inSP;
        }

        public virtual bool isNotInSP()
        {
            return !inSP;
        }

        public virtual void setInSP()
        {
            trace(true);
            inSP = true;
        }
    }
}
