// Stand-in for Xam.Plugin.Media (not served here): the phone's gallery and camera. Each asks the
// user for the picture's file path on the main page; an empty answer or Cancel is a cancel (null).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        /// <summary>
        /// Fixed true here; the plugin reports whether the device has a camera.
        /// </summary>
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => AskForPicture("Gallery");

        /// <summary>
        /// The options are ignored, so SaveToAlbum keeps no copy, unlike the plugin.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => AskForPicture("Camera");

        private static async Task<MediaFile> AskForPicture(string source)
        {
            string path = await Application.Current.MainPage.DisplayPromptAsync(source, "Path of the picture");
            if (string.IsNullOrWhiteSpace(path)) return null;
            if (!File.Exists(path)) {
                Console.WriteLine($"No such file: {path}");
                return null;
            }
            return new MediaFile(path, () => File.OpenRead(path));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public class MediaFile : IDisposable
    {
        private Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            this.streamGetter = streamGetter;
        }

        public string Path { get; }

        public Stream GetStream() => streamGetter();

        public void Dispose() => streamGetter = null;
    }

    public class PickMediaOptions
    {
        public bool RotateImage { get; set; }
        public bool SaveMetaData { get; set; }
    }

    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
        public bool AllowCropping { get; set; }
        public bool SaveMetaData { get; set; }
    }
}
