/*
 * Formats SQL from the command line. Main writes a start banner, parses the switches into static
 * fields, checks them, then reads the SQL, loads a JSON profile into OptionsApi, runs SQLFormatter
 * and writes the result. Every step adds to one shared StringBuilder log. On any failure that log
 * is saved as the profile name plus ".log"; on success it is saved only when -log is given. In
 * plain mode the SQL is read from -i and written to -o. In the -dbeaver and -ssms editor modes the
 * profile comes from a JSON file in a VelvoTec folder under the application base directory, and
 * the formatted SQL is printed to standard output instead of being written to a file.
 */
using System;
using System.IO;
using System.Text;
using com.velvotec.api;
using com.velvotec.api.options;

namespace com.velvotec.cmdline
{
    /// <summary>
    /// A command line version of velvoTec for Windows shell commands.
    /// Command arguments:
    ///   -i   : input filename which contains the SQL to be formatted (mandatory)
    ///   -ssms: input filename, also used as output filename, with the profile taken from ssms.json
    ///   -o   : output filename to which the formatted SQL is written (mandatory)
    ///   -p   : profile filename which contains all the preferences (optional)
    ///   -log : configure wt VelvoTec writes a log for each run
    /// </summary>
    public class CommandLine
    {

        /// <summary>
        /// Input path from -i, -dbeaver or -ssms; it stays "" when none was given, which checkParms
        /// treats as missing.
        /// </summary>
        private static String iFileName = "";

        /// <summary>
        /// Output path from -o or an editor switch; a file is written to it only outside editor
        /// mode.
        /// </summary>
        private static String oFileName = "";

        /// <summary>
        /// Profile path; it is also the base of the log file name, so an empty value writes the log
        /// to ".log" in the current directory.
        /// </summary>
        private static String pFileName = "";

        /// <summary>
        /// Set by -log; it only matters on success, since failures write the log regardless.
        /// </summary>
        private static bool logWanted = false;

        /// <summary>
        /// Set by -sav; makes formatIt write a copy of the unformatted SQL before formatting.
        /// </summary>
        private static bool saveWanted = false;
        /// <summary>
        /// Set by -dbeaver; like ssmsWanted, it turns the -p value into a profile number and sends
        /// the output to the console.
        /// </summary>
        private static bool dbeaverWanted = false;
        /// <summary>
        /// Set by -ssms; it also makes checkParms demand non-blank SQL text from -it.
        /// </summary>
        private static bool ssmsWanted = false;
        /// <summary>
        /// Inline SQL from -it. readParms resets it to "" before parsing, so readParms must run
        /// before checkParms and formatIt, which call Trim and Equals on it. When non-empty it
        /// replaces reading the input file.
        /// </summary>
        private static String ssmsUnformattedSQL;

        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Collects every log line of the run, including misses reported by readTextFile;
        /// writeEndLog writes it out in one go.
        /// </summary>
        private static readonly StringBuilder log = new StringBuilder();

        //parms used for DeBeaver
        private static readonly string path = AppDomain.CurrentDomain.BaseDirectory; //read wo project dir or \bin\Debug

        /// <summary>
        /// Folder holding dbeaver.json, ssms.json and the profileN_work.json files; readParms
        /// creates it when it sees an editor switch.
        /// </summary>
        private static readonly string parmDir = Path.Combine(path, "VelvoTec");

        /// <summary>
        /// Reads passed info, formats SQL and writes the formatted SQL, plus log file
        /// </summary>
        /// <param name="args"></param>
        public static void Main(String[] args)
        {
            // Must come first, because the banner ends with "Args : " and readParms appends each
            // argument right after it.
            writeStartLog(args);

            // Parsing may stop early on a switch that has no value, leaving every later switch
            // unread.
            readParms(args);

            // A non-zero code means a required value is missing, so formatting is skipped but the
            // log is still written.
            if (checkParms() > 0)
            {
                writeEndLog();
                return;
            }

            // A failure in formatIt also writes the log even without -log.
            if (formatIt() > 0)
            {
                writeEndLog();
                return;
            }

            // On success the log is written only when asked for.
            if (logWanted)
            {
                writeEndLog();
            }
        }

        private static void writeStartLog(String[] args)
        {
            DateTime ts = DateTime.Now;
            log.Append(NL).Append("").Append(ts);
            log.Append(NL).Append("------------------------------");
            log.Append(NL).Append(NL).Append("").Append(ts);
            log.Append(NL).Append("------------------------------");
            log.Append(NL).Append("Number of args passed: ")
                    .Append(args.Length).Append(" ");
            log.Append(NL).Append("Args : ");
        }

