/*
 * Keeps the ordered list of SQL statements for one token list and decides, as each statement is
 * added, which earlier statement is its root. The constructor registers the zero token as the
 * first, self-rooted entry and stores it in the shared Zero object, so each later statement has a
 * predecessor to compare with.
 */
using System.Collections.Generic;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens
{




    public class SQLList
    {
        private readonly IList<SQL> sqlTokenList;
        private Zero zero;

        public SQLList(TokenList tl)
        {
            zero = tl.getZero();
            sqlTokenList = new List<SQL>();
            zero.sql0 = addSql(zero.t0, true);
        }

        public virtual SQL getSQL(int i)
        {
            return getSqlTokenList()[i];
        }

        public SQL addSql(Token token, bool isStartRootSql)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack("tix:" + token.getIndex() + " " + isStartRootSql);
            }

            // The statement joins the list before its root is resolved, because getRootSQL finds
            // the predecessor through the statement's own list index; the master keyword is set
            // next because the following setters log onto it.
            SQL sql = new SQL(this);
            sqlTokenList.Add(sql);

            sql.setMasterKeywordToken(token);
            sql.setLevel(token.getBracket().getLevel());
            sql.setEndToken(token.getTokenlist().getMaxToken());
            if (isStartRootSql)
            {
                sql.setRootSql(sql);
            }
            else
            {
                sql.setRootSql(getRootSQL(sql));
            }

            return sql;

        }

        private SQL getRootSQL(SQL sql)
        {
            // The parent is the preceding entry. If the parent's root ends before this statement's
            // keyword, this statement starts a new root; otherwise it shares that root. E.g. with
            // the parent root ending at token 20, a keyword at token 25 starts a new root and one
            // at 12 joins it.
            SQL parent = sql.getIndex() > 0 ? getSqlTokenList()[sql.getIndex() - 1] : getSqlTokenList()[0];

            if (parent.getRootSQL().getEndToken().getIndex() < sql.getMasterKeyword().getIndex())
            {
                return sql;
            }

            return parent.getRootSQL();
        }

        public virtual void finaliseSQLList()
        {
            getSqlTokenList().Add(getSqlTokenList()[0]);

        }

        public virtual IList<SQL> getSqlTokenList()
        {
            return sqlTokenList;
        }

        public virtual Zero getZero()
        {
            return zero;
        }

        public virtual void setZero(Zero zero)
        {
            this.zero = zero;
        }

    }
}
