using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;

namespace ZallaVik
{
    /// <summary>
    /// Command handler for VelvoTec Formatting Options
    /// </summary>
    internal sealed class FormattingOptionsCommand
    {
        /// <summary>
        /// Command ID.
        /// </summary>
        public const int CommandId = 4134;

        /// <summary>
        /// Command menu group (command set GUID).
        /// </summary>
        public static readonly Guid CommandSet = new Guid("47205f34-2a25-42c9-83b6-260aff5aa94f");

        /// <summary>
        /// VS Package that provides this command, not null.
        /// </summary>
        private readonly Package _package;

        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static FormattingOptionsCommand Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the service provider from the owner package.
        /// </summary>
        private System.IServiceProvider ServiceProvider
        {
            get
            {
                return _package;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormattingOptionsCommand"/> class.
        /// Adds our command handlers for menu (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private FormattingOptionsCommand(Package package)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            _package = package;

            // When the menu service is not an OleMenuCommandService, no handler is registered and
            // the command never runs, but construction still succeeds.
            OleMenuCommandService commandService = ServiceProvider.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                CommandID menuCommandID = new CommandID(CommandSet, CommandId);
                MenuCommand menuItem = new MenuCommand(this.Execute, menuCommandID);
                commandService.AddCommand(menuItem);
            }
        }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(Package package)
        {
            // Calling this again replaces Instance and registers another handler for the same
            // command ID.
            Instance = new FormattingOptionsCommand(package);
        }

        /// <summary>
        /// Shows the tool window when the menu item is clicked.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void Execute(object sender, EventArgs e)
        {
            // Find or create the tool window
            ToolWindowPane window = _package.FindToolWindow(typeof(FormattingOptionsToolWindow), 0, true);
            // FindToolWindow is asked to create the window, so null means creation failed; without
            // a frame there is nothing to show below.
            if (window == null || window.Frame == null)
            {
                throw new NotSupportedException("Cannot create tool window");
            }

            // Initialize the control properly
            var toolWindow = window as FormattingOptionsToolWindow;
            // This runs on every click, not only when the window is first created.
            toolWindow?.InitializeControl();

            // Try to pass settings path from Options General immediately
            try
            {
                // Any failure reading the options page is swallowed so the window still opens; a
                // null path is passed on as an empty string.
                var dlg = _package.GetDialogPage(typeof(VelvoTec.OptionsGeneralDialog)) as VelvoTec.OptionsGeneralDialog;
                if (dlg != null)
                {
                    toolWindow?.MigrateExternalPathToTeam(dlg.UseExternalPath, dlg.PathToVelvoTec ?? "");
                }
            }
            catch {}

            // Show the tool window
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
        }
    }
}
