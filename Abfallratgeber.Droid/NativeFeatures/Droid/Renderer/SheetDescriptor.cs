namespace NativeFeatures.Droid.Renderer
{
	/// <summary>
	/// Describes the style customizations and labels attributes of a calendar sheet view.
	/// </summary>
	public class SheetDescriptor
	{
        #region Constructors

        /// <summary>
        /// Label holds the month title. Both values are set only here.
        /// </summary>
        public SheetDescriptor(string label,StyleDescriptor style)
        {
            Label = label;
            Style = style;
        }

        #endregion

        #region Properties

        public string Label
        {
            get; private set;
        }

        public StyleDescriptor Style
        {
            get; private set;
        }

        #endregion
    }
}
