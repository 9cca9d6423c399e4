namespace ZallaVik
{
    using System;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using com.velvotec.api;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.TextManager.Interop;

    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class VelvoTecCommand5
    {
        /// <summary>
        /// Command ID.
        /// </summary>
        public const int CommandId = 4129;

        /// <summary>
        /// Command menu group (command set GUID).
        /// </summary>
        public static readonly Guid CommandSet = new Guid("47205f34-2a25-42c9-83b6-260aff5aa94f");

        /// <summary>
        /// VS Package that provides this command, not null.
        /// </summary>
        private readonly Package package;

        /// <summary>
        /// Initializes a new instance of the <see cref="VelvoTecCommand5"/> class.
        /// Adds our command handlers for menu (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private VelvoTecCommand5(Package package)
        {
            // Fails fast on a null package, since the service provider and the options page both
            // come from it.
            if (package == null)
            {
                throw new ArgumentNullException("ppackage");
            }

            this.package = package;

            // If the menu command service cannot be obtained, the command is silently left
            // unregistered.
            OleMenuCommandService commandService = this.ServiceProvider.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                // The pair of CommandSet and CommandId must match the command table entry; this ID
                // must differ from the other commands sharing the set.
                var menuCommandID = new CommandID(CommandSet, CommandId);
                var menuItem = new MenuCommand(this.MenuItemCallback, menuCommandID);
                commandService.AddCommand(menuItem);
            }
        }
        //--------------------------------------------------------
        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static VelvoTecCommand5 Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the service provider from the Owner package.
        /// </summary>
        private IServiceProvider ServiceProvider
        {
            get
            {
                return this.package;
            }
        }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(Package package)
        {
            Instance = new VelvoTecCommand5(package);
        }

        /// <summary>
        /// This function is the callback used to execute the command when the menu item is clicked.
        /// See the constructor to see how the menu item is associated with this function using
        /// OleMenuCommandService service and MenuCommand class.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            // Formats with profile 5, so the profile file read is profile5_work.json under the
            // configured folder.
            Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost viewHost = this.GetCurrentViewHost();
            if (viewHost != null)
            {
                // The cast assumes the owning package is a VelvoTecCommandPackage; another Package
                // type throws InvalidCastException.
                FormatSQLFromViewHost formatter = new FormatSQLFromViewHost(viewHost, (VelvoTecCommandPackage)this.package);
                formatter.formatProfile(5);
            }
        }
        //----------------------------------------------

        private Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost GetCurrentViewHost()
        {
            IVsTextManager textManager = this.ServiceProvider.GetService(typeof(SVsTextManager)) as IVsTextManager;
            IVsTextView textView = null;
            int mustHaveFocus = 1;
            // With 1 only a focused view qualifies; when none does, the out view stays null and no
            // formatting happens.
            textManager.GetActiveView(mustHaveFocus, null, out textView);


            IVsUserData userData = textView as IVsUserData;
            if (userData == null)
            {
                return null;
            }
            else
            {
                // Reads the WPF view host from the view's user data under the editor's view host
                // key.
                Guid guidViewHost = Microsoft.VisualStudio.Editor.DefGuidList.guidIWpfTextViewHost;
                object holder;
                userData.GetData(ref guidViewHost, out holder);
                return (Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost)holder;
            }
        }
    }
}
