/*
 * Drives the touch-points wizard on the console screen with a generated plain photo: loading it
 * from the gallery, stepping with Next and Back, placing and undoing points, changing size and
 * colour, and saving a JPEG. Each test starts a fresh app. Model and Canvas read the current page
 * on each access, so they work only while the wizard page is shown.
 */
using System;
using System.IO;
using System.Linq;
using ObteVan.ViewModels;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;

namespace ObteVan.Tests
{
    public class TouchPointsTests
    {
        /// <summary>
        /// One temporary folder serves the whole class; each save test points EXTERNAL_STORAGE at
        /// its own subfolder, so the Single lookup sees only that test's JPEG.
        /// </summary>
        private static readonly string folder = Directory.CreateTempSubdirectory("touchpoints").FullName;

        private static TouchpointsPageModel Model => (TouchpointsPageModel)ConsoleScreen.Current.CurrentPage.BindingContext;

        private static SKCanvasView Canvas => ConsoleScreen.Current.CurrentPage.FindByName<SKCanvasView>("Canvas");

        /// <summary>
        /// Starts the app and loads a plain green 640 by 480 photo from the gallery.
        /// </summary>
        private static void StartWithPhoto()
        {
            string photo = Path.Combine(folder, "photo.png");
            using (var bitmap = new SKBitmap(640, 480)) {
                bitmap.Erase(SKColors.Green);
                File.WriteAllBytes(photo, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            }
            Phone.Start();
            // After Gallery is chosen, the next input line gives the file path, here the PNG just
            // written.
            Phone.Type("tap Get image", "Gallery", photo);
        }

        private static SKColor CanvasPixel(double x, double y)
        {
            using SKBitmap shot = SKBitmap.FromImage(Canvas.Snapshot());
            // Coordinates are truncated to whole pixels of a fresh snapshot, so each call sees the
            // canvas as the last settled input left it.
            return shot.GetPixel((int)x, (int)y);
        }

        [Fact]
        public void TheWizardSavesTheSketchWithItsTouchPointAsAJpegInPictures()
        {
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Path.Combine(folder, "sdcard"));
            StartWithPhoto();
            Phone.Type("tap Next", "tap Next");
            // Two Nexts reach step 3; the touch is at x 360, half the 720 wide screen, at the
            // canvas's vertical middle.
            Phone.Type($"touch 360 {Canvas.Height / 2}", "tap Next", "tap Save", "OK");

            string saved = Directory.GetFiles(Path.Combine(folder, "sdcard", "Pictures"), "touchpoints_*.jpg").Single();
            Assert.Contains($"Broadcast android.intent.action.MEDIA_SCANNER_SCAN_FILE file://{saved}", Phone.Output.ToString());
            Assert.Contains("Alert \"Save image\": The image was saved to your pictures. [OK]", Phone.Output.ToString());
            using SKBitmap jpeg = SKBitmap.Decode(saved);
            // The 640 by 480 photo scaled to the 720 wide canvas becomes 720 by 540, so the touch
            // lands at 360, 270.
            Assert.Equal((720, 540), (jpeg.Width, jpeg.Height));
            // The photo fills the JPEG, and the point is at its middle in the default colour
            SKColor point = jpeg.GetPixel(360, 270);
            // Ranges instead of one exact colour, because JPEG compression shifts pixel values
            // slightly.
            Assert.InRange(point.Red, 0x10, 0x2C);
            Assert.InRange(point.Green, 0x78, 0x98);
            Assert.InRange(point.Blue, 0xD5, 0xF5);
        }

        [Fact]
        public void OnACanvasWiderThanThePhotoTheJpegHoldsThePhotoWithoutBands()
        {
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Path.Combine(folder, "wide"));
            StartWithPhoto();
            // The size line makes the canvas 1920 by 720; scaled to 720 high, the photo becomes
            // 960 by 720, so a JPEG of that size has no side bands.
            Phone.Type("size 1920 720", "tap Next", "tap Next", "tap Next", "tap Save", "OK");

