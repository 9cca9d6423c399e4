/*
 * Supplies an options page whose window is a lazily built OptionsGeneralUserControl, linked back
 * to this page and to the package held in Ppackage. The page keeps the path, the external-path
 * flag and the package as plain properties, and its apply step only calls the base DialogPage.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Task = System.Threading.Tasks.Task;
using System.Drawing;
using EnvDTE;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.ComponentModelHost;
using System.ComponentModel.Design;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE80;
using ZallaVik;


namespace VelvoTec
{
    [Guid("CA26186F-87A5-4614-A7A8-2504939056A9")]
    public class OptionsGeneralDialog : DialogPage
    {
        public string PathToVelvoTec { get; set; } = @"C:\VelvoTecDesktop";
        public VelvoTecCommandPackage Ppackage { get; set; }
        public bool UseExternalPath { get; set; }

        private OptionsGeneralUserControl optionsControl;
        /// <summary>
        /// The control is built once, on first request. Ppackage must be set before then, because
        /// its value is copied into the control only when the control is created.
        /// </summary>
        protected override IWin32Window Window
        {
            get
            {
                if (optionsControl == null)
                {
                    optionsControl = new OptionsGeneralUserControl();
                    optionsControl.Location = new System.Drawing.Point(0, 0);
                    optionsControl.optionsGeneralDialog = this;
                    optionsControl.ppackage = this.Ppackage;
                    optionsControl.Initialise();
                }
                return optionsControl;
            }
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            base.OnApply(e);
        }
    }
}
