/*
 * Counts the blanks and linebreaks recorded for one token from the input SQL. The add methods
 * accumulate, e.g. adding 2 and then 3 blanks gives 5, while setNbrOfBlanks overwrites; linebreaks
 * can only be added. Token.concat inserts these linebreaks between the joined texts.
 */
using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token
{
    public class TokenInput
    {
        private int nbrOfBlanks;
        private int nbrOfLinebreaks;
        private readonly Token token;

        public TokenInput(Token t)
        {
            token = t;
        }

        public virtual void addNbrOfBlanksInputSQL(int i)
        {
            nbrOfBlanks = nbrOfBlanks + i;
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack("+" + i + "=" + nbrOfBlanks);
            }
        }

        public virtual void setNbrOfBlanks(int i)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(i);
            }

            nbrOfBlanks = i;

        }

        public virtual void addNbrOfLinebreaksInputSQL(int i)
        {
            nbrOfLinebreaks = nbrOfLinebreaks + i;
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack("+" + i + "=" + nbrOfLinebreaks);
            }
        }

        public virtual int getNbrOfBlanks()
        {
            return nbrOfBlanks;
        }

        public virtual int getNbrOfLinebreaks()
        {
            return nbrOfLinebreaks;
        }
    }
}
