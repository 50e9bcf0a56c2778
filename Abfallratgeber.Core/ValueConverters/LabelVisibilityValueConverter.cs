/*
 * A binding converter that turns bound text into a visibility flag. It works in one direction
 * only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Abfallratgeber.ValueConverters
{
    /// <summary>A label shows only when it has text.</summary>
    public class LabelVisibilityValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values count as having no text. Text made only of whitespace also hides
            // the label.
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
