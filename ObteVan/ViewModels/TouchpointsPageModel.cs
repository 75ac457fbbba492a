using System;
using System.Collections.Generic;
using System.IO;
using ObteVan.Services;
using ObteVan.Extensions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObteVan.ViewModels {
    /// <summary>
    /// Touchpoints page view model
    /// </summary>
    public class TouchpointsPageModel : BaseViewModel {
        // State
        private bool IsRedrawing;

        // Depend
        private IMediaService mediaService => DependencyService.Get<IMediaService>();

        // Page
        private readonly ContentPage contentPage;
        /// <summary>
        /// The model subscribes to this view's PaintSurface in the constructor and never
        /// unsubscribes, so the view keeps the model alive.
        /// </summary>
        private readonly SKCanvasView Canvas;
        /// <summary>
        /// Circles marked in step 3, in canvas pixel coordinates, drawn in insertion order; undo
        /// removes the last one.
        /// </summary>
        private readonly List<Point> TouchPoints;
        /// <summary>
        /// Ordered points marked in step 4, each drawn as a white disc labelled with its 1-based
        /// position in this list.
        /// </summary>
        private readonly List<Point> TouchPointSequence;
        /// <summary>
        /// Decoded source image, rebuilt on every step 1 paint; steps 2 to 4 read it directly and
        /// assume it is not null.
        /// </summary>
        private SKBitmap bitmapStep2;
        /// <summary>
        /// Filtered copy made in step 2, copied again for each paint in steps 3 and 4.
        /// </summary>
        private SKBitmap bitmapStep3;
        /// <summary>
        /// JPEG of the last step 3 or 4 paint; save and share send this, so they hold null until
        /// such a paint has run.
        /// </summary>
        private byte[] imageBytes;

        // Properties
        private int touchPointsStep = 1;
        /// <summary>
        /// Wizard step from 1 to 4. The setter also raises both title properties, because they are
        /// computed from this value and would go stale otherwise.
        /// </summary>
        public int TouchPointsStep {
            get => touchPointsStep;
            set {
                touchPointsStep = value;
                OnPropertyChanged();
                OnPropertyChanged("TouchPointsStepTitle");
                OnPropertyChanged("TouchPointsTitle");
            }
        }
        /// <summary>
        /// Steps outside 1 to 4 give an empty title rather than throwing.
        /// </summary>
        public string TouchPointsStepTitle => TouchPointsStep switch {
            1 => Strings["touchpoints-step1"],
            2 => Strings["touchpoints-step2"],
            3 => Strings["touchpoints-step3"],
            4 => Strings["touchpoints-step4"],
            _ => string.Empty
        };
        public string TouchPointsTitle => TouchPointsStep switch {
            1 => Strings["touchpoints-step1-title"],
            2 => Strings["touchpoints-step2-title"],
            3 => Strings["touchpoints-step3-title"],
            4 => Strings["touchpoints-step4-title"],
            _ => string.Empty
        };
        private MemoryStream memStream;
        /// <summary>
        /// Holds the picked photo bytes; step 1 paints rewind and decode it each time, so it must
        /// stay open until StartAgain.
        /// </summary>
        public MemoryStream MemStream {
            get => memStream;
            set {
                memStream = value;
                OnPropertyChanged();
            }
        }
        private float smoothing;
        public float Smoothing {
            get => smoothing;
            set {
                smoothing = value;
                OnPropertyChanged();
            }
        }
        private float edgeStrength;
        public float EdgeStrength {
            get => edgeStrength;
            set {
                edgeStrength = value;
                OnPropertyChanged();
            }
        }
        private float contrast;
        public float Contrast {
            get => contrast;
            set {
                contrast = value;
                OnPropertyChanged();
            }
        }
        private bool invert;
        /// <summary>
        /// Setting this schedules a delayed redraw, so changing several filter values in a row
        /// queues several redraws.
        /// </summary>
        public bool Invert {
            get => invert;
            set {
                invert = value;
                OnPropertyChanged();

                // Invalidate
                BusyInvalidateCanvas(null);
            }
        }
        private bool greyScale;
        public bool GreyScale {
            get => greyScale;
            set {
                greyScale = value;
                OnPropertyChanged();

                // Invalidate
                BusyInvalidateCanvas(null);
            }
        }
        /// <summary>
        /// Read from app resources when the model is built, so the key must exist by then or
        /// construction throws.
        /// </summary>
        private Color touchPointsColor = (Color)App.Current.Resources["primary-background-color"];
        /// <summary>
        /// Redraws straight away, without the busy delay used by the filter properties.
        /// </summary>
        public Color TouchPointsColor {
            get => touchPointsColor;
            set {
                touchPointsColor = value;
                OnPropertyChanged();
                Canvas.InvalidateSurface();
            }
        }
        private int touchPointSize = 3;
        /// <summary>
        /// Drawn radius is the size times 10 pixels, so the allowed range of 1 to 5 gives radii of
        /// 10 to 50.
        /// </summary>
        public int TouchPointSize {
            get => touchPointSize;
            set {
                touchPointSize = value;
                OnPropertyChanged();
                Canvas.InvalidateSurface();
            }
        }
        private bool isLandscape = true;
        public bool IsLandscape {
            get => isLandscape;
            set {
                isLandscape = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// COMMAND => Get image
        /// </summary>
        public Command GetImageCommand => new Command(async () => await GetImageCommandEventAsync());

        /// <summary>
        /// COMMAND => Update image
        /// </summary>
        public Command UpdateImageCommand => new Command(() => BusyInvalidateCanvas(null));

        /// <summary>
        /// COMMAND => Next
        /// </summary>
        public Command NextTappedCommand => new Command(NextTappedCommandEvent);

        /// <summary>
        /// COMMAND => Back
        /// </summary>
        public Command BackTappedCommand => new Command(BackTappedCommandEvent);

        /// <summary>
        /// COMMAND => Color picker
        /// </summary>
        public Command TouchPointColorTappedCommand => new Command(async () => await TouchPointColorTappedCommandEvent());

        /// <summary>
        /// COMMAND => Touch point minus
        /// </summary>
        public Command TouchPointMinusTappedCommand => new Command(TouchPointMinusTappedCommandEvent);

        /// <summary>
        /// COMMAND => Touch point plus
        /// </summary>
        public Command TouchPointPlusTappedCommand => new Command(TouchPointPlusTappedCommandEvent);

        /// <summary>
        /// COMMAND => Undo tapped
        /// </summary>
        public Command TouchPointUndoTappedCommand => new Command(TouchPointUndoTappedCommandEvent);

        /// <summary>
        /// COMMAND => Save happend
        /// </summary>
        public Command SaveTappedCommand => new Command(async () => await SaveFileAsync());

        /// <summary>
        /// COMMAND => Send happend
        /// </summary>
        public Command SendTappedCommand => new Command(async () => await ShareFileAsync());

        /// <summary>
        /// COMMAND => New happend
        /// </summary>
        public Command NewTappedCommand => new Command(StartAgain);

        /// <summary>
        /// The canvas must be the one this page shows; point lists start empty and are only cleared
        /// by StartAgain.
        /// </summary>
        public TouchpointsPageModel(ContentPage contentPage, SKCanvasView Canvas) {
            this.contentPage = contentPage;
            this.Canvas = Canvas;

            // Assign canvas events
            this.Canvas.PaintSurface += OnPaintSurfaceEvent;

            // Init data
            TouchPoints = new List<Point>();
            TouchPointSequence = new List<Point>();
        }

        /// <summary>
        /// EVENT AFTER => Back tapped
        /// </summary>
        private void BackTappedCommandEvent() {
            // No lower bound is checked here, so it relies on the view hiding Back at step 1.
            // Going back to step 1 clears every filter so the original photo is shown.
            TouchPointsStep--;
            // The resets run inside the delayed callback, next to the redraw, not at once.
            if (TouchPointsStep == 1) {
                BusyInvalidateCanvas(() => {
                    Invert = false;
                    GreyScale = false;
                    Smoothing = 0;
                    EdgeStrength = 0;
                    Contrast = 0;
                });
            }
        }

        /// <summary>
        /// EVENT AFTER => Next tapped
        /// </summary>
        private void NextTappedCommandEvent() {
            // No upper bound is checked here. Entering step 2 sets the default sketch filters:
            // blur 1.3, edge gain 29, contrast 0.68, greyscale and inverted lightness.
            TouchPointsStep++;
            if (TouchPointsStep == 2) {
                BusyInvalidateCanvas(() => {
                    Invert = true;
                    GreyScale = true;
                    Smoothing = 1.3f;
                    EdgeStrength = 29;
                    Contrast = 0.68f;
                });
            } else {
                // The paint makes the image that Save and Send use, so the new step paints at once.
                Canvas.InvalidateSurface();
            }
        }

        /// <summary>
        /// EVENT AFTER => Color picker
        /// </summary>
        private async System.Threading.Tasks.Task TouchPointColorTappedCommandEvent() => await App.Current.MainPage.Navigation.PushModalAsync(new Views.ColorPickerPage(TouchPointsColor, (c) => TouchPointsColor = c));

        /// <summary>
        /// EVENT AFTER => Touch point minus
        /// </summary>
        private void TouchPointMinusTappedCommandEvent() {
            // Keeps the size at 1 or above.
            if (TouchPointSize > 1) TouchPointSize--;
        }

        /// <summary>
        /// EVENT AFTER => Touch point plus
        /// </summary>
        private void TouchPointPlusTappedCommandEvent() {
            // Keeps the size at 5 or below.
            if (TouchPointSize < 5) TouchPointSize++;
        }

        /// <summary>
        /// EVENT AFTER => Get image
        /// </summary>
        private async System.Threading.Tasks.Task GetImageCommandEventAsync() {
            // Validation
            if (touchPointsStep != 1) return;

            // Action sheet
            string action = await App.Current.MainPage.DisplayActionSheet(Strings["touchpoints-step1-title"], Strings["common-cancel"], null, Strings["touchpoints-step1-from-gallery"], Strings["touchpoints-step1-from-camera"]);

            // Var
            MediaFile photo = null;

            // By option
            if (action == Strings["touchpoints-step1-from-gallery"]) {
                // Request permission
                bool request = await App.Current.RequestPermissions(false, true, true);

                // Validation
                if (!request) return;

                // Pick image from gallery
                photo = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions {
                    RotateImage = false,
                    SaveMetaData = false
                });

                // Validation
                if (photo is null) return;

                // Make copy because stream is temporary only
                MemStream = new MemoryStream(photo.GetImageData().ToArray());
                photo.Dispose();
            } else if (action == Strings["touchpoints-step1-from-camera"]) {
                // Request permission
                bool request = await App.Current.RequestPermissions(true, false, true);

                // Validation
                if (!request) return;

                // Take photo
                photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() {
                    SaveToAlbum = false,
                    AllowCropping = true,
                    SaveMetaData = true
                });

                // Validation
                if (photo is null) return;

                // Make copy because stream is temporary only
                // The plugin stream is temporary, so its bytes are copied out. The stream is left
                // at its end, and the paint rewinds it before decoding.
                MemStream = photo.GetImageData();
                photo.Dispose();
            } else {
                // Cancel or a dismissed sheet leaves the current image as it is.
                return;
            }

            // Invalidate canvas
            Canvas.InvalidateSurface();

            // Reload view properties
            OnPropertyChanged("MemStream");
        }

        /// <summary>
        /// Canvas touch event
        /// </summary>
        public void SKCanvasTouchEvent(object sender, SKTouchEventArgs e) {
            // Points are added only on release and only from step 3 on, so drags and the earlier
            // steps add nothing.
            if (e.ActionType == SKTouchAction.Released && TouchPointsStep > 2) {
                // Add points
                if (TouchPointsStep == 3) TouchPoints.Add(new Point(e.Location.X, e.Location.Y));
                // Stores raw canvas touch coordinates, which match the drawing space only because
                // the circles are drawn on the same canvas.
                if (TouchPointsStep == 4) TouchPointSequence.Add(new Point(e.Location.X, e.Location.Y));

                // Consume event
                e.Handled = true;

                // Invalidate
                Canvas.InvalidateSurface();
            }
        }

        /// <summary>
        /// EVENT AFTER => Touch point undo tapped
        /// </summary>
        private void TouchPointUndoTappedCommandEvent() {
            // For see points
            if (TouchPointsStep == 3 && TouchPoints.Count > 0) {
                // Removes the most recent point of the current step only; the other step's list
                // stays as it is.
                TouchPoints.RemoveAt(TouchPoints.Count - 1);
                Canvas.InvalidateSurface();
            }

            // For points sequence
            if (TouchPointsStep == 4 && TouchPointSequence.Count > 0) {
                TouchPointSequence.RemoveAt(TouchPointSequence.Count - 1);
                Canvas.InvalidateSurface();
            }
        }

        /// <summary>
        /// EVENT AFTER => Save file tapped
        /// </summary>
        private async System.Threading.Tasks.Task SaveFileAsync() {
            // Save
            DateTime now = DateTime.Now;
            // The name is built from day, month, year and time, each padded, so two different
            // times give different names.
            try {
                mediaService.SaveImageFromByte(imageBytes, $"touchpoints_{now.Day:00}{now.Month:00}{now.Year}{now.Hour:00}{now.Minute:00}{now.Second:00}.jpg");
            } catch (Exception) {
                // Nothing was saved, so the saved message is not shown
                await contentPage.DisplayAlert(Strings["save-image"], Strings["save-error"], Strings["common-ok"]);
                return;
            }

            // Wait
            await contentPage.DisplayAlert(Strings["save-image"], Strings["save-saved"], Strings["common-ok"]);
        }

        /// <summary>
        /// EVENT AFTER => Share file tapped
        /// </summary>
        private async System.Threading.Tasks.Task ShareFileAsync() {
            // Any failure in writing or sharing is shown to the user.
            try {
                // File path
                string cacheFile = Path.Combine(FileSystem.CacheDirectory, $"{Strings["touchpoints"]}.jpg");

                // Delete old file
                if (File.Exists(cacheFile)) File.Delete(cacheFile);

                // Save file on local cache
                File.WriteAllBytes(cacheFile, imageBytes);

                // Share file
                // On iOS tablets the share sheet needs an anchor rectangle; elsewhere an empty
                // rectangle is passed.
                await Share.RequestAsync(new ShareFileRequest {
                    Title = Strings["touchpoints-image"],
                    File = new ShareFile(cacheFile),
                    PresentationSourceBounds = DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet
                        ? new System.Drawing.Rectangle(0, 20, 0, 0)
                        : System.Drawing.Rectangle.Empty
                });
            } catch (Exception) {
                await contentPage.DisplayAlert(Strings["touchpoints-image"], Strings["share-error"], Strings["common-ok"]);
            }
        }

        /// <summary>
        /// EVENT AFTER => Start again
        /// </summary>
        private void StartAgain() {
            // Assign properties
            TouchPointsStep = 1;

            // Free memory
            bitmapStep2?.Dispose();
            // The bitmaps are disposed but not set to null, so a paint at step 2 or later before a
            // new image loads would use disposed objects.
            bitmapStep3?.Dispose();
            // The stream is disposed before MemStream is set to null, so anything bound to it is
            // notified only after it is closed.
            MemStream?.Dispose();
            imageBytes = null;
            MemStream = null;
            TouchPoints.Clear();
            TouchPointSequence.Clear();

            // Collect garbage
            GC.Collect();
        }

        /// <summary>
        /// Invalidate canvas with busy
        /// </summary>
        private void BusyInvalidateCanvas(Action BeforeInvalidateAction) {
            // Busy
            IsBusy = true;

            // Delay - Fixed because here is long task ;)
            System.Threading.Tasks.Task.Delay(100).ContinueWith((t) => {
                // Fire in UI intead
                Device.BeginInvokeOnMainThread(() => {
                    // Runs on the UI thread about 100 ms later, so any state changes made here
                    // land just before the redraw. IsBusy is cleared by the paint, not here.
                    BeforeInvalidateAction?.Invoke();
                    Canvas.InvalidateSurface();
                });
            });
        }

        /// <summary>
        /// Paint image on surface canvas
        /// </summary>
        public void OnPaintSurfaceEvent(object sender, SKPaintSurfaceEventArgs args) {
            // Validation
            if (IsRedrawing) return;

            // Busy
            IsRedrawing = true;

            // Get info
            SKImageInfo info = args.Info;

            // Get surface
            SKSurface surface = args.Surface;

            // Get canvas
            SKCanvas canvas = surface.Canvas;

            // Make rect
            SKRect rect = new SKRect(0, 0, info.Width, info.Height);

            // Clear
            canvas.Clear();


            // Draw image from memory
            if (TouchPointsStep == 1 && MemStream != null) {
                // Create manual stream
                using SKManagedStream skManagedStream = new SKManagedStream(MemStream);

                // Rewind and ready to work
                skManagedStream.Rewind();

                // Release memory
                bitmapStep2?.Dispose();

                // Set bitmap
                bitmapStep2 = SKBitmap.Decode(skManagedStream);

                // Draw bitmap
                canvas.DrawBitmap(bitmapStep2, rect, BitmapStretch.Uniform, BitmapAlignment.Center, BitmapAlignment.Center);
            }

            // Draw filtered image
            if (TouchPointsStep == 2) {
                // Create image
                SKBitmap bitmap = bitmapStep2.Copy();

                /**
                 * Smoothing
                 */
                if (Smoothing > 0) {
                    using SKCanvas surfaceCanvas = new SKCanvas(bitmap);
                    using SKPaint paint = new SKPaint {
                        FilterQuality = SKFilterQuality.High,
                        IsAntialias = true,
                        IsDither = false,
                        ImageFilter = SKImageFilter.CreateBlur(Smoothing, Smoothing)
                    };
                    // Blurs the bitmap in place by drawing it onto itself.
                    surfaceCanvas.DrawBitmap(bitmap, 0, 0, paint);
                }

                /**
                 * Edge
                 */
                if (EdgeStrength > 0) {
                    using SKCanvas surfaceCanvas = new SKCanvas(bitmap);
                    using SKPaint paint = new SKPaint {
                        FilterQuality = SKFilterQuality.High,
                        IsAntialias = false,
                        IsDither = false,
                        ImageFilter = SKImageFilter.CreateMatrixConvolution(
                             new SKSizeI(3, 3),
                             new float[] { -1, -1, -1, -1, 8, -1, -1, -1, -1 },
                             EdgeStrength,
                             0,
                             new SKPointI(1, 1),
                             SKMatrixConvolutionTileMode.Clamp,
                             false)
                    };
                    // This 3x3 Laplacian kernel sums to 0, so flat areas go to 0. The gain
                    // EdgeStrength scales the edge response, and a bias of 0 leaves it unshifted.
                    surfaceCanvas.DrawBitmap(bitmap, 0, 0, paint);
                }

                /**
                 * Filters
                 */
                using SKCanvas filterCanvas = new SKCanvas(bitmap);
                // The high-contrast filter is applied last, so contrast, greyscale and invert act
                // on the blurred edge map.
                using (SKPaint paint = new SKPaint {
                   FilterQuality = SKFilterQuality.High,
                   ColorFilter = SKColorFilter.CreateHighContrast(new SKHighContrastConfig {
                       Contrast = Contrast,
                       Grayscale = GreyScale,
                       InvertStyle = Invert ? SKHighContrastConfigInvertStyle.InvertLightness : SKHighContrastConfigInvertStyle.NoInvert
                   })
                })
                    filterCanvas.DrawBitmap(bitmap, 0, 0, paint);

                // Draw bitmap
                canvas.DrawBitmap(bitmap, rect, BitmapStretch.Uniform, BitmapAlignment.Center, BitmapAlignment.Center);

                // Assign to step 3 bitmap
                bitmapStep3?.Dispose();
                // A separate copy is kept because the working bitmap is disposed just below.
                bitmapStep3 = bitmap.Copy();

                // Release memory
                bitmap.Dispose();
            }

            // Draw touch points
            if (TouchPointsStep > 2) {
                // Create image
                using SKBitmap bitmap = bitmapStep3.Copy();

                // Draw bitmap
                canvas.DrawBitmap(bitmap, rect, BitmapStretch.Uniform, BitmapAlignment.Center, BitmapAlignment.Center);

                // Draw points
                using (SKPaint paint = new SKPaint {
                   FilterQuality = SKFilterQuality.High,
                   IsAntialias = true
                }) {
                    // Customize color
                    SKColor.TryParse(TouchPointsColor.ToHex(), out SKColor skTouchPointsColor);
                    // Converts the Forms color through its hex text; if parsing fails, the color
                    // stays at its default.
                    paint.Color = skTouchPointsColor;

                    // Draw each point
                    foreach (Point point in TouchPoints)
                        // Print bitmap
                        canvas.DrawCircle((float)point.X, (float)point.Y, TouchPointSize * 10, paint);
                }

                // Draw poinst sequence
                int i = 0;
                // Numbers start at 1 and follow tap order; each marker is a 30 px white disc with
                // a 2 px black ring.
                foreach (Point sequence in TouchPointSequence) {
                    i++;

                    // Draw white circle
                    using SKPaint paintFill = new SKPaint {
                        FilterQuality = SKFilterQuality.High,
                        IsAntialias = true
                    };
                    paintFill.Color = SKColors.White;
                    canvas.DrawCircle((float)sequence.X, (float)sequence.Y, 30, paintFill);

                    // Draw circle border
                    using SKPaint paint = new SKPaint {
                        FilterQuality = SKFilterQuality.High,
                        IsAntialias = true,
                        IsStroke = true,
                        StrokeWidth = 2
                    };
                    paint.Color = SKColors.Black;
                    canvas.DrawCircle((float)sequence.X, (float)sequence.Y, 30, paint);

                    // Draw number
                    paint.IsStroke = false;
                    // The label is centred horizontally on its measured width and vertically on
                    // half the glyph height, less 2 px.
                    paint.TextSize = 30;
                    SKRect bounds = new SKRect();
                    float xText = paint.MeasureText(i.ToString(), ref bounds);
                    canvas.DrawText(i.ToString(), (float)sequence.X - (xText / 2), (float)sequence.Y + (bounds.Height / 2 - 2), paint);
                }

                // Convert surface pixels to byte[]
                using SKImage snapshot = surface.Snapshot();
                using (SKBitmap surfaceBitmap = SKBitmap.FromImage(snapshot)) {
                    // The crop covers the letterboxed image area on the surface, so the exported
                    // JPEG leaves out the empty bands.
                    float left = 0;
                    float right = surfaceBitmap.Width;
                    float top = 0;
                    float bottom = surfaceBitmap.Height;

                    // Wider than the surface: the image fills its width, with bands above and below
                    if (bitmap.Width * surfaceBitmap.Height > bitmap.Height * surfaceBitmap.Width) {
                        // Scale of the resize
                        float scale = surfaceBitmap.Width / (float)bitmapStep2.Width;

                        // Crop image
                        float scaledHeight = Convert.ToInt32(bitmapStep2.Height * scale);
                        top = surfaceBitmap.Height / 2f - scaledHeight / 2;
                        bottom = top + scaledHeight;
                    } else { // Narrower: it fills the height, with bands left and right
                        // Scale of the resize
                        float scale = surfaceBitmap.Height / (float)bitmapStep2.Height;

                        // Crop image
                        float scaledWidth = Convert.ToInt32(bitmapStep2.Width * scale);
                        left = surfaceBitmap.Width / 2f - scaledWidth / 2;
                        right = left + scaledWidth;
                    }

                    // Apply crop
                    SKRect croppedRect = new SKRect(left, top, right, bottom);
                    // Example: a 1000x500 surface with a 2000x1500 image fills the height at a
                    // scale of 1/3, so the crop is 667x500 from a left of 166.5.
                    SKImageInfo croppedInfo = new SKImageInfo((int)(croppedRect.Right - croppedRect.Left), (int)(croppedRect.Bottom - croppedRect.Top));
                    using SKSurface croppedSurface = SKSurface.Create(croppedInfo);
                    using SKPaint croppedPaint = new SKPaint {
                        IsAntialias = true,
                        FilterQuality = SKFilterQuality.High
                    };

                    // Draw
                    croppedSurface.Canvas.DrawBitmap(surfaceBitmap, croppedRect, croppedInfo.Rect, croppedPaint);

                    // Get image bytes
                    using SKImage croppedImage = croppedSurface.Snapshot();
                    using SKData croppedData = croppedImage?.Encode(SKEncodedImageFormat.Jpeg, 90);
                    imageBytes = croppedData?.ToArray();
                }
            }

            // Busy
            IsBusy = false;

            // Collect garbage
            GC.Collect();

            // Reload view properties
            OnPropertyChanged("TotalMem");

            // Busy
            IsRedrawing = false;
        }
    }
}
