/*
 * Registers one menu command under the shared command set GUID with its own ID; a click formats
 * the focused editor's SQL with profile 2. Initialize builds the single instance and stores it in
 * Instance, and the package must be a VelvoTecCommandPackage because the callback casts it to that
 * type. Unlike VelvoTecCommand1, a missing text manager raises InvalidOperationException from the
 * view lookup instead of failing later.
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
    internal sealed class VelvoTecCommand2
    {
        public const int CommandId = 0x1022;
        public static readonly Guid CommandSet = new Guid("47205f34-2a25-42c9-83b6-260aff5aa94f");
        private readonly Package package;

        private VelvoTecCommand2(Package package)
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
        public static VelvoTecCommand2 Instance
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
            Instance = new VelvoTecCommand2(package);
        }
        /// <summary>
        /// When no editor view has focus, the view host is null and the click ends silently;
        /// otherwise a new formatter is built for that view and runs profile 2.
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            var viewHost = GetCurrentViewHost();
            if (viewHost != null) {
                FormatSQLFromViewHost formatter = new FormatSQLFromViewHost(viewHost, (VelvoTecCommandPackage)this.package);
                formatter.formatProfile(2);
            }
        }
        private IWpfTextViewHost GetCurrentViewHost()
        {
            var textManager = ServiceProvider.GetService(typeof(SVsTextManager)) as IVsTextManager;
            if (textManager == null)
                throw new InvalidOperationException("SVsTextManager not found.");

            IVsTextView textView = null;

            int mustHaveFocus = 1;
            // Passing 1 requires the view to have focus; without an active view, textView stays
            // null, the cast to IVsUserData gives null and the method returns null.
            textManager.GetActiveView(mustHaveFocus, null, out textView);
            // A null textView also gives null here, so having no focused view and having a view
            // without IVsUserData both end in the null return below.
            IVsUserData userData = textView as IVsUserData;

            if (userData == null)
                return null;

            object holder;
            Guid guidViewHost = DefGuidList.guidIWpfTextViewHost;
            // The host object is stored in the view's user data under guidIWpfTextViewHost, and
            // the direct cast that follows requires it to be an IWpfTextViewHost.
            userData.GetData(ref guidViewHost, out holder);
            return (IWpfTextViewHost)holder;
        }
    }
}
