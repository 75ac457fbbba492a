/*
 * Writes image bytes into the device's public Pictures folder, then broadcasts a media-scanner
 * intent so the gallery picks up the new file. The Dependency attribute registers it as the
 * Android IMediaService, and the broadcast is sent through the current activity.
 */
using System;
using System.IO;
using ObteVan.Services;
using Android.OS;
using Android.Content;
using Android.Net;
using Xamarin.Forms;
using Android.Media;
using Android.Graphics;
using Plugin.CurrentActivity;
using Android.App;

[assembly: Dependency(typeof(ObteVan.Droid.Services.MediaService))]

namespace ObteVan.Droid.Services
{
    public class MediaService : IMediaService
    {
        Context CurrentContext
        {
            get
            {
                // Read again on each access, so the broadcast uses whichever activity is current
                // when saving.
                return Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            }
         
        }

        /// <summary>
        /// A failure is passed on, so the caller can tell the user that nothing was saved.
        /// </summary>
        public void SaveImageFromByte(byte[] imageByte, string fileName)
        {
            var picturesPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).ToString();
            var filePath = System.IO.Path.Combine(picturesPath, fileName);
            // An existing file with the same name is overwritten.
            System.IO.File.WriteAllBytes(filePath, imageByte);

            Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);

            // The scanner is given the exact path just written.
            mediaScanIntent.SetData(Android.Net.Uri.FromFile(new Java.IO.File(filePath)));
            CurrentContext.SendBroadcast(mediaScanIntent);
        }


    }

}
