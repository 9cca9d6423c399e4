/*
 * Records one SQL statement found in the token list: its master keyword token, the token where it
 * ends, the statement that is its root, its bracket level, a length, and two structure lengths.
 * Each instance keeps the SQLList that created it and finds its own index by looking itself up in
 * that list. When the master keyword, end token or root is unset, the getters return the list's
 * zero token or zero statement instead of null. getAutoIndent combines the structure lengths with
 * the formatting options to choose how far a token inside a statement is indented.
 */
using System;
using com.velvotec.api.enums;
using com.velvotec.api.enums.gui;
using com.velvotec.api.options;
using com.velvotec.api.tokens.token;
using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens
{
    public class SQL
    {

        /// <summary>
        /// Changed through setLength or increaseLength; an increase adds to the current value, e.g.
        /// 10 then +4 gives 14.
        /// </summary>
        private int length;

        /// <summary>
        /// Both structure lengths only grow: each setter keeps the larger of the stored and the
        /// given value.
        /// </summary>
        private int structureLengthLong;
        private int structureLengthSmall;

        private int level;


        private Token masterKeywordToken;

        private Token endToken;

        private SQL rootSql;

        /// <summary>
        /// Clause flags for this statement; the public constructor assigns a fresh instance again.
        /// </summary>
        public SQLNow now = new SQLNow();


        /// <summary>
        /// Owning list, needed by getIndex and by the zero fallbacks of the getters.
        /// </summary>
        private SQLList sqllist;

        private SQL()
        {
        }
        private Token getT0()
        {
            return sqllist.getZero().t0;
        }

        private SQL getSQL0()
        {
            return sqllist.getZero().sql0;
        }

        public SQL(SQLList s)
        {
            sqllist = s;
            now = new SQLNow();
        }

        public virtual int getLength()
        {
            return length;
        }
        public virtual bool isEqualRootSQL()
        {
            // Compares by reference; the first entry created by SQLList is registered as its own
            // root.
            return this == getRootSQL();
        }
        public virtual bool isNotRootSQL()
        {
            return this != getRootSQL();
        }


        /// <summary>
        /// In debug mode the entry is written to the master keyword token, so that token must
        /// already be set; addSql sets it before any other setter.
        /// </summary>
        public virtual void setLength(int i)
        {
            if (TokenDebug.isDebug())
            {
                masterKeywordToken.dbg.addStack(i);
            }
            length = i;
        }

        public virtual void increaseLength(int i)
        {
            length += i;

            if (TokenDebug.isDebug())
            {
                masterKeywordToken.dbg.addStack("+" + i + "=" + length);
            }
        }

        public virtual int getLevel()
        {
            return level;
        }

        public virtual void setLevel(int i)
        {
            if (TokenDebug.isDebug())
            {
                masterKeywordToken.dbg.addStack(i);
            }
            level = i;
        }

        public virtual SQL getRootSQL()
        {
            // An unset root resolves to the list's zero statement.
            if (rootSql == null)
            {
                return getSQL0();
            }
            return rootSql;
        }

        public virtual void setRootSql(SQL sql)
        {
            if (TokenDebug.isDebug())
            {
                masterKeywordToken.dbg.addStack("SQLix:" + sql.getIndex());
            }
            rootSql = sql;
        }

        public virtual int getIndex()
        {
            // The position comes from IndexOf, so it is the first occurrence: after
            // finaliseSQLList appends entry 0 again, that entry still reports 0. The result also
            // passes through a cast to short.
            return (short)sqllist.getSqlTokenList().IndexOf(this);
        }

        /// <summary>
        /// An unset end token, like an unset master keyword below, falls back to the list's zero
        /// token.
        /// </summary>
        public virtual Token getEndToken()
        {
            if (endToken == null)
            {
                return getT0();
            }
            return endToken;
        }

        public virtual void setEndToken(Token t)
        {
            if (TokenDebug.isDebug())
            {
                masterKeywordToken.dbg.addStack("Tokenix:" + t.getIndex());
            }
            endToken = t;
        }

        public virtual Token getMasterKeyword()
        {
            if (masterKeywordToken == null)
            {
                return getT0();
            }
            return masterKeywordToken;
        }

        public virtual void setMasterKeywordToken(Token t)
        {
            // Assigned before the debug entry because that entry is written onto this same token.
            masterKeywordToken = t;
            if (TokenDebug.isDebug())
            {
                masterKeywordToken.dbg.addStack("Tokenix:" + t.getIndex());
            }
        }

        public override string ToString()
        {
            // Without a master keyword only "null" is returned, since the rest of the text reads
            // that keyword.
            if (masterKeywordToken == null)
            {
                return "null";
            }
            return "SQL ix:" + getIndex() + " : Keyword : " + masterKeywordToken.getText() + " :RootSQL Token ix: " + getRootSQL().getMasterKeyword().getIndex() + " : " + getRootSQL().getMasterKeyword().getText() + " : Keyword :";
        }

        public virtual int getStructureLengthLong()
        {
            return structureLengthLong;
        }

        public virtual void setStructureLengthLong(int i)
        {
            // E.g. setting 5 and then 3 leaves 5.
            structureLengthLong = Math.Max(i, structureLengthLong);
        }

        public virtual int getStructureLengthSmall()
        {
            return structureLengthSmall;
        }

        public virtual void setStructureLengthSmall(int i)
        {
            structureLengthSmall = Math.Max(i, structureLengthSmall);
        }

        /// <summary>
        /// Uses the statement of the given token, not this instance's fields. Only a token inside a
        /// statement whose primary indent equals that of the statement's master keyword gets an
        /// option-dependent value: NONE gives the spaces per level, BIG the long structure length
        /// plus one, SMALL the small one plus one; e.g. a long structure length of 6 gives 7. Every
        /// other case, including an option matching none of the three, gives the spaces per level.
        /// </summary>
        public virtual int getAutoIndent(Token token)
        {
            OptionsApi options = token.getTokenlist().getGui();
            if (token.roleStmt.isInSQL())
            {
                if (token.getSQL().getMasterKeyword().ind.getPrimaryIndent() == token.ind.getPrimaryIndent())
                {
                    SQLAutoIndent sqlAutoIndent = SQLAutoIndent.getFromString(options.get(Option.GEN_SQL_AUTO_IND));
                    if (sqlAutoIndent == SQLAutoIndent.NONE)
                    {
                        return options.getSpacesPerLvl();
                    }
                    if (sqlAutoIndent == SQLAutoIndent.BIG)
                    {
                        return token.getSQL().getStructureLengthLong() + 1;
                    }
                    if (sqlAutoIndent == SQLAutoIndent.SMALL)
                    {
                        return token.getSQL().getStructureLengthSmall() + 1;
                    }
                }
            }
            return options.getSpacesPerLvl();
        }
    }
}
