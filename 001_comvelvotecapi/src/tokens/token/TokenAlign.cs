/*
 * Holds the alignment group of one token, which stays null until setAG, as isAgAlreadySet reports;
 * in debug mode each assignment is logged on the owning token.
 */
using com.velvotec.api.enums;
using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token
{

    public class TokenAlign
    {
        private readonly Token token;
        private AlignmentGroup ag = null;

        internal TokenAlign(in Token t)
        {
            token = t;
        }

        public virtual bool isAgAlreadySet()
        {
            return ag != null;
        }

        public virtual AlignmentGroup getAG()
        {
            return ag;
        }

        public virtual void setAG(AlignmentGroup a)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(a);
            }

            ag = a;
        }
    }

}
