/*
 * A XAML-compiled page that binds to a view model, which is given the page itself.
 */
using ObteVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppsPage : ContentPage
    {
        readonly AppsViewModel viewModel;

        public AppsPage ()
        {
            InitializeComponent ();

			// The same instance is both stored in the field and used as the binding context.
			BindingContext = viewModel = new AppsViewModel (this);
        }
    }
}
