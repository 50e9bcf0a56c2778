/*
 * Android text view for one day cell of a calendar grid. Callers push state through write-only
 * setters (selectable, today, highlighted, waste types, row parity) and then call SetStyle.
 * SetStyle reads that state together with the view's own Selected flag to pick the background and
 * text colors, so the state must be set before it is called. OnClick converts the tapped view's
 * Tag to a DayDescriptor and passes it to an optional click handler.
 */
using Abfallratgeber.Models;
using Abfallratgeber.UIComponents.Calendar;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using NativeFeatures.Droid.Renderer;
using de.galmenex.droid.extensions;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

namespace NativeFeatures.Droid.Renderer
{
	public class CalendarCellView : TextView
	{
		#region Fields

		/// <summary>
		///     Whether or not the cell is selectable.
		/// </summary>
		private bool _isSelectable;

		/// <summary>
		///     Whether or not the cell indicates today.
		/// </summary>
		private bool _isToday;

		/// <summary>
		///     Whether or not the cell is highlighted.
		/// </summary>
		private bool _isHighlighted;

		/// <summary>
		/// Null and an empty array both mean the day has no waste types, since HasWasteTypes treats
		/// them alike.
		/// </summary>
		private WasteType[] _wasteTypes;

		#endregion

		#region Constructors

		/// <summary>
		/// Each constructor marks the view enabled, so every construction path leaves it in the
		/// same state.
		/// </summary>
		public CalendarCellView(System.IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
            Enabled = true;
        }

		public CalendarCellView(Context context) : base(context)
		{
            Enabled = true;
        }

		public CalendarCellView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
            Enabled = true;
        }

		public CalendarCellView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
            Enabled = true;
        }
        public Handlers.ClickHandler ClickHandler;

		#endregion

		#region Properties

		public bool Selectable
		{
			set { _isSelectable = value; }
		}

		public bool IsToday
		{
			set { _isToday = value; }
		}

		public bool IsHighlighted
		{
			set { _isHighlighted = value; }
		}

		public WasteType[] WasteTypes
		{
			set { _wasteTypes = value; }
		}

		private bool HasWasteTypes
		{
			get { return _wasteTypes != null && _wasteTypes.Length > 0; }
		}

		/// <summary>
		/// Chooses between the even and odd row colors, which are used only when the cell is
		/// selected without waste types or falls into the plain case.
		/// </summary>
		public bool RowIsEven { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Background is cleared first so that a diagonal drawable from an earlier call does not
		/// stay on a reused cell. The branches are checked in priority order: Selected, then today,
		/// then highlighted, then plain. For example, a cell that is both today and highlighted
		/// gets the today colors.
		/// </summary>
		public void SetStyle(StyleDescriptor style)
		{
            // set the default
			Background = null;
			var rowBackground = RowIsEven ? style.EvenRowBackgroundColor : style.OddRowBackgroundColor;

            // The selected branch leaves the text color as it was, unless waste types override it
            // at the end.
            if (Selected)
            {
                if (HasWasteTypes)
                {
                    // When the day has waste types, a DiagonalDrawable built from them replaces
                    // the solid color.
                    Background = new DiagonalDrawable(_wasteTypes);
                }
                else
                {
                    SetBackgroundColor(rowBackground);
                }
			}
			else if (_isToday)
			{
                if (HasWasteTypes)
                {
                    Background = new DiagonalDrawable(_wasteTypes);
                }
                else
                {
                    SetBackgroundColor(style.TodayBackgroundColor);
                    SetTextColor(style.TodayForegroundColor);
                }
            }
			else if (_isHighlighted)
			{
				if (HasWasteTypes)
				{
                    Background = new DiagonalDrawable(_wasteTypes);
                }
                else
                {
                    SetBackgroundColor(style.HighlightedDateBackgroundColor);
                }
				
				SetTextColor(style.HighlightedDateForegroundColor);
			}
			else
			{
				SetBackgroundColor(rowBackground);
				SetTextColor(style.DateForegroundColor);
			}

            // This runs after every branch, so a cell with waste types always takes its text color
            // from the first entry, overriding any color set above.
            if (_wasteTypes != null && _wasteTypes.Length > 0)
                SetTextColor(_wasteTypes[0].TextColor.ToAndroid());
		}

		/// <summary>
		/// The click is ignored when no ClickHandler is assigned.
		/// </summary>
		public void OnClick(View v)
		{
            if (ClickHandler != null)
                ClickHandler(v.Tag.ToNetObject<DayDescriptor>());
        }

		#endregion
	}
}
