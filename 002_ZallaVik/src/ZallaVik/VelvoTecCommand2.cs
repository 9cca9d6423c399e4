/*
 * Adds the menu command with ID 4130 to the same command set, and on each invocation formats the
 * focused editor's selection or whole text with profile 2. The static Initialize creates the
 * single instance, and its constructor registers the callback with the package's menu command
 * service. The callback finds the active view host through the text manager before handing it to
 * FormatSQLFromViewHost.
 */
namespace ZallaVik
{
    using System;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using Microsoft.VisualStudio.Shell;
    using com.velvotec.api;
    using Microsoft.VisualStudio.TextManager.Interop;

    internal sealed class VelvoTecCommand2
    {
        /// <summary>
        /// Shares CommandSet with the other commands, so this ID is the only thing that tells this
        /// command apart from them.
        /// </summary>
        public const int CommandId = 4130;
        public static readonly Guid CommandSet = new Guid("47205f34-2a25-42c9-83b6-260aff5aa94f");
        private readonly Package package;

        private VelvoTecCommand2(Package package)
        {
            if (package == null)
            {
                throw new ArgumentNullException("ppackage");
            }

            this.package = package;

            // Registration is skipped silently when the package offers no OleMenuCommandService.
            OleMenuCommandService commandService = this.ServiceProvider.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                var menuCommandID = new CommandID(CommandSet, CommandId);
                var menuItem = new MenuCommand(this.MenuItemCallback, menuCommandID);
                commandService.AddCommand(menuItem);
            }
        }
        //--------------------------------------------------------

        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static VelvoTecCommand2 Instance
        {
            get;
            private set;
        }

        private IServiceProvider ServiceProvider
        {
            get
            {
                return this.package;
            }
        }

        public static void Initialize(Package package)
        {
            // The menu item exists only after this call, since the private constructor is what
            // adds it.
            Instance = new VelvoTecCommand2(package);
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {

            // When no focused WPF view is found, the callback returns without formatting.
            Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost viewHost = this.GetCurrentViewHost();
            if (viewHost != null)
            {
                // Requires the owning package to be a VelvoTecCommandPackage, or the cast throws.
                FormatSQLFromViewHost formatter = new FormatSQLFromViewHost(viewHost, (VelvoTecCommandPackage)this.package);
                // Uses profile2_work.json under the configured folder, or the defaults if that
                // file is absent.
                formatter.formatProfile(2);
            }
        }
        private Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost GetCurrentViewHost()
        {
            IVsTextManager textManager = this.ServiceProvider.GetService(typeof(SVsTextManager)) as IVsTextManager;
            IVsTextView textView = null;
            int mustHaveFocus = 1;
            // With mustHaveFocus set to 1, an unfocused editor yields no view, and the lookup ends
            // in null.
            textManager.GetActiveView(mustHaveFocus, null, out textView);


            IVsUserData userData = textView as IVsUserData;
            if (userData == null)
            {
                return null;
            }
            else
            {
                Guid guidViewHost = Microsoft.VisualStudio.Editor.DefGuidList.guidIWpfTextViewHost;
                object holder;
                // The WPF host is stored in the view's user data under guidIWpfTextViewHost, and
                // it links the legacy view to the editor API that FormatSQLFromViewHost needs.
                userData.GetData(ref guidViewHost, out holder);
                return (Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost)holder;
            }
        }
    }
}
