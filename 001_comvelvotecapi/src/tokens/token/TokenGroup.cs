/*
 * Describes a group of tokens that starts at firstToken: a name, a total length and the number of
 * tokens it holds, each kept in a plain field with a setter. In debug mode every change is logged
 * on the first token's debug stack.
 */
using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token
{
    public class TokenGroup
    {
        private short groupLength;
        private short nbrOfTokensInGroup;

        private Token firstToken;

        private string name;

        public TokenGroup(Token t)
        {
            firstToken = t;
        }

        public virtual short getGroupLength()
        {
            return groupLength;
        }

        public virtual void setGroupLength(short s)
        {
            if (TokenDebug.isDebug())
            {
                firstToken.dbg.addStack(s);
            }

            groupLength = s;
        }

        public virtual void addGroupLength(int i)
        {
            // The sum is cast to short, so in the default unchecked context a total above 32767
            // wraps to a negative number; e.g. 32760 + 10 gives -32766.
            groupLength = (short)(groupLength + i);
            if (TokenDebug.isDebug())
            {
                firstToken.dbg.addStack("+" + i + "=" + groupLength);
            }
        }

        public virtual short getNbrOfTokensInGroup()
        {
            return nbrOfTokensInGroup;
        }

        public virtual void setNbrOfTokensInGroup(short s)
        {
            if (TokenDebug.isDebug())
            {
                firstToken.dbg.addStack(s);
            }

            nbrOfTokensInGroup = s;
        }

        public virtual Token getFirstToken()
        {
            return firstToken;
        }

        public virtual string getName()
        {
            return name;
        }

        public virtual void setName(string s)
        {
            if (TokenDebug.isDebug())
            {
                firstToken.dbg.addStack(s);
            }

            name = s;
        }
    }
}