        private static void writeEndLog()
        {
            DateTime ts = DateTime.Now;
            log.Append(NL).Append(NL).Append("").Append(ts);
            log.Append(NL).Append("------------------");
            log.Append(NL).Append(": END of PROCESS :");
            log.Append(NL).Append("------------------");
            // The log is written next to the profile, e.g. "VelvoTec\profile3_work.json" gives
            // "VelvoTec\profile3_work.json.log". File.WriteAllText replaces any earlier log.
            writeTextFile(log.ToString(), pFileName + ".log");
        }

        private static int checkParms()
        {
            // 12 marks failure; the checks go on after one fails so that every missing item is
            // logged.
            int rc = 0;
            if (iFileName.Equals(""))
            {
                log.Append(NL).Append(" --> Missing Input Filename ");
                rc = 12;
            }
            else
            {
                log.Append(NL).Append("Input  FileName: ").Append(iFileName);
            }

            if (oFileName.Equals(""))
            {
                log.Append(NL).Append(" --> Missing Output Filename ");
                rc = 12;
            }
            else
            {
                log.Append(NL).Append("Output FileName: ").Append(oFileName);
            }

            // The profile is optional: without one, formatIt uses the built-in defaults.
            if (pFileName.Equals(""))
            {
                log.Append(NL).Append(" --> Missing Profile Filename ");
            }
            else
            {
                log.Append(NL).Append("Profile FileName: ").Append(pFileName);
            }

            // In -ssms mode the SQL must come from -it: a blank or absent -it text fails the run
            // even though -ssms set an input file.
            if (ssmsWanted && ssmsUnformattedSQL.Trim().Length == 0)
            {
                log.Append(NL).Append("No SQL passed to the Formatter");
                rc = 12;
            }

            return rc;
        }

