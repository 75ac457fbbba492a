/*
 * Grabs one frame from a video at a given offset in microseconds and returns it as a Xamarin.Forms
 * image source, or null when no frame is returned. The Dependency attribute registers it as the
 * Android IVideoThumbnailService.
 */
using Android.Graphics;
using Android.Media;
using ObteVan.Services;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;

[assembly: Dependency(typeof(ObteVan.Droid.Services.VideoThumbnailService))]

namespace ObteVan.Droid.Services
{
    public class VideoThumbnailService: IVideoThumbnailService
    {

        public ImageSource GenerateThumbImage(string url, long usecond)
        {
            MediaMetadataRetriever retriever = new MediaMetadataRetriever();
            retriever.SetDataSource(url, new Dictionary<string, string>());

            Bitmap bmp = retriever.GetFrameAtTime(usecond);
            // Released once the frame is taken, since the bitmap no longer needs it.
            retriever.Release();
            if (bmp != null)
            {
                MemoryStream ms = new MemoryStream();
                // PNG is lossless, so the quality value 0 has no effect.
                bmp.Compress(Bitmap.CompressFormat.Png, 0, ms);
                bmp.Recycle();
                var bitmapData = ms.ToArray();
                // Each stream request gets a fresh stream over the saved bytes.
                return ImageSource.FromStream(() => new MemoryStream(bitmapData));
            }
            else{            
            return null;
            }
        }

    }
}
