using System;
using System.IO;
using Xunit;
using ZallaVik.Utilities;

// The extension keeps its state in static fields and in the user's folders: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZallaVik.Tests
{
    /// <summary>
    /// Points the user's data folders (Mono reads XDG_CONFIG_HOME and XDG_DATA_HOME; the others
    /// for good measure) at one temporary folder before any extension class reads them, and
    /// empties it before and after each test.
    /// </summary>
    public abstract class TempHome : IDisposable
    {
        protected static readonly string Root = Path.Combine(Path.GetTempPath(), "zallavik-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);

        static TempHome()
        {
            foreach (string v in new[] { "HOME", "APPDATA", "LOCALAPPDATA", "XDG_CONFIG_HOME", "XDG_DATA_HOME" })
                Environment.SetEnvironmentVariable(v, Path.Combine(Root, v));
            foreach (var f in new[] { Environment.SpecialFolder.ApplicationData, Environment.SpecialFolder.LocalApplicationData })
                if (!Environment.GetFolderPath(f).StartsWith(Root))
                    throw new InvalidOperationException(f + " is not redirected: " + Environment.GetFolderPath(f));
        }

        protected TempHome()
        {
            Dispose();
            Directory.CreateDirectory(Root);
            SharedProfileStorage.ToolName = "SSMS18";
        }

        public void Dispose()
        {
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
        }

        protected static string Local(params string[] parts)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Path.Combine(parts));
        }

        protected static string Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }
    }
}
