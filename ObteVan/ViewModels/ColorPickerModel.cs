/*
 * Holds the colour chosen in a modal picker and hands it back through a callback. The constructor
 * seeds SelectedColor with the caller's current colour. DoneCommand passes the selection to the
 * callback and then pops the modal page, so the caller has the colour before the page closes.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObteVan.ViewModels {
    /// <summary>
    /// Color picker view model
    /// </summary>
    public class ColorPickerModel : BaseViewModel {
        // Page
        private readonly ContentPage contentPage;
        private readonly Action<Color> CallBack;

        // Properties
        private Color selectedColor;
        public Color SelectedColor {
            get => selectedColor;
            set {
                selectedColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// COMMAND => Done
        /// </summary>
        public Command DoneCommand => new Command(async () => {
            CallBack(SelectedColor);
            await App.Current.MainPage.Navigation.PopModalAsync();
        });

        public ColorPickerModel(ContentPage contentPage, Color CurrentColor, Action<Color> CallBack) {
            this.contentPage = contentPage;
            this.SelectedColor = CurrentColor;
            this.CallBack = CallBack;
        }
    }
}
