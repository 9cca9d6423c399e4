using System;
using com.velvotec.utilities.java;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.tokens
{
    /// <summary>
    /// A bracket holds the layout flags for one pair of brackets, plus its nesting level. The
    /// bracket at level 0 is the one that stands for the whole statement.
    /// </summary>
    public class Bracket
    {   private Token startToken;
        private int level;
        /// <summary>
        /// This is a running counter that can be reset. nbrCommas only ever grows.
        /// </summary>
        private int nowNbrCommas; // no of commas in bracket
        private int nbrCommas;
        // bracket must only be formatted in Horizontal mode. Line will overtake this value
        private bool forPartition;
        private bool forXML;
        // Y: Begin of bracket is last d<rl, it is the b0 value that must be used for calculation
        private bool primaryIndentToCursor;
        // Y: after the bracket there is a indenting rule
        private bool primaryIndentIncreaseAfter;
        // Y: after the bracket there is a indenting rule
        private bool primaryIndentIncreaseBefore;
        //Y : linebreak before bracket can be removed - respects preset bracket formatting
        private bool lbb;
        //Y : linebreak after bracket can be removed - respects preset bracket formatting
        private bool lba;
        // Spans the number of lines over a CASE structure
        private bool surroundsCase;
        // Span the number of lines over a VALUES structure
        private bool surroundsInsertValues;
        // Span the number of lines over a function, should next to but after a function bracket
        private bool surroundsFunctionList;
        // Span the number of lines over common Table Expression, Sub Select,
        private bool surroundsCTECols;
        //Y : Bracket surrounding a Condition run if, case... Trigger RETURN etc.
        private bool surroundsCondition;
        //Y : for SPParameters Create, Drop, Statement use bracket visualize structure purposes, up->down
        private bool surroundsSPParms;
        //Y : for DDL Create Table use bracket visualize structure purposes, up->down
        private bool surroundsDDLCreateParms;
        //Y : SQL in brackets top, bottom visualize structure purposes, up->down
        private bool surroundsSQL;
        //Y : comma list
        private bool surroundsCommaList;

		/// <summary>
		/// A bracket refers back to its list so that it can find its neighbours and the root
		/// bracket.
		/// </summary>
		private BracketList bracketlist;

		/// <summary>
		/// This constructor is private so that every bracket is created with a list, a start token
		/// and a level.
		/// </summary>
		private Bracket()
        { }

		protected internal Bracket(BracketList bl, Token t, int i)
		{
			bracketlist = bl;
			startToken = t;
			level = i;
		}

        public virtual bool isPrimaryIndentIncreaseAfter()
        {
            return primaryIndentIncreaseAfter;
        }

        /// <summary>
        /// Most setters record the value on the start token's debug stack. In debug mode this fails
        /// if the start token is null.
        /// </summary>
        public virtual void setPrimaryIndentIncreaseAfter(bool b)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(b);
            }
            this.primaryIndentIncreaseAfter = b;
        }

        public virtual bool hasLbb()
        {
            return lbb;
        }

        public virtual bool hasLba()
        {
            return lba;
        }

        /// <summary>
        /// Both line-break flags are set together. The first is for before the bracket, the second
        /// for after it.
        /// </summary>
        public virtual void setLB(bool b, bool a)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack((b ? "true" : "false") + (a ? "true" : "false"));
            }
            lbb = b;
            lba = a;
        }

        public virtual Bracket getNextBracket()
        {
            return bracketlist.getNextBracket(this);
        }

        /// <summary>
        /// A bracket with no start token falls back to the root token of the list.
        /// </summary>
        public virtual Token getStartToken()
        {
            if (startToken == null)
            {
                return bracketlist.getT0();
            }
            return startToken;
        }

        public virtual int getIndex()
        {
            return getBracketlist().getIndex(this);
        }

        public virtual bool isSurroundsInsertValues()
        {
            return surroundsInsertValues;
        }

        public virtual void setSurroundsInsertValues(bool b)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(b);
            }
            this.surroundsInsertValues = b;
        }

        public virtual int getLevel()
        {
            return level;
        }

        public virtual int getNowNbrCommas()
        {
            return nowNbrCommas;
        }

        /// <summary>
        /// The debug entry is written after the increment, so it shows the new count.
        /// </summary>
        public virtual void increaseNowNbrCommas()
        {
            nowNbrCommas++;
            if (TokenDebug.isDebug())
            {   startToken.dbg.addStack("+1=" + this.nowNbrCommas.ToString());
            }
        }

        public virtual void resetNowNbrCommas()
        {
            nowNbrCommas = 0;
            if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(this.nowNbrCommas);
            }
        }

        public virtual bool isForPartition()
        {
            return forPartition;
        }

        public virtual void setForPartition(bool b)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(b);
            }
            this.forPartition = b;
        }

        public virtual bool isForXML()
        {
            return forXML;
        }

        public virtual void setForXML(bool b)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(b);
            }
            this.forXML = b;
        }
        public virtual bool isPrimaryIndentToCursor()
        {
            return primaryIndentToCursor;
        }

        public virtual void setPrimaryIndentToCursor(bool b)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(b);
            }
            this.primaryIndentToCursor = b;
        }

        public virtual bool isSurroundsCase()
        {
            return surroundsCase;
        }

        public virtual void setSurroundsCase(bool b)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(b);
            }
            this.surroundsCase = b;
        }

        public virtual bool isSurroundsCondition()
        {
            return surroundsCondition;
        }

        public virtual void setSurroundsCondition(bool b)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(b);
            }
            this.surroundsCondition = b;
        }

        public virtual bool isSurroundsSPParms()
        {
            return surroundsSPParms;
        }

        public virtual bool isSurroundsDDLCreateParms()
        {
            return surroundsDDLCreateParms;
        }

        public virtual void setSurroundsSPParms(bool b)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(b);
            }
            this.surroundsSPParms = b;
        }
        public virtual void setSurroundsDDLCreateParms(bool b)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(b);
            }
            this.surroundsDDLCreateParms = b;
        }

        public virtual bool isSurroundsSQL()
        {
            return surroundsSQL;
        }

        public virtual void setSurroundsSQL(bool b)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(b);
            }
            this.surroundsSQL = b;
        }

        public virtual BracketList getBracketlist()
        {
            return this.bracketlist;
        }

        public virtual bool isSurroundsCommaList()
        {
            return surroundsCommaList;
        }

        public virtual void setSurroundsCommaList(bool b)
        {   if (TokenDebug.isDebug())
            {   startToken.dbg.addStack(b);
            }
            this.surroundsCommaList = b;
        }

        public virtual bool isPrimaryIndentIncreaseBefore()
        {
            return primaryIndentIncreaseBefore;
        }

        /// <summary>
        /// Unlike most other setters, this one and the setters below it leave no debug trace.
        /// </summary>
        public virtual void setPrimaryIndentIncreaseBefore(bool b)
        {
            primaryIndentIncreaseBefore = b;
        }

		public virtual bool isSurroundsCTECols()
        {
            return surroundsCTECols;
        }

        public virtual void setSurroundsCTECols(bool b)
        {
            this.surroundsCTECols = b;
        }
        public virtual int getNbrCommas()
        {   return nbrCommas;
        }
        public virtual void incrementNbrCommas()
        {   nbrCommas++;
        }


		#region surroundsFunctionList
		public virtual bool isSurroundsFunctionList()
		{
			return surroundsFunctionList;
		}

		public virtual void setSurroundsFunctionList(bool b)
		{
			surroundsFunctionList = b;
		}
		#endregion surroundsFunctionList
	}

}
