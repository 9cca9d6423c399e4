/*
 * Checks that the licence checker and the License class turn down the licence found in the shared
 * license.cfg and in the local license.json, whether the file is missing, empty or holds a wrong
 * key, while the stored fields still read back as written.
 */
using System.IO;
using Xunit;
using ZallaVik.Utilities;
using License = com.velvotec.license.License;

namespace ZallaVik.Tests
{
    /// <summary>
    /// Refusals only: no key is made here, so every licence these tests see is a wrong one.
    /// </summary>
    public class LicenseTests : TempHome
    {
        /// <summary>
        /// Any string that is not a valid key works here; it only has to survive the write and
        /// read-back.
        /// </summary>
        const string WrongKey = "AAA-1-BBB";

        static string SharedCfg()
        {
            // The shared licence is a license.cfg inside the shared licence folder, read both
            // through LicenseChecker and directly by License.
            return Path.Combine(SharedProfileStorage.GetSharedLicensePath(), "license.cfg");
        }

        [Fact]
        public void SharedLicenseCfg_MissingEmptyOrWrongKey_IsRefused()
        {
            // Nothing has been written yet, since each test starts in an emptied home.
            Assert.False(LicenseChecker.IsLicenseValid());

            Write(SharedCfg(), "");
            Assert.False(LicenseChecker.IsLicenseValid());
            // License reading the same empty file must also refuse it.
            Assert.False(new License(SharedCfg(), "SSMS").checklicenseKeyOK());

            // An empty end date is written on purpose: the read-back below expects it to mean
            // lifetime free upgrades.
            SharedProfileStorage.WriteSharedLicenseFile("Ann", "Lee", "Pro", WrongKey, "");
            LicenseData data = LicenseChecker.GetLicenseData();
            Assert.Equal(new[] { "Ann", "Lee", "Pro", WrongKey }, new[] { data.Name1, data.Name2, data.LicenseType, data.RegistrationKey });
            Assert.True(data.LifetimeFreeUpgrades);
            Assert.False(LicenseChecker.IsLicenseValid());
            License license = new License(SharedCfg(), "SSMS");
            // The key is still parsed from the file even though the licence is refused.
            Assert.Equal(WrongKey, license.key);
            Assert.False(license.checklicenseKeyOK());
            // The exact refusal text is checked, so changing the message breaks this test.
            Assert.Equal("VelvoTec License Info not OK", license.getCheckMessage());
        }

        [Fact]
        public void LocalLicenseJson_MissingEmptyOrWrongKey_IsRefused()
        {
            // A path that was never written gives a License that refuses, not an exception.
            License missing = new License(Path.Combine(Root, "license.cfg"), "SSMS");
            Assert.False(missing.checklicenseKeyOK());
            // An empty local license.json must not count as a licence either.
            Write(Local("VelvoTec", "license.json"), "");
            Assert.False(LicenseChecker.IsLicenseValid());

            // Names and type alone, with an empty key, are refused.
            LicenseChecker.SaveLicenseData(new LicenseData { Name1 = "Ann", Name2 = "Lee", LicenseType = "Pro", RegistrationKey = "" });
            Assert.False(LicenseChecker.IsLicenseValid());

            LicenseChecker.SaveLicenseData(new LicenseData { Name1 = "Ann", Name2 = "Lee", LicenseType = "Pro", RegistrationKey = WrongKey, FreeUpgradesEndDate = "2099-01-01" });
            LicenseData data = LicenseChecker.GetLicenseData();
            // All five fields, end date included, must survive SaveLicenseData and GetLicenseData.
            Assert.Equal(new[] { "Ann", "Lee", "Pro", WrongKey, "2099-01-01" }, new[] { data.Name1, data.Name2, data.LicenseType, data.RegistrationKey, data.FreeUpgradesEndDate });
            Assert.False(LicenseChecker.IsLicenseValid());
            // The constructor taking the fields directly refuses the same wrong key.
            Assert.False(new License("Ann", "Lee", "Pro", WrongKey, "2099-01-01", "SSMS").checklicenseKeyOK());
        }
    }
}
