/*
 * Loads a JSON list of training videos, lets the user retry on failure, and attaches a generated
 * thumbnail to each entry. The constructor queues GetVideos on the main thread. GetVideos raises
 * IsBusy, fetches FeedUrl, deserializes the body into TrainingVideos and, on failure, asks whether
 * to try again. Setting SelectedVideo notifies bindings and starts the MediaElement given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using ObteVan.Models;
using ObteVan.Services;

namespace ObteVan.ViewModels
{
    public class TrainingViewModel : BaseViewModel
    {
        private readonly ContentPage contentPage;
        private readonly MediaElement mediaElement;
        private List<TrainingVideoModel> trainingVideos;
        private TrainingVideoModel selectedVideo;

        /// <summary>
        /// Address of the training feed; the start may point it at another server.
        /// </summary>
        public static string FeedUrl { get; set; } = "https://videos.example/apps/touchpoints/training.json";

        /// <summary>
        /// Resolved through DependencyService on every access, so the thumbnail loop looks the
        /// service up once per video.
        /// </summary>
        private IVideoThumbnailService videoThumbnailService => DependencyService.Get<IVideoThumbnailService>();

        public List<TrainingVideoModel> TrainingVideos
        {
            get { return trainingVideos; }
            set
            {
                trainingVideos = value;
                OnPropertyChanged(nameof(TrainingVideos));
            }
        }

        public TrainingVideoModel SelectedVideo
        {
            get { return selectedVideo; }
            set
            {
                selectedVideo = value;
                OnPropertyChanged(nameof(SelectedVideo));
                // Raises a change for the nested Title path too, so a binding on that path is
                // notified as well.
                OnPropertyChanged($"{nameof(SelectedVideo)}.{nameof(SelectedVideo.Title)}");
                mediaElement.Play();
            }
        }

        public TrainingViewModel(ContentPage contentPage, MediaElement mediaElement)
        {
            this.contentPage = contentPage;
            this.mediaElement = mediaElement;

            // The load is queued rather than awaited, so the constructor returns before any list
            // exists.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetVideos();
            });
        }

        private async Task GetVideos()
        {
            IsBusy = true;

            HttpClient httpClient = new HttpClient();

            HttpResponseMessage response;
            try
            {
                // The query string carries the current UTC time as a binary long, so each request,
                // retries included, uses a distinct URL.
                response = await httpClient.GetAsync(String.Format("{0}?timestamp={1}", FeedUrl, DateTime.UtcNow.ToBinary()));
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // An unreachable server or a timeout is a failed download too, so the retry prompt
                // shows.
                response = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }

            if (response.IsSuccessStatusCode)
            {
                try
                {
                    // Malformed JSON is ignored and leaves TrainingVideos unchanged, null on a
                    // first load, which the check below then treats as a failure.
                    TrainingVideos = JsonConvert.DeserializeObject<List<TrainingVideoModel>>(await response.Content.ReadAsStringAsync());
                }
                catch { }
            }

            // Released before any retry, which makes its own client.
            response.Dispose();
            httpClient.Dispose();

            // A failed status or a missing list shows the prompt; an empty list that downloaded
            // correctly does not.
            if (!response.IsSuccessStatusCode || TrainingVideos == null)
            {
                if (await App.Current.MainPage.DisplayAlert(
                    Strings["training"],
                    Strings["training-error-getting-videos"],
                    Strings["common-try-again"],
                    Strings["common-cancel"]))
                {
                    // The nested call clears IsBusy and fills the thumbnails itself, so this call
                    // only returns once it finishes.
                    await GetVideos();
                    return;
                }
                else
                {
                    IsBusy = false;
                    return;
                }
            }

            if (TrainingVideos != null && TrainingVideos.Count > 0)
            {
                // Each thumbnail comes from the video's Uri at offset zero; null is already ruled
                // out above, and the Count check skips an empty list.
                TrainingVideos.ForEach(vid => { vid.Thumb = videoThumbnailService.GenerateThumbImage(vid.Uri, 0); });
            }

            IsBusy = false;
        }
    }
}
