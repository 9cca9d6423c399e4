/*
 * Holds a token's colour group, starting at DEFAULT_04; the sbyte setter converts an ordinal
 * through TokenColorGroup.getFromOrdinal.
 */
using com.velvotec.api.enums;

namespace com.velvotec.api.tokens.token
{

    
	public class TokenColor
	{
		private readonly Token token;
		private TokenColorGroup colorGroup = TokenColorGroup.DEFAULT_04;

		
		public TokenColor(Token t)
		{
			token = t;
		}

		public virtual TokenColorGroup getColorGroup()
		{
			return colorGroup;
		}

		public virtual void setColorGroup(sbyte b)
		{
			colorGroup = TokenColorGroup.getFromOrdinal(b);
		}

		public virtual void setColorGroup(TokenColorGroup c)
		{
			colorGroup = c;
		}
	}

}
