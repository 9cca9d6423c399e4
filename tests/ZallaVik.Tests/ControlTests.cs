using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Xunit;
using ZallaVik.Utilities;

namespace ZallaVik.Tests
{
    /// <summary>
    /// The option pages' WinForms controls, built and initialised as the pages do it (run under
    /// Xvfb). Under Mono the Visual Studio shell assembly loads, but DialogPage's constructor needs
    /// WPF (ThreadHelper), so the general page is made without running it; and a method naming
    /// FormattingOptionsToolWindow (a WPF control) can't be compiled, so the external-path check
    /// box and the licence Save button are left out.
    /// </summary>
    public class ControlTests : TempHome
    {
        [Fact]
        public void GeneralControl_ShowsAndEditsThePagePath()
        {
            var page = (VelvoTec.OptionsGeneralDialog)FormatterServices.GetUninitializedObject(typeof(VelvoTec.OptionsGeneralDialog));
            page.PathToVelvoTec = "/data/velvo";
            Control control = Window(page);
            AssertInside(control);
            TextBox path = control.Controls.OfType<TextBox>().Single();
            Assert.Equal("/data/velvo", path.Text);

            path.Text = "/data/other";
            Assert.Equal("/data/other", page.PathToVelvoTec);
        }

        [Fact]
        public void LicenseControl_ShowsTheSharedLicence_AndRefusesAWrongKey()
        {
            SharedProfileStorage.WriteSharedLicenseFile("Ann", "Lee", "Pro", "AAA-1-BBB", "2099-01-01");
            Control control = Window((OptionsLicenseDialog)FormatterServices.GetUninitializedObject(typeof(OptionsLicenseDialog)));
            AssertInside(control);
            Assert.Equal(new[] { "Ann", "Lee", "Pro", "AAA-1-BBB", "2099-01-01" }, control.Controls.OfType<TextBox>().Select(b => b.Text));
            Assert.False(control.Controls.OfType<CheckBox>().Single().Checked);
            Assert.StartsWith("No valid license", control.Controls.OfType<Label>().Last().Text);
        }

        // The control as the page's Window getter makes it (DialogPage declares Window protected).
        private static Control Window(object page)
        {
            return (Control)page.GetType().GetProperty("Window", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
        }

        private static void AssertInside(Control page)
        {
            foreach (Control c in page.Controls)
                Assert.True(page.ClientRectangle.Contains(c.Bounds), c.GetType().Name + " " + c.Bounds + " outside " + page.ClientRectangle);
        }
    }
}
