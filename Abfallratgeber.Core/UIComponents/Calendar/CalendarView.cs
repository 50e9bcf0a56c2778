/*
 * Holds the bindable state of a month calendar and its day cells in Xamarin.Forms. CalendarView
 * exposes the selected date, month title, month bounds and pickup-day highlights as bindable
 * properties, and NotifyDateSelected records a picked date and raises DateSelected.
 * CalendarViewCell copies the title of a bound CalendarSheetModel into its CalendarView whenever
 * the binding context changes. DayDescriptor carries one day's text, week number, selection flags
 * and waste types, and derives IsHighlighted from the waste types.
 */
using Abfallratgeber.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Abfallratgeber.UIComponents.Calendar
{
    public class CalendarView : View
    {
        public CalendarView()
        {
            // The height depends on the platform; on any platform other than iOS or Android,
            // HeightRequest keeps its inherited default.
            if (Device.RuntimePlatform == Device.iOS)
            {
                HeightRequest = -1; // fixes iOS Layout Render Bug
            } else if (Device.RuntimePlatform == Device.Android)
            {
                HeightRequest = 450;
            }
        }

        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        public string MonthTitle
        {
            get => (string)GetValue(MonthTitleProperty);
            set => SetValue(MonthTitleProperty, value);
        }
        public DateTime FirstOfMonth
        {
            get => (DateTime)GetValue(FirstOfMonthProperty);
            set => SetValue(FirstOfMonthProperty, value);
        }
        public DateTime LastOfMonth
        {
            get => (DateTime)GetValue(LastOfMonthProperty);
            set => SetValue(LastOfMonthProperty, value);
        }
        public List<CalendarHighlightingModel> PickupDays
        {
            get => (List<CalendarHighlightingModel>)GetValue(PickupDaysProperty);
            set => SetValue(PickupDaysProperty, value);
        }
        /// <summary>
        /// Sets SelectedDate before raising DateSelected, so handlers already read the new value;
        /// through the TwoWay binding the date also flows back to the bound source.
        /// </summary>
        public void NotifyDateSelected(DateTime dateSelected)
        {
            SelectedDate = dateSelected;
            DateSelected?.Invoke(this, dateSelected);
        }

        public event EventHandler<DateTime> DateSelected;

        /// <summary>
        /// Null means no date is selected; TwoWay lets a selection written by NotifyDateSelected
        /// update the binding source.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(CalendarView), null, BindingMode.TwoWay);
        public static readonly BindableProperty MonthTitleProperty = BindableProperty.Create(nameof(MonthTitle), typeof(string), typeof(CalendarView), string.Empty, BindingMode.OneWay);
        public static readonly BindableProperty FirstOfMonthProperty = BindableProperty.Create(nameof(FirstOfMonth), typeof(DateTime), typeof(CalendarView), null, BindingMode.OneWay);
        public static readonly BindableProperty LastOfMonthProperty = BindableProperty.Create(nameof(LastOfMonth), typeof(DateTime), typeof(CalendarView), null, BindingMode.OneWay);
        /// <summary>
        /// PickupDays starts as an empty list, created once when the property is registered.
        /// </summary>
        public static readonly BindableProperty PickupDaysProperty = BindableProperty.Create(nameof(PickupDays), typeof(List<CalendarHighlightingModel>), typeof(CalendarView), new List<CalendarHighlightingModel>(), BindingMode.OneWay);
    }

    public class CalendarViewCell : ViewCell
    {
        public CalendarViewCell() : base()
        {
        }
        /// <summary>
        /// When the context is not a CalendarSheetModel, only the base handler runs.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            var dataItem = BindingContext as CalendarSheetModel;
            if (dataItem == null)
            {
                base.OnBindingContextChanged();
                return;
            }
            // Assumes the cell's View is a CalendarView; any other view makes calendarView null and
            // the next line throws.
            var calendarView = View as CalendarView;
            calendarView.MonthTitle = dataItem.Title;
            base.OnBindingContextChanged();
        }
    }

    // Simple class to simplify visual updates of DayButtons
    public class DayDescriptor
    {
        /// <summary>
        /// Note the argument order: isSelectable comes before isSelected, the reverse of the
        /// assignments below.
        /// </summary>
        public DayDescriptor(DateTime date, string text, int weekOfYear, bool isSelectable, bool isSelected)
        {
            DateTime = date;
            Text = text;
            WeekOfYear = weekOfYear;
            IsSelected = isSelected;
            IsSelectable = isSelectable;
        }

        public string Text { get; set; }

        public DateTime DateTime { get; set; }

        public int WeekOfYear { get; set; }

        public bool IsSelected { get; set; }

        public bool IsSelectable { get; set; }

        /// <summary>
        /// True only when WasteTypes has at least one entry: null or an empty array gives false,
        /// and a single WasteType gives true.
        /// </summary>
        public bool IsHighlighted => WasteTypes != null && WasteTypes.Length > 0;

        /// <summary>
        /// The constructor does not set this, so a new descriptor is unhighlighted until WasteTypes
        /// is assigned.
        /// </summary>
        public WasteType[] WasteTypes { get; set; }
    }
}
