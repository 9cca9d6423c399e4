/*
 * Builds a WPF settings view entirely in code, with one editor row per engine option, and moves
 * values between those editors and profile storage. The constructor fills the view models and
 * lookup maps from the option metadata, and buildLayout turns them into grouped editors;
 * Initialize must then be called to load data. Values travel from storage through applyValues and
 * fitValue into the view models, then through showValues into the editors. They go back through
 * the editor handlers into the view models, and collectValues hands them to storage. Every
 * programmatic refresh shares the _updating flag so that the editors' change handlers ignore it.
 * While the view is loaded, static ToolbarState events keep it in step with the toolbar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using com.velvotec.api.enums;
using com.velvotec.api.options;
using ZallaVik.Utilities;
using ZallaVik.ViewModels;

namespace ZallaVik
{
    /// <summary>
    /// The settings screen of the formatting options tool window and of the VelvoTec > Formatting
    /// Options page (WPF, built in code). It shows the chosen profile (local 1-5 or team 1-5) with
    /// its name and one row per engine option, loads and saves them through SharedProfileStorage
    /// (profile, profile names, snapshot), sets the team folder, and shows the licence status.
    /// The option ids, types and defaults come from the engine's Option; an option's name in the
    /// profile JSON is its id, as the engine reads it.
    /// </summary>
    public class FormattingOptionsControl : UserControl
    {
        /// <summary>
        /// Maps each option id to itself, and _nameToId maps it back, so the profile JSON uses the
        /// ids as names; the storage and migration calls take these maps to translate between the
        /// two.
        /// </summary>
        private readonly Dictionary<string, string> _idToName = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _nameToId = new Dictionary<string, string>();
        /// <summary>
        /// Option id to the engine's type string; storage uses it to hand values back as bool, int
        /// or string.
        /// </summary>
        private readonly Dictionary<string, string> _propertyTypes = new Dictionary<string, string>();
        /// <summary>
        /// One view model per option, in Option.values() order; it holds the value being edited,
        /// which the editors write to and collectValues reads.
        /// </summary>
        private readonly List<PropertyViewModel> _properties = new List<PropertyViewModel>();
        /// <summary>
        /// Option id to its editor control; buildLayout fills it and showValues reads it to push
        /// values into the view.
        /// </summary>
        private readonly Dictionary<string, FrameworkElement> _editors = new Dictionary<string, FrameworkElement>();
        /// <summary>
        /// Ids of number options whose text box holds text that is not an accepted whole number;
        /// while any are present, checkValid blocks both save buttons.
        /// </summary>
        private readonly HashSet<string> _invalid = new HashSet<string>();

        /// <summary>
        /// Profile number 1-5 within the local or team set chosen by _useTeam.
        /// </summary>
        private int _currentProfile = 1;
        private bool _useTeam = false;
        /// <summary>
        /// True while code itself changes the combo box or the editors; the selection, check and
        /// text handlers then do nothing, so a refresh neither switches profile nor writes back
        /// into the view models.
        /// </summary>
        private bool _updating = false;
        /// <summary>
        /// Guards against attaching the static event handlers twice, since Loaded can fire more
        /// than once for the same control.
        /// </summary>
        private bool _subscribed = false;

        private ComboBox _profileCombo;
        private TextBox _profileNameBox;
        private TextBlock _teamFolderText;
        private TextBlock _licenseStatusText;
        private TextBlock _statusText;

        public FormattingOptionsControl()
        {
            // The view models must exist before buildLayout runs, because it creates one editor
            // for each entry of _properties.
            foreach (Option option in Option.values())
            {
                string id = option.ToString();
                _idToName[id] = id;
                _nameToId[id] = id;
                _propertyTypes[id] = option.getType();
                _properties.Add(createViewModel(option));
            }

            this.Content = buildLayout();

            // ToolbarState's events are static, so attached handlers would keep this control
            // alive; they are attached only while the control is loaded.
            this.Loaded += (s, e) => subscribe();
            this.Unloaded += (s, e) => unsubscribe();
        }

        //--------------------------------------------------------- public

        /// <summary>
        /// (Re)loads everything: runs the one-time migration of old profiles and shows its
        /// message, takes the current profile from ToolbarState, and shows the profile list, the
        /// team folder, the chosen profile and the licence status.
        /// </summary>
        public void Initialize()
        {
            ToolbarState.EnsureInitialized();

            // Migration gets the same id maps and types that loading uses.
            MigrationService.MigrateIfNeeded(_idToName, _nameToId, _propertyTypes);
            if (MigrationService.PendingMigrationMessage != null)
            {
                // The message is cleared before it is shown, so a later Initialize does not show
                // it again.
                string msg = MigrationService.PendingMigrationMessage;
                MigrationService.PendingMigrationMessage = null;
                MessageBox.Show(msg, "VelvoTec Profiles", MessageBoxButton.OK, MessageBoxImage.Information);
            }

            // The screen opens on the profile the toolbar is using.
            _currentProfile = ToolbarState.CurrentProfile;
            _useTeam = ToolbarState.UseTeamProfile;

            // The team folder text and the profile list are set here because loadCurrentProfile
            // fills only the values and the name box.
            refreshTeamFolder();
            refreshProfileList();
            loadCurrentProfile();
            RefreshLicenseStatus();
        }

        /// <summary>
        /// Takes the old "external path" setting over as the team folder: when it is in use, names
        /// an existing folder and no team folder is set yet.
        /// </summary>
        public void MigrateExternalPathToTeam(bool useExternalPath, string externalPath)
        {
            // Each of the three checks leaves things unchanged: no external path in use, a folder
            // that does not exist, or a team folder already set, which is never overwritten.
            if (!useExternalPath || string.IsNullOrWhiteSpace(externalPath))
            {
                return;
            }
            if (!Directory.Exists(externalPath))
            {
                return;
            }
            if (!string.IsNullOrEmpty(SharedProfileStorage.GetTeamProfilesPath()))
            {
                return;
            }

            SharedProfileStorage.SetTeamProfilesPath(externalPath);
            // The team set's profile names can now come from the new folder, so the toolbar and
            // this list are told to refresh them.
            ToolbarState.NotifyProfileNamesChanged();
            refreshTeamFolder();
            refreshProfileList();
            setStatus("Team folder set from the external path: " + externalPath);
        }

        public void RefreshLicenseStatus()
        {
            // Any exception from the licence check counts as no valid licence, so the screen still
            // shows the free-version text.
            bool valid = false;
            try
            {
                valid = LicenseChecker.IsLicenseValid();
            }
            catch
            {
            }
            if (valid)
            {
                _licenseStatusText.Text = "License: Pro License";
                _licenseStatusText.Foreground = Brushes.DarkGreen;
            }
            else
            {
                _licenseStatusText.Text = "License: Free Version (no valid license; enter it under Tools > Options > VelvoTec > License)";
                _licenseStatusText.Foreground = Brushes.DarkRed;
            }
        }

        //--------------------------------------------------------- options

        private static PropertyViewModel createViewModel(Option option)
        {
            PropertyViewModel vm = new PropertyViewModel();
            vm.Id = option.ToString();
            vm.Name = option.ToString();
            vm.Type = option.getType();
            // The default arrives as text and is turned into bool, int or string, so Value and
            // DefaultValue have the type the editors and storage expect.
            vm.DefaultValue = toTyped(option.getDefault(), option.getType());
            vm.Value = vm.DefaultValue;
            vm.EnumValues = option.getValues();
            vm.Order = option.ordinal();
            vm.GroupTitle = groupTitle(vm.Id);
            // The tooltip shows the raw default text; for example, a number option whose default
            // text is 4 shows its id followed by (default: 4).
            vm.Description = vm.Id + " (default: " + option.getDefault() + ")";
            if (vm.Type == Option.NUMBER)
            {
                // Number options accept no negative values; both the text box check in
                // createEditor and the message in checkValid rely on this minimum.
                vm.Minimum = 0;
            }
            return vm;
        }

        /// <summary>
        /// The group of an option, from the prefix of its name.
        /// </summary>
        private static string groupTitle(string id)
        {
            // The first matching prefix wins; an id starting with IND_ lands in Indentation, and
            // any id without a listed prefix lands in General.
            if (id.StartsWith("ALI_")) return "Alignment";
            if (id.StartsWith("IND_")) return "Indentation";
            if (id.StartsWith("LBA_")) return "Line break after";
            if (id.StartsWith("LBB_")) return "Line break before";
            if (id.StartsWith("LB_")) return "Line breaks";
            if (id.StartsWith("SP_")) return "Stored procedures";
            if (id.StartsWith("EDIT_")) return "Editing";
            return "General";
        }

        /// <summary>
        /// A profile value as the storage classes hand it over: bool, int or string.
        /// </summary>
        private static object toTyped(string value, string type)
        {
            // Only the text true, in any letter case, gives true; TRUE gives true, while yes, 1 or
            // null give false.
            if (type == Option.BOOLEAN)
            {
                return "true".Equals(value, StringComparison.OrdinalIgnoreCase);
            }
            if (type == Option.NUMBER)
            {
                // Text that is not a whole number gives 0, not the option's default; for example,
                // 12a gives 0.
                int i;
                return int.TryParse(value, out i) ? i : 0;
            }
            // A null text value becomes the empty string.
            return value ?? "";
        }

        /// <summary>
        /// The value that fits the option, or its default: a value-set option takes only a name of
        /// its set (DATABASE also a DB display text).
        /// </summary>
        private static object fitValue(PropertyViewModel vm, object value)
        {
            // A null value falls back to the default, as does an unknown name for a value-set
            // option further down.
            if (value == null)
            {
                return vm.DefaultValue;
            }
            if (vm.Type == Option.BOOLEAN)
            {
                // Values already of the right type pass through unchanged; anything else goes
                // through its text, so the string false becomes false.
                return value is bool ? value : toTyped(value.ToString(), vm.Type);
            }
            if (vm.Type == Option.NUMBER)
            {
                return value is int ? value : toTyped(value.ToString(), vm.Type);
            }
            // The text is trimmed and then compared case-insensitively, so a stored x with
            // surrounding spaces matches a set entry named X and is returned in the set's own
            // spelling.
            string text = value.ToString().Trim();
            // An option without a value set keeps any text.
            if (vm.EnumValues == null)
            {
                return text;
            }
            foreach (string name in vm.EnumValues)
            {
                if (name.Equals(text, StringComparison.OrdinalIgnoreCase))
                {
                    return name;
                }
            }
            // Only for the DATABASE option, a text that DB.checkGuiTextExists accepts is replaced
            // by the text of the DB.getFromGuiText result.
            if (vm.Id == Option.DATABASE.ToString() && DB.checkGuiTextExists(text))
            {
                return DB.getFromGuiText(text).ToString();
            }
            return vm.DefaultValue;
        }

        /// <summary>
        /// Each option takes the fitted stored value if the dictionary has its id, else its
        /// default; an empty dictionary therefore resets every option, which reset_Click relies on.
        /// </summary>
        private void applyValues(Dictionary<string, object> values)
        {
            foreach (PropertyViewModel vm in _properties)
            {
                object value;
                vm.Value = values.TryGetValue(vm.Id, out value) ? fitValue(vm, value) : vm.DefaultValue;
            }
            showValues();
        }

        /// <summary>
        /// Reads the view models, not the editors, so a number box with invalid text would
        /// contribute its last accepted value; checkValid stops saves while that is the case.
        /// </summary>
        private Dictionary<string, object> collectValues()
        {
            Dictionary<string, object> settings = new Dictionary<string, object>();
            foreach (PropertyViewModel vm in _properties)
            {
                settings[vm.Id] = vm.Value;
            }
            return settings;
        }

        //--------------------------------------------------------- profiles

        private void loadCurrentProfile()
        {
            // No team flag is passed here; selectProfile and clearTeamFolder_Click set the tool's
            // use-team setting through SharedProfileStorage before they call this.
            Dictionary<string, object> values = SharedProfileStorage.LoadProfile(_currentProfile, _nameToId, _propertyTypes);
            // The fallback applies only to local profiles, so an empty team profile shows the
            // defaults.
            if (values.Count == 0 && !_useTeam)
            {
                // No shared profile yet: the old per-user settings of SSMS 18/19/20, if any.
                values = ProfileStorage.LoadProfile(_currentProfile, _propertyTypes);
            }
            applyValues(values);

            // A profile without a stored name shows an empty name box.
            Dictionary<int, string> names = SharedProfileStorage.LoadProfileNames();
            string name;
            _profileNameBox.Text = names.TryGetValue(_currentProfile, out name) ? name : "";
            // Clears any status message left over from the previous profile.
            setStatus("");
        }

        private void refreshProfileList()
        {
            // Keys are L1-L5 for local and T1-T5 for team profiles; a missing key gets a default
            // name, so T2 shows as Team 2: Team 2.
            Dictionary<string, string> displayNames = ToolbarState.GetAllProfileDisplayNames();
            // Clearing and refilling the items changes the selection, which must not switch
            // profiles.
            _updating = true;
            try
            {
                _profileCombo.Items.Clear();
                for (int team = 0; team <= 1; team++)
                {
                    for (int i = 1; i <= 5; i++)
                    {
                        string key = (team == 1 ? "T" : "L") + i;
                        string name;
                        if (!displayNames.TryGetValue(key, out name))
                        {
                            name = (team == 1 ? "Team " : "Profile ") + i;
                        }
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = (team == 1 ? "Team " : "Local ") + i + ": " + name;
                        item.Tag = key;
                        _profileCombo.Items.Add(item);
                    }
                }
                // Items 0-4 are local 1-5 and items 5-9 are team 1-5; team profile 3, for example,
                // selects item 5 + 3 - 1 = 7.
                _profileCombo.SelectedIndex = (_useTeam ? 5 : 0) + _currentProfile - 1;
            }
            finally
            {
                _updating = false;
            }
        }

        private void profileCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 while the list is empty.
            if (_updating || _profileCombo.SelectedIndex < 0)
            {
                return;
            }
            int index = _profileCombo.SelectedIndex;
            // Reverses the index mapping: item 7 gives profile 7 % 5 + 1 = 3, and since 7 >= 5 it
            // is in the team set.
            selectProfile(index % 5 + 1, index >= 5);
        }

        /// <summary>
        /// Switches the profile the screen and the toolbar work on; a team profile needs an
        /// existing team folder.
        /// </summary>
        private void selectProfile(int profileNumber, bool useTeam)
        {
            // Picking the profile already shown does nothing.
            if (profileNumber == _currentProfile && useTeam == _useTeam)
            {
                return;
            }
            if (useTeam && !SharedProfileStorage.IsTeamProfileDirectoryAvailable())
            {
                MessageBox.Show("No Team Folder has been set or it is not accessible.\n\nUse Team → Set Team Folder to configure one.",
                                "Team Folder", MessageBoxButton.OK, MessageBoxImage.Warning);
                // Rebuilding the list selects the current profile again, which undoes the user's
                // pick in the combo box.
                refreshProfileList();
                return;
            }

            // The shared use-team setting is written only when it differs from the requested one.
            if (SharedProfileStorage.IsUseTeamProfile(SharedProfileStorage.ToolName) != useTeam)
            {
                SharedProfileStorage.SetUseTeamProfile(SharedProfileStorage.ToolName, useTeam);
            }
            _currentProfile = profileNumber;
            _useTeam = useTeam;
            // The fields are set above, so if this notification comes back through ProfileChanged,
            // toolbarState_ProfileChanged finds the same profile and does nothing.
            ToolbarState.NotifyProfileChanged(profileNumber, useTeam);
            loadCurrentProfile();
        }

        private void toolbarState_ProfileChanged(int profileNumber, bool isTeam)
        {
            // Posts the work to the control's dispatcher, so the WPF controls are changed on their
            // own thread and only after the current work has finished.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // Ignores a change that matches what is already shown, such as the one
                // selectProfile reported.
                if (profileNumber == _currentProfile && isTeam == _useTeam)
                {
                    return;
                }
                _currentProfile = profileNumber;
                _useTeam = isTeam;
                // The list is rebuilt to move the selection; _updating keeps this from calling
                // selectProfile.
                refreshProfileList();
                loadCurrentProfile();
            }));
        }

        private void toolbarState_ProfileNamesChanged()
        {
            Dispatcher.BeginInvoke(new System.Action(refreshProfileList));
        }

        private void subscribe()
        {
            if (_subscribed)
            {
                return;
            }
            ToolbarState.ProfileChanged += toolbarState_ProfileChanged;
            ToolbarState.ProfileNamesChanged += toolbarState_ProfileNamesChanged;
            _subscribed = true;
        }

        private void unsubscribe()
        {
            if (!_subscribed)
            {
                return;
            }
            ToolbarState.ProfileChanged -= toolbarState_ProfileChanged;
            ToolbarState.ProfileNamesChanged -= toolbarState_ProfileNamesChanged;
            _subscribed = false;
        }

        //--------------------------------------------------------- buttons

        private void save_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written while a number box holds an invalid entry.
            if (!checkValid())
            {
                return;
            }
            SharedProfileStorage.SaveProfile(_currentProfile, collectValues(), _idToName);

            // The name is saved only when it is non-empty and differs from the stored one; an
            // empty box leaves the stored name as it is.
            string newName = _profileNameBox.Text.Trim();
            Dictionary<int, string> names = SharedProfileStorage.LoadProfileNames();
            string oldName;
            if (newName.Length > 0 && (!names.TryGetValue(_currentProfile, out oldName) || oldName != newName))
            {
                names[_currentProfile] = newName;
                SharedProfileStorage.SaveProfileNames(names);
                ToolbarState.NotifyProfileNamesChanged();
                refreshProfileList();
            }
            setStatus("Saved " + profileLabel() + ".");
        }

        private void saveSnapshot_Click(object sender, RoutedEventArgs e)
        {
            if (!checkValid())
            {
                return;
            }
            // Stores a separate configuration copy of the current values; the profile itself is
            // not changed.
            SharedProfileStorage.SaveProfileSnapshot(_currentProfile, collectValues(), _idToName);
            setStatus("Configuration of " + profileLabel() + " saved.");
        }

        private void loadSnapshot_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, object> values = SharedProfileStorage.LoadProfileSnapshot(_currentProfile, _nameToId, _propertyTypes);
            // An empty result is treated as no configuration saved for this profile.
            if (values.Count == 0)
            {
                MessageBox.Show("No saved configuration was found for " + profileLabel() + ".",
                                "VelvoTec", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // Only the view changes; the stored profile stays as it was until Save.
            applyValues(values);
            setStatus("Configuration loaded; press Save to keep it in " + profileLabel() + ".");
        }

        private void reset_Click(object sender, RoutedEventArgs e)
        {
            // An empty dictionary makes applyValues give every option its default; storage is
            // untouched.
            applyValues(new Dictionary<string, object>());
            setStatus("Defaults shown; press Save to keep them in " + profileLabel() + ".");
        }

        private void setTeamFolder_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                dlg.Description = "Team profile folder";
                string current = SharedProfileStorage.GetTeamProfilesPath();
                // The dialog opens in the current team folder only if that folder still exists.
                if (!string.IsNullOrEmpty(current) && Directory.Exists(current))
                {
                    dlg.SelectedPath = current;
                }
                // Cancelling leaves the team folder as it was.
                if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                SharedProfileStorage.SetTeamProfilesPath(dlg.SelectedPath);
            }
            // Team profile names may differ in the new folder, so the toolbar and the list are
            // refreshed.
            ToolbarState.NotifyProfileNamesChanged();
            refreshTeamFolder();
            refreshProfileList();
            // A team profile that is on screen must be read again from the new folder.
            if (_useTeam)
            {
                loadCurrentProfile();
            }
        }

        private void clearTeamFolder_Click(object sender, RoutedEventArgs e)
        {
            // An empty path means no team folder, which refreshTeamFolder shows as (none).
            SharedProfileStorage.SetTeamProfilesPath("");
            refreshTeamFolder();
            if (_useTeam)
            {
                // Without a team folder only local profiles are left.
                SharedProfileStorage.SetUseTeamProfile(SharedProfileStorage.ToolName, false);
                _useTeam = false;
                // Keeps the same profile number, now in the local set.
                ToolbarState.NotifyProfileChanged(_currentProfile, false);
                loadCurrentProfile();
            }
            ToolbarState.NotifyProfileNamesChanged();
            refreshProfileList();
        }

        private void refreshTeamFolder()
        {
            // Three cases: no folder set, a folder that cannot be reached, or a usable folder.
            string path = SharedProfileStorage.GetTeamProfilesPath();
            if (string.IsNullOrEmpty(path))
            {
                _teamFolderText.Text = "(none)";
            }
            else if (!Directory.Exists(path))
            {
                _teamFolderText.Text = path + "  (not accessible: local profiles are used)";
            }
            else
            {
                _teamFolderText.Text = path;
            }
        }

        private string profileLabel()
        {
            return (_useTeam ? "team profile " : "local profile ") + _currentProfile;
        }

        private void setStatus(string text)
        {
            _statusText.Text = text;
        }

        private bool checkValid()
        {
            if (_invalid.Count == 0)
            {
                return true;
            }
            // Lists every id in _invalid, one per line; two bad number boxes, for example, give
            // two lines after the heading.
            MessageBox.Show("These options need a whole number of at least 0:\n\n" + string.Join("\n", _invalid),
                            "VelvoTec", MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
        }

        //--------------------------------------------------------- layout

        private UIElement buildLayout()
        {
            // The header and footer are docked before the scroll area is added, because a
            // DockPanel lets its last child fill the space that is left.
            DockPanel root = new DockPanel();
            root.Margin = new Thickness(8);

            // Profile, team folder, licence
            Grid header = new Grid();
            // Columns are label, stretching field, and two auto-width columns for the team folder
            // row's buttons; all four rows size to their content.
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            for (int r = 0; r < 4; r++)
            {
                header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            addToGrid(header, label("Profile:"), 0, 0);
            _profileCombo = new ComboBox();
            _profileCombo.Margin = new Thickness(4, 2, 4, 2);
            _profileCombo.SelectionChanged += profileCombo_SelectionChanged;
            addToGrid(header, _profileCombo, 0, 1);

            addToGrid(header, label("Name:"), 1, 0);
            _profileNameBox = new TextBox();
            _profileNameBox.Margin = new Thickness(4, 2, 4, 2);
            _profileNameBox.MaxLength = 50;
            addToGrid(header, _profileNameBox, 1, 1);

            addToGrid(header, label("Team folder:"), 2, 0);
            _teamFolderText = new TextBlock();
            _teamFolderText.Margin = new Thickness(4, 2, 4, 2);
            _teamFolderText.VerticalAlignment = VerticalAlignment.Center;
            _teamFolderText.TextTrimming = TextTrimming.CharacterEllipsis;
            addToGrid(header, _teamFolderText, 2, 1);
            addToGrid(header, button("Set Team Folder...", setTeamFolder_Click), 2, 2);
            addToGrid(header, button("Clear", clearTeamFolder_Click), 2, 3);

            _licenseStatusText = new TextBlock();
            _licenseStatusText.Margin = new Thickness(0, 6, 0, 6);
            _licenseStatusText.TextWrapping = TextWrapping.Wrap;
            addToGrid(header, _licenseStatusText, 3, 0);
            // The licence text spans all four columns and wraps.
            Grid.SetColumnSpan(_licenseStatusText, 4);

            DockPanel.SetDock(header, Dock.Top);
            root.Children.Add(header);

            // Buttons and status
            StackPanel footer = new StackPanel();
            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.Margin = new Thickness(0, 6, 0, 0);
            buttons.Children.Add(button("Save", save_Click));
            buttons.Children.Add(button("Save Configuration", saveSnapshot_Click));
            buttons.Children.Add(button("Load Configuration", loadSnapshot_Click));
            buttons.Children.Add(button("Reset to Defaults", reset_Click));
            footer.Children.Add(buttons);
            _statusText = new TextBlock();
            _statusText.Margin = new Thickness(0, 4, 0, 0);
            footer.Children.Add(_statusText);
            DockPanel.SetDock(footer, Dock.Bottom);
            root.Children.Add(footer);

            // One row per option, grouped
            StackPanel groups = new StackPanel();
            Dictionary<string, Grid> groupGrids = new Dictionary<string, Grid>();
            // Groups are created in the order their first option appears; a later option of an
            // existing group is added to that group's grid.
            foreach (PropertyViewModel vm in _properties)
            {
                Grid grid;
                if (!groupGrids.TryGetValue(vm.GroupTitle, out grid))
                {
                    grid = new Grid();
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(160) });
                    groupGrids[vm.GroupTitle] = grid;

                    Expander expander = new Expander();
                    expander.Header = vm.GroupTitle;
                    // Only the General group starts expanded.
                    expander.IsExpanded = vm.GroupTitle == "General";
                    expander.Margin = new Thickness(0, 2, 0, 2);
                    expander.Content = grid;
                    groups.Children.Add(expander);
                }

                // Each option adds one row at the end of its group's grid, with its name in the
                // first column and its editor in the fixed 160-pixel second column.
                int row = grid.RowDefinitions.Count;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                TextBlock name = label(vm.Name);
                name.ToolTip = vm.Description;
                addToGrid(grid, name, row, 0);
                FrameworkElement editor = createEditor(vm);
                editor.Margin = new Thickness(4, 1, 4, 1);
                editor.ToolTip = vm.Description;
                addToGrid(grid, editor, row, 1);
                // showValues finds the editor through this map by option id.
                _editors[vm.Id] = editor;
            }

            ScrollViewer scroll = new ScrollViewer();
            scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            scroll.Content = groups;
            // Added last, so it fills the space between header and footer.
            root.Children.Add(scroll);

            return root;
        }

        private FrameworkElement createEditor(PropertyViewModel vm)
        {
            // Bool options get a check box, options with a value set get a drop-down list, and all
            // others get a text box.
            if (vm.Type == Option.BOOLEAN)
            {
                CheckBox box = new CheckBox();
                box.VerticalAlignment = VerticalAlignment.Center;
                // Each handler writes only to its own view model and ignores changes made by
                // showValues.
                box.Checked += (s, e) => { if (!_updating) vm.Value = true; };
                box.Unchecked += (s, e) => { if (!_updating) vm.Value = false; };
                return box;
            }
            if (vm.EnumValues != null)
            {
                ComboBox combo = new ComboBox();
                combo.ItemsSource = vm.EnumValues;
                combo.SelectionChanged += (s, e) =>
                {
                    // SelectedItem is null when the shown value is not in the set, and the view
                    // model is then left unchanged.
                    if (!_updating && combo.SelectedItem != null) vm.Value = combo.SelectedItem.ToString();
                };
                return combo;
            }
            TextBox text = new TextBox();
            if (vm.MaxLength.HasValue)
            {
                text.MaxLength = vm.MaxLength.Value;
            }
            text.TextChanged += (s, e) =>
            {
                if (_updating) return;
                if (vm.Type == Option.NUMBER)
                {
                    int i;
                    // A number must parse and stay within the view model's limits; with Minimum 0,
                    // 12 is accepted and -3 is rejected.
                    bool ok = int.TryParse(text.Text.Trim(), out i)
                        && (!vm.Minimum.HasValue || i >= vm.Minimum.Value)
                        && (!vm.Maximum.HasValue || i <= vm.Maximum.Value);
                    // On success the value is stored and the error mark is removed; on failure the
                    // view model keeps its last accepted value, and the id stays in _invalid to
                    // block saving.
                    if (ok)
                    {
                        vm.Value = i;
                        _invalid.Remove(vm.Id);
                        text.ClearValue(Control.BackgroundProperty);
                    }
                    else
                    {
                        _invalid.Add(vm.Id);
                        text.Background = Brushes.MistyRose;
                    }
                }
                else
                {
                    // Text options take any text as typed.
                    vm.Value = text.Text;
                }
            };
            return text;
        }

        private void showValues()
        {
            _updating = true;
            try
            {
                // The editors are about to show values taken from the view models, so earlier
                // error marks no longer apply.
                _invalid.Clear();
                foreach (PropertyViewModel vm in _properties)
                {
                    // The editor type decides how the value is shown; a combo box is given the
                    // value's text, which selects the equal string in its value set.
                    FrameworkElement editor = _editors[vm.Id];
                    if (editor is CheckBox)
                    {
                        ((CheckBox)editor).IsChecked = vm.Value is bool && (bool)vm.Value;
                    }
                    else if (editor is ComboBox)
                    {
                        ((ComboBox)editor).SelectedItem = vm.Value == null ? null : vm.Value.ToString();
                    }
                    else if (editor is TextBox)
                    {
                        ((TextBox)editor).Text = vm.Value == null ? "" : vm.Value.ToString();
                        // Removes any error background left from earlier typing.
                        editor.ClearValue(Control.BackgroundProperty);
                    }
                }
            }
            finally
            {
                _updating = false;
            }
        }

        private static TextBlock label(string text)
        {
            TextBlock block = new TextBlock();
            block.Text = text;
            block.VerticalAlignment = VerticalAlignment.Center;
            block.Margin = new Thickness(0, 2, 4, 2);
            return block;
        }

        private static Button button(string text, RoutedEventHandler click)
        {
            Button b = new Button();
            b.Content = text;
            b.Margin = new Thickness(0, 2, 6, 2);
            b.Padding = new Thickness(8, 2, 8, 2);
            b.Click += click;
            return b;
        }

        private static void addToGrid(Grid grid, UIElement element, int row, int column)
        {
            // Sets the attached row and column before the element is added to the grid.
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }
    }
}
