using System;
using System.Collections.Generic;
using System.Globalization;
using Abfallratgeber.UIComponents.Calendar;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using de.galmenex.droid.extensions;
using View = Android.Views.View;

namespace NativeFeatures.Droid.Renderer
{
	/// <summary>
	/// One month sheet: the month title, the weekday names and one row of day cells per week.
	/// </summary>
	public class CalendarSheetView : LinearLayout, View.IOnClickListener
	{
		#region Fields

		private TextView _title;
		private LinearLayout _grid;

		#endregion

		#region Constructors

		public CalendarSheetView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		#endregion

		#region Properties

		public StyleDescriptor StyleDescriptor { get; private set; }

		public event EventHandler<DateSelectedEventArgs> OnDateSelected;

		#endregion

		#region Methods

		/// <summary>
		/// Inflated without attaching, so the caller adds the sheet where it wants it.
		/// </summary>
		public static CalendarSheetView Create(ViewGroup parent, LayoutInflater inflater)
		{
			return (CalendarSheetView)inflater.Inflate(Resource.Layout.calendar_sheet_view, parent, false);
		}

		/// <summary>
		/// Replaces the title and every cell; each cell carries its DayDescriptor as its tag.
		/// </summary>
		public void Init(SheetDescriptor sheetDescriptor, List<List<DayDescriptor>> weeks, DateTime firstOfMonth, Handlers.ClickHandler clickHandler)
		{
			_title = _title ?? FindViewById<TextView>(Resource.Id.month_title);
			_grid = _grid ?? FindViewById<LinearLayout>(Resource.Id.calendar_grid);

			StyleDescriptor = sheetDescriptor.Style;
			_title.Text = sheetDescriptor.Label;
			_title.SetTextColor(StyleDescriptor.TitleForegroundColor);

			_grid.RemoveAllViews();

			// The weekday names start on the culture's first day, as the rows do.
			var format = CultureInfo.CurrentCulture.DateTimeFormat;
			var header = new LinearLayout(Context);
			for (var dayOfWeek = 0; dayOfWeek < 7; dayOfWeek++)
			{
				header.AddView(new TextView(Context) { Text = format.ShortestDayNames[((int)format.FirstDayOfWeek + dayOfWeek) % 7] });
			}
			_grid.AddView(header);

			for (var rowIndex = 0; rowIndex < weeks.Count; rowIndex++)
			{
				var row = new LinearLayout(Context);

				foreach (var day in weeks[rowIndex])
				{
					var cell = new CalendarCellView(Context)
					{
						Text = day.Text,
						Tag = day.ToJavaObject(),
						Selectable = day.IsSelectable,
						Selected = day.IsSelected,
						IsHighlighted = day.IsHighlighted,
						WasteTypes = day.WasteTypes,
						RowIsEven = rowIndex % 2 == 0,
						ClickHandler = clickHandler
					};

					cell.SetOnClickListener(this);
					cell.SetStyle(StyleDescriptor);
					row.AddView(cell);
				}

				_grid.AddView(row);
			}
		}

		/// <summary>
		/// A tap on a day of the month reports its date; days outside the month are not selectable.
		/// </summary>
		public void OnClick(View v)
		{
			var cell = (CalendarCellView)v;
			cell.OnClick(v);

			var day = v.Tag.ToNetObject<DayDescriptor>();

			if (day != null && day.IsSelectable)
			{
				OnDateSelected?.Invoke(this, new DateSelectedEventArgs(day.DateTime));
			}
		}

		#endregion
	}
}
