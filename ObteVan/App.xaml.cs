/*
 * Runs the app's startup: it stores itself in a static field, starts the media plugin and
 * localization, shows the shell, and then begins a permission check without waiting for it.
 * RequestPermissions asks for camera, photos, storage read and storage write in that order. At the
 * first refusal or missing device capability it shows a localized alert and returns false. Callers
 * can skip any group with the flags.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Plugin.Media;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObteVan
{
    public partial class App : Application
    {
        /// <summary>
        /// Assigned first in the constructor so other code can reach this instance as App.Current;
        /// this field hides Application.Current.
        /// </summary>
        public static App Current;

        public App()
        {
            Current = this;
            InitializeComponent();
            // The plugin is initialized here, before RequestPermissions reads its camera and photo
            // capability flags.
            CrossMedia.Current.Initialize();
            try
            {
                // Log messages are discarded, missing keys show "⛔", and "en" is the fallback
                // locale; any exception from setup is swallowed, so the constructor still
                // continues.
                I18NPortable.I18N.Current.SetLogger(text =>
                    {
                    })
                    .SetNotFoundSymbol("⛔")
                    .SetFallbackLocale("en")
                    .Init(GetType().GetTypeInfo().Assembly);
            }
            catch (Exception)
            {
            }

            MainPage = new AppShell();
            // The async lambda is stored as an Action, so it runs as async void. The constructor
            // returns without awaiting it, and its bool result is dropped. MainPage must already
            // be set because the alerts are shown on it.
            Action act = async () => { await RequestPermissions(); };
            act();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        public async Task<bool> RequestPermissions(bool CheckCamera = true, bool CheckPhotos = true,
            bool CheckStorage = true)
        {
            if (CheckCamera)
            {
                var cameraStatus = await Permissions.RequestAsync<Permissions.Camera>().ConfigureAwait(true);
                // PermissionStatus orders Unknown, Denied, Disabled, Granted, Restricted, so the
                // first three count as refused, while Restricted passes this check.
                if (cameraStatus < PermissionStatus.Granted)
                {
                    await MainPage.DisplayAlert(
                        I18NPortable.I18N.Current["permission-error"],
                        I18NPortable.I18N.Current["permission-camera-error"],
                        I18NPortable.I18N.Current["common-ok"]);
                    return false;
                }

                // Granted permission is not enough on its own; a device without a usable camera
                // also fails here.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await MainPage.DisplayAlert(
                        I18NPortable.I18N.Current["camera-error"],
                        I18NPortable.I18N.Current["camera-not-available"],
                        I18NPortable.I18N.Current["common-ok"]);
                    return false;
                }
            }

            if (CheckPhotos)
            {
                var photosStatus = await Permissions.RequestAsync<Permissions.Photos>().ConfigureAwait(true);
                if (photosStatus < PermissionStatus.Granted)
                {
                    await MainPage.DisplayAlert(
                        I18NPortable.I18N.Current["permission-error"],
                        I18NPortable.I18N.Current["permission-photos-error"],
                        I18NPortable.I18N.Current["common-ok"]);
                    return false;
                }

                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await MainPage.DisplayAlert(I18NPortable.I18N.Current["photos-error"],
                        I18NPortable.I18N.Current["photos-not-supported"], I18NPortable.I18N.Current["common-ok"]);
                    return false;
                }
            }

            if (CheckStorage)
            {
                var storageReadStatus = await Permissions.RequestAsync<Permissions.StorageRead>().ConfigureAwait(true);
                if (storageReadStatus < PermissionStatus.Granted)
                {
                    await MainPage.DisplayAlert(
                        I18NPortable.I18N.Current["permission-error"],
                        I18NPortable.I18N.Current["permission-storage-read-error"],
                        I18NPortable.I18N.Current["common-ok"]);
                    return false;
                }

                // Write access is requested only after read access is granted, so a read refusal
                // skips this prompt.
                var storageWriteStatus = await Permissions.RequestAsync<Permissions.StorageWrite>().ConfigureAwait(true);
                if (storageWriteStatus < PermissionStatus.Granted)
                {
                    await MainPage.DisplayAlert(
                        I18NPortable.I18N.Current["permission-error"],
                        I18NPortable.I18N.Current["permission-storage-write-error"],
                        I18NPortable.I18N.Current["common-ok"]);
                    return false;
                }
            }

            // Reached only when every enabled group passed; with all flags false, it returns true
            // without prompting.
            return true;
        }
    }
}
