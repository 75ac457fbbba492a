/*
 * Tests the Training tab against a local HTTP server serving the stubs/training files: the listed
 * videos, their thumbnails, playing a selected video, and the retry alert when the feed is
 * unreachable or silent. Each test sets TrainingViewModel.FeedUrl before starting the app, because
 * opening the tab fetches from that address.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ObteVan.ViewModels;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace ObteVan.Tests
{
    public class TrainingTests
    {
        [Fact]
        public void ListsTheFeedWithThumbnailsAndPlaysTheSelectedVideo()
        {
            using var feed = new Feed();
            feed.Start();
            Phone.Start();
            // Setting the collection view to 1 selects the second video, whose address ends in
            // sequence.mp4.
            Phone.Type("tab Training", "set collectionView 1");

            var model = (TrainingViewModel)ConsoleScreen.Current.CurrentPage.BindingContext;
            Assert.Equal(new[] { "Marking touch points", "Numbering the sequence" }, model.TrainingVideos.Select(video => video.Title));
            foreach (var video in model.TrainingVideos) {
                using SKBitmap thumb = SKBitmap.Decode(((StreamImageSource)video.Thumb).Stream(CancellationToken.None).Result);
                Assert.Equal((160, 120), (thumb.Width, thumb.Height));
            }
            Assert.Contains($"Plays {feed.Url}sequence.mp4", Phone.Output.ToString());
            Assert.False(model.IsBusy);
        }

        [Fact]
        public void AFailedFetchOffersTryAgainWhichLoadsTheList()
        {
            using var feed = new Feed();
            Phone.Start();
            Phone.Type("tab Training");
            // The Feed was built but never started, so nothing listens on its port and the fetch
            // fails.
            Assert.Contains("Alert \"Training\": The videos could not be downloaded. [Try again] [Cancel]", Phone.Output.ToString());

            feed.Start();
            // Once the server is started, answering Try again fetches the same address again.
            Phone.Type("Try again");
            Assert.Equal(2, ((TrainingViewModel)ConsoleScreen.Current.CurrentPage.BindingContext).TrainingVideos.Count);
        }

        [Fact]
        public void AFeedThatNeverAnswersTimesOutIntoTheRetryAlert()
        {
            // The listener takes connections but never reads or answers them, so the request can
            // only end by timing out.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            TrainingViewModel.FeedUrl = $"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}/training.json";
            Phone.Start();
            Phone.Type("tab Training");
            // HttpClient gives up after its default 100 s
            for (var waited = Stopwatch.StartNew(); waited.Elapsed < TimeSpan.FromSeconds(110) && !Phone.Output.ToString().Contains("Alert"); ) Phone.Type();
            silent.Stop();
            Assert.Contains("Alert \"Training\": The videos could not be downloaded. [Try again] [Cancel]", Phone.Output.ToString());
        }

        /// <summary>
        /// The feed of stubs/training on 127.0.0.1 at a free port, its addresses pointed at this
        /// server; the app is pointed at it as host/ does with TRAINING_FEED_URL.
        /// </summary>
        private sealed class Feed : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly string folder;

            public Feed()
            {
                // Port 0 lets the system pick a free port; the probe is stopped so HttpListener
                // can bind that same port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                listener.Prefixes.Add(Url);
                TrainingViewModel.FeedUrl = Url + "training.json";
                // Walks up from the test binaries' folder until it finds one containing
                // stubs/training.
                for (folder = AppContext.BaseDirectory; !Directory.Exists(Path.Combine(folder, "stubs", "training")); folder = Path.GetDirectoryName(folder)) { }
                folder = Path.Combine(folder, "stubs", "training");
            }

            public string Url { get; }

            public void Start()
            {
                listener.Start();
                Task.Run(Serve);
            }

            private async Task Serve()
            {
                while (listener.IsListening) {
                    HttpListenerContext context = await listener.GetContextAsync();
                    string path = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                    byte[] body = path.EndsWith(".json") ? Encoding.UTF8.GetBytes(File.ReadAllText(path).Replace("http://127.0.0.1:8000/", Url)) : File.ReadAllBytes(path);
                    context.Response.ContentLength64 = body.Length;
                    await context.Response.OutputStream.WriteAsync(body);
                    context.Response.Close();
                }
            }

            /// <summary>
            /// Closing the listener ends the IsListening loop in Serve.
            /// </summary>
            public void Dispose() => listener.Close();
        }
    }
}
