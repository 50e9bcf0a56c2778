/*
 * Holds the colours a calendar renderer draws with: black text on white by default, with shaded
 * odd rows and their own colours for today and for highlighted dates. Each colour can be set
 * before drawing.
 */
using Android.Graphics;

namespace NativeFeatures.Droid.Renderer
{
	/// <summary>
	/// The colours of a calendar sheet and its day cells.
	/// </summary>
	public class StyleDescriptor
	{
		#region Properties

		public Color BackgroundColor { get; set; } = Color.White;

		public Color TitleForegroundColor { get; set; } = Color.Black;

		public Color DateForegroundColor { get; set; } = Color.Black;

		public Color EvenRowBackgroundColor { get; set; } = Color.White;

		/// <summary>
		/// The alpha is 255, so odd rows fully cover the background instead of blending with it.
		/// </summary>
		public Color OddRowBackgroundColor { get; set; } = Color.Argb(255, 245, 245, 245);

		public Color TodayBackgroundColor { get; set; } = Color.Argb(255, 200, 230, 201);

		public Color TodayForegroundColor { get; set; } = Color.Black;

		public Color HighlightedDateBackgroundColor { get; set; } = Color.Argb(255, 224, 224, 224);

		public Color HighlightedDateForegroundColor { get; set; } = Color.Black;

		#endregion
	}
}
