using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token
{
    /// <summary>
    /// The indent, in blanks, of the line that starts with this token. RulesIndention takes it over
    /// from the previous token and adds the indent levels that token leaves after itself and this
    /// token asks for before itself. A token aligned and locked to another token takes that
    /// token's primary indent plus whole levels instead, and RulesIndention leaves it alone. The
    /// extra indent shifts only this token (right-aligned keywords, commas moved left) and is not
    /// passed on: the line starts at getIndentTotal.
    /// </summary>
    public class TokenPrimaryIndent
    {
        private readonly Token token;

        private int primaryIndent;

        private int indentLevelsBeforeT;

        private int indentLevelsAfterT;

        private int nbrOfExtraIndent;

        private bool alignedAndLocked;

        public TokenPrimaryIndent(Token t)
        {
            token = t;
        }

        /// <summary>
        /// Either side may be null and then keeps its current value.
        /// </summary>
        public virtual void setIndent(int? before, int? after)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(before + "/" + after);
            }

            if (before.HasValue)
            {
                indentLevelsBeforeT = before.Value;
            }
            if (after.HasValue)
            {
                indentLevelsAfterT = after.Value;
            }
        }

        public virtual int getIndentLevelsBeforeT()
        {
            return indentLevelsBeforeT;
        }

        public virtual int getIndentLevelsAfterT()
        {
            return indentLevelsAfterT;
        }

        public virtual void setIndentLevelsAfterT(int i)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(i);
            }

            indentLevelsAfterT = i;
        }

        public virtual int getPrimaryIndent()
        {
            return primaryIndent;
        }

        public virtual void setPrimaryIndent(int i)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(i);
            }

            primaryIndent = i;
        }

        public virtual void addPrimaryIndent(int i)
        {
            primaryIndent += i;
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack("+" + i + "=" + primaryIndent);
            }
        }

        /// <summary>
        /// The column where the token's line starts: the primary indent plus the extra indent.
        /// The extra indent may be negative; LineList clamps the total to 0.
        /// </summary>
        public virtual int getIndentTotal()
        {
            return primaryIndent + nbrOfExtraIndent;
        }

        /// <summary>
        /// Sets the primary indent to the align token's primary indent plus the given levels of
        /// getSpacesPerLvl blanks, and locks it. For example a WHEN aligned to its CASE at 8 with 1
        /// level and 4 blanks per level gets 12.
        /// </summary>
        public virtual void alignAndLock(Token alignToken, int levels)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack("align: " + alignToken.getText() + " ix: " + alignToken.getIndex() + " +" + levels);
            }

            primaryIndent = alignToken.ind.getPrimaryIndent() + levels * spacesPerLvl();
            alignedAndLocked = true;
        }

        public virtual bool isAlignedAndLockedIndent()
        {
            return alignedAndLocked;
        }

        /// <summary>
        /// Shifts the (aligned) primary indent by the given levels, so it runs after alignAndLock.
        /// </summary>
        public virtual void moveAligned(int levels)
        {
            primaryIndent += levels * spacesPerLvl();
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack("+" + levels + "=" + primaryIndent);
            }
        }

        public virtual void setNbrOfExtraIndent(int i)
        {
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack(i);
            }

            nbrOfExtraIndent = i;
        }

        public virtual void reduceNbrOfExtraIndent(int i)
        {
            nbrOfExtraIndent -= i;
            if (TokenDebug.isDebug())
            {
                token.dbg.addStack("-" + i + "=" + nbrOfExtraIndent);
            }
        }

        private int spacesPerLvl()
        {
            return token.getTokenlist().getGui().getSpacesPerLvl();
        }
    }
}
