/*
 * Registers one menu command, ID 4133, in the shared command set. When the command runs, it finds
 * the focused text view, gets its WPF view host and formats SQL in place with profile 1 through
 * FormatSQLFromViewHost. Initialize must be called with the owning package before the command
 * exists, because the constructor is what registers the menu item.
 */
namespace ZallaVik
{
    using System;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using Microsoft.VisualStudio.Shell;
    using com.velvotec.api;
    using Microsoft.VisualStudio.TextManager.Interop;

    internal sealed class VelvoTecCommand1
    {
        /// <summary>
        /// Must stay unique within CommandSet; the other command classes here use 4130 and 4129 in
        /// the same set.
        /// </summary>
        public const int CommandId = 4133;
        public static readonly Guid CommandSet = new Guid("47205f34-2a25-42c9-83b6-260aff5aa94f");
        private readonly Package package;

        private VelvoTecCommand1(Package package)
        {
            if (package == null)
            {
                throw new ArgumentNullException("ppackage");
            }

            this.package = package;

            // If the service is missing or is not an OleMenuCommandService, no command is added
            // and the callback never runs, with no error raised.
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
        public static VelvoTecCommand1 Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// The package itself serves as the service provider for both the menu command service and
        /// the text manager.
        /// </summary>
        private IServiceProvider ServiceProvider
        {
            get
            {
                return this.package;
            }
        }

        public static void Initialize(Package package)
        {
            // Construction registers the menu item; Instance keeps the resulting object.
            Instance = new VelvoTecCommand1(package);
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            // Null means no focused view or no WPF host behind it, and the command then does
            // nothing.
            Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost viewHost = this.GetCurrentViewHost();
            if (viewHost != null)
            {
                // The cast requires the owning package to be a VelvoTecCommandPackage; any other
                // Package type throws InvalidCastException here.
                FormatSQLFromViewHost formatter = new FormatSQLFromViewHost(viewHost, (VelvoTecCommandPackage)this.package);
                // Profile 1 makes the formatter read profile1_work.json.
                formatter.formatProfile(1);
            }
        }
        //----------------------------------------------

        private Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost GetCurrentViewHost()
        {
            IVsTextManager textManager = this.ServiceProvider.GetService(typeof(SVsTextManager)) as IVsTextManager;
            IVsTextView textView = null;
            // A value of 1 asks GetActiveView only for a view that has focus; with none, textView
            // stays null and the as-cast below gives null.
            int mustHaveFocus = 1;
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
                // Fetches the WPF view host stored behind the IVsTextView; a null holder casts to
                // null, while an object of another type throws InvalidCastException.
                userData.GetData(ref guidViewHost, out holder);
                return (Microsoft.VisualStudio.Text.Editor.IWpfTextViewHost)holder;
            }
        }
    }
}
