using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Task = System.Threading.Tasks.Task;

namespace ZallaVik
{
    /// <summary>
    /// The package SSMS loads: the start of the extension. It registers the option pages, the
    /// formatting options tool window and the command table (Menus.ctmenu, built from
    /// VelvoTec.vsct), and on initialization hands itself to the option pages that need it and
    /// registers every command.
    /// </summary>
    /// <remarks>
    /// VelvoTec/ and ZallaVik/ both hold a VelvoTecCommand1 (id 4133) and a VelvoTecCommand2
    /// (id 4130); only the ZallaVik ones are registered here, like VelvoTecCommand5, so that the
    /// three profile commands read their profile the same way (ZallaVik.FormatSQLFromViewHost).
    /// The VelvoTec ones stay in the build, unregistered.
    /// </remarks>
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [InstalledProductRegistration("VelvoTec", "SQL formatter for SQL Server Management Studio", "1.0")]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideOptionPage(typeof(VelvoTec.OptionsGeneralDialog), "VelvoTec", "General", 0, 0, true)]
    [ProvideOptionPage(typeof(OptionsLicenseDialog), "VelvoTec", "License", 0, 0, true)]
    [ProvideOptionPage(typeof(FormattingOptionsDialogPage), "VelvoTec", "Formatting Options", 0, 0, true)]
    [ProvideToolWindow(typeof(FormattingOptionsToolWindow))]
    [ProvideAutoLoad(UIContextGuids80.NoSolution, PackageAutoLoadFlags.BackgroundLoad)]
    [ProvideAutoLoad(UIContextGuids80.SolutionExists, PackageAutoLoadFlags.BackgroundLoad)]
    [Guid(VelvoTecCommandPackage.PackageGuidString)]
    public sealed class VelvoTecCommandPackage : AsyncPackage
    {
        /// <summary>
        /// The package GUID; the command table names it as guidVelvoTecCommandPackage.
        /// </summary>
        public const string PackageGuidString = "acc4d542-0de5-499c-a71c-532d7fd8a7a2";

        public VelvoTecCommandPackage()
        {
        }

        /// <summary>
        /// Runs once when SSMS loads the package. The pages get the package before any of them is
        /// shown, since their controls take it on first display; the commands need the UI thread
        /// for the menu command service.
        /// </summary>
        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            await this.JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);

            VelvoTec.OptionsGeneralDialog pageG = (VelvoTec.OptionsGeneralDialog)this.GetDialogPage(typeof(VelvoTec.OptionsGeneralDialog));
            pageG.Ppackage = this;
            OptionsLicenseDialog pageL = (OptionsLicenseDialog)this.GetDialogPage(typeof(OptionsLicenseDialog));
            pageL.Ppackage = this;

            VelvoTecCommand1.Initialize(this);
            VelvoTecCommand2.Initialize(this);
            VelvoTecCommand5.Initialize(this);
            FormattingOptionsCommand.Initialize(this);
            VelvoTec.ToolbarCommands18.Initialize(this);
        }
    }
}
