/*
 * Registers one menu command under the same command set GUID that ToolbarCommands18 uses, told
 * apart by its own ID; a click formats the focused editor's SQL with profile 1. Initialize builds
 * the single instance and stores it in Instance. The package must be a VelvoTecCommandPackage,
 * since the callback casts it to that type. If the package has no OleMenuCommandService, the
 * instance is still created but no command is registered.
 */
using System;
using System.Windows.Xps;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.Win32;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Windows.Themes;
using ZallaVik;
using System.Windows.Controls.Primitives;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualStudio;
using System.Web;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;


namespace VelvoTec
{
    internal sealed class VelvoTecCommand1
    {
        public const int CommandId = 0x1025;
        public static readonly Guid CommandSet = new Guid("47205f34-2a25-42c9-83b6-260aff5aa94f");
        private readonly Package package;

        private VelvoTecCommand1(Package package)
        {
            if (package == null) throw new ArgumentNullException("ppackage");
            this.package = package;

            OleMenuCommandService commandService = this.ServiceProvider.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                CommandID menuCommandID = new CommandID(CommandSet, CommandId);
                MenuCommand menuItem = new MenuCommand(this.MenuItemCallback, menuCommandID);
                commandService.AddCommand(menuItem);
            }
        }
        public static VelvoTecCommand1 Instance
        {
            get;
            private set;
        }
        private IServiceProvider ServiceProvider {
            get {
                return this.package;
            }
        }
        public static void Initialize(Package package)
        {
            Instance = new VelvoTecCommand1(package);
        }
        /// <summary>
        /// With no focused editor view the host is null and the click does nothing, with no message
        /// shown, unlike the toolbar's format button.
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            var viewHost = GetCurrentViewHost();
            if (viewHost != null) {
                FormatSQLFromViewHost formatter = new FormatSQLFromViewHost(viewHost, (VelvoTecCommandPackage)this.package);
                formatter.formatProfile(1);
            }
        }
        /// <summary>
        /// Asks the text manager for the focused view (1 requires focus) and reads its WPF view
        /// host from the view's user data. Null comes back when there is no view or it has no
        /// IVsUserData; the last step is a direct cast, not an as cast.
        /// </summary>
        private IWpfTextViewHost GetCurrentViewHost()
        {
            var textManager = ServiceProvider.GetService(typeof(SVsTextManager)) as IVsTextManager;
            IVsTextView textView = null;

            int mustHaveFocus = 1;
            textManager.GetActiveView(mustHaveFocus, null, out textView);
            IVsUserData userData = textView as IVsUserData;

            if (userData == null)
                return null;

            object holder;
            Guid guidViewHost = DefGuidList.guidIWpfTextViewHost;
            userData.GetData(ref guidViewHost, out holder);
            return (IWpfTextViewHost)holder;
        }
    }
}
