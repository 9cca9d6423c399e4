/*
 * Keeps a non-negative blank count for one token, with add, set, raise-to and lower-to operations.
 * Every change passes through setNbrOfBlanks, which clamps negatives to zero and logs to the
 * token's debug stack in debug mode.
 */
using System;
using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token{
    
    public class TokenSpace {
    	
    	// Fields
    	private int nbrOfBlanks;

	    private readonly Token token;

    	// Constructors
    	public TokenSpace( Token t){
    		token = t;
    	}

		// Other methods
		public virtual void addNbrOfBlanks(int i) {
	        // A negative i lowers the count; 3 plus -5 gives -2, which setNbrOfBlanks clamps to 0.
	        setNbrOfBlanks(getNbrOfBlanks() + i);
	        if (TokenDebug.isDebug()) {
	        	token.dbg.addStack("+" + i.ToString() + "=" + getNbrOfBlanks().ToString());
	        }
	    }

	    public virtual int getNbrOfBlanks() {
	        return nbrOfBlanks;
	    }

	    public virtual void setNbrOfBlanks(int i) {
	        if (i < 0) {
	            i = 0;
	        }
	        if (TokenDebug.isDebug()) {
	        	token.dbg.addStack(i);
	        }
	        nbrOfBlanks = i;
	    }

        public virtual void setNbrOfBlanksMax( int i) {
	        if (i < 0) {
	            i = 0;
	        }
	        if (TokenDebug.isDebug()) {
	        	token.dbg.addStack(getNbrOfBlanks().ToString() + "/" + i.ToString());
	        }
	        // Only raises: with 2 blanks and i=4 the count becomes 4, while with 5 blanks it stays
	        // 5.
	        setNbrOfBlanks(Math.Max(i, getNbrOfBlanks()));
		}

        public virtual void setNbrOfBlanksMin( int i) {
	        if (i < 0) {
	            i = 0;
	        }
	        if (TokenDebug.isDebug()) {
	        	token.dbg.addStack(getNbrOfBlanks().ToString() + "/" + i.ToString());
	        }
	        // Only lowers: with 5 blanks and i=3 the count becomes 3.
	        setNbrOfBlanks(Math.Min(i, getNbrOfBlanks()));
		}
	}
}