        private static void readParms(string[] args)
        {
            ssmsUnformattedSQL = "";

            // Switches match case-insensitively and may come in any order, but a later switch
            // overwrites fields set by an earlier one; for example, -i after -ssms replaces its
            // input file.
            for (int i = 0; i <= args.Length - 1; i++)
            {
                log.Append(args[i]).Append(" ");
                if (args.Length == 0)
                {
                    return;
                }

                //DbEaver
                if (args[i].Equals("-dbeaver", StringComparison.OrdinalIgnoreCase))
                {
                    dbeaverWanted = true;
                    // args.Length < i + 2 means no element follows. A next argument starting with
                    // "-" is taken as another switch, so a value can never begin with "-". Here
                    // the return stops all further parsing without logging anything.
                    if (args.Length < (i + 2) || args[i + 1].StartsWith("-", StringComparison.Ordinal))
                    {
                        return;
                    }
                    else
                    {
                        // In editor mode one file serves as both input and output.
                        iFileName = args[i + 1];
                        oFileName = args[i + 1];
                    }

                    if (!Directory.Exists(parmDir))
                    {
                        Directory.CreateDirectory(parmDir);
                    }

                    string dbeaverParms = Path.Combine(parmDir, "dbeaver.json");
                    try
                    {
                        String text = readTextFile(dbeaverParms);
                        // Without dbeaver.json the profile defaults to profile1_work.json in the
                        // VelvoTec folder.
                        if (text == null)
                        {
                            pFileName = Path.Combine(parmDir, "profile1_work.json");
                        }
                        else
                        {
                            // The profile name is the trimmed fourth piece (index 3) of the text
                            // split on double quotes, joined to the VelvoTec folder. If there are
                            // fewer pieces, the indexing throws, the error is logged and pFileName
                            // keeps its earlier value.
                            String[] parms = StringHelper.Split(text, "\"", true);
                            String profile = parms[3].Trim();
                            pFileName = Path.Combine(parmDir, profile);
                        }
                    }
                    catch (Exception e)
                    {
                        log.Append(NL).Append("Read default dbeaver parms file *** failed ***");
                        log.Append(NL).Append("").Append(e.ToString());
                    }
                }

                //SSMS
                if (args[i].Equals("-ssms", StringComparison.OrdinalIgnoreCase))
                {
                    ssmsWanted = true;
                    if (args.Length < (i + 2) || args[i + 1].StartsWith("-", StringComparison.Ordinal))
                    {
                        // Unlike -dbeaver, a missing value is logged before parsing stops.
                        log.Append(NL).Append("No Value for 1st Parm");
                        return;
                    }
                    else
                    {
                        iFileName = args[i + 1];
                        oFileName = args[i + 1];
                    }

                    if (!Directory.Exists(parmDir))
                    {
                        Directory.CreateDirectory(parmDir);
                    }

                    string ssmsParms = Path.Combine(parmDir, "ssms.json");
                    try
                    {
                        // Same profile lookup as for -dbeaver, but read from ssms.json.
                        String text = readTextFile(ssmsParms);
                        if (text == null)
                        {
                            pFileName = Path.Combine(parmDir, "profile1_work.json");
                        }
                        else
                        {
                            String[] parms = StringHelper.Split(text, "\"", true);
                            String profile = parms[3].Trim();
                            pFileName = Path.Combine(parmDir, profile);
                        }
                    }
                    catch (Exception e)
                    {
                        log.Append(NL).Append("Read default ssms parms file *** failed ***");
                        log.Append(NL).Append("").Append(e.ToString());
                    }
                }

                if (args[i].Equals("-i", StringComparison.OrdinalIgnoreCase))
                {
                    if (args.Length < (i + 2) || args[i + 1].StartsWith("-", StringComparison.Ordinal))
                    {
                        log.Append(NL).Append("No Value for -i Parm");
                        // Returning here leaves every later switch unparsed: "-i -o out.sql" ends
                        // with both names empty, so checkParms fails.
                        return;
                    }
                    else
                    {
                        iFileName = args[i + 1];
                    }
                }

                if (args[i].Equals("-it", StringComparison.OrdinalIgnoreCase))
                {
                    if (args.Length < (i + 2) || args[i + 1].StartsWith("-", StringComparison.Ordinal))
                    {
                        log.Append(NL).Append("No Value for -it Parm");
                        return;
                    }
                    else
                    {
                        // Inline SQL text, used in place of reading iFileName.
                        ssmsUnformattedSQL = args[i + 1];
                    }
                }

                if (args[i].Equals("-o", StringComparison.OrdinalIgnoreCase))
                {
                    if (args.Length < (i + 2) || args[i + 1].StartsWith("-", StringComparison.Ordinal))
                    {
                        log.Append(NL).Append("No Value for -o Parm");
                        return;
                    }
                    else
                    {
                        oFileName = args[i + 1];
                    }
                }

                if (args[i].Equals("-p", StringComparison.OrdinalIgnoreCase))
                {
                    if (args.Length < (i + 2) || args[i + 1].StartsWith("-", StringComparison.Ordinal))
                    {
                        log.Append(NL).Append("No Value for -p Parm");
                        return;
                    }
                    else
                    {
                        // In editor mode, -p takes a number and not a path: "-p 3" becomes
                        // VelvoTec\profile3_work.json.
                        if (dbeaverWanted || ssmsWanted)
                        {
                            pFileName = Path.Combine(parmDir, "profile" + args[i + 1] + "_work.json");
                        }
                        else
                        {
                            // Outside editor mode the value is a path. If -dbeaver or -ssms comes
                            // later, its profile lookup overwrites it unless reading its JSON
                            // throws.
                            pFileName = args[i + 1];
                        }
                    }
                }

                if (args[i].Equals("-log", StringComparison.OrdinalIgnoreCase))
                {
                    logWanted = true;
                }

                if (args[i].Equals("-sav", StringComparison.OrdinalIgnoreCase))
                {
                    saveWanted = true;
                }
            }
        }

