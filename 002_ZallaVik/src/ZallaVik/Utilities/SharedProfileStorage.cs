/*
 * Keeps formatter profiles, profile names, a team-directory setting and a license line as files
 * under roaming application data. Profile reads and writes go through GetActiveProfilesPath. It
 * picks the configured team directory only when settings.json enables it for ToolName and that
 * directory exists; otherwise it uses the Profiles folder. Profiles are flat string-to-string
 * JSON: saving renames internal keys to display names through idToName, and loading maps them back
 * through nameToId and converts values by propertyTypes. Each method catches every exception, so a
 * failure surfaces only as a default, an empty result or a file left unwritten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZallaVik.Utilities
{
    /// <summary>
    /// Shared profile and settings storage under %APPDATA%\VelvoTec.
    /// Profiles and settings are stored in a JSON format alongside license.cfg.
    /// Supports UseTeamProfile toggle with a configured team profile directory.
    /// </summary>
    public static class SharedProfileStorage
    {
        /// <summary>
        /// Builds the settings key "&lt;ToolName&gt;_useTeamProfile" read by the profile methods;
        /// the default value gives the key SSMS18_useTeamProfile.
        /// </summary>
        public static string ToolName { get; set; } = "SSMS18";

        /// <summary>
        /// Gets the shared base directory: %APPDATA%\VelvoTec
        /// </summary>
        public static string GetSharedBasePath()
        {
            // The base folder is "VelvoTec" under roaming application data, not the folder named
            // in the summary; every shared path below derives from it.
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "VelvoTec");
        }

        /// <summary>
        /// Gets the shared profiles directory: %APPDATA%\VelvoTec\Profiles
        /// </summary>
        public static string GetSharedProfilesPath()
        {
            return Path.Combine(GetSharedBasePath(), "Profiles");
        }

        /// <summary>
        /// Gets the shared license directory: %APPDATA%\VelvoTec\License
        /// </summary>
        public static string GetSharedLicensePath()
        {
            return Path.Combine(GetSharedBasePath(), "License");
        }

        /// <summary>
        /// Gets the shared settings file.
        /// </summary>
        public static string GetSharedSettingsPath()
        {
            return Path.Combine(GetSharedBasePath(), "settings.json");
        }

        /// <summary>
        /// Gets the configured Team Profile directory.
        /// Returns null if not configured or invalid.
        /// </summary>
        public static string GetTeamProfilesPath()
        {
            // A missing file, a missing key, or a read or parse failure all give null. The value
            // is returned as stored, so the empty string written by SetTeamProfilesPath(null)
            // comes back empty, not null.
            try
            {
                string settingsFile = GetSharedSettingsPath();
                if (File.Exists(settingsFile))
                {
                    string json = File.ReadAllText(settingsFile);
                    var root = JObject.Parse(json);
                    JToken val;
                    if (root.TryGetValue("teamProfileDirectory", out val))
                    {
                        return val.ToString();
                    }
                }
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Sets the configured Team Profile directory.
        /// </summary>
        public static void SetTeamProfilesPath(string path)
        {
            // Reads the whole settings object and rewrites it, so other keys such as the per-tool
            // flags survive. If the existing file is not a JSON object, Parse throws and nothing
            // is written.
            try
            {
                string settingsFile = GetSharedSettingsPath();
                JObject root;
                if (File.Exists(settingsFile))
                {
                    string json = File.ReadAllText(settingsFile);
                    root = JObject.Parse(json);
                }
                else
                {
                    root = new JObject();
                }

                root["teamProfileDirectory"] = path ?? "";

                // Creates the base folder on first save, because WriteAllText does not create
                // missing directories.
                string dir = Path.GetDirectoryName(settingsFile);
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                File.WriteAllText(settingsFile, root.ToString(Formatting.Indented));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Gets whether the tool is configured to use the Team Profile directory.
        /// </summary>
        public static bool IsUseTeamProfile(string toolName)
        {
            // Value<bool> converts the stored token; a token that can't be converted throws and
            // ends in false, just as a missing file or key does.
            try
            {
                string settingsFile = GetSharedSettingsPath();
                if (File.Exists(settingsFile))
                {
                    string json = File.ReadAllText(settingsFile);
                    var root = JObject.Parse(json);
                    string key = toolName + "_useTeamProfile";
                    JToken val;
                    if (root.TryGetValue(key, out val))
                    {
                        return val.Value<bool>();
                    }
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Sets whether the tool should use the Team Profile directory.
        /// </summary>
        public static void SetUseTeamProfile(string toolName, bool useTeam)
        {
            // Uses the same read-modify-write as SetTeamProfilesPath, under the per-tool key. For
            // example, toolName SSMS18 with true stores "SSMS18_useTeamProfile": true.
            try
            {
                string settingsFile = GetSharedSettingsPath();
                JObject root;
                if (File.Exists(settingsFile))
                {
                    string json = File.ReadAllText(settingsFile);
                    root = JObject.Parse(json);
                }
                else
                {
                    root = new JObject();
                }

                string key = toolName + "_useTeamProfile";
                root[key] = useTeam;

                string dir = Path.GetDirectoryName(settingsFile);
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                File.WriteAllText(settingsFile, root.ToString(Formatting.Indented));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Gets the active profiles directory based on UseTeamProfile setting.
        /// </summary>
        public static string GetActiveProfilesPath(string toolName)
        {
            // The team folder is used only if the flag is on and the folder is non-empty and
            // exists. A team folder that has been removed or is unreachable sends reads and writes
            // back to the shared Profiles folder without any error.
            if (IsUseTeamProfile(toolName))
            {
                string teamDir = GetTeamProfilesPath();
                if (!string.IsNullOrEmpty(teamDir) && Directory.Exists(teamDir))
                {
                    return teamDir;
                }
            }
            return GetSharedProfilesPath();
        }

        /// <summary>
        /// Checks if the configured Team Profile directory exists.
        /// </summary>
        public static bool IsTeamProfileDirectoryAvailable()
        {
            string teamDir = GetTeamProfilesPath();
            // Applies the same test as GetActiveProfilesPath but ignores the per-tool flag.
            return !string.IsNullOrEmpty(teamDir) && Directory.Exists(teamDir);
        }

        /// <summary>
        /// Loads profile settings from a shared profile file (JSON key-based).
        /// </summary>
        public static Dictionary<string, object> LoadProfile(
            int profileNumber,
            Dictionary<string, string> nameToId,
            Dictionary<string, string> propertyTypes)
        {
            // Result keys compare case-insensitively. A missing or unreadable profile file gives
            // an empty dictionary, not null.
            var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            try
            {
                string profilesDir = GetActiveProfilesPath(ToolName);
                string jsonFile = Path.Combine(profilesDir, string.Format("profile{0}.json", profileNumber));
                if (!File.Exists(jsonFile)) return result;

                string content = File.ReadAllText(jsonFile);
                // The file must be a flat object of string values; nested objects or arrays make
                // deserialization throw, and the catch then returns the still-empty result.
                var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
                if (dict == null) return result;

                // Normalize keys to API property names
                var jsonProps = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // Copying into a case-insensitive dictionary lets "abc" and "ABC" match the same
                // property; when two keys differ only in case, the later one wins.
                foreach (var kvp in dict)
                {
                    jsonProps[kvp.Key] = kvp.Value;
                }

                // Only properties listed in propertyTypes are returned, and JSON keys that match
                // none of them are ignored.
                foreach (var kvp in propertyTypes)
                {
                    string apiProp = kvp.Key;
                    string propType = kvp.Value;
                    string val;

                    // A value stored under the API name itself is taken first; only if that is
                    // absent is the display name tried.
                    if (jsonProps.TryGetValue(apiProp, out val))
                    {
                        result[apiProp] = ConvertStringToTyped(val, propType);
                    }
                    else
                    {
                        // Reverse search: mapped name
                        foreach (var nKvp in nameToId)
                        {
                            // nameToId maps display name to API name, so the first entry whose
                            // value is this property supplies the name to look up. The loop stops
                            // at that first match even when the file lacks that name, so a second
                            // display name for the same property is never tried.
                            if (nKvp.Value.Equals(apiProp, StringComparison.OrdinalIgnoreCase))
                            {
                                if (jsonProps.TryGetValue(nKvp.Key, out val))
                                {
                                    result[apiProp] = ConvertStringToTyped(val, propType);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            return result;
        }

        /// <summary>
        /// Saves profile settings directly to the shared profile JSON file.
        /// </summary>
        public static void SaveProfile(
            int profileNumber,
            Dictionary<string, object> settings,
            Dictionary<string, string> idToName)
        {
            try
            {
                string profilesDir = GetActiveProfilesPath(ToolName);
                // Creates the active folder if needed; when the team folder is unavailable, this
                // is the shared Profiles folder.
                if (!Directory.Exists(profilesDir))
                    Directory.CreateDirectory(profilesDir);

                var dict = new Dictionary<string, string>();
                foreach (var kvp in settings)
                {
                    string key = kvp.Key;

                    // Ignore certain keys
                    if (key.Equals("RELEASE_GUI", StringComparison.OrdinalIgnoreCase) ||
                        key.Equals("OUTPUT_LANGUAGE", StringComparison.OrdinalIgnoreCase) ||
                        key.Equals("startList", StringComparison.OrdinalIgnoreCase) ||
                        key.Equals("endList", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // A key found in idToName is written under its display name, otherwise under
                    // itself; LoadProfile's reverse lookup turns it back. If two keys map to the
                    // same display name, the later one overwrites the earlier.
                    string jsonKey = key;
                    string mappedName;
                    if (idToName.TryGetValue(key, out mappedName))
                    {
                        jsonKey = mappedName;
                    }

                    // Values are stored as text through ToString, so true becomes "True" and 4
                    // becomes "4". Null becomes an empty string, which ConvertStringToTyped later
                    // reads as false, 0 or "" depending on the type.
                    dict[jsonKey] = kvp.Value?.ToString() ?? "";
                }

                // Overwrites profileN.json as a whole, so properties missing from settings drop
                // out of the file.
                string jsonFile = Path.Combine(profilesDir, string.Format("profile{0}.json", profileNumber));
                string jsonContent = JsonConvert.SerializeObject(dict, Formatting.Indented);
                File.WriteAllText(jsonFile, jsonContent);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Loads profile names from the active profiles directory.
        /// </summary>
        public static Dictionary<int, string> LoadProfileNames()
        {
            // Defaults are "Team 1" to "Team 5" when the flag is on for ToolName, and "Profile 1"
            // to "Profile 5" otherwise. Only numbers 1 to 5 are ever returned.
            string prefix = IsUseTeamProfile(ToolName) ? "Team" : "Profile";
            var names = new Dictionary<int, string>
            {
                { 1, prefix + " 1" },
                { 2, prefix + " 2" },
                { 3, prefix + " 3" },
                { 4, prefix + " 4" },
                { 5, prefix + " 5" }
            };

            try
            {
                string profilesDir = GetActiveProfilesPath(ToolName);
                string namesFile = Path.Combine(profilesDir, "profileNames.json");
                if (File.Exists(namesFile))
                {
                    string content = File.ReadAllText(namesFile);
                    var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
                    if (dict != null)
                    {
                        foreach (var kvp in dict)
                        {
                            string key = kvp.Key;
                            int num = 0;
                            // Accepts keys like "profile3", the form SaveProfileNames writes, or a
                            // bare "3"; Substring(7) skips the seven letters of "profile". Numbers
                            // outside 1 to 5 and any other keys are ignored.
                            if (key.StartsWith("profile") && int.TryParse(key.Substring(7), out num))
                            {
                                if (names.ContainsKey(num))
                                    names[num] = kvp.Value;
                            }
                            else if (int.TryParse(key, out num))
                            {
                                if (names.ContainsKey(num))
                                    names[num] = kvp.Value;
                            }
                        }
                        // Returning here means the local copy is never read once the active folder
                        // has a names file, even if that file holds only {}.
                        return names;
                    }
                }

                // Without a team profile, fall back to the local profile_names.json
                if (!IsUseTeamProfile(ToolName))
                {
                    // This file lives under local rather than roaming application data, and it is
                    // the copy SaveProfileNames writes on every save.
                    string localFile = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "VelvoTec", "profile_names.json");
                    if (File.Exists(localFile))
                    {
                        string content = File.ReadAllText(localFile);
                        var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
                        if (dict != null)
                        {
                            foreach (var kvp in dict)
                            {
                                string key = kvp.Key;
                                int num = 0;
                                if (key.StartsWith("profile") && int.TryParse(key.Substring(7), out num))
                                {
                                    if (names.ContainsKey(num))
                                        names[num] = kvp.Value;
                                }
                                else if (int.TryParse(key, out num))
                                {
                                    if (names.ContainsKey(num))
                                        names[num] = kvp.Value;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            return names;
        }

        /// <summary>
        /// Saves profile names to the active profiles directory.
        /// </summary>
        public static void SaveProfileNames(Dictionary<int, string> profileNames)
        {
            try
            {
                var dict = new Dictionary<string, string>();
                foreach (var kvp in profileNames)
                {
                    // Writes keys as "profile" plus the number, so 2 becomes "profile2", which
                    // LoadProfileNames parses back.
                    dict["profile" + kvp.Key.ToString()] = kvp.Value;
                }

                string content = JsonConvert.SerializeObject(dict, Formatting.Indented);

                // Save to active directory
                string profilesDir = GetActiveProfilesPath(ToolName);
                string namesFile = Path.Combine(profilesDir, "profileNames.json");
                string dir = Path.GetDirectoryName(namesFile);
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                File.WriteAllText(namesFile, content);

                // Always save a copy to the local application data folder
                string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // The same content goes to both places, so the local copy holds team names while
                // the team folder is active; LoadProfileNames reads the local copy only when the
                // flag is off.
                string localDir = Path.Combine(localAppData, "VelvoTec");
                if (!Directory.Exists(localDir))
                    Directory.CreateDirectory(localDir);
                File.WriteAllText(Path.Combine(localDir, "profile_names.json"), content);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Read license file line string.
        /// </summary>
        public static string ReadSharedLicenseFile()
        {
            try
            {
                // Returns the trimmed file content, or null when the file is missing, blank or
                // unreadable.
                string licPath = Path.Combine(GetSharedLicensePath(), "license.cfg");
                if (File.Exists(licPath))
                {
                    string lineStr = File.ReadAllText(licPath).Trim();
                    if (!string.IsNullOrWhiteSpace(lineStr)) return lineStr;
                }
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Save license file line string.
        /// </summary>
        public static void WriteSharedLicenseFile(string firstName, string lastName, string licenseType, string registrationKey, string upgradeLimit)
        {
            try
            {
                string licDir = GetSharedLicensePath();
                if (!Directory.Exists(licDir)) Directory.CreateDirectory(licDir);
                string licPath = Path.Combine(licDir, "license.cfg");
                // Fields are joined with '|' and the last one is followed by a trailing '|', so
                // fields A, B, C, D, E give "A|B|C|D|E|".
                string fileContent = firstName + "|" + lastName + "|" + licenseType + "|" + registrationKey + "|" + upgradeLimit + "|";
                File.WriteAllText(licPath, fileContent);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Save profile snapshot (save configuration button) to JSON.
        /// </summary>
        public static void SaveProfileSnapshot(int profileNumber, Dictionary<string, object> settings, Dictionary<string, string> idToName)
        {
            // Uses the same key filtering and name mapping as SaveProfile but writes
            // profileN_save.json, so a snapshot never overwrites the working profileN.json in the
            // same folder.
            try
            {
                string profilesDir = GetActiveProfilesPath(ToolName);
                if (!Directory.Exists(profilesDir))
                    Directory.CreateDirectory(profilesDir);

                var dict = new Dictionary<string, string>();
                foreach (var kvp in settings)
                {
                    string key = kvp.Key;

                    // Ignore certain keys
                    if (key.Equals("RELEASE_GUI", StringComparison.OrdinalIgnoreCase) ||
                        key.Equals("OUTPUT_LANGUAGE", StringComparison.OrdinalIgnoreCase) ||
                        key.Equals("startList", StringComparison.OrdinalIgnoreCase) ||
                        key.Equals("endList", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    string jsonKey = key;
                    string mappedName;
                    if (idToName.TryGetValue(key, out mappedName))
                    {
                        jsonKey = mappedName;
                    }

                    dict[jsonKey] = kvp.Value?.ToString() ?? "";
                }

                string jsonFile = Path.Combine(profilesDir, string.Format("profile{0}_save.json", profileNumber));
                string jsonContent = JsonConvert.SerializeObject(dict, Formatting.Indented);
                File.WriteAllText(jsonFile, jsonContent);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Load profile snapshot from JSON.
        /// </summary>
        public static Dictionary<string, object> LoadProfileSnapshot(int profileNumber, Dictionary<string, string> nameToId, Dictionary<string, string> propertyTypes)
        {
            // Works like LoadProfile but reads profileN_save.json; a missing or malformed snapshot
            // gives an empty dictionary.
            var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            try
            {
                string profilesDir = GetActiveProfilesPath(ToolName);
                string jsonFile = Path.Combine(profilesDir, string.Format("profile{0}_save.json", profileNumber));
                if (!File.Exists(jsonFile)) return result;

                string jsonContent = File.ReadAllText(jsonFile);
                var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent);
                if (dict == null) return result;

                // Normalize keys to API property names
                var jsonProps = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var kvp in dict)
                {
                    jsonProps[kvp.Key] = kvp.Value;
                }

                foreach (var kvp in propertyTypes)
                {
                    string apiProp = kvp.Key;
                    string propType = kvp.Value;
                    string val;

                    if (jsonProps.TryGetValue(apiProp, out val))
                    {
                        result[apiProp] = ConvertStringToTyped(val, propType);
                    }
                    else
                    {
                        // Reverse search: mapped name
                        foreach (var nKvp in nameToId)
                        {
                            if (nKvp.Value.Equals(apiProp, StringComparison.OrdinalIgnoreCase))
                            {
                                if (jsonProps.TryGetValue(nKvp.Key, out val))
                                {
                                    result[apiProp] = ConvertStringToTyped(val, propType);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            return result;
        }

        /// <summary>
        /// Type names match exactly and case-sensitively, and any other type, including null,
        /// returns the text unchanged. Values that don't parse become false or 0 rather than
        /// failing: "yes" as boolean gives false, and "4.5" as number gives 0, because only whole
        /// values in int range parse.
        /// </summary>
        private static object ConvertStringToTyped(string value, string propType)
        {
            if (value == null) return null;
            try
            {
                switch (propType)
                {
                    case "boolean":
                        bool b;
                        if (bool.TryParse(value, out b))
                            return b;
                        return false;
                    case "number":
                        int i;
                        if (int.TryParse(value, out i))
                            return i;
                        return 0;
                    case "string":
                    default:
                        return value;
                }
            }
            catch { return value; }
        }
    }
}
