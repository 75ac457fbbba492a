/*
 * Checks the Apps tab through the console screen: its image renders, each of the two store entries
 * sends its own store address to the launcher, and an unknown name opens nothing.
 */
using ObteVan.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace ObteVan.Tests
{
    public class AppsTests
    {
        [Fact]
        public void ShowsTheImagesAndEachStoreIconOpensItsOwnApp()
        {
            Phone.Start();
            // Both taps run in one Type call, so both launcher lines must be in the output
            // together.
            Phone.Type("tab Apps", "tap ic", "tap ci");

            string output = Phone.Output.ToString();
            Assert.Contains("image 240x60", output);
            Assert.DoesNotContain("[no image]", output);
            Assert.Contains("Launcher opens https://play.google.com/store/apps/details?id=com.example.cleaningapp", output);
            Assert.Contains("Launcher opens https://play.google.com/store/apps/details?id=com.example.improvementapp", output);
        }

        [Fact]
        public void AnotherAppNameOpensNothing()
        {
            Phone.Start();
            Phone.Type("tab Apps");

            ((AppsViewModel)ConsoleScreen.Current.CurrentPage.BindingContext).DownloadAppCommand.Execute("other");
            ConsoleScreen.Current.Settle();
            Assert.DoesNotContain("Launcher opens", Phone.Output.ToString());
        }
    }
}
