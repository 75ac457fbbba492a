// Stand-in for the parts of the Android API (Mono.Android) that the services call: storage under
// EXTERNAL_STORAGE, a broadcast that prints its intent, frames taken with Debian's ffmpeg and
// bitmaps encoded with SkiaSharp.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using SkiaSharp;

namespace Java.IO
{
    public class File
    {
        private readonly string path;

        public File(string path)
        {
            this.path = path;
        }

        public override string ToString() => path;
    }
}

namespace Android.OS
{
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        /// <summary>
        /// The folder under EXTERNAL_STORAGE; it exists, as the standard folders do on a phone.
        /// </summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            string storage = System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE") ?? Path.Combine(Path.GetTempPath(), "sdcard");
            // Creates the folder, where Android only returns the path and leaves creating it to
            // the caller.
            return new Java.IO.File(Directory.CreateDirectory(Path.Combine(storage, type)).FullName);
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string uri;

        private Uri(string uri)
        {
            this.uri = uri;
        }

        /// <summary>
        /// The path is not percent-encoded, where Android's Uri.fromFile encodes it (a space
        /// becomes %20).
        /// </summary>
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file);

        public override string ToString() => uri;
    }
}

namespace Android.Content
{
    public class Intent
    {
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }
    }

    public class Context
    {
        /// <summary>
        /// Only prints the intent, where Android delivers it to receivers.
        /// </summary>
        public void SendBroadcast(Intent intent) => Console.WriteLine($"Broadcast {intent.Action} {intent.Data}");
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
        public enum CompressFormat
        {
            Jpeg,
            Png,
            Webp
        }

        private readonly SKBitmap bitmap;

        public Bitmap(SKBitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var encoded = format switch {
                CompressFormat.Png => SKEncodedImageFormat.Png,
                CompressFormat.Webp => SKEncodedImageFormat.Webp,
                _ => SKEncodedImageFormat.Jpeg
            };
            return bitmap.Encode(stream, encoded, quality);
        }

        public void Recycle() => bitmap.Dispose();
    }
}

namespace Android.Media
{
    public class MediaMetadataRetriever
    {
        private string source;

        public void SetDataSource(string uri, IDictionary<string, string> headers)
        {
            // The headers are dropped; Android sends them with a network request.
            source = uri;
        }

        /// <summary>
        /// The frame at the time in microseconds, taken by ffmpeg; null when none can be decoded.
        /// </summary>
        public Android.Graphics.Bitmap GetFrameAtTime(long timeUs)
        {
            // ffmpeg seeks to the exact frame; Android's one-argument GetFrameAtTime gives the
            // nearest sync frame.
            string seconds = (timeUs / 1e6).ToString(System.Globalization.CultureInfo.InvariantCulture);
            using var ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", $"-v error -ss {seconds} -i \"{source}\" -frames:v 1 -f image2pipe -c:v png -") {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            });
            ffmpeg.ErrorDataReceived += (sender, e) => { };
            ffmpeg.BeginErrorReadLine();
            var png = new MemoryStream();
            ffmpeg.StandardOutput.BaseStream.CopyTo(png);
            ffmpeg.WaitForExit();
            SKBitmap frame = png.Length > 0 ? SKBitmap.Decode(png.ToArray()) : null;
            return frame == null ? null : new Android.Graphics.Bitmap(frame);
        }

        public void Release() => source = null;
    }
}
