/*
 * A binding converter that maps a selection flag to one of two icon name strings. It works in one
 * direction only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Abfallratgeber.ValueConverters
{
    /// <summary>The select button of a row: a checked circle while selected.</summary>
    public class SelectButtonIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only boolean true gives the checked icon. False, null and anything else give the
            // empty circle.
            return value is true ? "fas-check-circle" : "far-circle";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
