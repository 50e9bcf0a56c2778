/*
 * A binding converter that turns an expandable group into a row height, counting only its expanded
 * items. It works in one direction only.
 */
using System;
using System.Globalization;
using Abfallratgeber.Models;
using Xamarin.Forms;

namespace Abfallratgeber.ValueConverters
{
    /// <summary>Height of a group row: its own row plus one row per visible item.</summary>
    public class ExpandableViewCellHeightConverter : IValueConverter
    {
        public int GroupRowHeight { get; set; }
        public int ExpandedRowHeight { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is null or not an IExpandableGroup counts as zero expanded items, so
            // only the group row's height is returned.
            var expanded = (value as IExpandableGroup)?.ExpandedItemsCount ?? 0;
            // Example: GroupRowHeight 50, ExpandedRowHeight 40 and 3 expanded items give 50 + 3 ×
            // 40 = 170.0, returned as a double.
            return (double)(GroupRowHeight + expanded * ExpandedRowHeight);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
