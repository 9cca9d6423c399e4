using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZallaVik.Utilities
{
    /// <summary>
    /// Migrates profiles from SSMS 18/19/20 per-user Settings/ folder to the shared team folder.
    /// Old files are converted from ID-based JSON keys to name-based JSON keys (SSMS 21/22 format).
    /// </summary>
    public static class MigrationService
    {
        /// <summary>
        /// Stored as the string "true" in the shared settings.json; any other value means migration
        /// will run again.
        /// </summary>
        private const string MIGRATION_FLAG = "SSMS181920SharedProfilesMigrated";

        /// <summary>
        /// Set by a migration run and left for the UI to show later; it stays null when no
        /// migration happened.
        /// </summary>
        public static string PendingMigrationMessage { get; set; }

        /// <summary>
        /// Migrate from old SSMS 18/19/20 per-user profile storage to shared team folder.
        /// Runs only once — skipped if migration flag is set.
        /// </summary>
        public static void MigrateIfNeeded(
            Dictionary<string, string> idToName,
            Dictionary<string, string> nameToId,
            Dictionary<string, string> propertyTypes)
        {
            try
            {
                // A failed migration is not flagged, so it is retried on the next call.
                if (IsMigrationComplete())
                    return;

                PerformMigration(idToName, nameToId, propertyTypes);
            }
            catch (Exception)
            {
                // Migration is best-effort
            }
        }

        /// <summary>
        /// Check if migration has already been performed by looking at shared settings.json.
        /// </summary>
        private static bool IsMigrationComplete()
        {
            try
            {
                if (!Directory.Exists(SharedProfileStorage.GetSharedProfilesPath()))
                    return false;

                string settingsPath = SharedProfileStorage.GetSharedSettingsPath();
                if (!File.Exists(settingsPath))
                    return false;

                string json = File.ReadAllText(settingsPath);
                // Deserialized as string-to-string, so a non-string value anywhere in
                // settings.json throws and counts as not migrated.
                var settings = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                return settings != null &&
                       settings.TryGetValue(MIGRATION_FLAG, out string flag) &&
                       flag == "true";
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Perform the actual migration: copy profiles, convert format, backup originals.
        /// </summary>
        private static void PerformMigration(
            Dictionary<string, string> idToName,
            Dictionary<string, string> nameToId,
            Dictionary<string, string> propertyTypes)
        {
            string sharedBasePath = SharedProfileStorage.GetSharedProfilesPath();
            // Checked before directories are created so the message can tell a fresh shared folder
            // from one the team already filled.
            bool sharedProfilesExist = Directory.Exists(sharedBasePath) &&
                                       SharedProfilesExist(sharedBasePath);

            // Create shared directories
            if (!Directory.Exists(sharedBasePath))
                Directory.CreateDirectory(sharedBasePath);

            string backupDir = Path.Combine(sharedBasePath, "OldSSMS181920");
            if (!Directory.Exists(backupDir))
                Directory.CreateDirectory(backupDir);

            // Convert and copy profiles
            MigrateProfiles(sharedBasePath, backupDir, idToName, propertyTypes);

            // Copy profile names
            MigrateProfileNames(sharedBasePath);

            // Migrate license
            MigrateLicense();

            // Set migration flag
            SetMigrationFlag();

            // Store message for deferred display; with no old profiles backed up there is nothing
            // to tell, and the message stays null
            if (!SharedProfilesExist(backupDir))
            {
                return;
            }
            if (!sharedProfilesExist)
            {
                PendingMigrationMessage = $"Your profiles have been migrated to:\n\n{sharedBasePath}\n\nA backup of your old profiles has been saved to:\n\n{backupDir}";
            }
            else
            {
                PendingMigrationMessage = $"Shared profiles already exist in:\n\n{sharedBasePath}\n\nA backup of your old SSMS 18/19/20 profiles has been saved to:\n\n{backupDir}";
            }
        }

        private static bool SharedProfilesExist(string profilesPath)
        {
            // Only profile1 to profile5 are counted; other files in the folder do not make shared
            // profiles exist.
            for (int p = 1; p <= 5; p++)
            {
                if (File.Exists(Path.Combine(profilesPath, $"profile{p}.json")))
                    return true;
            }
            return false;
        }

        private static void MigrateProfiles(
            string profilesPath,
            string backupPath,
            Dictionary<string, string> idToName,
            Dictionary<string, string> propertyTypes)
        {
            string oldSettingsFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "VelvoTec", "Settings");

            for (int p = 1; p <= 5; p++)
            {
                try
                {
                    string oldFile = Path.Combine(oldSettingsFolder, $"profile{p}_settings.json");
                    Dictionary<string, object> rawSettings = null;

                    if (File.Exists(oldFile))
                    {
                        var json = File.ReadAllText(oldFile);
                        rawSettings = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                    }

                    // Skip if no settings for this profile
                    if (rawSettings == null || rawSettings.Count == 0)
                        continue;

                    // Convert from ID-based to name-based JSON
                    string convertedJson = ConvertToNameBasedJson(rawSettings, idToName);

                    // Save to backup (OldSSMS181920/profile{N}.json)
                    string backupFile = Path.Combine(backupPath, $"profile{p}.json");
                    // The backup is always overwritten, but the shared file is written only when
                    // missing, so team profiles are never replaced.
                    File.WriteAllText(backupFile, convertedJson);

                    // Save to shared location only if it doesn't already exist (preserve team profiles)
                    string sharedFile = Path.Combine(profilesPath, $"profile{p}.json");
                    if (!File.Exists(sharedFile))
                    {
                        File.WriteAllText(sharedFile, convertedJson);
                    }
                }
                catch (Exception)
                {
                    // Skip this profile
                }
            }
        }

        /// <summary>
        /// Convert ID-based JSON (SSMS 18/19/20 format) to name-based JSON (SSMS 21/22 format).
        /// Skips metadata keys like RELEASE_GUI, OUTPUT_LANGUAGE, startList, endList.
        /// </summary>
        private static string ConvertToNameBasedJson(Dictionary<string, object> idBasedSettings, Dictionary<string, string> idToName)
        {
            var nameBasedSettings = new Dictionary<string, string>();

            foreach (var kvp in idBasedSettings)
            {
                string key = kvp.Key;

                // Skip metadata keys (not property definitions)
                if (key.Equals("RELEASE_GUI", StringComparison.OrdinalIgnoreCase) ||
                    key.Equals("OUTPUT_LANGUAGE", StringComparison.OrdinalIgnoreCase) ||
                    key.Equals("startList", StringComparison.OrdinalIgnoreCase) ||
                    key.Equals("endList", StringComparison.OrdinalIgnoreCase))
                    continue;

                // Get the ID
                string propertyId = key;

                // Convert ID to name if available
                string propertyName = propertyId;
                // IDs with no known name are kept as they are, so unknown properties survive the
                // conversion.
                if (idToName.TryGetValue(propertyId, out string name))
                {
                    propertyName = name;
                }

                // Store as string value (SSMS 21/22 format)
                nameBasedSettings[propertyName] = kvp.Value?.ToString() ?? "";
            }

            return JsonConvert.SerializeObject(nameBasedSettings, Formatting.Indented);
        }

        private static void MigrateProfileNames(string profilesPath)
        {
            try
            {
                string sharedPath = Path.Combine(profilesPath, "profileNames.json");
                var sharedNames = new Dictionary<string, string>();

                // Load existing shared names (may have team names already)
                if (File.Exists(sharedPath))
                {
                    string json = File.ReadAllText(sharedPath);
                    sharedNames = JsonConvert.DeserializeObject<Dictionary<string, string>>(json) ?? new Dictionary<string, string>();
                }

                // Also check old profile_names.json and merge any non-default names
                string oldNamesFile = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "VelvoTec", "profile_names.json");

                if (File.Exists(oldNamesFile))
                {
                    string oldJson = File.ReadAllText(oldNamesFile);
                    var oldNames = JsonConvert.DeserializeObject<Dictionary<string, string>>(oldJson);
                    if (oldNames != null)
                    {
                        foreach (var kvp in oldNames)
                        {
                            // Normalize key format: SSMS 18/19/20 used "1","2"... — normalize to "profile1","profile2"...
                            string normKey = kvp.Key;
                            // Keys like "3" become "profile3"; keys that are neither prefixed nor
                            // numeric are dropped.
                            if (!normKey.StartsWith("profile")) // handle plain numbers
                            {
                                if (int.TryParse(normKey, out int n))
                                    normKey = "profile" + n;
                                else
                                    continue;
                            }
                            // Only override if shared doesn't have this key or has the default
                            bool sharedHasDefault = !sharedNames.ContainsKey(normKey) ||
                                                    sharedNames[normKey] == $"Profile {normKey.Substring(7)}";
                            bool oldHasCustom = kvp.Value != $"Profile {normKey.Substring(7)}";
                            if (sharedHasDefault && oldHasCustom)
                                sharedNames[normKey] = kvp.Value;
                        }
                    }
                }

                // Ensure all 5 profiles have names
                for (int p = 1; p <= 5; p++)
                {
                    string key = "profile" + p;
                    if (!sharedNames.ContainsKey(key))
                        sharedNames[key] = "Profile " + p;
                }

                File.WriteAllText(sharedPath, JsonConvert.SerializeObject(sharedNames, Formatting.Indented));
            }
            catch (Exception)
            {
                // Skip profile names migration
            }
        }

        private static void MigrateLicense()
        {
            try
            {
                // If shared license.cfg already exists (e.g. team pre-deployed), don't overwrite
                string sharedLicenseCfg = Path.Combine(SharedProfileStorage.GetSharedLicensePath(), "license.cfg");
                // A shared licence with any pipe-delimited content is kept; an empty or malformed
                // file is overwritten.
                if (File.Exists(sharedLicenseCfg))
                {
                    string existing = File.ReadAllText(sharedLicenseCfg).Trim();
                    if (!string.IsNullOrWhiteSpace(existing) && existing.Contains("|"))
                        return; // already has valid content, preserve it
                }

                string oldLicense = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "VelvoTec", "license.json");

                if (!File.Exists(oldLicense))
                {
                    return;
                }

                // GetLicenseData reads the shared file first, but that only returns shared data
                // when it has a pipe, which was ruled out above, so this reads the local JSON.
                var data = LicenseChecker.GetLicenseData();
                // Skips only when both Name1 and key are blank; one of them is enough to write the
                // shared file.
                if (string.IsNullOrWhiteSpace(data.Name1) && string.IsNullOrWhiteSpace(data.RegistrationKey))
                    return;

                string upgrades = data.LifetimeFreeUpgrades ? "" : (data.FreeUpgradesEndDate ?? "");
                SharedProfileStorage.WriteSharedLicenseFile(
                    data.Name1 ?? "",
                    data.Name2 ?? "",
                    data.LicenseType ?? "",
                    data.RegistrationKey ?? "",
                    upgrades);
            }
            catch (Exception)
            {
                // Skip license migration
            }
        }

        /// <summary>
        /// Set the migration-complete flag in shared settings.json.
        /// </summary>
        private static void SetMigrationFlag()
        {
            try
            {
                string settingsPath = SharedProfileStorage.GetSharedSettingsPath();
                var settings = new Dictionary<string, string>();

                // Existing settings are merged so other keys in settings.json survive setting the
                // flag.
                if (File.Exists(settingsPath))
                {
                    string json = File.ReadAllText(settingsPath);
                    settings = JsonConvert.DeserializeObject<Dictionary<string, string>>(json) ?? new Dictionary<string, string>();
                }

                settings[MIGRATION_FLAG] = "true";

                string dir = SharedProfileStorage.GetSharedBasePath();
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                File.WriteAllText(settingsPath, JsonConvert.SerializeObject(settings, Formatting.Indented));
            }
            catch (Exception)
            {
                // Best-effort
            }
        }
    }
}
