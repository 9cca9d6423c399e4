using System.Collections.Generic;
using com.velvotec.api.enums;
using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token
{
    /// <summary>
    /// The SQL clauses (structures such as SELECT, FROM, WHERE, GROUP_BY) a token belongs to, set
    /// by SQLStructure. A token can be in several clauses at once, each tracked as a Status: the
    /// clause keyword STARTs it, the tokens after it are INSIDE, the last one ENDs it. A token
    /// counts as in a clause for any of these states.
    /// </summary>
    public class TokenRoleStructure
    {
        private readonly Token token;

        private readonly Dictionary<KN, Status> structures = new Dictionary<KN, Status>();

        private bool sameBrLvlAsMasterKeyword;

        public TokenRoleStructure(Token t)
        {
            token = t;
        }

        private Status get(KN kn)
        {
            Status s;
            return structures.TryGetValue(kn, out s) ? s : Status.OUTSIDE;
        }

        public virtual bool isInStructure(KN kn)
        {
            return get(kn) != Status.OUTSIDE;
        }

        public virtual void setInStructure(KN kn)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(kn);
            }

            structures[kn] = Status.INSIDE;
        }

        public virtual void setStartStructure(KN kn)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(kn);
            }

            structures[kn] = Status.START;
        }

        /// <summary>
        /// A clause that starts and ends on the same token becomes START_AND_END.
        /// </summary>
        public virtual void setEndStructure(KN kn)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(kn);
            }

            if (get(kn) == Status.START)
            {
                structures[kn] = Status.START_AND_END;
            }
            else
            {
                structures[kn] = Status.END;
            }
        }

        /// <summary>
        /// The token lies in a clause at the bracket level of its statement's master keyword.
        /// </summary>
        public virtual bool isSameBrLvlAsMasterKeyword()
        {
            return sameBrLvlAsMasterKeyword;
        }

        public virtual void setSameBrLvlAsMasterKeyword()
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(true);
            }

            sameBrLvlAsMasterKeyword = true;
        }

        /// <summary>
        /// In the given clause and at the master keyword's bracket level, e.g. a comma of the
        /// select list but not one inside a function's brackets.
        /// </summary>
        public virtual bool isInStructOnSameLvlAsMasterKeyword(KN kn)
        {
            return isInStructure(kn) && sameBrLvlAsMasterKeyword;
        }
    }
}
