/*
 * Xamarin.Forms renderer that shows the shared CalendarView element as a native Android month
 * sheet. On the first element change it inflates a layout and places a CalendarSheetView inside
 * it. It fills the sheet with weekly rows of DayDescriptors built from the element's month bounds
 * and pickup days, then applies the element's background color. Each PickupDays change rebuilds
 * the rows and initialises the same sheet again. Date selections from the sheet reach the element
 * through a reentrancy flag, so updates cannot loop between the two.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Abfallratgeber.Models;
using Abfallratgeber.UIComponents.Calendar;
using Android.Content;
using Android.Views;
using Android.Widget;
using NativeFeatures.Droid.Renderer;
using de.galmenex.droid.extensions;
using Xamarin.Forms.Platform.Android;
using CalendarView = Abfallratgeber.UIComponents.Calendar.CalendarView;
using View = Android.Views.View;

[assembly: global::Xamarin.Forms.ExportRenderer(typeof(global::Abfallratgeber.UIComponents.Calendar.CalendarView), typeof(global::NativeFeatures.Droid.Renderer.CalendarViewRenderer))]

namespace NativeFeatures.Droid.Renderer
{
	public class CalendarViewRenderer : ViewRenderer<CalendarView, LinearLayout>
	{
		#region Fields

		/// <summary>
		///     The view that will contain the CalendarSheetView.
		/// </summary>
		private View _containerView;
		/// <summary>
		/// Passed unchanged to each CalendarSheetView.Init call; nothing in this class assigns it.
		/// </summary>
		internal Handlers.ClickHandler ClickHandler;
		/// <summary>
		/// True while ProtectFromEventCycle runs its action; any call that arrives during that time
		/// is dropped.
		/// </summary>
		private bool _isElementChanging;

		#endregion

		#region Constructors

		public CalendarViewRenderer(Context context) : base(context) { }

		#endregion

		#region Methods

		protected override void OnElementChanged(ElementChangedEventArgs<CalendarView> e)
		{
			base.OnElementChanged(e);

			// The native control is built only once; later element changes reuse it and only move
			// the PropertyChanged subscription.
			if (Control == null)
			{
                var sheetDescriptor = new SheetDescriptor(Element.MonthTitle, new StyleDescriptor());

				var dayDescriptors = CreateDayDescriptors();

				var layoutInflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

				// The container is inflated without a parent. The sheet is then added to the
				// calendar_view LinearLayout inside it, and the container itself becomes the
				// native control.
				_containerView = layoutInflater.Inflate(Resource.Layout.calendar_view_layout, null);
				var viewGroup = _containerView.FindViewById<LinearLayout>(Resource.Id.calendar_view);

				var sheetView = CalendarSheetView.Create(viewGroup, layoutInflater);
				sheetView.Init(sheetDescriptor, dayDescriptors, Element.FirstOfMonth, ClickHandler);
				sheetView.OnDateSelected += OnDateSelected;

				viewGroup.AddView(sheetView);

				SetColors(sheetView);

				SetNativeControl((LinearLayout)_containerView);
			}

			// Subscribing to the new element and unsubscribing from the old one ties PickupDays
			// rebuilds to whichever element is current.
			if (e.NewElement != null)
				e.NewElement.PropertyChanged += OnPropertyChanged;

			if (e.OldElement != null)
				e.OldElement.PropertyChanged -= OnPropertyChanged;
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only PickupDays triggers a rebuild; a new month title or new month bounds show up
			// only at the next PickupDays change.
			if (e.PropertyName == "PickupDays")
			{
                // The sheet is looked up by its sheet_view id rather than kept in a field, and
                // Init runs again on that same instance.
                var sheetView = GetCalendarSheetView();
                var sheetDescriptor = new SheetDescriptor(Element.MonthTitle, new StyleDescriptor());

                var dayDescriptors = CreateDayDescriptors();
                sheetView.Init(sheetDescriptor, dayDescriptors, Element.FirstOfMonth, ClickHandler);
			}
		}

		private CalendarSheetView GetCalendarSheetView()
		{
			return Control.FindViewById<CalendarSheetView>(Resource.Id.sheet_view);
		}

		/// <summary>
		/// Returns a list of weeks, each with exactly seven descriptors, padded to at least six
		/// weeks so every month sheet has the same height.
		/// </summary>
		private List<List<DayDescriptor>> CreateDayDescriptors()
		{
			// Week numbers follow de-DE rules, while the first column of the grid follows the
			// current culture's first day of week.
			var culture = new CultureInfo("de-DE");
			var calendarWeekRule = culture.DateTimeFormat.CalendarWeekRule;
			var firstDayOfWeek = culture.DateTimeFormat.FirstDayOfWeek;
            
			var weeksOfMonthDayDescriptorList = new List<List<DayDescriptor>>();
			// Copying PickupDays into a List throws if the element's PickupDays is null.
			var pickupHighlightings = new List<CalendarHighlightingModel>(Element.PickupDays);

			var date = Element.FirstOfMonth;
			var currentDate = new DateTime(date.Year, date.Month, 1);

			// Example: a month starting on Wednesday (3) with Monday (1) as first weekday gives 1
			// - 3 = -2, so the grid starts two days earlier. A month starting on Sunday (0) gives
			// 1, which becomes -6 and steps back to the previous Monday.
			var firstDayOfMonthIndex = (int)currentDate.DayOfWeek;
			var daysToAdd = (int) CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek - firstDayOfMonthIndex;
			if (daysToAdd > 0)
				daysToAdd -= 7;
			currentDate = currentDate.AddDays(daysToAdd);

			// Whole weeks are added while the week's start lies before LastOfMonth, so the last
			// row can reach into the next month.
			while (currentDate < Element.LastOfMonth)
			{
				var weekOfMonthDayDescriptorList = new List<DayDescriptor>();
				weeksOfMonthDayDescriptorList.Add(weekOfMonthDayDescriptorList);

				var weekOfYear = currentDate > DateTime.MinValue
					? culture.Calendar.GetWeekOfYear(currentDate, calendarWeekRule, firstDayOfWeek)
					: 0;

				for (var dayOfWeek = 0; dayOfWeek < 7; dayOfWeek++)
				{
					// Days from neighbouring months stay in the grid with empty text and cannot be
					// selected; isToday is always false here.
					var isOriginMonth = currentDate.Month == date.Month;
					var isToday = false;
					var isSelectable = isOriginMonth;
					var text = isOriginMonth ? currentDate.ToString("dd") : string.Empty;
					// The query is lazy and captures currentDate, so the Count and Select below
					// must run before currentDate advances. Matching uses exact DateTime equality
					// with the grid's midnight value.
					var highlightings = pickupHighlightings.Where(item => item.PickUpDate == currentDate);

                    var dayDescriptor = new DayDescriptor(currentDate, text, weekOfYear, isSelectable, isToday);

					if (highlightings != null && highlightings.Count() > 0)
					{
                        dayDescriptor.WasteTypes = highlightings.Select(item => item.WasteTypeDetails).ToArray();
					}

					weekOfMonthDayDescriptorList.Add(dayDescriptor);

					currentDate = currentDate.AddDays(1);
				}
			}

			// add an empty row to keep the calendars in the same height
			while (weeksOfMonthDayDescriptorList.Count < 6)
			{
				// Padding rows use DateTime.MinValue, week 0 and empty text, and are neither
				// selectable nor today.
				var weekOfMonthDayDescriptorList = new List<DayDescriptor>();
				weeksOfMonthDayDescriptorList.Add(weekOfMonthDayDescriptorList);

				for (var dayOfWeek = 0; dayOfWeek < 7; dayOfWeek++)
				{
					weekOfMonthDayDescriptorList.Add(new DayDescriptor(DateTime.MinValue, string.Empty, 0, false, false));
				}
			}

			return weeksOfMonthDayDescriptorList;
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			ProtectFromEventCycle(() =>
			{
			});
		}

		private void OnDateSelected(object sender, DateSelectedEventArgs evt)
		{
			ProtectFromEventCycle(() => { Element.NotifyDateSelected(evt.SelectedDate); });
		}

		/// <summary>
		/// If changing the element/sheetview inside the renderer (e.g. from OnElementPropertyChanged), prevent an
		/// event loop from occurring between the renderer and the element, as the sheet view updates the element when
		/// the selected date changes.
		/// </summary>
		/// <param name="action">The action to invoke without a cyclic event triggering</param>
		private void ProtectFromEventCycle(Action action)
		{
			// Nested calls made while an action is running are skipped, not queued.
			if (!_isElementChanging)
			{
				_isElementChanging = true;
				action.Invoke();
				_isElementChanging = false;
			}
		}

		/// <summary>
		/// Set the styles on the whole control.
		/// </summary>
		/// <param name="sheetView">The <see cref="CalendarSheetView"/> to set the styles on</param>
		private void SetColors(CalendarSheetView sheetView)
		{
			// Default means the element set no color, so the native views keep their own
			// backgrounds; otherwise the color is applied to the container, the sheet and the
			// sheet's StyleDescriptor.
			if (Element.BackgroundColor != Xamarin.Forms.Color.Default)
			{
				var backgroundColor = Element.BackgroundColor.ToAndroid();
				_containerView.SetBackgroundColor(backgroundColor);
				sheetView.SetBackgroundColor(backgroundColor);
				sheetView.StyleDescriptor.BackgroundColor = backgroundColor;
			}
		}

		#endregion
	}
}
