/*
 * Formats SQL with the options of a numbered profile, either in place in a Visual Studio editor
 * view or on a string that is passed in. formatProfile takes the root folder from the general
 * options page and reads profileN_work.json from its VelvoTec subfolder, falling back to the
 * default options JSON when the file is missing. It then builds an OptionsApi and an SQLFormatter,
 * loads the options and formats the text. A non-blank selection is formatted and replaced in
 * place; otherwise the whole buffer is. formatWithProfile runs the same load-and-format steps on a
 * string, with no editor and a path chosen by the caller.
 */
namespace ZallaVik
{
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Text.Editor;
    using com.velvotec.api;
    using com.velvotec.api.options;
    using System.Windows.Forms;
    using System.IO;

    class FormatSQLFromViewHost
    {
        /// <summary>
        /// Editor view whose selection or full text is read and replaced; it stays null when the
        /// package-only constructor is used.
        /// </summary>
        IWpfTextViewHost viewHost;
        public VelvoTecCommandPackage ppackage;

        /// <summary>
        /// General options page, used only for its PathToVelvoTec root folder.
        /// </summary>
        private VelvoTec.OptionsGeneralDialog pageG;

        public FormatSQLFromViewHost(IWpfTextViewHost p_viewHost, VelvoTecCommandPackage p_package)
        {
            viewHost = p_viewHost;
            ppackage = p_package;
            // GetDialogPage hands back the package's page instance for that type, so settings the
            // user saved in Tools > Options are what formatProfile reads.
            pageG = (VelvoTec.OptionsGeneralDialog)ppackage.GetDialogPage(typeof(VelvoTec.OptionsGeneralDialog));
        }
        //---------------------------------------------------------

        public FormatSQLFromViewHost(VelvoTecCommandPackage p_package)
        {
            // viewHost is left null here, so formatProfile, which reads the view, needs the other
            // constructor.
            ppackage = p_package;
            pageG = (VelvoTec.OptionsGeneralDialog)ppackage.GetDialogPage(typeof(VelvoTec.OptionsGeneralDialog));
        }
        //---------------------------------------------------------

        public void formatProfile(int profileNumber)
        {
            string path = pageG.PathToVelvoTec;

            // Example: with the default folder and profile 2 the file is
            // C:\VelvoTecDesktop\VelvoTec\profile2_work.json.
            string profilefilename = Path.Combine(path, @"VelvoTec");
            profilefilename = Path.Combine(profilefilename, @"profile" + profileNumber + @"_work.json");

            // readTextFile signals a missing profile file with null, which selects the built-in
            // default options JSON.
            string json = readTextFile(profilefilename);
            if (json == null)
            {
                json = OptionsApi.table2JsonDefault();
            }


            OptionsApi api = new OptionsApi();
            SQLFormatter nice = new SQLFormatter(api);

            // Options are loaded into api after the formatter is built, so they must be in place
            // before formatSQL runs.
            api.json2Table(json);

            // Records whether the text came from a selection, so the result is written back over
            // the same range it was read from.
            bool validSelection = false;
            string usql = GetSelectedTextFromEditor(viewHost);
            // A blank or whitespace-only selection, such as a bare caret, falls back to formatting
            // the whole document.
            if (string.IsNullOrWhiteSpace(usql))
            {
                usql = GetAllTextFromEditor(viewHost);
            }
            else
            {
                validSelection = true;
            }
            nice.formatSQL(usql);

            string formatted = nice.getFormattedSQLinString();
            // usql is "" only when both the selection and the document are empty, and then nothing
            // is written back; a whitespace-only document is still replaced with the formatter's
            // output.
            if (!usql.Equals(""))
            {
                if (validSelection)
                {
                    ReplaceSelectedTextFromEditor(viewHost, formatted);
                }
                else
                {
                    ReplaceAllTextFromEditor(viewHost, formatted);
                }
            }
        }

        //-------------------------------------------------
        public static string formatWithProfile(int profileNumber, string usql, string path)
        {
            // Example: path D:\sql and profile 3 read D:\sql\VelvoTec\profile3_work.json, with the
            // same default fallback and load order as formatProfile.
            string profilefilename = Path.Combine(path, @"VelvoTec");
            profilefilename = Path.Combine(profilefilename, @"profile" + profileNumber + @"_work.json");

            string json = readTextFile(profilefilename);
            if (json == null)
            {
                json = OptionsApi.table2JsonDefault();
            }

            OptionsApi api = new OptionsApi();
            SQLFormatter nice = new SQLFormatter(api);

            api.json2Table(json);
        
            nice.formatSQL(usql);

            return nice.getFormattedSQLinString();
        }
        //-------------------------------------------------

        //---------------------------------------------------------------

        void ReplaceSelectedTextFromEditor(IWpfTextViewHost viewHost, string text)
        {
            // Replaces the first selected span, the one GetSelectedTextFromEditor reads, so with a
            // box selection the other lines stay as they are.
            var editorSelection = viewHost.TextView.Selection.SelectedSpans[0];
            editorSelection.Snapshot.TextBuffer.Replace(editorSelection, text);
        }

        void ReplaceAllTextFromEditor(IWpfTextViewHost viewHost, string text)
        {
            // The span runs from 0 to the current snapshot length, so a 120-character buffer is
            // replaced as Span(0, 120), which is all of its text.
            viewHost.TextView.TextBuffer.Replace(new Span(0, viewHost.TextView.TextSnapshot.Length), text);
        }
        //---------------------------------------------------------------

        string GetSelectedTextFromEditor(IWpfTextViewHost viewHost)
        {
            // Reads only SelectedSpans[0]; ReplaceSelectedTextFromEditor writes back to that same
            // span index.
            return viewHost.TextView.Selection.SelectedSpans[0].GetText();
        }
        //---------------------------------------------------------------

        string GetAllTextFromEditor(IWpfTextViewHost viewHost)
        {
            return viewHost.TextView.TextSnapshot.GetText();
        }
        //---------------------------------------------------------------

        string GetCurrentFilename(Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost viewHost)
        {
            Microsoft.VisualStudio.Text.ITextDocument textDocument;
            // When the buffer has no ITextDocument property, TryGetProperty leaves textDocument
            // null and reading FilePath throws NullReferenceException.
            viewHost.TextView.TextDataModel.DocumentBuffer.Properties.TryGetProperty(typeof(Microsoft.VisualStudio.Text.ITextDocument), out textDocument);
            return (textDocument.FilePath);
        }

        /// <summary>
        /// Returns the file's whole content, or null when the file does not exist; both format
        /// methods treat null as "use default options".
        /// </summary>
        public static string readTextFile(string filename)
        {
            if (File.Exists(filename))
            {
                using (StreamReader sr = new StreamReader(filename))
                {
                    return sr.ReadToEnd();
                }
            }
            return null;
        }
    }
}
