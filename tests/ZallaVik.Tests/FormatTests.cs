/*
 * Checks that both formatter hosts apply the settings of a work profile file found under the given
 * folder, and fall back to the default settings for a profile that has no such file.
 */
using System.IO;
using com.velvotec.api.options;
using Newtonsoft.Json.Linq;
using Xunit;
using ZallaVik.Utilities;

namespace ZallaVik.Tests
{
    public class FormatTests : TempHome
    {
        /// <summary>The registered ZallaVik one and the unregistered VelvoTec one (both internal).</summary>
        static string Format(string type, int profile, string sql, string folder)
        {
            // GetType with true throws when the host type is not found, so a missing host fails
            // the test instead of returning null; Invoke with a null target calls
            // formatWithProfile as a static method.
            return (string)typeof(ToolbarState).Assembly.GetType(type, true)
                .GetMethod("formatWithProfile").Invoke(null, new object[] { profile, sql, folder });
        }

        [Theory]
        [InlineData("ZallaVik.FormatSQLFromViewHost")]
        [InlineData("VelvoTec.FormatSQLFromViewHost")]
        public void FormatWithProfile_ReadsProfileNWork_ElseDefaults(string type)
        {
            // Starts from the full default table so the written profile differs from the defaults
            // only in keyword case.
            JObject profile = JObject.Parse(OptionsApi.table2JsonDefault());
            profile["CASE_KEYWORD"] = "LOWER";
            // Profile 2's work file goes under Root/VelvoTec, the folder passed to the formatter
            // below.
            Write(Path.Combine(Root, "VelvoTec", "profile2_work.json"), profile.ToString());

            // Profile 2 has the written file: upper-case input must come out in lower case.
            Assert.Contains("select", Format(type, 2, "SELECT a FROM t", Root));
            // Profile 3 has no file, so the defaults apply and lower-case input must come out in
            // upper case.
            Assert.Contains("SELECT", Format(type, 3, "select a from t", Root));
        }
    }
}
