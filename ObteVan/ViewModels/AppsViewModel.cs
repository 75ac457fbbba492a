/*
 * Gives the apps page its images and a command that opens a store listing. The images load from
 * embedded resources. The store icon and each store link follow Device.RuntimePlatform: "Android"
 * picks Google Play, and any other platform picks the App Store. The command's string parameter,
 * "ic" or "ci", selects the link, and any other value opens nothing.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObteVan.ViewModels {
    /// <summary>
    /// Apps page view model
    /// </summary>
    public class AppsViewModel : BaseViewModel {
        // Page
        private readonly ContentPage contentPage;

        // Logo
        public ImageSource Logo_dratano => ImageSource.FromResource("logo_dratano.png");

        // Icon iClean
        public ImageSource Icon_IC => ImageSource.FromResource("icon_ic.png");

        // Icon CI
        public ImageSource Icon_CI => ImageSource.FromResource("icon_ci.png");

        // Icon Store
        public ImageSource Icon_Store => ImageSource.FromResource(Device.RuntimePlatform == "Android" ? "icon_playstore.png" : "icon_appstore.png");

        /// <summary>
        /// COMMAND => Download app
        /// </summary>
        public Command<string> DownloadAppCommand => new Command<string>(async (a) => await DownloadAppCommandEventAsync(a));

        /// <summary>
        /// Keeps the page that hosts this model.
        /// </summary>
        public AppsViewModel(ContentPage contentPage) {
            this.contentPage = contentPage;
        }

        /// <summary>
        /// EVENT AFTER => Download app
        /// </summary>
        private async System.Threading.Tasks.Task DownloadAppCommandEventAsync(string AppName) {
            // Var app
            Uri app = AppName switch {
                "ic" => Device.RuntimePlatform == "Android" ? new Uri("https://play.google.com/store/apps/details?id=com.example.cleaningapp") : new Uri("https://apps.apple.com/app/cleaning-app/id1000000001"),
                "ci" => Device.RuntimePlatform == "Android" ? new Uri("https://play.google.com/store/apps/details?id=com.example.improvementapp") : new Uri("https://apps.apple.com/app/improvement-app/id1000000002"),
                _ => null
            };

            // Open app
            if (app is null) return;
            // Only "ic" or "ci" reach this line; Launcher passes the store URI to the system,
            // which opens it outside this app.
            await Launcher.OpenAsync(app);
        }
    }
}
