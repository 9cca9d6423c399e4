using System;
using System.Collections.Generic;
using System.Text;
using com.velvotec.api.tokens;
using com.velvotec.api.tokens.token;

namespace com.velvotec.api
{
    /// <summary>
    /// Builds the formatted SQL from the line list of a token list: each line as Line gives it
    /// (primary indent, then each token with its blanks), the lines joined with
    /// Environment.NewLine. The line list must have been created (TokenList.createLineList).
    /// </summary>
    public class OutputSQL
    {
        private readonly TokenList tokenlist;

        public OutputSQL(TokenList tl)
        {
            tokenlist = tl;
        }

        public virtual string getFormattedSQLinString()
        {
            StringBuilder sb = new StringBuilder();
            IList<Line> lines = tokenlist.getLinelist().getListOfLines();
            // Line 0 is the placeholder of LineList and holds no token.
            for (int i = 1; i < lines.Count; i++)
            {
                if (i > 1)
                {
                    sb.Append(Environment.NewLine);
                }
                // An empty line (from a second line break) gets no indent blanks.
                if (lines[i].isNotEmpty())
                {
                    sb.Append(lines[i].getLineAsString());
                }
            }
            return sb.ToString();
        }
    }
}
