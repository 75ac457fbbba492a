// Stand-in for MediaElement, which Xamarin.Forms 5 dropped: kept in namespace Xamarin.Forms under
// the Forms xmlns, it holds what to play and says what the phone would play.
using System;

[assembly: Xamarin.Forms.XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Xamarin.Forms")]

namespace Xamarin.Forms
{
    public class MediaElement : View
    {
        /// <summary>
        /// Source is a plain string here, unlike the real MediaElement's MediaSource. AutoPlay
        /// starts nothing, and only an explicit Play prints.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(MediaElement));
        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(MediaElement), true);
        public static readonly BindableProperty ShowsPlaybackControlsProperty =
            BindableProperty.Create(nameof(ShowsPlaybackControls), typeof(bool), typeof(MediaElement), false);

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public bool ShowsPlaybackControls
        {
            get => (bool)GetValue(ShowsPlaybackControlsProperty);
            set => SetValue(ShowsPlaybackControlsProperty, value);
        }

        public void Play() => Console.WriteLine($"Plays {Source}");
    }
}