            using SKBitmap jpeg = SKBitmap.Decode(Directory.GetFiles(Path.Combine(folder, "wide", "Pictures")).Single());
            Assert.Equal((960, 720), (jpeg.Width, jpeg.Height));
        }

        [Fact]
        public void ASaveThatFailsIsReportedAsNotSaved()
        {
            string notAFolder = Path.Combine(folder, "not-a-folder");
            File.WriteAllText(notAFolder, "");
            // A plain file sits where a folder is expected, so creating Pictures beneath it fails
            // and the save must report the failure.
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Path.Combine(notAFolder, "sdcard"));
            StartWithPhoto();
            Phone.Type("tap Next", "tap Next", "tap Next", "tap Save", "OK");

            Assert.Contains("Alert \"Save image\": The image could not be saved. [OK]", Phone.Output.ToString());
            Assert.DoesNotContain("was saved", Phone.Output.ToString());
        }

        [Fact]
        public void TheColourPickerHandsTheColourBackAndCloses()
        {
            StartWithPhoto();
            Phone.Type("tap Next", "tap Next", "tap Colour");
            Assert.IsType<Views.ColorPickerPage>(ConsoleScreen.Current.CurrentPage);

            Phone.Type("set ColorWheel #FF0000", "tap Done");
            Assert.Empty(Application.Current.MainPage.Navigation.ModalStack);
            // Done must both pop the modal picker and put the chosen colour on the model.
            Assert.Equal(Color.FromHex("#FF0000"), Model.TouchPointsColor);
        }

        [Fact]
        public void TheSizeStaysWithinOneToFive()
        {
            StartWithPhoto();
            // Taps past each limit check the clamp: three - taps end at 1, five + taps at 5.
            Phone.Type("tap Next", "tap Next", "tap -", "tap -", "tap -");
            Assert.Equal(1, Model.TouchPointSize);
            Phone.Type("tap +", "tap +", "tap +", "tap +", "tap +");
            Assert.Equal(5, Model.TouchPointSize);
        }

        [Fact]
        public void UndoRemovesOnlyTheLastPointOfTheCurrentStep()
        {
            StartWithPhoto();
            Phone.Type("tap Next", "tap Next");
            double middle = Canvas.Height / 2;
            // One point goes on step 3 at x 200, then Next moves to step 4 and a second goes at x
            // 500.
            Phone.Type($"touch 200 {middle}", "tap Next", $"touch 500 {middle}");
            // The sequence disc's black ring, on the white sketch of the plain photo
            Assert.InRange(CanvasPixel(530, middle).Red, 0, 0x80);

            Phone.Type("tap Undo");
            // After Undo the step 4 disc is gone, while the step 3 point at x 200 keeps the
            // default colour.
            Assert.Equal(SKColors.White, CanvasPixel(530, middle));
            Assert.Equal(new SKColor(0x1E, 0x88, 0xE5), CanvasPixel(200, middle));
        }

        [Fact]
        public void BackToStepOneZeroesTheFilters()
        {
            StartWithPhoto();
            Phone.Type("tap Next");
            Assert.Equal(29, Model.EdgeStrength);

            Phone.Type("tap Back");
            Assert.Equal(1, Model.TouchPointsStep);
            // Going back to step 1 resets smoothing, edge strength and contrast to 0 and turns
            // both switches off.
            Assert.Equal((0f, 0f, 0f, false, false), (Model.Smoothing, Model.EdgeStrength, Model.Contrast, Model.Invert, Model.GreyScale));
        }

        [Fact]
        public void CancelledOrRefusedGetImageLoadsNothing()
        {
            Phone.Start("StorageRead");
            // The first Get image is cancelled; the second picks Gallery while read permission is
            // refused, so no photo is loaded.
            Phone.Type("OK", "tap Get image", "Cancel", "tap Get image", "Gallery");
            Assert.Null(Model.MemStream);
            Assert.Contains("Alert \"Permission error\": The storage permission is needed to read photos. [OK]", Phone.Output.ToString());
            // No Prompt line means no file path was asked for after the refusal.
            Assert.DoesNotContain("Prompt", Phone.Output.ToString());
        }
    }
}
