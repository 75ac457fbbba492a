using System;
using System.IO;
using Plugin.Media.Abstractions;
using SkiaSharp;

namespace ObteVan.Extensions
{
    public enum BitmapAlignment
    {
        Start = 0,
        Center = 1,
        End = 2,
    }

    public enum BitmapStretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill,
        /// <summary>
        /// Aliases share values, so AspectFit equals Uniform and AspectFill equals UniformToFill.
        /// </summary>
        AspectFit = Uniform,
        AspectFill = UniformToFill
    }

    public static class ImageSourceExtensions
    {
        /// <summary>
        /// Draws the bitmap into dest, sized by the stretch mode and placed by the alignments;
        /// whatever falls outside dest is clipped.
        /// </summary>
        public static void DrawBitmap(this SKCanvas canvas, SKBitmap bitmap, SKRect dest, BitmapStretch stretch, BitmapAlignment horizontal, BitmapAlignment vertical, SKPaint paint = null)
        {
            // Scale of each axis
            float scaleX = dest.Width / bitmap.Width;
            float scaleY = dest.Height / bitmap.Height;
            switch (stretch)
            {
                case BitmapStretch.None:
                    scaleX = scaleY = 1;
                    break;
                case BitmapStretch.Uniform:
                    scaleX = scaleY = Math.Min(scaleX, scaleY);
                    break;
                case BitmapStretch.UniformToFill:
                    scaleX = scaleY = Math.Max(scaleX, scaleY);
                    break;
            }

            // Place on each axis
            float width = bitmap.Width * scaleX;
            float height = bitmap.Height * scaleY;
            float left = Align(dest.Left, dest.Width - width, horizontal);
            float top = Align(dest.Top, dest.Height - height, vertical);

            // Draw clipped to dest
            canvas.Save();
            canvas.ClipRect(dest);
            canvas.DrawBitmap(bitmap, new SKRect(left, top, left + width, top + height), paint);
            canvas.Restore();
        }

        private static float Align(float start, float space, BitmapAlignment alignment) => alignment switch
        {
            BitmapAlignment.Start => start,
            BitmapAlignment.Center => start + space / 2,
            _ => start + space
        };

        /// <summary>
        /// A copy of the picked picture in memory, since the plug-in's stream is temporary.
        /// </summary>
        public static MemoryStream GetImageData(this MediaFile file)
        {
            using Stream stream = file.GetStream();
            MemoryStream data = new MemoryStream();
            stream.CopyTo(data);
            return data;
        }
    }
}
