// Stand-in for ColorPicker.Xamarin.Forms (not served here): the wheel holds the selected colour,
// which the console screen sets with "set ColorWheel #RRGGBB".
using Xamarin.Forms;

namespace ColorPicker
{
    public class ColorWheel : View
    {
        public static readonly BindableProperty SelectedColorProperty =
            BindableProperty.Create(nameof(SelectedColor), typeof(Color), typeof(ColorWheel), Color.Default, BindingMode.TwoWay);

        public Color SelectedColor
        {
            get => (Color)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        public bool ShowLuminosityWheel { get; set; }
        public bool ShowAlphaSlider { get; set; }
        public bool ShowLuminositySlider { get; set; }
    }
}
