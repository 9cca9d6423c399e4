/*
 * Holds the process-wide current profile number and the local-or-team choice, and relays change
 * notifications to subscribers through two static events. NotifyProfileChanged updates this state
 * before raising ProfileChanged, whereas the property setters change it silently.
 * GetAllProfileDisplayNames builds dropdown labels keyed L1–L5 and T1–T5 from profileNames.json
 * files in the shared and team folders, and falls back to generic names.
 */
using System;

namespace ZallaVik.Utilities
{
    public static class ToolbarState
    {
        private static int _currentProfile = 1;
        private static bool _useTeamProfile = false;
        /// <summary>
        /// Set once by EnsureInitialized and never cleared, so later calls do nothing.
        /// </summary>
        private static bool _isInitialized = false;

        public static event Action<int, bool> ProfileChanged;
        public static event Action ProfileNamesChanged;

        public static int CurrentProfile
        {
            get { return _currentProfile; }
            set { _currentProfile = value; }
        }

        public static bool UseTeamProfile
        {
            get { return _useTeamProfile; }
            set { _useTeamProfile = value; }
        }

        /// <summary>
        /// Ensure state is initialized.
        /// </summary>
        public static void EnsureInitialized()
        {
            if (_isInitialized)
                return;

            // The flag is set before the try, so a failure while reading the team setting is not
            // retried and the fields keep their prior values.
            _isInitialized = true;

            try
            {
                _useTeamProfile = SharedProfileStorage.IsUseTeamProfile(SharedProfileStorage.ToolName);
                _currentProfile = 1;
            }
            catch
            {
                // Ignore initialization errors
            }
        }

        /// <summary>
        /// Notify that profile was changed
        /// </summary>
        public static void NotifyProfileChanged(int profileNumber, bool isTeam)
        {
            _currentProfile = profileNumber;
            _useTeamProfile = isTeam;
            // Subscribers run synchronously on the caller's thread after the fields change; with
            // none attached, nothing is raised.
            ProfileChanged?.Invoke(profileNumber, isTeam);
        }

        /// <summary>
        /// Notify that profile names have been updated (e.g. after Save)
        /// </summary>
        public static void NotifyProfileNamesChanged()
        {
            ProfileNamesChanged?.Invoke();
        }

        /// <summary>
        /// Get all profile names for display in dropdown
        /// Returns dictionary: key = "L1".."L5" / "T1".."T5", value = display name
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> GetAllProfileDisplayNames()
        {
            var result = new System.Collections.Generic.Dictionary<string, string>();
            try
            {
                // Trust profileNames.json directly — it's the single source of truth for profile names.
                var localNames = LoadProfileNamesFromPath(SharedProfileStorage.GetSharedProfilesPath());
                for (int i = 1; i <= 5; i++)
                {
                    // Example: a shared file holding only {"profile2":"Dev"} gives L2 = Dev and
                    // "Profile n" for the other four.
                    result[$"L{i}"] = localNames.TryGetValue(i, out var name) ? name : $"Profile {i}";
                }

                var teamPath = SharedProfileStorage.GetTeamProfilesPath();
                // A null, empty or missing team folder yields the generic labels Team 1 to Team 5
                // without reading any file.
                if (!string.IsNullOrEmpty(teamPath) && System.IO.Directory.Exists(teamPath))
                {
                    var teamNames = LoadProfileNamesFromPath(teamPath);
                    for (int i = 1; i <= 5; i++)
                    {
                        result[$"T{i}"] = teamNames.TryGetValue(i, out var name) ? name : $"Team {i}";
                    }
                }
                else
                {
                    for (int i = 1; i <= 5; i++)
                        result[$"T{i}"] = $"Team {i}";
                }
            }
            catch
            {
                // Fallback to generic names — but still respect any valid entries from a prior partial load
                for (int i = 1; i <= 5; i++)
                {
                    // LoadProfileNamesFromPath swallows its own errors, so this catch covers
                    // failures from the SharedProfileStorage path lookups; labels already filled
                    // are kept, and only the gaps get generic names.
                    if (!result.ContainsKey($"L{i}")) result[$"L{i}"] = $"Profile {i}";
                    if (!result.ContainsKey($"T{i}")) result[$"T{i}"] = $"Team {i}";
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the keys profile1 to profile5 from profileNames.json by exact-case lookup into a
        /// map keyed 1 to 5; other keys are ignored, and a missing file or unparsable JSON gives an
        /// empty map.
        /// </summary>
        private static System.Collections.Generic.Dictionary<int, string> LoadProfileNamesFromPath(string directoryPath)
        {
            var names = new System.Collections.Generic.Dictionary<int, string>();
            try
            {
                string filePath = System.IO.Path.Combine(directoryPath, "profileNames.json");
                if (System.IO.File.Exists(filePath))
                {
                    var json = System.IO.File.ReadAllText(filePath);
                    var jObject = Newtonsoft.Json.Linq.JObject.Parse(json);
                    for (int i = 1; i <= 5; i++)
                    {
                        string key = $"profile{i}";
                        if (jObject[key] != null)
                        {
                            names[i] = jObject[key].ToString();
                        }
                    }
                }
            }
            catch { }
            return names;
        }
    }
}
