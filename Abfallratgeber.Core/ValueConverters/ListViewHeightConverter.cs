using System;
using System.Globalization;
using System.Collections;
using System.Linq;
using Abfallratgeber.Models;
using Xamarin.Forms;

namespace Abfallratgeber.ValueConverters
{
    /// <summary>
    /// Height of a list from its rows: e.g. three visible rows at RowHeight 50 with a 60 header give 210.
    /// Rows that are hidden expandable items take no room.
    /// </summary>
    public class ListViewHeightConverter : IValueConverter
    {
        public int RowHeight { get; set; }
        public int HeaderHeight { get; set; }
        public int FooterHeight { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var rows = (value as IEnumerable)?.Cast<object>().Count(item => !(item is IExpandableItem expandable) || expandable.Visible) ?? 0;
            return (double)(rows * RowHeight + HeaderHeight + FooterHeight);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
