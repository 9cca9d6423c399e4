using com.velvotec.utilities.java;

namespace com.velvotec.api.tokens.token
{
    public partial class Token
    {
        /// <summary>
        /// Binds the token to its list and creates its parts. dbg comes first, since the other
        /// parts' setters write to it. The list later replaces some parts with fresh ones
        /// (TokenList.activate...).
        /// </summary>
        private void initToken(TokenList tl)
        {
            tokenlist = tl;
            dbg = new TokenDebug();
            ind = new TokenPrimaryIndent(this);
            ali = new TokenAlign(this);
            spa = new TokenSpace(this);
            lbr = new TokenLinebreak(this);
            now = new TokenNow(this);
            roleToken = new TokenRoleToken(this);
            roleStruct = new TokenRoleStructure(this);
            roleStmt = new TokenRoleStatement(this);
            color = new TokenColor(this);
            inp = new TokenInput(this);
            group = new TokenGroup(this);
            key = new TokenKeyword(this);
        }
    }
}
