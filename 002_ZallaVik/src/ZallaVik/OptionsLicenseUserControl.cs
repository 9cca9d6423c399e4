/*
 * Provides a WinForms page for entering licence data, laid out by hand. addRow places each label
 * and text box row 26 pixels below the last and advances a shared y position, and the control's
 * final height is derived from that position. Initialise fills the boxes from LicenseChecker's
 * stored data. Save builds a new record from the trimmed box contents and writes it to both the
 * local and the shared store. It then shows whether LicenseChecker accepts it and, if the
 * formatting options tool window exists, updates that window's licence line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZallaVik.Utilities;

namespace ZallaVik
{
    /// <summary>
    /// The Tools > Options page VelvoTec > License: shows the licence data that LicenseChecker
    /// reads (the shared license.cfg first, else the local license.json), saves what the user
    /// enters to both, and shows whether LicenseChecker accepts it.
    /// </summary>
    public class OptionsLicenseUserControl : UserControl
    {
        /// <summary>
        /// Set from outside; buttonSave_Click uses ppackage only when it is not null.
        /// </summary>
        public OptionsLicenseDialog optionsLicenseDialog;
        public VelvoTecCommandPackage ppackage;

        private TextBox textBoxName1;
        private TextBox textBoxName2;
        private TextBox textBoxLicenseType;
        private TextBox textBoxRegistrationKey;
        private CheckBox checkBoxLifetime;
        private TextBox textBoxEndDate;
        private Button buttonSave;
        private Label labelStatus;

        public OptionsLicenseUserControl()
        {
            this.Width = 390;
            // Running top position; each row adds 26 pixels, so the control's height grows with
            // the rows.
            int y = 6;
            textBoxName1 = addRow("First name:", ref y);
            textBoxName2 = addRow("Last name:", ref y);
            textBoxLicenseType = addRow("License type:", ref y);
            textBoxRegistrationKey = addRow("Registration key:", ref y);

            checkBoxLifetime = new CheckBox();
            checkBoxLifetime.Text = "Lifetime free upgrades";
            checkBoxLifetime.AutoSize = true;
            checkBoxLifetime.Location = new Point(120, y);
            // An end date only matters without lifetime upgrades, so the box is disabled while the
            // check box is ticked.
            checkBoxLifetime.CheckedChanged += (s, e) => textBoxEndDate.Enabled = !checkBoxLifetime.Checked;
            this.Controls.Add(checkBoxLifetime);
            y += 26;

            textBoxEndDate = addRow("Free upgrades until:", ref y);

            buttonSave = new Button();
            buttonSave.Text = "Save";
            buttonSave.Location = new Point(120, y + 4);
            buttonSave.Size = new Size(90, 25);
            buttonSave.Click += buttonSave_Click;
            this.Controls.Add(buttonSave);
            y += 38;

            labelStatus = new Label();
            labelStatus.Location = new Point(3, y);
            labelStatus.Size = new Size(380, 20);
            labelStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Controls.Add(labelStatus);

            // The height is taken from the last position so the status label fits below the
            // button.
            this.Height = y + 26;
        }

        private TextBox addRow(string text, ref int y)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.Location = new Point(3, y + 3);
            this.Controls.Add(label);

            TextBox box = new TextBox();
            box.Location = new Point(120, y);
            box.Size = new Size(260, 20);
            box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Controls.Add(box);

            // Moves the shared position down for the next row.
            y += 26;
            return box;
        }

        /// <summary>
        /// Shows the stored licence data and its status; called once, when the page first asks
        /// for its window.
        /// </summary>
        public void Initialise()
        {
            LicenseData data = LicenseChecker.GetLicenseData();
            textBoxName1.Text = data.Name1 ?? "";
            textBoxName2.Text = data.Name2 ?? "";
            textBoxLicenseType.Text = data.LicenseType ?? "";
            textBoxRegistrationKey.Text = data.RegistrationKey ?? "";
            checkBoxLifetime.Checked = data.LifetimeFreeUpgrades;
            textBoxEndDate.Text = data.FreeUpgradesEndDate ?? "";
            // Set directly as well, because CheckedChanged does not fire when the stored value
            // equals the check box's current state.
            textBoxEndDate.Enabled = !data.LifetimeFreeUpgrades;
            showStatus();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            LicenseData data = new LicenseData();
            data.Name1 = textBoxName1.Text.Trim();
            data.Name2 = textBoxName2.Text.Trim();
            data.LicenseType = textBoxLicenseType.Text.Trim();
            data.RegistrationKey = textBoxRegistrationKey.Text.Trim();
            data.LifetimeFreeUpgrades = checkBoxLifetime.Checked;
            // With lifetime upgrades the end date is saved empty, whatever the box holds.
            data.FreeUpgradesEndDate = data.LifetimeFreeUpgrades ? "" : textBoxEndDate.Text.Trim();

            // Both stores: LicenseChecker reads the shared file first, so saving only the local one
            // would leave an older shared licence in force.
            LicenseChecker.SaveLicenseData(data);
            // The shared file receives the five text fields; the lifetime choice shows there only
            // as an empty end date.
            SharedProfileStorage.WriteSharedLicenseFile(data.Name1, data.Name2, data.LicenseType, data.RegistrationKey, data.FreeUpgradesEndDate);

            showStatus();

            if (ppackage != null)
            {
                // The last argument false means the tool window is not created, so it is refreshed
                // only if it already exists.
                FormattingOptionsToolWindow window = ppackage.FindToolWindow(typeof(FormattingOptionsToolWindow), 0, false) as FormattingOptionsToolWindow;
                if (window != null)
                {
                    window.RefreshLicenseStatus();
                }
            }
        }

        private void showStatus()
        {
            // The status is computed afresh from what LicenseChecker reads, not from the boxes, so
            // after a save it reflects the newly stored data.
            if (LicenseChecker.IsLicenseValid())
            {
                labelStatus.Text = "License valid: Pro License";
                labelStatus.ForeColor = Color.DarkGreen;
            }
            else
            {
                labelStatus.Text = "No valid license: Free Version";
                labelStatus.ForeColor = Color.DarkRed;
            }
        }
    }
}
