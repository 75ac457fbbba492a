/*
 * Draws a red 100 by 50 bitmap into a white 200 by 200 canvas with the DrawBitmap extension, using
 * uniform stretch and centring both ways, then samples which pixels turned red.
 */
using ObteVan.Extensions;
using SkiaSharp;
using Xunit;

namespace ObteVan.Tests
{
    public class DrawBitmapTests
    {
        [Fact]
        public void UniformCentredFitsTheWholeBitmapInTheMiddle()
        {
            using var bitmap = new SKBitmap(100, 50);
            bitmap.Erase(SKColors.Red);
            using var target = new SKBitmap(200, 200);
            using (var canvas = new SKCanvas(target)) {
                canvas.Clear(SKColors.White);
                canvas.DrawBitmap(bitmap, new SKRect(0, 0, 200, 200), BitmapStretch.Uniform, BitmapAlignment.Center, BitmapAlignment.Center);
            }

            // Scaled to 200 by 100, from y 50 to 150
            Assert.Equal(SKColors.Red, target.GetPixel(1, 51));
            Assert.Equal(SKColors.Red, target.GetPixel(198, 148));
            // The rows just above and below the band stay white, so the bitmap was neither
            // stretched to fill the canvas nor pinned to the top.
            Assert.Equal(SKColors.White, target.GetPixel(100, 48));
            Assert.Equal(SKColors.White, target.GetPixel(100, 152));
        }
    }
}
