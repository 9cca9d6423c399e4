/*
 * Checks the labels the toolbar offers, keyed L1, L2 for local profiles and T1, T2 for team ones:
 * each comes from its folder's profileNames.json when the team folder is set and exists, and is
 * 'Profile N' or 'Team N' otherwise.
 */
using System.IO;
using Xunit;
using ZallaVik.Utilities;

namespace ZallaVik.Tests
{
    public class ToolbarStateTests : TempHome
    {
        [Fact]
        public void DisplayNames_LocalAndTeam_WithAndWithoutTeamFolder()
        {
            // Only profile 1 has a local name.
            Write(Path.Combine(SharedProfileStorage.GetSharedProfilesPath(), "profileNames.json"), "{\"profile1\": \"Mine\"}");
            string team = Path.Combine(Root, "team");
            // The team names file exists, but the team path is not set yet, so it is not read at
            // first.
            Write(Path.Combine(team, "profileNames.json"), "{\"profile2\": \"Ours\"}");

            var names = ToolbarState.GetAllProfileDisplayNames();
            // Without a team path both team labels are defaults; the map holds ten entries in all.
            Assert.Equal(new[] { "Mine", "Profile 2", "Team 1", "Team 2" }, new[] { names["L1"], names["L2"], names["T1"], names["T2"] });
            Assert.Equal(10, names.Count);

            SharedProfileStorage.SetTeamProfilesPath(team);
            names = ToolbarState.GetAllProfileDisplayNames();
            // With the team path set, T2 takes its name from the team file while T1 keeps its
            // default.
            Assert.Equal(new[] { "Mine", "Profile 2", "Team 1", "Ours" }, new[] { names["L1"], names["L2"], names["T1"], names["T2"] });

            // A team path to a folder that does not exist brings the team defaults back.
            SharedProfileStorage.SetTeamProfilesPath(Path.Combine(Root, "gone"));
            Assert.Equal("Team 2", ToolbarState.GetAllProfileDisplayNames()["T2"]);
        }
    }
}
