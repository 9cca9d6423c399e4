/*
 * Decides whether a license is valid, and reads and writes the license fields that decision needs.
 * IsLicenseValid first tries a shared license.cfg in the folder SharedProfileStorage supplies,
 * then falls back to fields from GetLicenseData, which itself prefers shared pipe-separated
 * content over the local license.json. SaveLicenseData writes only the local JSON file, in the
 * shape that GetLicenseData's regular expressions read back. Each public method catches its own
 * exceptions and returns false, an empty LicenseData or nothing.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace ZallaVik.Utilities
{
    /// <summary>
    /// Empty-string defaults mean readers see "" rather than null for any field a source leaves
    /// out.
    /// </summary>
    public class LicenseData
    {
        public string Name1 { get; set; } = "";
        public string Name2 { get; set; } = "";
        public string LicenseType { get; set; } = "";
        public bool LifetimeFreeUpgrades { get; set; }
        public string FreeUpgradesEndDate { get; set; } = "";
        public string RegistrationKey { get; set; } = "";
    }

    public static class LicenseChecker
    {
        /// <summary>
        /// Both the read fallback and SaveLicenseData use this one local path.
        /// </summary>
        private static readonly string LicenseFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "VelvoTec",
            "license.json");

        /// <summary>
        /// Re-entrancy guard: while a check is running, a nested IsLicenseValid call returns false
        /// at once instead of recursing.
        /// </summary>
        private static bool _isChecking = false;

        public static bool IsLicenseValid()
        {
            if (_isChecking) return false;

            try
            {
                _isChecking = true;

                // Check shared team location first
                string sharedLicensePath = SharedProfileStorage.GetSharedLicensePath();
                string sharedLicenseFile = Path.Combine(sharedLicensePath, "license.cfg");
                // A shared file that exists but fails the key check does not end the search;
                // control falls through to the local license.
                if (File.Exists(sharedLicenseFile))
                {
                    com.velvotec.license.License lic = new com.velvotec.license.License(sharedLicenseFile, "SSMS");
                    if (lic.checklicenseKeyOK())
                        return true;
                }

                // Fall back to local license.json
                if (!File.Exists(LicenseFilePath))
                    return false;

                // GetLicenseData reads shared pipe-separated content first, so this branch can
                // validate shared fields even though only the local file's existence was tested.
                LicenseData data = GetLicenseData();
                if (string.IsNullOrWhiteSpace(data.Name1) || string.IsNullOrWhiteSpace(data.RegistrationKey))
                    return false;

                // An empty end date is passed when upgrades are lifetime, matching the empty
                // upgrades field that ParsePipeSeparatedLicense reads as lifetime.
                com.velvotec.license.License license = new com.velvotec.license.License(
                    data.Name1 ?? "",
                    data.Name2 ?? "",
                    data.LicenseType ?? "",
                    data.RegistrationKey ?? "",
                    data.LifetimeFreeUpgrades ? "" : (data.FreeUpgradesEndDate ?? ""),
                    "SSMS"
                );
                return license.checklicenseKeyOK();
            }
            catch
            {
                return false;
            }
            finally
            {
                _isChecking = false;
            }
        }

        public static LicenseData GetLicenseData()
        {
            try
            {
                // Read from shared team location first
                string sharedContent = SharedProfileStorage.ReadSharedLicenseFile();
                // Content without a '|' is treated as absent, and the local file is read instead.
                if (!string.IsNullOrWhiteSpace(sharedContent) && sharedContent.Contains("|"))
                {
                    return ParsePipeSeparatedLicense(sharedContent);
                }

                // Fall back to local license.json
                if (!File.Exists(LicenseFilePath))
                    return new LicenseData();

                string json = File.ReadAllText(LicenseFilePath);
                LicenseData data = new LicenseData();

                // Each field is pulled by its own regular expression rather than deserialized, so
                // missing keys keep their defaults; an empty string value never matches [^"]+ and
                // stays "".
                var nameMatch = System.Text.RegularExpressions.Regex.Match(json, "\"Name1\"\\s*:\\s*\"([^\"]+)\"");
                if (nameMatch.Success)
                    data.Name1 = nameMatch.Groups[1].Value;

                var name2Match = System.Text.RegularExpressions.Regex.Match(json, "\"Name2\"\\s*:\\s*\"([^\"]+)\"");
                if (name2Match.Success)
                    data.Name2 = name2Match.Groups[1].Value;

                var licenseTypeMatch = System.Text.RegularExpressions.Regex.Match(json, "\"LicenseType\"\\s*:\\s*\"([^\"]+)\"");
                if (licenseTypeMatch.Success)
                    data.LicenseType = licenseTypeMatch.Groups[1].Value;

                var keyMatch = System.Text.RegularExpressions.Regex.Match(json, "\"RegistrationKey\"\\s*:\\s*\"([^\"]+)\"");
                if (keyMatch.Success)
                    data.RegistrationKey = keyMatch.Groups[1].Value;

                // The boolean must be an unquoted true or false; a quoted "true" does not match,
                // and LifetimeFreeUpgrades stays false.
                var lifetimeMatch = System.Text.RegularExpressions.Regex.Match(json, "\"LifetimeFreeUpgrades\"\\s*:\\s*(true|false)");
                if (lifetimeMatch.Success)
                    data.LifetimeFreeUpgrades = lifetimeMatch.Groups[1].Value == "true";

                var endDateMatch = System.Text.RegularExpressions.Regex.Match(json, "\"FreeUpgradesEndDate\"\\s*:\\s*\"([^\"]+)\"");
                if (endDateMatch.Success)
                    data.FreeUpgradesEndDate = endDateMatch.Groups[1].Value;

                return data;
            }
            catch
            {
                return new LicenseData();
            }
        }

        /// <summary>
        /// Splits on '|' into Name1, Name2, LicenseType, RegistrationKey and the upgrades field, in
        /// that order; missing trailing parts keep their defaults, and parts after the fifth are
        /// ignored. Example: "A|B|Pro|K1|" gives five parts with an empty last one, so
        /// LifetimeFreeUpgrades is true; "A|B" sets only the two names. Parts are not trimmed.
        /// </summary>
        private static LicenseData ParsePipeSeparatedLicense(string content)
        {
            LicenseData data = new LicenseData();
            string[] parts = content.Split('|');
            if (parts.Length >= 1) data.Name1 = parts[0];
            if (parts.Length >= 2) data.Name2 = parts[1];
            if (parts.Length >= 3) data.LicenseType = parts[2];
            if (parts.Length >= 4) data.RegistrationKey = parts[3];
            if (parts.Length >= 5)
            {
                string upgrades = parts[4];
                if (string.IsNullOrWhiteSpace(upgrades))
                {
                    data.LifetimeFreeUpgrades = true;
                    data.FreeUpgradesEndDate = "";
                }
                else
                {
                    data.LifetimeFreeUpgrades = false;
                    data.FreeUpgradesEndDate = upgrades;
                }
            }
            return data;
        }

        /// <summary>
        /// Writes the six fields as hand-built JSON, creating the folder first; any failure is
        /// swallowed, so callers get no sign that nothing was written.
        /// </summary>
        public static void SaveLicenseData(LicenseData data)
        {
            try
            {
                string directory = Path.GetDirectoryName(LicenseFilePath);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                string json = "{\n" +
                    $"  \"Name1\": \"{EscapeJson(data.Name1 ?? "")}\",\n" +
                    $"  \"Name2\": \"{EscapeJson(data.Name2 ?? "")}\",\n" +
                    $"  \"LicenseType\": \"{EscapeJson(data.LicenseType ?? "")}\",\n" +
                    $"  \"LifetimeFreeUpgrades\": {(data.LifetimeFreeUpgrades ? "true" : "false")},\n" +
                    $"  \"FreeUpgradesEndDate\": \"{EscapeJson(data.FreeUpgradesEndDate ?? "")}\",\n" +
                    $"  \"RegistrationKey\": \"{EscapeJson(data.RegistrationKey ?? "")}\"\n" +
                    "}";
                File.WriteAllText(LicenseFilePath, json);
            }
            catch
            {
            }
        }

        private static string EscapeJson(string value)
        {
            // Backslashes are doubled before quotes are escaped; the other order would double the
            // backslash just added for each quote. Example: a"b becomes a\"b.
            return value?.Replace("\\", "\\\\").Replace("\"", "\\\"") ?? "";
        }
    }
}
