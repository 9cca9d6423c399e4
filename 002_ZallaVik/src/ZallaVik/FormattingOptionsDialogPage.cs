/*
 * Shows a WPF options control in a Visual Studio options page through a WinForms ElementHost,
 * which is built on first request and then reused; each activation of the page refreshes the
 * control's license status.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms.Integration;

namespace ZallaVik
{
    [Guid("D8F3B1E2-4A5C-4D6E-8F9A-1B2C3D4E5F60")]
    public class FormattingOptionsDialogPage : DialogPage
    {
        private FormattingOptionsControl _formattingControl;
        private ElementHost _elementHost;

        protected override System.Windows.Forms.IWin32Window Window
        {
            get
            {
                // The control and its host are created together on the first read only, so
                // Initialize runs once per page instance.
                if (_elementHost == null)
                {
                    _formattingControl = new FormattingOptionsControl();
                    _formattingControl.Initialize();

                    _elementHost = new ElementHost
                    {
                        Dock = System.Windows.Forms.DockStyle.Fill,
                        Child = _formattingControl
                    };
                }

                return _elementHost;
            }
        }

        protected override void OnActivate(System.ComponentModel.CancelEventArgs e)
        {
            base.OnActivate(e);

            // _formattingControl stays null until Window is first read, so an activation before
            // that skips the refresh.
            _formattingControl?.RefreshLicenseStatus();
        }
    }
}
