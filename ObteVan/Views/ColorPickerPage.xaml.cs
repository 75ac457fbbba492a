/*
 * Color picker page that passes the starting color and a callback to its view model, which also
 * becomes the page's binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObteVan.ViewModels;
using System;

namespace ObteVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColorPickerPage : ContentPage
    {
        readonly ColorPickerModel viewModel;
        
        public ColorPickerPage(Color CurrentColor, Action<Color> CallBack)
        {
            InitializeComponent();
            // Runs after InitializeComponent so the elements built from XAML exist and their
            // bindings resolve against this model.
            this.BindingContext = viewModel = new ColorPickerModel(this, CurrentColor, CallBack);
        }
    }
}
