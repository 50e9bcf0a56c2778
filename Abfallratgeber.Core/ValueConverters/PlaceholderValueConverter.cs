/*
 * A binding converter that swaps empty text for the configured Placeholder. It works in one
 * direction only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Abfallratgeber.ValueConverters
{
    /// <summary>Shows the placeholder while the bound text is empty.</summary>
    public class PlaceholderValueConverter : IValueConverter
    {
        public string Placeholder { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, the empty string and any non-string value all yield Placeholder. Text made
            // only of whitespace is passed through unchanged.
            return string.IsNullOrEmpty(value as string) ? Placeholder : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
