/*
 * Loads the page from its compiled XAML, then binds it to a training view model built from the
 * page and its media element.
 */
namespace ObteVan.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainingPage : ContentPage {

        private readonly ViewModels.TrainingViewModel viewModel;

        public TrainingPage() {
            this.InitializeComponent();
            // This must follow InitializeComponent, which creates mediaElement from the XAML;
            // before that call the field is still null.
            base.BindingContext = this.viewModel = new ViewModels.TrainingViewModel(this, this.mediaElement);
        }
    }
}
