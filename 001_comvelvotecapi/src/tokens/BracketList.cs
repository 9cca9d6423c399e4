/*
 * Keeps the brackets of a token list in opening order and tracks which one is currently open. The
 * constructor registers a level-0 bracket for the zero token and stores it as b0, so levels start
 * at 0. Each addBracket opens one level deeper, and closeBracket steps back to the nearest earlier
 * bracket of lower level. finaliseBracketList appends b0 once more, and the navigation methods
 * fall back to b0 when they run off either end of the list.
 */
using System;
using System.Collections.Generic;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.tokens
{
    public class BracketList
    {

        private readonly IList<Bracket> list;
        private Zero zero;
        private Bracket nowBr;
        /// <summary>
        /// Starts at -1 so that the first addBracket, made by the constructor, yields level 0.
        /// </summary>
        private int nowBrLevel = -1;

        public BracketList(TokenList tl)
        {
            list = new List<Bracket>();
            zero = tl.getZero();
            // zero must be fetched before this call, because the level-0 bracket is built around
            // zero.t0 and is then published as zero.b0 for getB0.
            addBracket(zero.t0);
            zero.b0 = this.nowBr;
        }

        public Bracket addBracket(Token token)
        {
            setNowBrLevel(getNowBrLevel() + 1);
            nowBr = new Bracket(this, token, getNowBrLevel());
            getList().Add(nowBr);
            return nowBr;
        }

        public virtual Bracket closeBracket()
        {
            setNowBrLevel(getNowBrLevel() - 1);
            // Example: brackets at positions 0,1,2,3 with levels 0,1,2,2; closing position 3 walks
            // back past position 2 (level 2) to position 1 (level 1), which becomes the current
            // bracket.
            nowBr = getFirstBrLowerLvl(nowBr);
            return nowBr;
        }

        public virtual void finaliseBracketList()
        {
            getList().Add(getB0());
        }

        protected internal virtual bool isEmpty()
        {
            return (getList().Count == 0);
        }

        public virtual Bracket getNextBracket(Bracket bracket)
        {
            try
            {
                // Past the last entry the index is out of range, and the catch returns b0.
                return getList()[(list.IndexOf(bracket)) + 1];
            }
            catch (ArgumentOutOfRangeException)
            {
                return getB0();
            }
        }

        public virtual Bracket getFirstBrLowerLvl(Bracket bracket)
        {
            Bracket b = bracket;
            // The walk stops at position 0 and returns that bracket without a level check; a
            // bracket absent from the list is returned unchanged.
            while (list.IndexOf(b) > 0)
            {
                if (b.getLevel() < bracket.getLevel())
                {
                    return b;
                }
                b = getLastBracket(b);
            }
            return b;
        }

        public virtual Bracket getLastBracket(Bracket bracket)
        {
            return list.IndexOf(bracket) > 0 ? getList()[(list.IndexOf(bracket)) - 1] : getB0();
        }

        public virtual IList<Bracket> getList()
        {
            return list;
        }

        public virtual int getSize()
        {
            return list.Count;
        }

        public virtual Bracket getLastIndexBracket()
        {
            return list[list.Count - 1];
        }

        public virtual int getIndex(Bracket b)
        {
            return list.IndexOf(b);
        }

        public virtual Bracket getB0()
        {
            return zero.b0;
        }

        public virtual Token getT0()
        {
            return zero.t0;
        }

        public virtual void setZero(Zero z)
        {
            zero = z;
        }
        public virtual int getNowBrLevel()
        {
            return nowBrLevel;
        }

        public virtual void setNowBrLevel(int i)
        {
            nowBrLevel = i;
        }

        public virtual Bracket getNowBr()
        {
            return nowBr;
        }

    }

}
