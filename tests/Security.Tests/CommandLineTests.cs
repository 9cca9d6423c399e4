/*
 * Tests the command-line program end to end. Each test writes its input and profile files into the
 * temporary folder, starts the program through Run, and then checks the files, standard output and
 * .log files the run leaves behind. xUnit builds a new instance for every test, so each test gets
 * its own copied program and folder, and Dispose removes them afterwards. Where only case and line
 * breaks should change, the assertions compare word sequences rather than exact text.
 */
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Runs the built command-line program as its own process in a temporary folder: the program
    /// keeps its settings in static fields and its VelvoTec folder beside itself.
    /// </summary>
    public class CommandLineTests : IDisposable
    {
        /// <summary>
        /// One statement with a sub-select, a WHERE clause and ORDER BY. Formatting it changes the
        /// breaks and case but none of its words.
        /// </summary>
        private const string Sql = "select a, b from t where a = 1 and b in (select x from y) order by a;";
        /// <summary>
        /// The field initializer runs before the constructor, so the copy below already has its own
        /// fresh folder.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("cmdline").FullName;

        public CommandLineTests()
        {
            string bin = AppContext.BaseDirectory;
            // The program and the libraries it loads. File.Copy throws if any of them is absent
            // from the test output folder, which fails the test before it runs.
            foreach (string f in new[] { "cmdline.dll", "cmdline.runtimeconfig.json", "cmdline.deps.json", "com.velvotec.api.dll", "Newtonsoft.Json.dll" })
            {
                File.Copy(Path.Combine(bin, f), Path.Combine(dir, f));
            }
            // The -ssms and -dbeaver tests put their profiles and logs in this subfolder.
            Directory.CreateDirectory(Path.Combine(dir, "VelvoTec"));
        }

        /// <summary>
        /// The delete is recursive, so it also removes the outputs, logs and _sav copies that the
        /// run wrote.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        private string Run(params string[] args)
        {
            // Setting the working directory to the copy makes relative names such as "a.sql"
            // resolve there. UTF-8 decoding lets non-ASCII output such as Ä come back intact.
            ProcessStartInfo psi = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
            // ArgumentList passes each item as one argument, so text with blanks such as "select q
            // from r" is not split.
            psi.ArgumentList.Add(Path.Combine(dir, "cmdline.dll"));
            foreach (string a in args) psi.ArgumentList.Add(a);
            using Process p = Process.Start(psi);
            // Reading standard output to its end before waiting keeps the child from stalling on a
            // full pipe.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        private string FilePath(string name) => Path.Combine(dir, name);

        /// <summary>
        /// Lower-cases the text and keeps runs of word characters. For example, "MAX (c)" and
        /// "max(c)" both give max, c, so only case, blanks, breaks and signs are ignored.
        /// </summary>
        private static string[] Words(string s) => Regex.Matches(s.ToLowerInvariant(), @"\w+").Select(m => m.Value).ToArray();

        /// <summary>
        /// For example, Profile("CASE_KEYWORD", "LOWER") gives {"CASE_KEYWORD":"LOWER"}.
        /// </summary>
        private static string Profile(string key, string value) => "{\"" + key + "\":\"" + value + "\"}";

        [Fact]
        public void InputFileIsFormattedToOutputFile()
        {
            File.WriteAllText(FilePath("a.sql"), Sql);
            File.WriteAllText(FilePath("p.json"), Profile("CASE_KEYWORD", "LOWER"));
            Run("-i", "a.sql", "-o", "b.sql", "-p", "p.json");
            string output = File.ReadAllText(FilePath("b.sql"));
            // The same words in the same order show that nothing was lost or reordered.
            Assert.Equal(Words(Sql), Words(output));
            // The \r characters are removed so Windows line ends still match. This shows that
            // WHERE started a line and stayed lower case.
            Assert.Contains("\nwhere", output.Replace("\r", ""));
            // A successful run without -log writes no log file.
            Assert.False(File.Exists(FilePath("p.json.log")));
        }

        [Fact]
        public void MissingProfileGivesDefaultsAndALogLine()
        {
            File.WriteAllText(FilePath("a.sql"), Sql);
            // none.json is never created. With -log, the log is named after the profile with .log
            // appended.
            Run("-i", "a.sql", "-o", "b.sql", "-p", "none.json", "-log");
            Assert.StartsWith("SELECT", File.ReadAllText(FilePath("b.sql")));
            Assert.Contains("Defaults will be used", File.ReadAllText(FilePath("none.json.log")));
            Run("-i", "a.sql", "-o", "c.sql");
            // A run with no -p gives the same text as a missing profile.
            Assert.Equal(File.ReadAllText(FilePath("b.sql")), File.ReadAllText(FilePath("c.sql")));
        }

        [Fact]
        public void WrongProfileValueIsNamedAndItsDefaultUsed()
        {
            File.WriteAllText(FilePath("a.sql"), Sql);
            File.WriteAllText(FilePath("p.json"), Profile("CASE_KEYWORD", "SHOUTING"));
            Run("-i", "a.sql", "-o", "b.sql", "-p", "p.json", "-log");
            // A known option with an unknown value is named in the log, and the output still uses
            // the default upper case.
            Assert.Contains("Profile Option CASE_KEYWORD has errors", File.ReadAllText(FilePath("p.json.log")));
            Assert.StartsWith("SELECT", File.ReadAllText(FilePath("b.sql")));
        }

        [Fact]
        public void InputTextTakesThePlaceOfTheInputFile()
        {
            // unread.sql and p.json are never written. The -it text is formatted instead, and it
            // passes here without any profile file.
            Run("-i", "unread.sql", "-it", "select q from r", "-o", "b.sql", "-p", "p.json");
            Assert.Equal(new[] { "select", "q", "from", "r" }, Words(File.ReadAllText(FilePath("b.sql"))));
        }

        [Fact]
        public void SsmsWritesToStandardOutputWithTheProfileNamedInSsmsJson()
        {
            File.WriteAllText(FilePath("VelvoTec/ssms.json"), "{\"profile\":\"p2.json\"}");
            File.WriteAllText(FilePath("VelvoTec/p2.json"), Profile("CASE_KEYWORD", "LOWER"));
            File.WriteAllText(FilePath("VelvoTec/profile3_work.json"), Profile("CASE_KEYWORD", "UPPER"));
            // The Ä checks that non-ASCII text passes through standard output unchanged.
            string named = Run("-ssms", "e.sql", "-it", "SELECT Ä FROM t");
            Assert.StartsWith("select", named);
            Assert.Contains("Ä", named);
            // With -p 3 the output is upper case, the value held in profile3_work.json, so it wins
            // over the lower-case profile named in ssms.json.
            Assert.StartsWith("SELECT", Run("-ssms", "e.sql", "-it", "select a from t", "-p", "3"));
            // Input of blanks only gives empty output. The log line is then found in the log of
            // the profile named in ssms.json.
            Assert.Equal("", Run("-ssms", "e.sql", "-it", "  "));
            Assert.Contains("No SQL passed to the Formatter", File.ReadAllText(FilePath("VelvoTec/p2.json.log")));
        }

        [Fact]
        public void DbeaverFormatsTheFileToStandardOutputWithProfile1()
        {
            File.WriteAllText(FilePath("VelvoTec/profile1_work.json"), Profile("CASE_KEYWORD", "LOWER"));
            File.WriteAllText(FilePath("d.sql"), Sql);
            // -dbeaver picks profile1_work.json from the VelvoTec folder by itself.
            string output = Run("-dbeaver", "d.sql");
            Assert.StartsWith("select", output);
            Assert.Equal(Words(Sql), Words(output));
            // The result goes to standard output, and the input file stays unchanged.
            Assert.Equal(Sql, File.ReadAllText(FilePath("d.sql")));
        }

        [Fact]
        public void SavKeepsTheInput()
        {
            File.WriteAllText(FilePath("a.sql"), Sql);
            Run("-i", "a.sql", "-o", "b.sql", "-p", "p.json", "-sav");
            // With -sav, the input is copied to its name with _sav appended.
            Assert.Equal(Sql, File.ReadAllText(FilePath("a.sql_sav")));
        }

        [Theory]
        [InlineData("Missing Input Filename", "-o", "b.sql", "-p", "p.json")]
        [InlineData("Missing Output Filename", "-i", "a.sql", "-p", "p.json")]
        [InlineData("Read input file *** failed ***", "-i", "gone.sql", "-o", "b.sql", "-p", "p.json")]
        public void FailedRunWritesTheLog(string expected, params string[] args)
        {
            File.WriteAllText(FilePath("a.sql"), Sql);
            Run(args);
            // These failures reach p.json.log without -log being given, and no output file is
            // created.
            Assert.Contains(expected, File.ReadAllText(FilePath("p.json.log")));
            Assert.False(File.Exists(FilePath("b.sql")));
        }
    }
}
