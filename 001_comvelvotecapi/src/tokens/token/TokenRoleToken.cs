/*
 * Records, for one token, which regions it opens, sits inside or closes, along with simple alias,
 * column, delimiter and name flags. Each region kind has its own Status: block, case, double
 * quotes, frozen zone, line comment, literal, paragraph comment and token group. Each Status
 * starts OUTSIDE and is moved by the setStart*, setIn* and setEnd* calls. Calling setEnd* on a
 * token still at START turns it into START_AND_END, so one token can both open and close a region.
 * Touching a block, literal, comment or double-quote region also sets a flag marking the token as
 * outside the format zone. In debug mode most setters record the call on the owning token's dbg
 * stack.
 */
using com.velvotec.api.enums;
using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token{
    public class TokenRoleToken {
    	
    	// Fields
    	private bool alias;

	    private bool delimiter;

	    private bool column;

	    private bool name;

	    /// <summary>
	    /// Only setInNonFormatZone writes this, and only to true; no reset method clears it, so the
	    /// token stays outside the format zone once any block, literal, comment or double-quote
	    /// setter has run on it.
	    /// </summary>
	    private bool notInFormatZone;

	    /// <summary>
	    /// Each Status field below holds this token's place in one region kind; the isIn helper
	    /// counts START, INSIDE, END and START_AND_END all as inside.
	    /// </summary>
	    private Status inBlock;

	    private Status inCase;

	    private Status inDoubleQuotes;

	    private Status inFrozenZone;

	    private Status inLineComment;

	    private Status inLiteral;

	    private Status inParaComment;

	    private Status inTokenGroup;

	    /// <summary>
	    /// Owning token, used here only to reach its dbg recorder when debug mode is on.
	    /// </summary>
	    private readonly Token token;

	    // Constructors
	    internal TokenRoleToken(in Token t)
	    {
		    token = t;
	        // Every region begins OUTSIDE, and the boolean flags rely on their default of false.
	        inBlock = Status.OUTSIDE;
	        inCase = Status.OUTSIDE;
	        inDoubleQuotes = Status.OUTSIDE;
	        inFrozenZone = Status.OUTSIDE;
	        inTokenGroup = Status.OUTSIDE;
	        inParaComment = Status.OUTSIDE;
	        inLiteral = Status.OUTSIDE;
	        inLineComment = Status.OUTSIDE;
		}

		// Methods
		public virtual bool isAlias() {
        	return alias;
        }
        
        /// <summary>
        /// Only ever sets alias to true; nothing in this class clears it.
        /// </summary>
        public virtual void setAlias() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack("");
        	}
        	alias = true;
        }

	    public virtual bool isColumn() {
            return column;
        }

	    public virtual void setColumn(bool b) {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(b);
        	}
        	column=b;
        }
        
        /// <summary>
        /// START_AND_END counts as an end, so a block opened and closed on the same token reports
        /// both isStartBlock and isEndBlock.
        /// </summary>
        public virtual bool isEndBlock() {
            return inBlock == Status.END || inBlock == Status.START_AND_END;
        }

	    public virtual bool isEndComment() {
            // True if either comment kind closes on this token.
            return inLineComment == Status.END || inLineComment == Status.START_AND_END || inParaComment == Status.END || inParaComment == Status.START_AND_END;
        }

        public virtual bool isEndDoubleQuotes() {
            return inDoubleQuotes == Status.END || inDoubleQuotes == Status.START_AND_END;
        }

    	public virtual bool isEndFrozenZone() {
            return inFrozenZone == Status.END || inFrozenZone == Status.START_AND_END;
        }

    	public virtual bool isEndLineComment() {
            return inLineComment == Status.END || inLineComment == Status.START_AND_END;
        }

    	public virtual bool isEndLiteral() {
            return inLiteral == Status.END || inLiteral == Status.START_AND_END;
        }

    	public virtual bool isEndParaComment() {
            return inParaComment == Status.END || inParaComment == Status.START_AND_END;
        }

    	public virtual bool isEndTokenGroup() {
            return inTokenGroup == Status.END || inTokenGroup == Status.START_AND_END;
        }

    	public virtual bool isInBlock() {
            return isIn(inBlock);
        }

    	public virtual bool isInCase() {
            return isIn(inCase);
        }

	    private bool isIn(Status ts)
	    {
            // Any state but OUTSIDE counts, so the tokens that open and close a region are inside
            // it too.
            return ts != Status.OUTSIDE;
		}

		private bool isStartOrIn(Status ts) {
            // Excludes END and START_AND_END, the states in which the region closes on this token.
            return ts == Status.START || ts == Status.INSIDE;
		}

		public virtual bool isInComment() {
            return isInLineComment() || isInParaComment();
		}

        public virtual bool isStartOrInComment() {
            return isStartOrInLineComment() || isStartOrInParaComment();
        }

    	public virtual bool isInDoubleQuotes() {
            return isIn(inDoubleQuotes);
        }

    	public virtual bool isInFormatZone() {
            // Plain negation of the sticky notInFormatZone flag.
            return !isNotInFormatZone();
        }

    	public virtual bool isInFrozenZone() {
            return isIn(inFrozenZone);
        }

    	public virtual bool isInLineComment() {
            return isIn(inLineComment);
        }

        public virtual bool isStartOrInLineComment() {
            return isStartOrIn(inLineComment);
        }

        public virtual bool isStartOrInParaComment() {
            return isStartOrIn(inParaComment);
        }

    	public virtual bool isInLiteral() {
            return isIn(inLiteral);
        }

        public virtual bool isStartOrInLiteral() {
            return isStartOrIn(inLiteral);
        }

    	public virtual bool isInParaComment() {
            return isIn(inParaComment);
        }

    	public virtual bool isInTokenGroup() {
            return isIn(inTokenGroup);
        }

    	public virtual bool isInTokenGroupNotFirst() {
            // Both this and isInTokenGroupNotLast return false for START_AND_END; for a group
            // marked START, INSIDE, END, NotFirst gives false, true, true and NotLast gives true,
            // true, false.
            return inTokenGroup == Status.INSIDE || inTokenGroup == Status.END;
        }

    	public virtual bool isInTokenGroupNotLast() {
            return inTokenGroup == Status.INSIDE || inTokenGroup == Status.START;
        }

    	public virtual bool isNotInFormatZone() {
            return notInFormatZone;
        }

    	public virtual bool isStartBlock() {
            return inBlock == Status.START  || inBlock == Status.START_AND_END;
        }

    	public virtual bool isStartNonFormatZone() {
            // Checks only the four region kinds whose setters also set notInFormatZone; frozen
            // zone, token group and case are left out.
            return isStartBlock() || isStartLiteral() || isStartComment() || isStartDoubleQuotes();
        }

    	public virtual bool isStartComment() {
            return isStartLineComment() || isStartParaComment();
        }

    	public virtual bool isStartDoubleQuotes() {
            return inDoubleQuotes == Status.START || inDoubleQuotes == Status.START_AND_END;
        }

    	public virtual bool isStartFrozenZone() {
            return inFrozenZone == Status.START || inFrozenZone == Status.START_AND_END;
        }

    	public virtual bool isStartLineComment() {
            return inLineComment == Status.START || inLineComment == Status.START_AND_END;
        }

    	public virtual bool isStartLiteral() {
            return inLiteral == Status.START || inLiteral == Status.START_AND_END;
        }

    	public virtual bool isStartParaComment() {
            return inParaComment == Status.START || inParaComment == Status.START_AND_END;
        }

    	public virtual bool isStartTokenGroup() {
            // Matches only START, unlike the other isStart* methods, so a token group that opens
            // and closes on this token (START_AND_END) is not reported as starting here.
            return inTokenGroup == Status.START;
        }

    	public virtual void resetInBlockFlags() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack("");
        	}
            // Clears only the block status; notInFormatZone keeps whatever value it had.
            inBlock = Status.OUTSIDE;
		}

        public virtual void resetDoubleQuoteFlags()
        {
            // Unlike resetInBlockFlags, this reset and resetInLiteralFlags record nothing in debug
            // mode.
            inDoubleQuotes = Status.OUTSIDE;

        }

        public virtual void resetInLiteralFlags()
        {
            inLiteral = Status.OUTSIDE;
        }

        public virtual void setEndBlock() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            // On a token that opened the block, END is merged into START_AND_END; otherwise the
            // status becomes END, even from OUTSIDE.
            if (inBlock == Status.START) {
                inBlock = Status.START_AND_END;
			} else {
                inBlock = Status.END;
                // Needed only on this path, because setStartBlock already set the flag for a token
                // at START.
                setInNonFormatZone();
			}
		}

        public virtual void setEndDoubleQuotes() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
        	if (inDoubleQuotes == Status.START){
		        inDoubleQuotes = Status.START_AND_END;
		    } else {
		        inDoubleQuotes = Status.END;
		        setInNonFormatZone();
		    }
        }
        
        public virtual void setEndFrozenZone() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            // Same START to START_AND_END merge as setEndBlock, but frozen zones never touch
            // notInFormatZone.
            if (inFrozenZone == Status.START) {
                inFrozenZone = Status.START_AND_END;
			} else inFrozenZone = Status.END;
		}

        public virtual void setEndLineComment() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            if (inLineComment == Status.START) {
                inLineComment = Status.START_AND_END;
			} else {
                inLineComment = Status.END;
                setInNonFormatZone();
			}
		}

        public virtual void setEndLiteral() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            // For example, setStartLiteral then setEndLiteral leaves START_AND_END, so
            // isStartLiteral, isEndLiteral and isInLiteral are true while isStartOrInLiteral is
            // false.
            if (inLiteral == Status.START) {
                inLiteral = Status.START_AND_END;
			} else {
                inLiteral = Status.END;
                setInNonFormatZone();
			}
		}

        public virtual void setEndParaComment() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            if (inParaComment == Status.START) {
                inParaComment = Status.START_AND_END;
			} else {
                inParaComment = Status.END;
                setInNonFormatZone();
			}
		}

        public virtual void setEndTokenGroup() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            // Token groups also merge START into START_AND_END, but isStartTokenGroup will then no
            // longer see this token as a start.
            if (inTokenGroup == Status.START) {
                inTokenGroup = Status.START_AND_END;
			} else inTokenGroup = Status.END;
		}

        public virtual void setInBlock() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inBlock = Status.INSIDE;
		}

        public virtual void setStartCase() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            // The case setters assign directly with no START_AND_END merge and leave
            // notInFormatZone alone; only isInCase reads this status.
            inCase = Status.START;
		}

        public virtual void setInCase() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inCase = Status.INSIDE;
		}

        public virtual void setEndCase() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inCase = Status.END;
		}

        public virtual void setInDoubleQuotes() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inDoubleQuotes = Status.INSIDE;
            setInNonFormatZone();
		}

        public virtual void setInFrozenZone() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            // Entering a frozen zone, like starting or ending one, does not mark the token as
            // outside the format zone.
            inFrozenZone = Status.INSIDE;
		}

        public virtual void setInLineComment() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inLineComment = Status.INSIDE;
            setInNonFormatZone();
		}

        public virtual void setInLiteral() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inLiteral = Status.INSIDE;
            setInNonFormatZone();
		}

        private void setInNonFormatZone() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            // Shared by the block, literal, comment and double-quote setters.
            notInFormatZone = true;
		}

        public virtual void setInParaComment() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inParaComment = Status.INSIDE;
            setInNonFormatZone();
		}

        public virtual void setInTokenGroup() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            // Token group setters, like the frozen zone ones, never call setInNonFormatZone.
            inTokenGroup = Status.INSIDE;
		}

        public virtual void setStartBlock() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inBlock = Status.START;
            setInNonFormatZone();
		}

        public virtual void setStartDoubleQuotes() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
        	inDoubleQuotes = Status.START;
            setInNonFormatZone();
		}

        public virtual void setStartFrozenZone() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inFrozenZone = Status.START;
		}

        public virtual void setStartLineComment() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inLineComment = Status.START;
            setInNonFormatZone();
		}

        public virtual void setStartLiteral() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inLiteral = Status.START;
            setInNonFormatZone();
		}

        public virtual void setStartParaComment() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inParaComment = Status.START;
            setInNonFormatZone();
		}

        public virtual void setStartTokenGroup() {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(true);
        	}
            inTokenGroup = Status.START;
		}

        public virtual bool isDelimiter() {
        	return delimiter;
        }
        
        public virtual void setDelimiter(bool b) {
        	if (TokenDebug.isDebug()) {
        		token.dbg.addStack(b);
        	}
        	delimiter=b;
        }

        public virtual bool isName() {
        	return name;
        }
        
        public virtual void setName(bool b) {
        	// Unlike the other setters, this records nothing in debug mode.
        	name=b;
        }
	}
}
