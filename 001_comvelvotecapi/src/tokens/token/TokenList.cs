/*
 * Holds the tokens of a SQL text in one list where each token's index equals its position, and
 * gives the formatting passes forward and backward scans to find neighbours, merge tokens, group
 * them and walk them in order. Tokens are added first; finaliseTokenList then copies input blanks
 * into the spacing and narrows the scan range by one, and the activate methods attach role, line
 * break, indent and align objects to the non-empty tokens. Most scans that find nothing return the
 * Zero placeholders t0 or b0. All scans share the fields i and tokeni, and the hasMoreTokens walk
 * shares loopIndex with the activate methods and getT.
 */
using com.velvotec.api.tokens.token;
using com.velvotec.api.enums;
using com.velvotec.api.parser.regex;
using com.velvotec.api.options;
using com.velvotec.utilities.java;
using System;
using System.Collections.Generic;
using System.Text;
namespace com.velvotec.api.tokens.token
{

    /// <summary>
    /// Tokens merged into a neighbour are left in place after setToNull, so positions and indexes
    /// don't shift and scans pass over them where they test isNotEmpty.
    /// </summary>
    public class TokenList
    {

        /// <summary>
        /// Scratch token used by the scans; each method overwrites it, so it holds nothing useful
        /// between calls.
        /// </summary>
        private Token tokeni;

        /// <summary>
        /// Shared scan position set by each scan at its start; after a call it holds wherever that
        /// scan stopped.
        /// </summary>
        private int i;

        /// <summary>
        /// Index of the next non-empty token found by hasMoreTokens, or 0 when there is none;
        /// getNextAfterHasMore starts from it.
        /// </summary>
        private int hasMoreIndex;

        /// <summary>
        /// Options object passed in at construction and handed out through getGui.
        /// </summary>
        private OptionsApi gui;

        /// <summary>
        /// Starts at -1 so the first added token gets index 0; getT and the activate methods also
        /// use it as their loop variable and leave it past the last token.
        /// </summary>
        private int loopIndex; // last processed (next non-empty) token

        private bool lineCommentReplaced;

        /// <summary>
        /// Highest index the scans visit: equal to the last added index while adding, one less once
        /// finaliseTokenList has run.
        /// </summary>
        private int maxNbrOfTokens; // Not counting the null token, t0

        /// <summary>
        /// Set by finaliseTokenList from the input blanks of the token at index 1.
        /// </summary>
        private int indentSpaces1stLine; // 2nd line of sql statement (pretty format suppresses first line white space!)

        /// <summary>
        /// This and the next two counters only grow, through the increase methods.
        /// </summary>
        private int nbrOfBracketsRemoved;

        private int nbrOfHostVariableReplaced;

        private int nbrOfLiteralsReplaced;

        /// <summary>
        /// A token's position in this list equals its index, which addToken checks on each add.
        /// </summary>
        private readonly IList<Token> tokenArrayList;

        /// <summary>
        /// Created with a back reference to this list; setBracketlist can replace it.
        /// </summary>
        private BracketList bracketlist;

        private readonly SQLList sqllist;

        /// <summary>
        /// Holds the placeholders t0, b0 and sql0 that scans return or link to when nothing is
        /// found.
        /// </summary>
        private Zero zero;

        /// <summary>
        /// Filled with the print tokens by createLineList.
        /// </summary>
        private readonly LineList linelist;

        /// <summary>
        /// Zero, BracketList and SQLList each receive this list, so they can call back into its
        /// scans.
        /// </summary>
        public TokenList(OptionsApi c)
        {
            linelist = new LineList();
            tokenArrayList = new List<Token>();
            loopIndex = -1;
            zero = new Zero(this);
            bracketlist = new BracketList(this);
            sqllist = new SQLList(this);
            gui = c;
        }

        /// <summary>
        /// Adds a token with no text at the next index and returns it so the caller can fill it in.
        /// </summary>
        public virtual Token addTokenWithoutText()
        {
            Token ti = new Token(this);
            addToken(ti);
            return ti;
        }

        /// <summary>
        /// Advances loopIndex and maxNbrOfTokens together, so while adding both equal the new
        /// token's index. Adding a token already in the list throws, because IndexOf then finds its
        /// earlier slot and not the new index.
        /// </summary>
        private void addToken(Token token)
        {
            loopIndex++;
            maxNbrOfTokens = loopIndex;
            tokenArrayList.Add(token);
            token.setIndex(loopIndex);
            if (loopIndex != tokenArrayList.IndexOf(token))
            {
                throw new InvalidOperationException("loopindex: " + loopIndex + " but arrayindex: " + tokenArrayList.IndexOf(token));
            }
        }

        /// <summary>
        /// Same as addTokenWithoutText, but the new token starts with the given text.
        /// </summary>
        public virtual Token addToken(string text)
        {
            Token ti = new Token(this, text);
            addToken(ti);
            return ti;
        }

        /// <summary>
        /// Walks the non-empty tokens from index 1 through the hasMoreTokens protocol and adds the
        /// print tokens to the line list in order; loopIndex is left on the last token visited.
        /// </summary>
        public virtual void createLineList()
        {
            resetLoopIndex();
            while (hasMoreTokens())
            {
                Token t = getNextAfterHasMore();
                if (t.isPrintToken())
                {
                    linelist.addToken(t);
                }
            }
        }

