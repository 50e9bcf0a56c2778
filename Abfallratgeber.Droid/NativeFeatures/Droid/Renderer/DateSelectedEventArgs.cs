using System;

namespace NativeFeatures.Droid.Renderer
{
	/// <summary>
	/// The day tapped on a calendar sheet.
	/// </summary>
	public class DateSelectedEventArgs : EventArgs
	{
		public DateSelectedEventArgs(DateTime selectedDate)
		{
			SelectedDate = selectedDate;
		}

		public DateTime SelectedDate { get; private set; }
	}
}
