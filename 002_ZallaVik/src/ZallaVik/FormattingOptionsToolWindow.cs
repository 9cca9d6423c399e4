/*
 * Hosts the formatting options control in a Visual Studio tool window and forwards initialization,
 * external-path migration and license-refresh calls to it.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace ZallaVik
{
    [Guid("E8F5C2A1-3B4D-4E6F-8A9B-1C2D3E4F5A6B")]
    public class FormattingOptionsToolWindow : ToolWindowPane
    {
        private FormattingOptionsControl _control;

        public FormattingOptionsToolWindow() : base(null)
        {
            Caption = "VelvoTec Formatting Options";

            // A failure while building the control is shown in a message box instead of being
            // thrown; _control may then stay null, which the null-conditional forwarding calls
            // below tolerate.
            try
            {
                _control = new FormattingOptionsControl();
                Content = _control;
                // Initialize runs when the control raises Loaded, not at construction; since WPF
                // can raise Loaded more than once, it can run again.
                _control.Loaded += (s, e) => InitializeControl();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error creating FormattingOptionsControl: " + ex.Message, "VelvoTec Error",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void InitializeControl()
        {
            _control?.Initialize();
        }

        public void MigrateExternalPathToTeam(bool useExternalPath, string externalPath)
        {
            _control?.MigrateExternalPathToTeam(useExternalPath, externalPath);
        }

        public void RefreshLicenseStatus()
        {
            _control?.RefreshLicenseStatus();
        }
    }
}
