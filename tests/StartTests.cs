/*
 * Runs the host entry point on scripted console input and checks the first screen and the
 * permission alerts it prints.
 */
using System.Linq;
using System.Text.RegularExpressions;
using ObteVan.Views;
using Xamarin.Forms;
using Xunit;

namespace ObteVan.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnTheTouchPointsTabWithEnglishStringsAndNoAlert()
        {
            // "quit" ends the host at once, so the checks below see only what startup left; 0 is
            // its exit code.
            Assert.Equal(0, Phone.RunHost(null, "quit"));

            var shell = Assert.IsType<AppShell>(Application.Current.MainPage);
            Assert.Equal(new[] { "TouchPoints", "Training", "Apps" }, shell.CurrentItem.Items.Select(tab => tab.Title));
            var page = Assert.IsType<TouchpointsPage>(ConsoleScreen.Current.CurrentPage);
            Assert.Equal(720, page.Width);
            Assert.Contains("Step 1 of 4", Phone.Output.ToString());
            Assert.DoesNotContain("Alert", Phone.Output.ToString());
        }

        [Fact]
        public void ARefusedPermissionShowsOneAlertAndStopsTheRequests()
        {
            // Camera and StorageWrite are refused; "OK" dismisses the alert, and the input then
            // runs out, which ends the host.
            Phone.RunHost("Camera,StorageWrite", "OK");

            string output = Phone.Output.ToString();
            Assert.Contains("Alert \"Permission error\": The camera permission is needed to take a photo. [OK]", output);
            // A single alert means no storage request followed the camera refusal.
            Assert.Single(Regex.Matches(output, "Alert"));
        }
    }
}
