/*
 * Exercises profile storage: shared profiles written under display names and read back typed by
 * id, the per-tool team folder switch, profile names with their fallbacks, the older local
 * ProfileStorage, and the one-off migration of old local settings. Every test starts from an empty
 * temporary home, so names such as 'Profile 2' or 'Team 1' are the defaults returned when no file
 * names that profile. The Settings helper adds RELEASE_GUI and endList, which the tests expect to
 * be left out on save.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using ZallaVik.Utilities;

namespace ZallaVik.Tests
{
    public class StorageTests : TempHome
    {
        /// <summary>
        /// Only CASE_KEYWORD has a display name; the other ids still round-trip below, so an id
        /// with no entry is expected to keep its id.
        /// </summary>
        static readonly Dictionary<string, string> IdToName = new Dictionary<string, string> { { "CASE_KEYWORD", "Keyword case" } };
        static readonly Dictionary<string, string> NameToId = new Dictionary<string, string> { { "Keyword case", "CASE_KEYWORD" } };
        /// <summary>
        /// The type each id is read back as; RELEASE_GUI has a type here, yet the loads below
        /// expect it never to come back.
        /// </summary>
        static readonly Dictionary<string, string> Types = new Dictionary<string, string>
        {
            { "CASE_KEYWORD", "string" }, { "LB_PAGEWIDTH", "number" }, { "IND_CASE_ELSE", "boolean" }, { "RELEASE_GUI", "string" }
        };

        /// <summary>
        /// The map an options page hands over, with two entries that are not settings to be stored.
        /// </summary>
        static Dictionary<string, object> Settings(string keywordCase, int width)
        {
            return new Dictionary<string, object>
            {
                { "CASE_KEYWORD", keywordCase }, { "LB_PAGEWIDTH", width }, { "IND_CASE_ELSE", true }, { "RELEASE_GUI", "9" }, { "endList", "x" }
            };
        }

        static string Profiles(string file)
        {
            // Files in the shared profiles folder, e.g. profile3.json or profileNames.json.
            return Path.Combine(SharedProfileStorage.GetSharedProfilesPath(), file);
        }

        [Fact]
        public void SharedProfile_AndSnapshot_SaveLoad_ByName_Typed_SkippingMetadata()
        {
            // Profile and snapshot share number 3 but must be separate files, since their loads
            // below return different values.
            SharedProfileStorage.SaveProfile(3, Settings("LOWER", 80), IdToName);
            SharedProfileStorage.SaveProfileSnapshot(3, Settings("UPPER", 120), IdToName);

            // The saved file holds CASE_KEYWORD only under its display name, and the two extra
            // entries not at all.
            JObject file = JObject.Parse(File.ReadAllText(Profiles("profile3.json")));
            Assert.Equal("LOWER", (string)file["Keyword case"]);
            Assert.Null(file["CASE_KEYWORD"]);
            Assert.Null(file["RELEASE_GUI"]);
            Assert.Null(file["endList"]);

            var profile = SharedProfileStorage.LoadProfile(3, NameToId, Types);
            // Assert.Equal compares boxed values, so the width must come back as the int 80, not
            // as a long or a string.
            Assert.Equal(new object[] { "LOWER", 80, true, false }, new[] { profile["CASE_KEYWORD"], profile["LB_PAGEWIDTH"], profile["IND_CASE_ELSE"], profile.ContainsKey("RELEASE_GUI") });
            var snapshot = SharedProfileStorage.LoadProfileSnapshot(3, NameToId, Types);
            Assert.Equal(new object[] { "UPPER", 120, true, false }, new[] { snapshot["CASE_KEYWORD"], snapshot["LB_PAGEWIDTH"], snapshot["IND_CASE_ELSE"], snapshot.ContainsKey("RELEASE_GUI") });
            // A profile never saved loads as an empty map rather than throwing.
            Assert.Empty(SharedProfileStorage.LoadProfile(4, NameToId, Types));
        }

        [Fact]
        public void TeamFolder_OnAndOff_SwitchesProfilesAndNames()
        {
            // The team path is set before the folder exists, so the first check sees a missing
            // folder.
            string team = Path.Combine(Root, "team");
            SharedProfileStorage.SetTeamProfilesPath(team);
            SharedProfileStorage.SaveProfile(1, Settings("LOWER", 80), IdToName);
            SharedProfileStorage.SaveProfileNames(new Dictionary<int, string> { { 1, "Mine" } });

            // Team use is switched on for SSMS18 only, the tool name TempHome sets.
            SharedProfileStorage.SetUseTeamProfile("SSMS18", true);
            // Team folder not there yet: the local profiles stay active.
            Assert.Equal(SharedProfileStorage.GetSharedProfilesPath(), SharedProfileStorage.GetActiveProfilesPath("SSMS18"));
            // Once the folder exists, the team path and the active path both point at it.
            Directory.CreateDirectory(team);
            Assert.Equal(team, SharedProfileStorage.GetTeamProfilesPath());
            Assert.Equal(team, SharedProfileStorage.GetActiveProfilesPath("SSMS18"));
            // The team folder has no profile 1 and no names file, so the load is empty and the
            // name is the team default.
            Assert.Empty(SharedProfileStorage.LoadProfile(1, NameToId, Types));
            Assert.Equal("Team 1", SharedProfileStorage.LoadProfileNames()[1]);

            // While team use is on, saves of profiles and names go to the team folder.
            SharedProfileStorage.SaveProfile(1, Settings("UPPER", 120), IdToName);
            SharedProfileStorage.SaveProfileNames(new Dictionary<int, string> { { 1, "Ours" } });
            Assert.Equal("UPPER", SharedProfileStorage.LoadProfile(1, NameToId, Types)["CASE_KEYWORD"]);
            Assert.Equal("Ours", SharedProfileStorage.LoadProfileNames()[1]);
            // The switch is kept per tool: another tool stays off.
            Assert.False(SharedProfileStorage.IsUseTeamProfile("DBEAVER"));

            // Switching off keeps the team path but brings back the local profile and name,
            // untouched by the team saves above.
            SharedProfileStorage.SetUseTeamProfile("SSMS18", false);
            Assert.Equal(team, SharedProfileStorage.GetTeamProfilesPath());
            Assert.Equal("LOWER", SharedProfileStorage.LoadProfile(1, NameToId, Types)["CASE_KEYWORD"]);
            Assert.Equal("Mine", SharedProfileStorage.LoadProfileNames()[1]);
        }

        [Fact]
        public void ProfileNames_Saved_ElseLocalCopy_ElseDefaults()
        {
            // With no names file the default 'Profile N' is given.
            Assert.Equal("Profile 2", SharedProfileStorage.LoadProfileNames()[2]);
            // Saving only profile 2's name leaves profile 1 at its default.
            SharedProfileStorage.SaveProfileNames(new Dictionary<int, string> { { 2, "Two" } });
            var names = SharedProfileStorage.LoadProfileNames();
            Assert.Equal(new[] { "Profile 1", "Two" }, new[] { names[1], names[2] });

            // Without the shared names file the local copy is read, bare numbers as keys too.
            File.Delete(Profiles("profileNames.json"));
            // The local copy mixes keys '3' and 'profile4', and '9' lies past the last slot.
            Write(Local("VelvoTec", "profile_names.json"), "{\"3\": \"Three\", \"profile4\": \"Four\", \"9\": \"Nine\"}");
            names = SharedProfileStorage.LoadProfileNames();
            // Profile 5 has no entry and gets its default; the count of 5 shows the '9' entry is
            // not added as a sixth name.
            Assert.Equal(new[] { "Three", "Four", "Profile 5" }, new[] { names[3], names[4], names[5] });
            Assert.Equal(5, names.Count);
        }

        [Fact]
        public void ProfileStorage_SavesUpperCaseIds_LoadsTyped_AndNames()
        {
            // Ids go in lower case; the file written under the local VelvoTec Settings folder must
            // hold them upper-cased.
            ProfileStorage.SaveProfile(2, new Dictionary<string, object> { { "case_keyword", "LOWER" }, { "lb_pagewidth", 80 }, { "ind_case_else", true } });
            Assert.Contains("\"CASE_KEYWORD\"", File.ReadAllText(Local("VelvoTec", "Settings", "profile2_settings.json")));
            var profile = ProfileStorage.LoadProfile(2, Types);
            // Exactly the three saved ids come back, each in the type Types gives, with the width
            // as an int.
            Assert.Equal(new object[] { "LOWER", 80, true, 3 }, new object[] { profile["CASE_KEYWORD"], profile["LB_PAGEWIDTH"], profile["IND_CASE_ELSE"], profile.Count });
            // Profile 1 has no settings file and loads empty.
            Assert.Empty(ProfileStorage.LoadProfile(1, Types));

            // ProfileStorage keeps its own names with the same 'Profile N' default for profiles
            // not named.
            ProfileStorage.SaveProfileNames(new Dictionary<int, string> { { 2, "Two" } });
            var names = ProfileStorage.LoadProfileNames();
            Assert.Equal(new[] { "Profile 1", "Two" }, new[] { names[1], names[2] });
        }

        [Fact]
        public void Migration_MovesOldProfilesAndNames_OnceOnly()
        {
            // A first start with no old profiles has nothing to tell.
            MigrationService.PendingMigrationMessage = null;
            // With no old local files, migration runs but leaves no message.
            MigrationService.MigrateIfNeeded(IdToName, NameToId, Types);
            Assert.Null(MigrationService.PendingMigrationMessage);
            // Removed so the next call runs as a first start again; the second start further down
            // keeps it and expects nothing moved.
            File.Delete(SharedProfileStorage.GetSharedSettingsPath());

            // An old profile 1 including RELEASE_GUI, which the migrated profile must not carry.
            Write(Local("VelvoTec", "Settings", "profile1_settings.json"), "{\"CASE_KEYWORD\": \"LOWER\", \"LB_PAGEWIDTH\": 80, \"RELEASE_GUI\": \"9\"}");
            // Old names: profile 1 renamed, profile 2 left at its default.
            Write(Local("VelvoTec", "profile_names.json"), "{\"1\": \"Old one\", \"2\": \"Profile 2\"}");
            // Team use is set off before migrating and checked to be still off afterwards.
            SharedProfileStorage.SetUseTeamProfile("SSMS18", false);
            MigrationService.PendingMigrationMessage = null;

            MigrationService.MigrateIfNeeded(IdToName, NameToId, Types);

            Assert.Contains("migrated", MigrationService.PendingMigrationMessage);
            var profile = SharedProfileStorage.LoadProfile(1, NameToId, Types);
            // Values carry over typed, and RELEASE_GUI is dropped on the way.
            Assert.Equal(new object[] { "LOWER", 80, false }, new[] { profile["CASE_KEYWORD"], profile["LB_PAGEWIDTH"], profile.ContainsKey("RELEASE_GUI") });
            // The old profile is also kept as a copy in the OldSSMS181920 folder under the shared
            // profiles.
            Assert.True(File.Exists(Profiles(Path.Combine("OldSSMS181920", "profile1.json"))));
            // Profile 2 had no old settings file, so no shared profile 2 is made.
            Assert.False(File.Exists(Profiles("profile2.json")));
            var names = SharedProfileStorage.LoadProfileNames();
            Assert.Equal(new[] { "Old one", "Profile 2" }, new[] { names[1], names[2] });
            Assert.False(SharedProfileStorage.IsUseTeamProfile("SSMS18"));

            // Second start: nothing is moved again.
            File.Delete(Profiles("profile1.json"));
            MigrationService.PendingMigrationMessage = null;
            MigrationService.MigrateIfNeeded(IdToName, NameToId, Types);
            // No message and no recreated file show the second call moved nothing.
            Assert.Null(MigrationService.PendingMigrationMessage);
            Assert.False(File.Exists(Profiles("profile1.json")));
        }
    }
}
