/*
 * Binding converter that reports whether the bound value is null. With the parameter "invert" it
 * reports whether the value is not null; any other parameter, or none, gives the plain check.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ObteVan.Converters
{
    public class IsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (string)parameter == "invert" ? value != null : value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