        /// <summary>
        /// The count includes token itself. ALL_ADJACENT_TOKENS and any other mode not listed throw
        /// here; that mode is handled by the MatchResult overload.
        /// </summary>
        public virtual void concat(Token token, int nbrOfTokens, ConcatMode concatMode)
        {
            switch (concatMode)
            {

                case ConcatMode.FIX_TOKENNBR_WITHOUT_BLANKS:
                    concatTokensWithoutBlanks(token, nbrOfTokens);

                    break;

                case ConcatMode.FIX_TOKENNBR_WITH_THEIRBLANKS:
                    concatTokensWithTheirBlanks(token, nbrOfTokens);

                    break;

                case ConcatMode.FIX_TOKENNBR_WITH_ONE_BLANK:
                    concatTokensWithOneBlank(token, nbrOfTokens);

                    break;

                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Appends the next nbrOfTokens - 1 non-empty tokens to token with one blank between each
        /// and clears each one taken. Example: "a", "b", "c" with nbrOfTokens 3 give "a b c"; with
        /// 1 or less token is unchanged. Reaching maxNbrOfTokens ends it early with fewer tokens
        /// merged.
        /// </summary>
        private void concatTokensWithOneBlank(Token token, int nbrOfTokens)
        {
            i = token.getIndex() + 1;
            string tokenNew = token.getText();
            int counter = 1;
            while (counter < nbrOfTokens && i <= maxNbrOfTokens)
            {
                if (tokenArrayList[i].isNotEmpty())
                {
                    tokenNew = tokenNew + " " + tokenArrayList[i].getText();
                    tokenArrayList[i].setToNull();
                    counter++;
                }
                i++;
            }
            token.setText(tokenNew);
        }

        /// <summary>
        /// Same merge, but each taken token brings its own spacing blank count, which
        /// finaliseTokenList sets, so that must run first. Example: "b" with 2 blanks after "a"
        /// gives "a  b".
        /// </summary>
        private void concatTokensWithTheirBlanks(Token token, int nbrOfTokens)
        {
            i = token.getIndex() + 1;
            string tokenNew = token.getText();
            int counter = 1;
            while (counter < nbrOfTokens && i <= maxNbrOfTokens)
            {
                tokeni = tokenArrayList[i];
                if (tokeni.isNotEmpty())
                {
                    tokenNew = tokenNew + StringUtil.repeat(' ', tokeni.spa.getNbrOfBlanks()) + tokeni.getText();
                    tokeni.setToNull();
                    counter++;
                }
                i++;
            }
            token.setText(tokenNew);
        }

        /// <summary>
        /// Same merge with nothing between the texts. Example: "a" followed by "b" gives "ab".
        /// </summary>
        private void concatTokensWithoutBlanks(Token token, int nbrOfTokens)
        {
            string tokenNew = token.getText();
            int counter = 1;
            i = token.getIndex() + 1;
            while (counter < nbrOfTokens && i <= maxNbrOfTokens)
            {
                tokeni = tokenArrayList[i];
                if (tokeni.isNotEmpty())
                {
                    tokenNew += tokeni.getText();
                    tokeni.setToNull();
                    counter++;
                }
                i++;
            }
            token.setText(tokenNew);
        }

        /// <summary>
        /// Joins as many adjacent tokens as s has characters, starting with token, and compares the
        /// result with s exactly. Example: s "||" joins token "|" with a following adjacent "|" and
        /// gives true; a gap after the first "|" leaves "|" and gives false.
        /// </summary>
        public virtual bool areNextAdjacentTokensEq(Token token, string s)
        {
            i = s.Length;
            return s.Equals(getNextAdjacent(token, i));
        }

        public virtual bool areNextTokensAdjacent(Token token, int nbrSearch)
        {
            // The method checks if the next nbrSearch non-empty tokens are adjacent
            // check if returns true if all tokens - checked (adjacent) until nbrSearch
            int found = 0;
            // Empty tokens are passed over; the first non-empty token that is not adjacent gives
            // false, and running out of tokens also gives false. With nbrSearch 0 or less found
            // never equals it, so the result is false.
            i = token.getIndex() + 1;
            for (; i <= maxNbrOfTokens; i++)
            {
                if (tokenArrayList[i].isNotEmpty())
                {
                    if (tokenArrayList[i].isAdjacent())
                    {
                        found++;
                        if (found == nbrSearch)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Appends each directly following adjacent "-" token to token and clears it, ending at the
        /// first token that is not an adjacent dash. Example: "-" followed by an adjacent "-"
        /// becomes "--".
        /// </summary>
        public virtual void concatAllDashTokens(Token token)
        {
            i = token.getIndex() + 1;
            tokeni = tokenArrayList[i];
            while (i <= maxNbrOfTokens && tokeni.eq("-") && tokeni.isAdjacent())
            {
                token.setText(token.getText() + tokeni.getText());
                tokeni.setToNull();
                i++;
                tokeni = tokenArrayList[i];
            }
        }

        /// <summary>
        /// Grows token's text with the following non-empty tokens until it equals the matched
        /// string ignoring case or reaches its length. A token that would overshoot is split: only
        /// the needed front part is taken and the rest stays in that token, while tokens taken
        /// whole are cleared.
        /// </summary>
        public virtual void concat(Token token, MatchResult result, ConcatMode concatMode)
        {
            string matchstr = result.getMatchedString();
            string gap = " ";
            // In here the String s is the concatenation of the tokens' text without blanks
            if (concatMode == ConcatMode.ALL_ADJACENT_TOKENS)
            {
                gap = "";
            }
            string s = token.getText();
            i = token.getIndex() + 1;
            // min: make sure loop ends (improve robustness)
            while (!s.Equals(matchstr, StringComparison.OrdinalIgnoreCase) && s.Length < matchstr.Length && i <= maxNbrOfTokens)
            {
                Token tokeni = tokenArrayList[i];
                if (tokeni.isNotEmpty())
                {
                    // Example with gap " ": matchstr "ORDER BY" (8), s "ORDER" (5), next token
                    // "BYX" (3): diff = 5 + 1 + 3 - 8 = 1, so incr = 8 - 5 - 1 = 2, s becomes
                    // "ORDER BY" and the next token keeps "X".
                    int diff = s.Length + gap.Length + tokeni.getText().Length - matchstr.Length;
                    if (diff > 0)
                    {
                        // String is too big: too many chars
                        // Take out of tokeni the right amount of chars to make it fit
                        int incr = matchstr.Length - s.Length - gap.Length;
                        s = s + gap + tokeni.getText().Substring(0, incr);
                        tokeni.setText(tokeni.getText().Substring(incr));
                    }
                    else
                    {
                        s = s + gap + tokeni.getText();
                        tokeni.setToNull();
                    }
                }
                i++;
            }
            token.setText(s);
        }

        /// <summary>
        /// Marks t and the next nbrOfTokensToConcat - 1 non-empty tokens as one group sharing t's
        /// TokenGroup, without merging their text.
        /// </summary>
        public virtual void groupTokens(Token t, MatchResult mr)
        {
            short nbrOfTokensinRegex = mr.getNbrOfTokensToConcat();

            if (nbrOfTokensinRegex < 2)
            {
                return; // No group
            }

            if (TokenDebug.isDebug())
            {
                t.dbg.addStack(nbrOfTokensinRegex + " tokens");
            }

            // create a Group object and set 1st token
            t.setGr(new TokenGroup(t));
            t.group.setNbrOfTokensInGroup(nbrOfTokensinRegex);
            // The group length starts with t's text and grows by each member's length with blanks.
            t.group.setGroupLength((short)t.getText().Length);
            t.roleToken.setStartTokenGroup();
            nbrOfTokensinRegex--;
            // Concatenate all subsequent tokens in the same group.

            i = t.getIndex() + 1;
            // Set before the loop so that, if the loop finds no member, the end mark falls on the
            // token right after t.
            tokeni = tokenArrayList[i];

            while (nbrOfTokensinRegex >= 1 && i <= maxNbrOfTokens)
            {
                tokeni = tokenArrayList[i];
                if (tokeni.isNotEmpty())
                {
                    tokeni.setGr(t.group);
                    tokeni.spa.setNbrOfBlanksMin(1);
                    t.group.addGroupLength(tokeni.getLengthWithBlanks());
                    tokeni.roleToken.setInTokenGroup();
                    nbrOfTokensinRegex = (short)(nbrOfTokensinRegex - 1);
                }
                i++;
            }
            // tokeni is the last token the loop read, which is the last group member when enough
            // non-empty tokens followed t.
            tokeni.roleToken.setEndTokenGroup();

            // Only these two regex endings mark the last member as a name; its lowercase text
            // becomes the group name.
            if (mr.getMatchedRegex().getRegexString().EndsWith(@"\S+", StringComparison.Ordinal) || mr.getMatchedRegex().getRegexString().EndsWith("[^\\s\\(]+", StringComparison.Ordinal))
            {
                // the next token is a table_name - e.g "From bf2 as bf", and regex added the '\S+'
                tokeni.roleToken.setName(true);
                t.group.setName(tokeni.getTextLower());
            }
        }

        /// <summary>
        /// Called once all tokens are added. It copies input blanks into the spacing, where an input
        /// line break counts as at least one blank, and then shrinks the max and loop index by one,
        /// which excludes the last slot from every later scan.
        /// </summary>
        public virtual void finaliseTokenList()
        {
            foreach (Token token in tokenArrayList)
            {
                // Example: a token after a line break with 0 input blanks gets 1 spacing blank;
                // with no line break 0 stays 0.
                token.spa.setNbrOfBlanks(token.inp.getNbrOfLinebreaks() > 0 ? Math.Max(1, token.inp.getNbrOfBlanks()) : token.inp.getNbrOfBlanks());
            }
            maxNbrOfTokens--;
            loopIndex--;

            // Read after the range shrinks; getToken clamps its position, so with very few tokens
            // another slot can be read.
            indentSpaces1stLine = getToken(1).inp.getNbrOfBlanks();
        }

        /// <summary>
        /// Takes the opening token of token's bracket and returns the nearest non-empty token
        /// before it, or t0.
        /// </summary>
        public virtual Token getFirstBeforeBracket(Token token)
        {
            return getLastNonEmpty(token.getBracket().getStartToken());
        }

        /// <summary>
        /// Same as getFirstBeforeBracket, but comment tokens are passed over too.
        /// </summary>
        public virtual Token getFirstNoCommentBeforeBracket(Token token)
        {
            return getLastNoComment(token.getBracket().getStartToken());
        }

        /// <summary>
        /// Walks back from the token before token down to index 1 and returns the first keyword,
        /// testing empty tokens like any other; t0 when there is none.
        /// </summary>
        public virtual Token getLastKeywordToken(Token token)
        {
            i = token.getIndex();
            while (i > 1)
            {
                i--;
                if (tokenArrayList[i].isKeyword())
                {
                    return tokenArrayList[i];
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// After finaliseTokenList this is the slot before the last one added.
        /// </summary>
        public virtual Token getMaxToken()
        {
            return tokenArrayList[maxNbrOfTokens];
        }

        public virtual BracketList getBracketlist()
        {
            return bracketlist;
        }

        public virtual void setBracketlist(BracketList bl)
        {
            bracketlist = bl;
        }

        public virtual int getNbrOfBracketsRemoved()
        {
            return nbrOfBracketsRemoved;
        }

        public virtual int getNbrOfHostVariableReplaced()
        {
            return nbrOfHostVariableReplaced;
        }

        public virtual int getNbrOfLiteralsReplaced()
        {
            return nbrOfLiteralsReplaced;
        }

        protected internal virtual short getNbrOfOpenBracketsBeforeSQLMasterKeyword(Token token)
        {
            // Count the number of "(" preceeding the row subqueryqueryselect, starting with #1
            // Skip comments and non print tokens
            short counter = 0;
            // Only non-empty tokens in the format zone count; the first such token that is not "("
            // ends the count. Example: "(", a token outside the format zone, "(", "select" gives
            // 2.
            i = token.getIndex() + 1;
            for (; i <= maxNbrOfTokens; i++)
            {
                if (tokenArrayList[i].isNotEmpty() && tokenArrayList[i].roleToken.isInFormatZone())
                {
                    if (tokenArrayList[i].eq("("))
                    {
                        counter++;
                    }
                    else
                    {
                        return counter;
                    }
                }
            }
            return counter;
        }

        public virtual int getMaxNbrOfTokens()
        {
            return maxNbrOfTokens;
        }

        public virtual SQLList getSqllist()
        {
            return sqllist;
        }

        /// <summary>
        /// Finds the first token from index 1 matching text1 ignoring case whose next two non-empty
        /// tokens match text2 and text3 after lowercasing; occ picks the first (1), second (2) or
        /// third (3) of them. Any other occ passes over each match, so the result is null.
        /// </summary>
        public virtual Token getT(string text1, string text2, string text3, int occ)
        {
            // Uses loopIndex as its loop variable, so it moves the position of any hasMoreTokens
            // walk.
            for (loopIndex = 1; loopIndex <= maxNbrOfTokens; loopIndex++) // loop on tokens
            {
                Token token = getToken(loopIndex);
                if (token.getTextLower().Equals(text1.ToLower(), StringComparison.OrdinalIgnoreCase))
                {
                    if (getNextNonEmpty(token, 1).getTextLower().Equals(text2.ToLower()))
                    {
                        if (getNextNonEmpty(token, 2).getTextLower().Equals(text3.ToLower()))
                        {
                            switch (occ)
                            {

                                case 1:
                                    // getCurrent is the token at loopIndex, which here is the
                                    // matched token.
                                    return getCurrent();

                                case 2:
                                    return getNextNonEmpty(token, 1);

                                case 3:
                                    return getNextNonEmpty(token, 2);
                            }
                        }
                    }
                }
            }
            return null;
        }

        public virtual Token getT(string sqlSnippet, int tokenTogetIndex)
        {
            // Search for a list of tokens starting on the 1st token, usually preceeded by a white space
            // White space between the word in the string and the next token is ignored
            string searchStr = "";
            IList<string> wordsInSql = StringUtil.Split(sqlSnippet.Trim(), " \\s*");
            // tokenTogetIndex is 1-based over the words; a value above the word count throws
            // before any search.
            if (tokenTogetIndex > wordsInSql.Count)
            {
                // Index too high
                throw new InvalidOperationException("index specified > number of strings");
            }
            // loop over all tokens of the sql statement
            int ixword = 0;
            for (loopIndex = 1; loopIndex <= maxNbrOfTokens; loopIndex++) // loop on tokens
            {
                Token token = getToken(loopIndex);
                // Skip whitespace
                if (token.isEmpty())
                {
                    continue;
                }
                ixword = 0;
                bool found = true;
                // Loop until match found
                foreach (string s in wordsInSql) // loop on words in sqlstring
                {
                    // An underscore stands for a space inside one token, so "order_by" matches a
                    // single token whose text is "order by", such as one merged by concat.
                    searchStr = s.Replace('_', ' ');
                    // For ixword 0, getNextNonEmpty finds no 0th token and falls back to
                    // getCurrent, which is the start token because loopIndex is the loop variable;
                    // so the first word is compared with the start token itself.
                    if (!getNextNonEmpty(token, ixword).getTextLower().Equals(searchStr, StringComparison.OrdinalIgnoreCase))
                    {
                        found = false;
                    }
                    ixword++;
                }
                if (found)
                {
                    // Example: snippet "from x" with tokenTogetIndex 2 returns the first non-empty
                    // token after the matched "from"; index 1 returns the start token through the
                    // same getCurrent fallback.
                    return getNextNonEmpty(token, (tokenTogetIndex - 1));
                }
            }
            throw new InvalidOperationException("No Token matches the string: " + searchStr + " maxNbrOfTokens:" + maxNbrOfTokens + " ixword:" + ixword);
        }

        private IList<Token> getTList()
        {
            return tokenArrayList;
        }

        /// <summary>
        /// Clamps pos into 0..maxNbrOfTokens + 1, so a negative position gives slot 0 and a
        /// position past the end gives the slot after maxNbrOfTokens.
        /// </summary>
        public virtual Token getToken(int pos)
        {
            return tokenArrayList[Math.Max(0, Math.Min(pos, maxNbrOfTokens + 1))]; // 0: t0 -> 1: index 0
        }

        /// <summary>
        /// Which token this is depends on the last call that moved loopIndex.
        /// </summary>
        private Token getCurrent()
        {
            return tokenArrayList[loopIndex];
        }

        /// <summary>
        /// The search starts just before the given index and walks back to find the nearest
        /// non-empty token. Index 1 is never checked.
        /// </summary>
        protected internal virtual Token getLast(int index)
        {
            // The loop decrements before testing, so it checks index - 1 down to index 1; index
            // itself and index 0 are not checked.
            i = index;
            while (i > 1)
            {
                i--;
                if (tokenArrayList[i].isNotEmpty())
                {
                    return tokenArrayList[i];
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// Same backward walk as getLast, starting from token's own index.
        /// </summary>
        protected internal virtual Token getLastNonEmpty(Token token)
        {
            i = token.getIndex();
            while (i > 1)
            {
                i--;
                tokeni = tokenArrayList[i];
                if (tokeni.isNotEmpty())
                {
                    return tokeni;
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// Backward walk passing over empty tokens and tokens in the frozen zone.
        /// </summary>
        public virtual Token getLastNonFrozenZone(Token token)
        {
            i = token.getIndex();
            while (i > 1)
            {
                i--;
                tokeni = tokenArrayList[i];
                if (tokeni.isNotEmpty() && (!tokeni.roleToken.isInFrozenZone()))
                {
                    return tokeni;
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// Backward walk where a token group counts as its start token: members after the start are
        /// passed over. Example: with a group "order", "by" just before token, the result is
        /// "order".
        /// </summary>
        public virtual Token getLastLogical(Token token)
        {
            i = token.getIndex();
            while (i > 1)
            {
                i--;
                tokeni = tokenArrayList[i];
                if (tokeni.isNotEmpty())
                {
                    if (!tokeni.roleToken.isInTokenGroup())
                    {
                        return tokeni;
                    }
                    if (tokeni.roleToken.isStartTokenGroup())
                    {
                        return tokeni;
                    }
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// Forward walk passing over empty and comment tokens, where a group counts only as its
        /// start token.
        /// </summary>
        public virtual Token getNextNonEmptyNonComment(Token token)
        {
            i = token.getIndex() + 1;
            for (; i <= maxNbrOfTokens; i++)
            {
                tokeni = tokenArrayList[i];
                if (tokeni.isNotEmpty() && (!tokeni.roleToken.isInComment()))
                {
                    if (!tokeni.roleToken.isInTokenGroup())
                    {
                        return tokeni;
                    }
                    if (tokeni.roleToken.isStartTokenGroup())
                    {
                        return tokeni;
                    }
                }
            }
            return getZero().t0;
        }

        public virtual Token searchLastTokenWithKwg(Token token, params KG[] varKwg)
        {
            // Used to search if current statement contains
            // lquery, lupdate,... i.e. these statements are specific SQL or SP statements
            i = token.getIndex();
            // The walk includes token itself and reaches index 1; it stops with t0 at the end of
            // an earlier SP or DDL statement and otherwise returns the first non-empty token
            // matching any of varKwg. With no groups given the result is t0.
            while (i >= 1)
            {
                tokeni = tokenArrayList[i];
                // Stop searching at the end of a preceding SP or DDL statement
                if (i < token.getIndex() && (tokeni.roleStmt.isEndSP() || tokeni.roleStmt.isEndDDL()))
                {
                    return getZero().t0;
                }
                if (tokeni.isNotEmpty())
                {
                    foreach (KG kg in varKwg)
                    {
                        if (tokeni.isAlso(kg))
                        {
                            return tokeni;
                        }
                    }
                }
                i--;
            }
            return getZero().t0;
        }

        /// <summary>
        /// Backward walk passing over empty, comment and "(" tokens.
        /// </summary>
        public virtual Token getLastNoBracketNoComment(Token token)
        {
            // Find previous non-comment and non bracket "("
            i = token.getIndex();
            while (i > 1)
            {
                i--;
                tokeni = tokenArrayList[i];
                if (!tokeni.roleToken.isInComment() && !tokeni.eq("(") && tokeni.isNotEmpty())
                {
                    return tokeni;
                }
            }
            return getZero().t0;
        }

        public virtual Token getLastNoComment(Token token)
        {
            i = token.getIndex();
            while (i > 1)
            {
                i--;
                tokeni = tokenArrayList[i];
                if (!tokeni.roleToken.isInComment() && tokeni.isNotEmpty())
                {
                    return tokeni;
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// Returns the nbrToFind-th non-comment, non-empty token going back, 1 being the nearest; 0
        /// or less never matches and gives t0.
        /// </summary>
        public virtual Token getLastNoComment(Token token, int nbrToFind)
        {
            i = token.getIndex();
            int found = 0;
            while (i > 1)
            {
                i--;
                if (!tokenArrayList[i].roleToken.isInComment() && tokenArrayList[i].isNotEmpty())
                {
                    found++;
                    if (found == nbrToFind)
                    {
                        return tokenArrayList[i];
                    }
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// Nearest non-empty token after token, or t0 when there is none up to maxNbrOfTokens.
        /// </summary>
        protected internal virtual Token getNextNonEmpty(Token token)
        {
            i = token.getIndex() + 1;
            for (; i <= maxNbrOfTokens; i++)
            {
                Token t = tokenArrayList[i];
                if (t.isNotEmpty())
                {
                    return t;
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// Returns the nbrSearch-th non-empty token after token, 1 being the nearest. When fewer
        /// exist, or nbrSearch is 0 or less, it returns getCurrent(), the token at loopIndex, not
        /// t0; getT relies on this with nbrSearch 0 to reach its start token.
        /// </summary>
        public virtual Token getNextNonEmpty(Token token, int nbrSearch)
        {
            int found = 0;
            i = token.getIndex() + 1;
            for (; i <= maxNbrOfTokens; i++)
            {
                Token t = tokenArrayList[i];
                if (t.isNotEmpty())
                {
                    found++;
                    if (found == nbrSearch)
                    {
                        return t;
                    }
                }
            }
            return getCurrent();
        }

        /// <summary>
        /// Concatenates the text of up to nbrOfTokens adjacent non-empty tokens, stopping at the
        /// first gap, starting with the token itself.
        /// </summary>
        protected internal virtual string getNextAdjacent(Token token, int nbrOfTokens)
        {
            if (nbrOfTokens <= 0)
            {
                return "";
            }
            // Unlike concat, tokens are only read, never cleared, and empty tokens are passed over
            // without ending the run. Example: nbrOfTokens 3 over "<", an adjacent "=", then a gap
            // gives "<=".
            string tokenNew = token.getText();
            // to be safe:
            i = token.getIndex() + 1;
            int counter = 1;
            while (counter < nbrOfTokens && i <= maxNbrOfTokens)
            {
                tokeni = tokenArrayList[i];
                if (tokeni.isNotEmpty())
                {
                    if (tokeni.isNotAdjacent())
                    {
                        return tokenNew;
                    }
                    tokenNew = tokenNew + tokeni.getText();
                    counter++;
                }
                i++;
            }
            return tokenNew;
        }

        /// <summary>
        /// Builds, without changing any token, the text concat would give for the same count and
        /// mode: 1 gives token's text, 0 or less gives "". Example: FIX_TOKENNBR_WITH_ONE_BLANK
        /// with count 2 over "inner", "join" gives "inner join".
        /// </summary>
        public virtual string getNextNonEmpty(Token token, int nbrToConcat, ConcatMode concatMode)
        {
            if (nbrToConcat <= 0)
            {
                return "";
            }
            if (nbrToConcat == 1)
            {
                return token.getText();
            }
            StringBuilder tokenNew = new StringBuilder(token.getText());
            i = token.getIndex() + 1;
            int counter = 1;

            while (counter < nbrToConcat)
            {
                if (i > maxNbrOfTokens)
                {
                    return tokenNew.ToString();
                }
                tokeni = tokenArrayList[i];
                // The adjacency test comes before the emptiness test, so in this mode a
                // non-adjacent empty token also ends the run.
                if (concatMode == ConcatMode.ALL_ADJACENT_TOKENS && tokeni.isNotAdjacent())
                {
                    return tokenNew.ToString();
                }
                if (tokeni.isNotEmpty())
                {
                    switch (concatMode)
                    {

                        case ConcatMode.FIX_TOKENNBR_WITH_ONE_BLANK:
                            tokenNew.Append(" ");
                            break;

                        case ConcatMode.FIX_TOKENNBR_WITHOUT_BLANKS:
                        case ConcatMode.ALL_ADJACENT_TOKENS:
                            // Dont do anything
                            break;

                        case ConcatMode.FIX_TOKENNBR_WITH_THEIRBLANKS:
                            tokenNew.Append(StringUtil.repeat(' ', tokeni.spa.getNbrOfBlanks()));
                            break;

                        default:
                            throw new System.NotSupportedException("Not supported yet.");
                    }
                    tokenNew.Append(tokeni.getText());
                    counter++;
                }
                i++;
            }
            return tokenNew.ToString();
        }

        /// <summary>
        /// Forward counterpart of getLastNoBracketNoComment: passes over empty, comment and "("
        /// tokens.
        /// </summary>
        public virtual Token getNextNoBracketNoComment(Token token)
        {
            // Find next non-comment and non bracket "("
            i = token.getIndex() + 1;
            for (; i <= maxNbrOfTokens; i++)
            {
                tokeni = tokenArrayList[i];
                if (!tokeni.roleToken.isInComment() && tokeni.isNotEmpty() && !tokeni.eq("("))
                {
                    return tokeni;
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// Looks forward for the next "(" in the format zone and returns its bracket. A delimiter,
        /// any start or end of an SP, SQL or DDL statement, or a DDL structure or SP header
        /// structure keyword ends the search first with b0; empty tokens are passed over.
        /// </summary>
        public virtual Bracket getNextBracketInSameStmt(Token token)
        {
            i = token.getIndex() + 1;

            while (i <= maxNbrOfTokens)
            {
                tokeni = tokenArrayList[i];
                if (tokeni.isEmpty())
                {
                    i++;
                    continue;
                }
                if (tokeni.roleToken.isInFormatZone() && tokeni.eq("("))
                {
                    return tokeni.getBracket();
                }
                if (tokeni.roleToken.isDelimiter())
                {
                    return getZero().b0;
                }

                if (tokeni.roleStmt.isStartSP() || tokeni.roleStmt.isEndSP() || tokeni.roleStmt.isStartSQL()
                    || tokeni.roleStmt.isEndSQL() || tokeni.roleStmt.isStartDDL() || tokeni.roleStmt.isEndDDL()
                    || tokeni.eq(KG.DDL_STRUCTURE, KG.SP_HEADER_STRUCTURE))
                {
                    return getZero().b0;
                }

                i++;
            }

            return getZero().b0;
        }

        /// <summary>
        /// Nearest non-empty, non-comment token after token, or t0.
        /// </summary>
        public virtual Token getNextNoComment(Token token)
        {
            i = token.getIndex() + 1;
            for (; i <= maxNbrOfTokens; i++)
            {
                tokeni = tokenArrayList[i];
                if (tokeni.isNotEmpty() && (!tokeni.roleToken.isInComment()))
                {
                    return tokeni;
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// Same walk and result as getNextNonEmptyNonComment.
        /// </summary>
        public virtual Token getNextNoCommentNoGroup(Token token)
        {
            //  Find next non-comment and non tokenGroup
            i = token.getIndex() + 1;
            for (; i <= maxNbrOfTokens; i++)
            {
                tokeni = tokenArrayList[i];
                if (tokeni.isNotEmpty() && !(tokeni.roleToken.isInComment()))
                {
                    if (!tokeni.roleToken.isInTokenGroup())
                    {
                        return tokeni;
                    }
                    if (tokeni.roleToken.isStartTokenGroup())
                    {
                        return tokeni;
                    }
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// Starts at t itself, so t is returned when it is an SQL master keyword; empty tokens are
        /// tested like any other.
        /// </summary>
        public virtual Token getNextSQLMasterKeyword(Token t)
        {
            i = t.getIndex();
            for (; i <= maxNbrOfTokens; i++)
            {
                if (tokenArrayList[i].eq(KG.SQL_MASTER))
                {
                    return tokenArrayList[i];
                }
            }
            return getZero().t0;
        }

        /// <summary>
        /// The token comes first, then the tokens after it. It stops after the first ")" with no
        /// nesting, or at the end.
        /// </summary>
        public virtual IList<Token> getTokensinBrackets(Token token)
        {
            // Sublist of all tokens - 1st being this token
            IList<Token> sublist = new List<Token>();
            sublist.Add(token);
            // Nesting is not tracked: for "( a ( b ) c )" the list ends at the ")" after b.
            for (i = token.getIndex() + 1; i <= maxNbrOfTokens; i++)
            {
                Token ti = tokenArrayList[i];
                if (ti.isNotEmpty())
                {

                    sublist.Add(ti);
                    if (ti.eq(")"))
                    {
                        break;
                    }
                }
            }
            return sublist;
        }

        /// <summary>
        /// Finds the next non-empty token after loopIndex and saves its index for
        /// getNextAfterHasMore; loopIndex does not move, so calling it twice gives the same answer.
        /// </summary>
        public virtual bool hasMoreTokens()
        {
            i = loopIndex + 1;
            for (; i <= maxNbrOfTokens; i++)
            {
                if (tokenArrayList[i].isNotEmpty())
                {
                    hasMoreIndex = i;
                    return true;
                }
            }
            hasMoreIndex = 0;
            return false;
        }

        /// <summary>
        /// Also updates hasMoreIndex, like hasMoreTokens.
        /// </summary>
        public virtual bool hasNoMoreTokens()
        {
            return !hasMoreTokens();
        }

        /// <summary>
        /// The three increase methods are the only places that raise these counters.
        /// </summary>
        public virtual void increaseNbrOfBracketsRemoved()
        {
            nbrOfBracketsRemoved++;
        }

        public virtual void increaseNbrOfHostVariableReplaced()
        {
            nbrOfHostVariableReplaced++;
        }

        public virtual void increaseNbrOfLiteralsReplaced()
        {
            nbrOfLiteralsReplaced++;
        }

        /// <summary>
        /// The flag is only stored and returned here.
        /// </summary>
        public virtual bool isLineCommentReplaced()
        {
            return lineCommentReplaced;
        }

        public virtual void setLineCommentReplaced(bool b)
        {
            lineCommentReplaced = b;
        }

        /// <summary>
        /// Starts at hasMoreIndex, so hasMoreTokens must have returned true just before. A token is
        /// skipped when any rule applies, and the walk goes on to the next non-empty token no rule
        /// skips, leaving loopIndex on it so the next hasMoreTokens continues after it. With no
        /// rules the hasMore token is returned; when every remaining token is skipped the result is
        /// t0.
        /// </summary>
        public virtual Token getNextAfterHasMore(params Skip[] skipRules)
        {
            loopIndex = hasMoreIndex;
            Token ti = tokenArrayList[loopIndex];
            if (!skipToken(skipRules, ti))
            {
                return ti; // First token after hasMore
            }
            loopIndex++;
            for (; loopIndex <= maxNbrOfTokens; loopIndex++)
            {
                // Find matching token
                ti = tokenArrayList[loopIndex];
                if (ti.isNotEmpty())
                {
                    if (!skipToken(skipRules, ti))
                    {
                        return ti;
                    }
                }
            }

            return getZero().t0;
        }

        /// <summary>
        /// Gives t0 and each non-empty token from index 1 a new role object; empty tokens keep what
        /// they had. loopIndex ends past maxNbrOfTokens, so running this inside a hasMoreTokens
        /// walk ends that walk.
        /// </summary>
        public virtual void activateTokenRoleToken()
        {
            zero.t0.roleToken = new TokenRoleToken(zero.t0);
            for (loopIndex = 1; loopIndex <= maxNbrOfTokens; loopIndex++)
            {
                Token ti = tokenArrayList[loopIndex];
                if (ti.isNotEmpty())
                {
                    ti.roleToken = new TokenRoleToken(ti);
                }
            }
        }

        /// <summary>
        /// Same pattern for line break and primary indent objects.
        /// </summary>
        public virtual void activateLinebreakIndent()
        {
            zero.t0.lbr = new TokenLinebreak(zero.t0);
            zero.t0.ind = new TokenPrimaryIndent(zero.t0);
            for (loopIndex = 1; loopIndex <= maxNbrOfTokens; loopIndex++)
            {
                Token ti = tokenArrayList[loopIndex];
                if (ti.isNotEmpty())
                {
                    ti.lbr = new TokenLinebreak(ti);
                    ti.ind = new TokenPrimaryIndent(ti);
                }
            }
        }

        /// <summary>
        /// Same pattern for statement roles; each token is also linked to the placeholders sql0 and
        /// t0 as its SQL, DDL and SP.
        /// </summary>
        public virtual void activateTokenRoleSqlSp()
        {
            zero.t0.roleStmt = new TokenRoleStatement(zero.t0);
            for (loopIndex = 1; loopIndex <= maxNbrOfTokens; loopIndex++)
            {
                Token ti = tokenArrayList[loopIndex];
                if (ti.isNotEmpty())
                {
                    ti.roleStmt = new TokenRoleStatement(ti);
                    ti.setSQL(zero.sql0);
                    ti.setDDL(zero.t0);
                    ti.setSPS(zero.t0);
                }
            }
        }

        /// <summary>
        /// Same pattern for structure roles.
        /// </summary>
        public virtual void activateTokenRoleSQLStruct()
        {
            zero.t0.roleStruct = new TokenRoleStructure(zero.t0);
            for (loopIndex = 1; loopIndex <= maxNbrOfTokens; loopIndex++)
            {
                Token ti = tokenArrayList[loopIndex];
                if (ti.isNotEmpty())
                {
                    ti.roleStruct = new TokenRoleStructure(ti);
                }
            }
        }

        /// <summary>
        /// Same pattern for align objects.
        /// </summary>
        public virtual void activateTokenAlign()
        {
            zero.t0.ali = new TokenAlign(zero.t0);
            for (loopIndex = 1; loopIndex <= maxNbrOfTokens; loopIndex++)
            {
                Token ti = tokenArrayList[loopIndex];
                if (ti.isNotEmpty())
                {
                    ti.ali = new TokenAlign(ti);
                }
            }
        }

        /// <summary>
        /// True as soon as any rule matches, so the rules act as alternatives. Rules reading
        /// roleToken or roleStmt need the matching activate method to have run; a rule value with
        /// no case here throws.
        /// </summary>
        private bool skipToken(Skip[] skipRules, Token ti)
        {
            foreach (Skip skiprule in skipRules)
            {
                switch (skiprule)
                {

                    case Skip.NIFZ:
                        if (ti.roleToken.isNotInFormatZone())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_DDL_MASTER_KEYWORD:
                        if (ti.isAlso(KG.DDL_MASTER))
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_DDL_STRUCT_KEYWORD:
                        if (ti.isAlso(KG.DDL_STRUCTURE))
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_SP_HEADER:
                        if (ti.isAlso(KG.SP_HEADER))
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_SQL_MASTER_KEYWORD:
                        if (ti.isAlso(KG.SQL_MASTER))
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_IN_TOKEN_GROUP:
                        if (ti.roleToken.isInTokenGroup())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_IN_COMMENT:
                        if (ti.roleToken.isInComment())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_IN_SP:
                        if (ti.roleStmt.isInSP())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_IN_SQL:
                        if (ti.roleStmt.isInSQL())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_NOT_IN_DDL:
                        if (!ti.roleStmt.isInDDL())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_NOT_IN_SQL_SEMICOLON:
                        if (!ti.roleStmt.isInSQLSemicolon())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_IN_SQL_SEMICOLON:
                        if (ti.roleStmt.isInSQLSemicolon())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_IN_DDL:
                        if (ti.roleStmt.isInDDL())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_DDL:
                        if (ti.roleStmt.isDDL())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_SQL:
                        if (ti.roleStmt.isSQL())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_SP:
                        if (ti.roleStmt.isSP())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_IN_FROZEN_ZONE:
                        if (ti.roleToken.isInFrozenZone())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_NOT_IN_SQL:
                        if (ti.roleStmt.isNotInSQL())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_NOT_IN_SP:
                        if (ti.roleStmt.isNotInSP())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_NOT_KEYWORD:
                        if (!ti.isKeyword())
                        {
                            return true;
                        }

                        break;

                    case Skip.IS_KEYWORD:
                        if (ti.isKeyword())
                        {
                            return true;
                        }

                        break;

                    case Skip.NOT_1ST_IN_GROUP:
                        if (ti.roleToken.isInTokenGroupNotFirst())
                        {
                            return true;
                        }

                        break;

                    default:
                        throw new System.NotSupportedException();
                }
            }

            return false;
        }

        /// <summary>
        /// The next hasMoreTokens then starts at index 1, so slot 0 is passed over by the walk.
        /// </summary>
        public virtual void resetLoopIndex()
        {
            loopIndex = 0;
        }

        /// <summary>
        /// Returns the list field itself, so changes made through it affect every scan here.
        /// </summary>
        public virtual IList<Token> getTokenArrayList()
        {
            return tokenArrayList;
        }

        public virtual Zero getZero()
        {
            return zero;
        }

        public virtual void setZero(Zero z)
        {
            zero = z;
        }

        public virtual OptionsApi getGui()
        {
            return gui;
        }

        public virtual void setGui(OptionsApi c)
        {
            gui = c;
        }

        public virtual LineList getLinelist()
        {
            return linelist;
        }

        public virtual int getIndentSpaces1stLine()
        {
            return indentSpaces1stLine;
        }

        public virtual void setIndentSpaces1stLine(int indentSpaces1stLine)
        {
            this.indentSpaces1stLine = indentSpaces1stLine;
        }

        /// <summary>
        /// Builds a new OutputSQL over this list on each call.
        /// </summary>
        public virtual string getFormattedSQLinString()
        {
            return new OutputSQL(this).getFormattedSQLinString();
        }
    }

}
