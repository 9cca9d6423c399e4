/*
 * Defines an options page whose window is a WinForms user control, built on first use and given
 * references to this page and to the package. It also holds a root folder setting with a default
 * value.
 */
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZallaVik
{
    [Guid("DF7ABC61-F9BF-4095-8AD5-1B90977081AE")]
    public class OptionsLicenseDialog : DialogPage
    {
        /// <summary>
        /// Default root folder; profiles are read from its VelvoTec subfolder.
        /// </summary>
        public string PathToVelvoTec { get; set; } = @"C:\VelvoTecDesktop";

        /// <summary>
        /// Created on the first Window access and reused for every later one.
        /// </summary>
        private OptionsLicenseUserControl optionsControl;

        protected override IWin32Window Window
        {
            get
            {
                // Ppackage and the page reference are assigned before Initialise so the control
                // can use them; a Ppackage set after the first Window access never reaches the
                // control.
                if (optionsControl == null)
                {
                    optionsControl = new OptionsLicenseUserControl();
                    optionsControl.Location = new System.Drawing.Point(0, 0);
                    optionsControl.optionsLicenseDialog = this;
                    optionsControl.ppackage = this.Ppackage;

                    optionsControl.Initialise();
                }
                return optionsControl;
            }
        }
        public VelvoTecCommandPackage Ppackage { get; set; }

        protected override void OnApply(PageApplyEventArgs e)
        {
            base.OnApply(e);

        }
    }
}
