/*
 * Formats SQL with a numbered formatting profile, either inside a Visual Studio text view or on a
 * plain string. A constructor resolves the general options page from the package, and
 * formatProfile reads the profile folder from that page. formatProfile loads the profile JSON into
 * an OptionsApi, runs the SQLFormatter over the current selection or the whole buffer, and writes
 * the result back over the same range. formatWithProfile does the same load-and-format steps on a
 * given string and folder, with no editor involved. The private helpers read and replace text
 * through the view's selection and current snapshot.
 */
using System;
using System.Windows.Forms.Integration;
using System.IO;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using com.velvotec.api;
using com.velvotec.api.options;
using ZallaVik;
using MText = Microsoft.VisualStudio.Text;

namespace VelvoTec
{
	class FormatSQLFromViewHost
	{

		public VelvoTecCommandPackage ppackage;
		IWpfTextViewHost viewHost;
		OptionsGeneralDialog pageG;

		public FormatSQLFromViewHost(IWpfTextViewHost p_viewHost, VelvoTecCommandPackage p_package)
		{
			viewHost = p_viewHost;
			ppackage = p_package;
			// GetDialogPage returns the package's options page, and the as-cast gives null if the
			// page is of another type; formatProfile later reads PathToVelvoTec from this page.
			pageG = ppackage.GetDialogPage(typeof(OptionsGeneralDialog)) as OptionsGeneralDialog;
		}

		/// <summary>
		/// Leaves viewHost unset, so only the package and the options page are resolved.
		/// </summary>
		public FormatSQLFromViewHost(VelvoTecCommandPackage p_package)
		{
			ppackage = p_package;
			pageG = ppackage.GetDialogPage(typeof(OptionsGeneralDialog)) as OptionsGeneralDialog;
		}

		public void formatProfile(int profileNumber)
		{
			// Reads the "_work" profile from PathToVelvoTec's VelvoTec folder, as formatWithProfile
			// does, not the shared profile files; falls back to default options when it is missing.
			string userJson = readTextFile(System.IO.Path.Combine(System.IO.Path.Combine(pageG.PathToVelvoTec, "VelvoTec"), "profile" + profileNumber.ToString() + "_work.json"));
			if (userJson == null)
				userJson = OptionsApi.table2JsonDefault();

			OptionsApi api = new OptionsApi();
			SQLFormatter sqlFormatter = new SQLFormatter(api);
			// The second argument to json2Table is false, and the formatter was built on this same
			// api instance.
			api.json2Table(userJson, false);
			bool isSelectedOnlyFlag = false;

			String UserSQL = GetSelectedTextFromEditor(viewHost);

			// An empty or whitespace-only selection, such as a bare caret, counts as no selection,
			// so the whole buffer is formatted and isSelectedOnlyFlag stays false.
			if (String.IsNullOrWhiteSpace(UserSQL))
			{
				UserSQL = GetAllTextFromEditor(viewHost);
			}
			else
			{
				isSelectedOnlyFlag = true;
			}
			sqlFormatter.formatSQL(UserSQL);
			String formattedSQL = sqlFormatter.getFormattedSQLinString();

			// Only an empty text is skipped; a buffer holding only whitespace is still replaced
			// with the formatter's output.
			if (!UserSQL.Equals(""))
			{
				if (isSelectedOnlyFlag)
					ReplaceSelectedTextFromEditor(viewHost, formattedSQL);
				else
					ReplaceAllTextFromEditor(viewHost, formattedSQL);
			}

		}

		/// <summary>
		/// Takes the SQL and the base folder as arguments and returns the formatted string rather
		/// than editing a view. For example, profile 2 with path C:\X reads
		/// C:\X\VelvoTec\profile2_work.json.
		/// </summary>
		public static string formatWithProfile(int profileNumber, String usql, String path)
		{
			OptionsApi api = new OptionsApi();
			String json = null;

			// Read the work profile from the VelvoTec folder
			string workPath = System.IO.Path.Combine(
				System.IO.Path.Combine(path, "VelvoTec"), "profile" + profileNumber.ToString() + "_work.json");
			json = readTextFile(workPath);
			if (json == null)
				json = OptionsApi.table2JsonDefault();

			SQLFormatter sqlFormatter = new SQLFormatter(api);
			api.json2Table(json, false);

			sqlFormatter.formatSQL(usql);
			return sqlFormatter.getFormattedSQLinString();
		}

		//--------------------------------------------- functions
		private void ReplaceSelectedTextFromEditor(IWpfTextViewHost viewHost, string text)
		{
			// Replaces only the primary selection span, matching GetSelectedTextFromEditor, which
			// reads SelectedSpans[0]; the other lines of a box selection stay as they are.
			var span = viewHost.TextView.Selection.SelectedSpans[0];
			span.Snapshot.TextBuffer.Replace(span, text);
		}
		private void ReplaceAllTextFromEditor(IWpfTextViewHost viewHost, string text)
		{
			// The span runs from offset 0 to the current snapshot's length, so the entire buffer
			// becomes the formatted text in a single edit.
			viewHost.TextView.TextBuffer.Replace(new MText.Span(0, viewHost.TextView.TextSnapshot.Length), text);
		}
		private string GetSelectedTextFromEditor(IWpfTextViewHost viewHost)
		{
			// With nothing selected, the first span is the empty span at the caret, which yields
			// an empty string.
			return viewHost.TextView.Selection.SelectedSpans[0].GetText();
		}
		private string GetAllTextFromEditor(IWpfTextViewHost viewHost)
		{
			return viewHost.TextView.TextSnapshot.GetText();
		}
		private string GetCurrentFilename(IWpfTextViewHost viewHost)
		{
			ITextDocument document;
			viewHost.TextView.TextDataModel.DocumentBuffer.Properties.TryGetProperty(typeof(Microsoft.VisualStudio.Text.ITextDocument), out document);
			return document.FilePath;
		}
		/// <summary>
		/// Returns null instead of throwing when the file does not exist, and callers use that null
		/// as the signal to fall back to default options. An existing file is read whole, using
		/// StreamReader's default encoding detection.
		/// </summary>
		public static string readTextFile(string filename)
		{
			string fileContents;
			if (System.IO.File.Exists(filename))
			{
				using (System.IO.StreamReader sr = new System.IO.StreamReader(filename)) { fileContents = sr.ReadToEnd(); }
			}
			else
			{
				return null;
			}
			return fileContents;
		}
		//--------------------------------------------- end - functions
	}
}
