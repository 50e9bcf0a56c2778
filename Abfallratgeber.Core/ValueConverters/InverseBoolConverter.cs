/*
 * A binding converter that negates a boolean in both directions, so it also works in two-way
 * bindings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Abfallratgeber.ValueConverters
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only boolean true becomes false. False, null and any other value become true.
            return !(value is true);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is true);
        }
    }
}
