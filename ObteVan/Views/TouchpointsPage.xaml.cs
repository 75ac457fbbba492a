/*
 * Code-behind that hands the page and its Canvas to a TouchpointsPageModel, passes canvas touches
 * on to it, and sets its IsLandscape flag whenever the page size changes.
 */
using ObteVan.ViewModels;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TouchpointsPage : ContentPage
    {
        /// <summary>
        /// Last size applied to the view model; both start at 0.
        /// </summary>
        private double width = 0;
        private double height = 0;

        readonly TouchpointsPageModel viewModel;

        public TouchpointsPage()
        {
            InitializeComponent();

            // The same instance serves as the binding context and handles touches.
            BindingContext = viewModel = new TouchpointsPageModel(this, Canvas);
        }


        void SKCanvasTouchEvent(object sender, SKTouchEventArgs e)
        {
            viewModel.SKCanvasTouchEvent(sender, e);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (width != this.width || height != this.height)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.width = width;
                    this.height = height;

                    // Only a strictly wider size counts as landscape: 800x600 sets true, while
                    // 600x600 sets false.
                    if (width > height)
                        viewModel.IsLandscape = true;
                    else
                        viewModel.IsLandscape = false;
                });
            }
        }
    }
}
