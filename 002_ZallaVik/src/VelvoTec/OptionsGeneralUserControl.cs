/*
 * Builds the options page in code: a path text box with a folder-browse button, a checkbox and a
 * hint label. Each edit copies its value into optionsGeneralDialog at once, and Initialise fills
 * the controls from it. Both steps do nothing while optionsGeneralDialog is null, so it must be
 * set before Initialise runs. Leaving the text box, toggling the checkbox or picking a folder
 * calls passPathToTeamFolder, which also needs ppackage.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZallaVik;

namespace VelvoTec
{
    /// <summary>
    /// The Tools > Options page VelvoTec > General: edits PathToVelvoTec (the VelvoTec desktop
    /// folder whose profiles the toolbar's Format SQL reads) and UseExternalPath. The values are
    /// written into the dialog page as they change; the page stores them on OK.
    /// </summary>
    public class OptionsGeneralUserControl : UserControl
    {
        public OptionsGeneralDialog optionsGeneralDialog;
        public VelvoTecCommandPackage ppackage;

        private Label labelPath;
        private TextBox textBoxPath;
        private Button buttonBrowse;
        private CheckBox checkBoxUseExternalPath;
        private Label labelHint;

        public OptionsGeneralUserControl()
        {
            // Controls sit at fixed pixel positions. The anchors make the text box and hint
            // stretch and keep the button at the right edge when the page is resized.
            this.Size = new Size(370, 130);
            labelPath = new Label();
            labelPath.Text = "Path to VelvoTec:";
            labelPath.AutoSize = true;
            labelPath.Location = new Point(3, 8);

            textBoxPath = new TextBox();
            textBoxPath.Location = new Point(3, 28);
            textBoxPath.Size = new Size(320, 20);
            textBoxPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBoxPath.TextChanged += textBoxPath_TextChanged;
            // The path goes to the tool window when the box loses focus, not on every keystroke as
            // the dialog value does.
            textBoxPath.Leave += (s, e) => passPathToTeamFolder();

            buttonBrowse = new Button();
            buttonBrowse.Text = "...";
            buttonBrowse.Location = new Point(329, 26);
            buttonBrowse.Size = new Size(32, 23);
            buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonBrowse.Click += buttonBrowse_Click;

            checkBoxUseExternalPath = new CheckBox();
            checkBoxUseExternalPath.Text = "Use external path";
            checkBoxUseExternalPath.AutoSize = true;
            checkBoxUseExternalPath.Location = new Point(3, 60);
            checkBoxUseExternalPath.CheckedChanged += checkBoxUseExternalPath_CheckedChanged;

            labelHint = new Label();
            labelHint.Text = "With an external path, that folder becomes the team profile folder when no team folder is set yet.";
            labelHint.Location = new Point(3, 86);
            labelHint.Size = new Size(358, 32);
            labelHint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            this.Controls.Add(labelPath);
            this.Controls.Add(textBoxPath);
            this.Controls.Add(buttonBrowse);
            this.Controls.Add(checkBoxUseExternalPath);
            this.Controls.Add(labelHint);
        }

        /// <summary>
        /// Shows the page's values; called once, when the page first asks for its window.
        /// </summary>
        public void Initialise()
        {
            if (optionsGeneralDialog == null)
            {
                return;
            }
            // Setting Text and Checked here raises the change handlers, which write the same
            // values back. If the checkbox value changes, passPathToTeamFolder also runs.
            textBoxPath.Text = optionsGeneralDialog.PathToVelvoTec ?? "";
            checkBoxUseExternalPath.Checked = optionsGeneralDialog.UseExternalPath;
        }

        private void textBoxPath_TextChanged(object sender, EventArgs e)
        {
            if (optionsGeneralDialog != null)
            {
                optionsGeneralDialog.PathToVelvoTec = textBoxPath.Text;
            }
        }

        private void checkBoxUseExternalPath_CheckedChanged(object sender, EventArgs e)
        {
            if (optionsGeneralDialog != null)
            {
                optionsGeneralDialog.UseExternalPath = checkBoxUseExternalPath.Checked;
            }
            // This runs after the flag is stored, so the window receives the new value.
            passPathToTeamFolder();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                // Only an existing folder is preselected; otherwise the browser opens at its
                // default location.
                if (Directory.Exists(textBoxPath.Text))
                {
                    dlg.SelectedPath = textBoxPath.Text;
                }
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Setting Text raises TextChanged, which stores the new path in the dialog
                    // before passPathToTeamFolder reads it from there.
                    textBoxPath.Text = dlg.SelectedPath;
                    passPathToTeamFolder();
                }
            }
        }

        /// <summary>
        /// Hands the external path to an open formatting options window, as FormattingOptionsCommand
        /// does when it opens the window; without an open window nothing happens here.
        /// </summary>
        private void passPathToTeamFolder()
        {
            if (ppackage == null || optionsGeneralDialog == null)
            {
                return;
            }
            // With create set to false, this looks up only an existing instance (id 0) and returns
            // null instead of creating one.
            FormattingOptionsToolWindow window = ppackage.FindToolWindow(typeof(FormattingOptionsToolWindow), 0, false) as FormattingOptionsToolWindow;
            if (window != null)
            {
                // Both values are read from the dialog page rather than the controls, and a null
                // path is passed as an empty string.
                window.MigrateExternalPathToTeam(optionsGeneralDialog.UseExternalPath, optionsGeneralDialog.PathToVelvoTec ?? "");
            }
        }
    }
}
