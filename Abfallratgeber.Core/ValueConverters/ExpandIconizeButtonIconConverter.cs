using System;
using System.Globalization;
using Xamarin.Forms;

namespace Abfallratgeber.ValueConverters
{
    /// <summary>The arrow of an expand button: up while expanded, down while closed.</summary>
    public class ExpandIconizeButtonIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? "fas-angle-up" : "fas-angle-down";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
