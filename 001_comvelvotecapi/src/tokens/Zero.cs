/*
 * Holds the shared empty token, root statement and bracket that getters fall back to.
 */
using com.velvotec.api.tokens.token;

namespace com.velvotec.api.tokens
{

    
	public class Zero
	{
		public Token t0;
		public SQL sql0;
		public Bracket b0;

		public Zero(TokenList tl)
		{
			t0 = tl.addToken("");
		}
	}

}
