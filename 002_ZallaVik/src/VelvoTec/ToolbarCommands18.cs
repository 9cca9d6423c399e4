/*
 * Registers the toolbar's commands with the shell's menu command service and sends each click to a
 * static handler, keeping button text and check marks in step with ToolbarState. Initialize must
 * run first: it stores the package that every handler uses to get services, and it fills the
 * command fields that the update methods read. Buttons are refreshed in two ways: by
 * BeforeQueryStatus when the shell queries a button, and by ToolbarState's ProfileChanged and
 * ProfileNamesChanged events. Profile buttons come in two groups of five, local and team, and the
 * current profile is named by a number from 1 to 5 plus a team flag.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.VisualStudio.Text.Editor;
using ZallaVik;
using ZallaVik.Utilities;
using EnvDTE;

namespace VelvoTec
{
    /// <summary>
    /// Handles toolbar button commands for SSMS 18. All business logic is delegated to ToolbarState (single source of truth).
    /// </summary>
    public static class ToolbarCommands18
    {
        // Toolbar-specific command IDs (must match VSCT)
        private const int ToolbarFormatSQLId       = 0x6000;
        private const int ToolbarShowSettingsId    = 0x6010;
        private const int ToggleToolbarId          = 0x6020;
        private const int ToolbarReportFeedbackId  = 0x6030;
        private const int ToolbarAboutId           = 0x6040;
        private const int ToolbarLocalProfile1Id   = 0x7000;
        private const int ToolbarTeamProfile1Id    = 0x7010;

        private static readonly Guid CommandSetGuid = new Guid("47205f34-2a25-42c9-83b6-260aff5aa94f");
        /// <summary>
        /// Kept so UpdateFormatSQLText can rewrite the button caption; it is null until Initialize
        /// registers it, and UpdateFormatSQLText returns early while it is null.
        /// </summary>
        private static OleMenuCommand _formatSQLCommand;
        /// <summary>
        /// Slot i holds the command for profile i + 1; the size of five matches the loops in
        /// Initialize and in the update methods.
        /// </summary>
        private static OleMenuCommand[] _localCommands = new OleMenuCommand[5];
        private static OleMenuCommand[] _teamCommands = new OleMenuCommand[5];
        private static OleMenuCommand _toggleToolbarCommand;

        /// <summary>
        /// Null until Initialize runs; every handler gets its services from it.
        /// </summary>
        private static Microsoft.VisualStudio.Shell.Package _package;

        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            _package = package;

            ToolbarState.EnsureInitialized();

            // If the package offers no OleMenuCommandService, Initialize returns here, so no
            // command is registered and the ToolbarState events are not subscribed.
            var commandService = ((System.IServiceProvider)package).GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService == null)
                return;

            _formatSQLCommand = new OleMenuCommand(OnFormatSQL, new CommandID(CommandSetGuid, ToolbarFormatSQLId));
            // The caption is rebuilt each time the shell queries this button's status, so it names
            // the current profile.
            _formatSQLCommand.BeforeQueryStatus += (s, e) => UpdateFormatSQLText();
            commandService.AddCommand(_formatSQLCommand);

            for (int i = 0; i < 5; i++)
            {
                // The handler does not capture i; the clicked command arrives as sender, and
                // OnLocalProfileClick gets the profile number from its CommandID.
                var cmd = new OleMenuCommand(
                    (s, e) => OnLocalProfileClick(s),
                    new CommandID(CommandSetGuid, ToolbarLocalProfile1Id + i));
                // Each status query refreshes the check marks and names of all ten profile
                // buttons, not just this one.
                cmd.BeforeQueryStatus += (s, e) => { UpdateCheckedStates(); UpdateDisplayNames(); };
                _localCommands[i] = cmd;
                commandService.AddCommand(cmd);
            }

            // Team profiles (5)
            for (int i = 0; i < 5; i++)
            {
                var cmd = new OleMenuCommand(
                    (s, e) => OnTeamProfileClick(s),
                    new CommandID(CommandSetGuid, ToolbarTeamProfile1Id + i));
                cmd.BeforeQueryStatus += (s, e) => { UpdateCheckedStates(); UpdateDisplayNames(); };
                _teamCommands[i] = cmd;
                commandService.AddCommand(cmd);
            }

            commandService.AddCommand(new OleMenuCommand(OnShowSettings, new CommandID(CommandSetGuid, ToolbarShowSettingsId)));

            _toggleToolbarCommand = new OleMenuCommand(OnToggleToolbar, new CommandID(CommandSetGuid, ToggleToolbarId));
            _toggleToolbarCommand.BeforeQueryStatus += (s, e) =>
            {
                _toggleToolbarCommand.Checked = IsToolbarVisible();
            };
            commandService.AddCommand(_toggleToolbarCommand);

            commandService.AddCommand(new OleMenuCommand(OnReportFeedback, new CommandID(CommandSetGuid, ToolbarReportFeedbackId)));

            commandService.AddCommand(new OleMenuCommand(OnAbout, new CommandID(CommandSetGuid, ToolbarAboutId)));

            // Profile switches and renames from ToolbarState refresh the buttons without waiting
            // for the next status query.
            ToolbarState.ProfileChanged += (num, isTeam) =>
            {
                UpdateCheckedStates();
                UpdateFormatSQLText();
            };
            ToolbarState.ProfileNamesChanged += () =>
            {
                UpdateDisplayNames();
                UpdateFormatSQLText();
            };

            UpdateDisplayNames();
            UpdateFormatSQLText();
        }

        /// <summary>
        /// The profile is read before the editor lookup. When there is no editor, an information
        /// message is shown, and any exception from formatting is shown in an error box instead of
        /// reaching the shell.
        /// </summary>
        private static void OnFormatSQL(object sender, EventArgs e)
        {
            try
            {
                ToolbarState.EnsureInitialized();
                int profile = ToolbarState.CurrentProfile;

                var viewHost = GetCurrentViewHost();
                if (viewHost == null)
                {
                    MessageBox.Show("No editor window is open.\nPlease open a SQL file first.",
                        "VelvoTec", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                // The cast requires that the package given to Initialize is a
                // VelvoTecCommandPackage.
                var formatter = new FormatSQLFromViewHost(viewHost, (VelvoTecCommandPackage)_package);
                formatter.formatProfile(profile);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error formatting SQL: " + ex.Message, "VelvoTec Error",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // Update Format SQL button text based on current profile
        private static void UpdateFormatSQLText()
        {
            if (_formatSQLCommand == null)
                return;

            try
            {
                ToolbarState.EnsureInitialized();
                var displayNames = ToolbarState.GetAllProfileDisplayNames();
                bool useTeam = ToolbarState.UseTeamProfile;
                int profile = ToolbarState.CurrentProfile;
                // Keys pair a group letter with the profile number: team profile 2 gives "T2" and
                // local profile 4 gives "L4".
                string key = useTeam ? $"T{profile}" : $"L{profile}";
                
                string profileName;
                // When the key has no name, the caption falls back to the number, so team profile
                // 2 with no entry shows "Format SQL [Profile 2]"; any exception leaves plain
                // "Format SQL".
                profileName = displayNames.TryGetValue(key, out profileName) ? profileName : $"Profile {profile}";
                
                _formatSQLCommand.Text = $"Format SQL [{profileName}]";
            }
            catch
            {
                _formatSQLCommand.Text = "Format SQL";
            }
        }

        /// <summary>
        /// Returns the WPF view host of the focused editor view, or null when the text manager, the
        /// active view or its user data is missing, or when any call throws; OnFormatSQL treats
        /// null as no open editor.
        /// </summary>
        private static IWpfTextViewHost GetCurrentViewHost()
        {
            try
            {
                var textManager = ((System.IServiceProvider)_package).GetService(typeof(SVsTextManager)) as IVsTextManager;
                if (textManager == null)
                    return null;

                IVsTextView textView = null;
                textManager.GetActiveView(1, null, out textView);
                if (textView == null)
                    return null;

                var userData = textView as IVsUserData;
                if (userData == null)
                    return null;

                // The host is read from the view's user data under guidIWpfTextViewHost; an object
                // of any other type becomes null through the as cast.
                var guid = DefGuidList.guidIWpfTextViewHost;
                object obj;
                userData.GetData(ref guid, out obj);
                return obj as IWpfTextViewHost;
            }
            catch
            {
                return null;
            }
        }

        private static void OnLocalProfileClick(object sender)
        {
            if (sender is OleMenuCommand cmd)
            {
                // Example: the third local button has ID 0x7000 + 2 = 0x7002, and 0x7002 - 0x7000
                // + 1 gives profile 3. OnTeamProfileClick decodes team IDs the same way.
                int profile = cmd.CommandID.ID - ToolbarLocalProfile1Id + 1;
                SwitchProfile(profile, false);
            }
        }

        private static void OnTeamProfileClick(object sender)
        {
            if (sender is OleMenuCommand cmd)
            {
                int profile = cmd.CommandID.ID - ToolbarTeamProfile1Id + 1;
                SwitchProfile(profile, true);
            }
        }

        /// <summary>
        /// The stored team flag is written only when the group changes. A switch into the team
        /// group first checks that the team folder path is set and exists; if not, a warning is
        /// shown and neither the flag nor the profile changes. After that, ToolbarState is notified
        /// and the check marks are refreshed directly here.
        /// </summary>
        private static void SwitchProfile(int profileNum, bool useTeam)
        {
            try
            {
                bool currentIsTeam = SharedProfileStorage.IsUseTeamProfile(SharedProfileStorage.ToolName);
                if (currentIsTeam != useTeam)
                {
                    if (useTeam)
                    {
                        var path = SharedProfileStorage.GetTeamProfilesPath();
                        if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                        {
                            MessageBox.Show("No Team Folder has been set or it is not accessible.\n\nUse Team → Set Team Folder to configure one.",
                                            "Team Folder", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                    }
                    SharedProfileStorage.SetUseTeamProfile(SharedProfileStorage.ToolName, useTeam);
                }
                ToolbarState.NotifyProfileChanged(profileNum, useTeam);
                UpdateCheckedStates();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error switching profile: " + ex.Message, "VelvoTec Error",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // Update which profile radio button is checked
        private static void UpdateCheckedStates()
        {
            // At most one of the ten buttons is checked: the one in the active group whose
            // position matches the current profile. A profile number outside 1 to 5 checks none,
            // and an exception stops the loop with any remaining marks unchanged.
            try
            {
                ToolbarState.EnsureInitialized();
                bool useTeam = ToolbarState.UseTeamProfile;
                int currentProfile = ToolbarState.CurrentProfile;
                for (int i = 0; i < 5; i++)
                {
                    if (_localCommands[i] != null)
                        _localCommands[i].Checked = !useTeam && (i + 1) == currentProfile;
                    if (_teamCommands[i] != null)
                        _teamCommands[i].Checked = useTeam && (i + 1) == currentProfile;
                }
            }
            catch
            {
            }
        }

        // Update display names from ToolbarState
        private static void UpdateDisplayNames()
        {
            try
            {
                // Only buttons whose key ("L1" to "L5", "T1" to "T5") is in the dictionary are
                // renamed; the others keep their current text.
                var displayNames = ToolbarState.GetAllProfileDisplayNames();
                for (int i = 0; i < 5; i++)
                {
                    string localKey = $"L{i + 1}";
                    string teamKey = $"T{i + 1}";
                    string localName;
                    if (_localCommands[i] != null && displayNames.TryGetValue(localKey, out localName))
                        _localCommands[i].Text = localName;
                    string teamName;
                    if (_teamCommands[i] != null && displayNames.TryGetValue(teamKey, out teamName))
                        _teamCommands[i].Text = teamName;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Acts as a toggle. The first lookup does not create the window, and
        /// IVsWindowFrame.IsVisible returns 0 (S_OK) when the frame is visible; in that case the
        /// frame is hidden and the method ends.
        /// </summary>
        private static void OnShowSettings(object sender, EventArgs e)
        {
            try
            {
                // Toggle: if window is already visible, hide it; otherwise show or reuse existing pane
                var existing = _package.FindToolWindow(typeof(FormattingOptionsToolWindow), 0, false);
                if (existing != null)
                {
                    var frame = existing.Frame as IVsWindowFrame;
                    if (frame != null && frame.IsVisible() == 0)
                    {
                        frame.Hide();
                        return;
                    }
                }

                var window = _package.FindToolWindow(typeof(FormattingOptionsToolWindow), 0, true);
                if (window != null && window.Frame != null)
                {
                    // Re-initialize so team path and profile names are up to date
                    (window as FormattingOptionsToolWindow)?.InitializeControl();
                    // ThrowOnFailure turns a failing Show result into an exception, which the
                    // catch below swallows like any other failure.
                    Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The CommandBars indexer throws when no bar has that name; the inner catch leaves bar
        /// null, so the toggle is skipped.
        /// </summary>
        private static void OnToggleToolbar(object sender, EventArgs e)
        {
            try
            {
                var dte = ((System.IServiceProvider)_package).GetService(typeof(DTE)) as DTE;
                if (dte == null) return;
                var cmdBars = dte.CommandBars as CommandBars;
                if (cmdBars == null) return;
                CommandBar bar = null;
                try { bar = cmdBars["VelvoTec"]; } catch { }
                if (bar != null)
                    bar.Visible = !bar.Visible;
            }
            catch { }
        }

        /// <summary>
        /// A missing service, a missing bar or any exception reports the toolbar as hidden, which
        /// clears the toggle's check mark.
        /// </summary>
        private static bool IsToolbarVisible()
        {
            try
            {
                var dte = ((System.IServiceProvider)_package).GetService(typeof(DTE)) as DTE;
                if (dte == null) return false;
                var cmdBars = dte.CommandBars as CommandBars;
                if (cmdBars == null) return false;
                try { return cmdBars["VelvoTec"].Visible; } catch { }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Shell execution lets the system's default handler open the address; a failure to start
        /// it is ignored.
        /// </summary>
        private static void OnReportFeedback(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new ProcessStartInfo
                {
                    FileName = "https://www.formatter.example/contact/",
                    UseShellExecute = true
                });
            }
            catch { }
        }

        /// <summary>
        /// A failed license check counts as unlicensed, so the dialog shows "Free Version" instead
        /// of failing.
        /// </summary>
        private static void OnAbout(object sender, EventArgs e)
        {
            try
            {
                bool isLicensed = false;
                try { isLicensed = LicenseChecker.IsLicenseValid(); } catch { }
                string licenseInfo = isLicensed ? "Pro License" : "Free Version";
                MessageBox.Show(
                    "VelvoTec Extension for SSMS 18, 19, 20\n\n" +
                    $"License: {licenseInfo}\n" +
                    $"\n" +
                    $"Website: https://www.formatter.example\n" +
                    $"Support: info@formatter.example",
                    "About VelvoTec", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch { }
        }
    }
}
