/*
 * Tests the library directly, without the program. It covers OptionsApi loading a JSON profile and
 * naming a rejected option, InputSQL splitting text into tokens and marking comment zones, and
 * SQLFormatter joining keywords of several words into one group.
 */
using System.Linq;
using com.velvotec.api;
using com.velvotec.api.enums;
using com.velvotec.api.options;
using com.velvotec.api.tokens.token;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Security.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Drops tokens for which isNotEmpty is false, so the assertions list only the visible
        /// tokens in order.
        /// </summary>
        private static string[] Texts(TokenList tl) =>
            tl.getTokenArrayList().Where(t => t.isNotEmpty()).Select(t => t.getText()).ToArray();

        [Fact]
        public void ProfileRoundTripKeepsValuesAndNamesTheRejectedOption()
        {
            // Starting from the full default profile means only the four changed entries differ
            // from defaults.
            JObject profile = JObject.Parse(OptionsApi.table2JsonDefault());
            profile["LB_PAGEWIDTH"] = "60";
            profile["DATABASE"] = "ORACLE";
            profile["LBB_AND"] = "false";
            profile["RELEASE_GUI"] = "7";
            OptionsApi op = new OptionsApi();
            // An empty string means no option was rejected.
            Assert.Equal("", op.json2Table(profile.ToString()));
            Assert.Equal(60, op.getInt(Option.LB_PAGEWIDTH));
            Assert.True(op.ist(DB.ORACLE));
            // "false" is read as a switched-off option, so istnot holds.
            Assert.True(op.istnot(Option.LBB_AND));

            OptionsApi again = new OptionsApi();
            profile["LB_PAGEWIDTH"] = "wide";
            // A non-numeric width returns that option's name. The width keeps its default, while
            // the other entries of the same JSON, such as ORACLE, are still applied.
            Assert.Equal("LB_PAGEWIDTH", again.json2Table(profile.ToString()));
            Assert.Equal(new OptionsApi().getInt(Option.LB_PAGEWIDTH), again.getInt(Option.LB_PAGEWIDTH));
            Assert.True(again.ist(DB.ORACLE));
        }

        [Fact]
        public void TokenizerKeepsCommentsStringsQuotedNamesAndNumbers()
        {
            // It mixes a doubled quote in a literal, a bracketed name, a double-quoted name, an
            // exponent number, a qualified name, a line comment and a two-line block comment.
            string sql = "select 'it''s a b', [my col], \"q x\", 1.5e3, t.a -- line c\n/* para\n c */ from t where a<>1;";
            TokenList tl = InputSQL.createTokenList(sql, new OptionsApi());
            // Literals, quoted names, 1.5e3 and t.a each stay one token, and comment markers are
            // tokens of their own.
            Assert.Equal(new[] { "select", "'it''s a b'", ",", "[my col]", ",", "\"q x\"", ",", "1.5e3", ",", "t.a",
                "--", "line", "c", "/*", "para", "c", "*/", "from", "t", "where", "a", "<>", "1", ";" }, Texts(tl));
            // A comment comes as its words: the first starts its zone, the last ends it.
            Token[] words = tl.getTokenArrayList().Where(t => t.roleToken.isInComment()).ToArray();
            Assert.Equal(7, words.Length);
            Assert.True(words[0].roleToken.isStartLineComment() && words[2].roleToken.isEndLineComment());
            Assert.True(words[1].roleToken.isStartOrInLineComment() && !words[1].roleToken.isEndComment());
            Assert.True(words[3].roleToken.isStartParaComment() && words[6].roleToken.isEndParaComment());
            // The break inside the block comment is kept on the second c, as one line break.
            Assert.Equal(1, words[5].inp.getNbrOfLinebreaks());
        }

        [Fact]
        public void KeywordOfSeveralWordsIsMatchedAndGrouped()
        {
            SQLFormatter f = new SQLFormatter();
            TokenList tl = f.formatSQL("select a from t left outer join u on t.id = u.id union all select b from v order by 1");
            Token left = tl.getTokenArrayList().First(t => t.getText().ToLower() == "left");
            // LEFT OUTER JOIN forms one group of three tokens, with the JOIN key on its first
            // word.
            Assert.Equal(3, left.group.getNbrOfTokensInGroup());
            Assert.Equal(KN.JOIN, left.key.getKN());
            Token union = tl.getTokenArrayList().First(t => t.getText().ToLower() == "union");
            Assert.Equal(KN.UNION, union.key.getKN());
            // UNION ALL is a group of two tokens, keyed UNION.
            Assert.Equal(2, union.group.getNbrOfTokensInGroup());
            Token order = tl.getTokenArrayList().First(t => t.getText().ToLower() == "order");
            Assert.Equal(KN.ORDER_BY, order.key.getKN());
        }
    }
}
