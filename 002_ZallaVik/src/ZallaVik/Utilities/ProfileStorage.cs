/*
 * Reads and writes per-profile settings and profile display names as JSON files in a fixed folder
 * under local application data. LoadProfile keeps only the properties listed in the caller's type
 * map and coerces each raw value to that type through ConvertValue, while SaveProfile writes keys
 * upper-cased. Loads fall back to empty or default results and saves swallow errors, so no method
 * here lets a disk or JSON exception reach the caller.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZallaVik.Utilities
{
    public static class ProfileStorage
    {
        private static readonly string SettingsFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "VelvoTec",
            "Settings");

        public static Dictionary<string, object> LoadProfile(int profileNumber, Dictionary<string, string> propertyTypes)
        {
            try
            {
                var filePath = GetProfileFilePath(profileNumber);
                if (!File.Exists(filePath))
                    return new Dictionary<string, object>();

                var json = File.ReadAllText(filePath);
                var settings = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                if (settings == null)
                    return new Dictionary<string, object>();

                // Copying into a case-insensitive dictionary lets the upper-case keys written by
                // SaveProfile match property IDs in any casing.
                var rawDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var kvp in settings)
                    rawDict[kvp.Key] = kvp.Value;

                var result = new Dictionary<string, object>();
                // Result keys take their casing from propertyTypes; file keys not in that map are
                // dropped, and listed properties absent from the file are left out rather than
                // defaulted.
                foreach (var kvp in propertyTypes)
                {
                    string propId = kvp.Key;
                    string propType = kvp.Value;

                    if (rawDict.TryGetValue(propId, out var rawValue))
                    {
                        result[propId] = ConvertValue(rawValue, propType);
                    }
                }

                return result;
            }
            catch (Exception)
            {
                return new Dictionary<string, object>();
            }
        }

        public static void SaveProfile(int profileNumber, Dictionary<string, object> settings)
        {
            try
            {
                EnsureDirectoryExists();

                // Ensure property ID keys are uppercase for DLL compatibility
                var uppercaseDict = new Dictionary<string, object>();
                // Keys that differ only by case collapse to one entry, and the later one in
                // enumeration order wins.
                foreach (var kvp in settings)
                {
                    uppercaseDict[kvp.Key.ToUpperInvariant()] = kvp.Value;
                }

                var filePath = GetProfileFilePath(profileNumber);
                var json = JsonConvert.SerializeObject(uppercaseDict, Formatting.Indented);
                File.WriteAllText(filePath, json);
            }
            catch (Exception)
            {
            }
        }

        public static Dictionary<int, string> LoadProfileNames()
        {
            // Defaults cover profiles 1 to 5; entries from the file overwrite them and any other
            // numbered entries are added, but the file cannot remove a default.
            var defaultNames = new Dictionary<int, string>
            {
                { 1, "Profile 1" },
                { 2, "Profile 2" },
                { 3, "Profile 3" },
                { 4, "Profile 4" },
                { 5, "Profile 5" }
            };

            try
            {
                var filePath = Path.Combine(SettingsFolder, "profile_names.json");
                if (File.Exists(filePath))
                {
                    var json = File.ReadAllText(filePath);
                    // Json.NET converts the string keys to int; a non-numeric key makes
                    // deserialization throw, and the catch then returns the defaults untouched.
                    var names = JsonConvert.DeserializeObject<Dictionary<int, string>>(json);
                    if (names != null)
                    {
                        foreach (var kvp in names)
                        {
                            defaultNames[kvp.Key] = kvp.Value;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return defaultNames;
        }

        public static void SaveProfileNames(Dictionary<int, string> names)
        {
            try
            {
                EnsureDirectoryExists();
                var filePath = Path.Combine(SettingsFolder, "profile_names.json");
                var json = JsonConvert.SerializeObject(names, Formatting.Indented);
                File.WriteAllText(filePath, json);
            }
            catch (Exception)
            {
            }
        }

        private static string GetProfileFilePath(int profileNumber)
        {
            return Path.Combine(SettingsFolder, $"profile{profileNumber}_settings.json");
        }

        private static void EnsureDirectoryExists()
        {
            if (!Directory.Exists(SettingsFolder))
            {
                Directory.CreateDirectory(SettingsFolder);
            }
        }

        /// <summary>
        /// Json.NET yields long, double, bool or string for plain JSON values, so each case tests
        /// those types before falling back to a general Convert call. Any conversion error returns
        /// the original value unchanged: for "boolean", the string "yes" makes bool.Parse throw and
        /// "yes" comes back.
        /// </summary>
        private static object ConvertValue(object value, string propType)
        {
            if (value == null)
                return null;

            try
            {
                switch (propType)
                {
                    case "boolean":
                        if (value is bool b) return b;
                        if (value is string s) return bool.Parse(s);
                        // A non-zero integer counts as true: 2 gives true and 0 gives false.
                        if (value is long l) return l != 0;
                        return Convert.ToBoolean(value);

                    case "number":
                        if (value is int i) return i;
                        if (value is long l2) return (int)l2;
                        // The cast truncates toward zero, so 3.7 becomes 3 and -3.7 becomes -3.
                        if (value is double d2) return (int)d2;
                        return Convert.ToInt32(value);

                    case "string":
                    // Unknown type names are handled as strings.
                    default:
                        return value?.ToString() ?? "";
                }
            }
            catch
            {
                return value;
            }
        }
    }
}
