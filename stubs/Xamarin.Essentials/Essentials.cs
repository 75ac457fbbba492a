// Stand-in for the phone's side of Xamarin.Essentials, whose netstandard build throws for these:
// permissions are granted except those named in DENIED_PERMISSIONS (e.g. "Camera,StorageWrite");
// Launcher and Share print what the phone would open or share; the cache folder is a real folder.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// In Xamarin.Essentials' order: App compares statuses with "&lt;".
    /// </summary>
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public class Photos : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            string[] denied = (Environment.GetEnvironmentVariable("DENIED_PERMISSIONS") ?? "").Split(',').Select(name => name.Trim()).ToArray();
            return Task.FromResult(denied.Contains(typeof(TPermission).Name) ? PermissionStatus.Denied : PermissionStatus.Granted);
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"Launcher opens {uri}");
            return Task.CompletedTask;
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
        public System.Drawing.Rectangle PresentationSourceBounds { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"Share \"{request.Title}\": {request.File.FullPath}");
            return Task.CompletedTask;
        }
    }

    public static class FileSystem
    {
        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "essentials-cache")).FullName;
    }

    /// <summary>
    /// DevicePlatform and DeviceIdiom are plain enums of three values here. In Xamarin.Essentials
    /// they are structs that cover further platforms and idioms.
    /// </summary>
    public enum DevicePlatform
    {
        Unknown,
        Android,
        iOS
    }

    public enum DeviceIdiom
    {
        Unknown,
        Phone,
        Tablet
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// These values are fixed at Android and Phone whatever machine runs them, unlike
        /// Xamarin.Essentials, which reports the running device.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }
}
