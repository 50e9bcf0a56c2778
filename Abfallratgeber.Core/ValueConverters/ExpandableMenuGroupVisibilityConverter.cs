/*
 * Decides whether a menu entry's group part is visible. Only a MasterPageItem with at least one
 * child counts.
 */
using Abfallratgeber.Core.Pages.Base.MasterDetail;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Abfallratgeber.ValueConverters
{
    public class ExpandableMenuGroupVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = value as MasterPageItem;

            // Anything that is not a MasterPageItem, null included, yields true.
            if (item == null)
            {
                return true;
            }

            // A null Children makes the lifted comparison false, so a missing list and an empty
            // list both give false.
            return item.Children?.Count > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
