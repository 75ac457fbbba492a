/*
 * Binding converter that maps an integer to a bool: false for 4, and false for 1 unless the
 * parameter is "ignore1". Every other value, and 1 under "ignore1", gives true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ObteVan.Converters
{
    public class FalseOn1Or4Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // parameter is not null and equal to 'ignore1'
            if (parameter != null && (string)parameter == "ignore1")
                return ((int)value == 4) ? false : true;
            else
                return ((int)value == 1 || (int)value == 4) ? false : true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
