/*
 * Adds the height of expanded rows to the list height that the base ListViewHeightConverter
 * computes, so a bound list grows as its groups open.
 */
using Abfallratgeber.Core;
using Abfallratgeber.Models;
using Abfallratgeber.ViewModels;
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Abfallratgeber.ValueConverters
{
    public class ExpandableListViewHeightConverter : ListViewHeightConverter
    {
        /// <summary>
        /// Height added for each expanded item. At its default of 0 it adds nothing.
        /// </summary>
        public int ExpandedRowHeight { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The base result is unboxed straight to double, so base.Convert must return a boxed
            // double or this cast throws InvalidCastException.
            double baseHeight = (double)base.Convert(value, targetType, parameter, culture);

            // Example: two IExpandableGroup items with ExpandedItemsCount 3 and 1 and
            // ExpandedRowHeight 44 add 176. A value that is not an IList, or items that are not
            // groups, add nothing.
            if (value is IList list)
            {
                foreach (var item in list)
                {
                    if (item is IExpandableGroup group)
                    {
                        baseHeight += group.ExpandedItemsCount * ExpandedRowHeight;
                    }
                }
            }

            return baseHeight;
        }
    }
}