        /// <summary>
        /// Runs read, optional save, profile load, formatting and output in that order, returning
        /// 12 at the first failed step and 0 once the output is written.
        /// </summary>
        private static int formatIt()
        {
            String unformattedSQL;

            // Non-empty -it text takes precedence over the input file.
            if (ssmsUnformattedSQL.Equals(""))
            {
                unformattedSQL = readTextFile(iFileName);
            }
            else
            {
                unformattedSQL = ssmsUnformattedSQL;
            }

            // null means the file did not exist; readTextFile has already logged which file.
            if (unformattedSQL == null)
            {
                log.Append(NL).Append("Read input file *** failed ***");
                return 12;
            }
            else
            {
                log.Append(NL).Append("Read input file: OK");
            }

            if (saveWanted)
            {
                try
                {
                    log.Append(NL).Append("Save input file: ").Append(iFileName).Append(".sav");
                    // The copy goes to the input name plus "_sav"; if writing it fails, the run
                    // stops before any formatting.
                    writeTextFile(unformattedSQL, iFileName + "_sav");
                    log.Append(NL).Append("Save input file: OK");
                }
                catch (Exception e)
                {
                    log.Append(NL).Append("Save input file: *** failed ***");
                    log.Append(NL).Append("").Append(e.ToString());
                    return 12;
                }
            }

            //Read Options
            OptionsApi op = new OptionsApi();
            try
            {
                string profile = readTextFile(pFileName);

                if (profile == null)
                {
                    log.Append(NL).Append("Read Profile file *** failed ***. Defaults will be used!");
                    // A missing profile is not fatal: the built-in default options, as JSON, are
                    // parsed just as a file would be.
                    profile = OptionsApi.table2JsonDefault();// Defaults
                }
                else
                {
                    log.Append(NL).Append("Read Profile file: OK");
                }

                // A non-empty result names an option with errors; the run still goes on.
                String found = op.json2Table(profile);
                if (!found.Equals(""))
                {
                    log.Append(NL).Append("Profile Option " + found + " has errors. Default values used ***");
                }
            }
            catch (Exception e)
            {
                // Only an exception, such as a read error on an existing profile, stops the run
                // here.
                log.Append(NL).Append("Read parms file *** failed ***");
                log.Append(NL).Append("").Append(e.ToString());
                return 12;
            }

            SQLFormatter formatter = new SQLFormatter(op);

            //Format SQL
            try
            {
                log.Append(NL).Append("Format SQL ...");
                // formatSQL must run before getFormattedSQLinString on the same instance; each
                // failure is logged with its exception and returns 12.
                formatter.formatSQL(unformattedSQL);
                log.Append(NL).Append("Format SQL: OK");
            }
            catch (Exception e)
            {
                log.Append(NL).Append("Format SQL *** failed ***");
                log.Append(NL).Append("").Append(e.ToString());
                return 12;
            }

            //Get Formatted SQL
            String formattedSQL;
            try
            {
                log.Append(NL).Append("Get Formatted SQL as String ...");
                formattedSQL = formatter.getFormattedSQLinString();
                log.Append(NL).Append("Get Formatted SQL as String: OK");
            }
            catch (Exception e)
            {
                log.Append(NL).Append("Get Formatted SQL as String *** failed ***");
                log.Append(NL).Append("").Append(e.ToString());
                return 12;
            }

            //Write Formatted SQL
            if (dbeaverWanted || ssmsWanted) // write output String
            {
                // Using this alternate Write forces all Strings in UTF-8, wo BOM marker at SQL start
                Console.OutputEncoding = Encoding.UTF8;
                // In editor mode the result goes only to standard output, and oFileName is not
                // written.
                Console.Write(formattedSQL);
            }
            else //Write OutputFile as out
            {
                try
                {
                    log.Append(NL).Append("Write output file: ").Append(oFileName).Append(" ...");
                    // In plain mode this creates or overwrites oFileName.
                    writeTextFile(formattedSQL, oFileName);
                    log.Append(NL).Append("Write output file: OK");
                }
                catch (Exception e)
                {
                    log.Append(NL).Append("Write output file *** failed ***");
                    log.Append(NL).Append("").Append(e.ToString());
                    return 12;
                }
            }
            // Returning 0 lets Main skip writing the log unless -log was given.
            return 0;
        }

        /// <summary>
        /// Reads a text file and returns it in a String
        /// </summary>
        /// <param name="filename">is the path+file which are going to be read</param>
        /// <returns>
        ///     null if the input file does not exist OR
        ///     the content of the file if the file exists</returns>
        /// <exception cref="Exception">Reading error: Details of the error are tgiven</exception>
        public static String readTextFile(String filename)
        {
            // A missing file returns null instead of throwing, so callers test for null; a read
            // error on an existing file still throws to the caller.
            if (File.Exists(filename))
            {
                // Using directive: This statement calls Dispose on the object within a try/finally block to ensure that Dispose is called even if an exception occurs within the using block.
                // If exception occurs, dispose will be called by the using directive
                using (StreamReader sr = new StreamReader(filename))
                {
                    return sr.ReadToEnd();
                }
            }
            else
            {
                // Each miss is added to the shared log, so callers only add their own context.
                log.Append(NL).Append("Read file *** failed ***: ").Append(filename);
                return null;
            }
        }

        /// <summary>
        /// Writes a given String into a file
        /// </summary>
        /// <param name="data">: a String which must be written</param>
        /// <param name="filename">: The path+file into which the String must be written</param>
        /// <returns>
        ///     true when the file has been written</returns>
        /// <exception cref="Exception">Writing error: Details of the error are given</exception>
        public static bool writeTextFile(String data, String filename)
        {
            // File.WriteAllText creates or replaces the file. Errors pass to the caller, so true
            // is returned only when no exception was thrown.
            File.WriteAllText(filename, data);
            return true;
        }
    }
}
