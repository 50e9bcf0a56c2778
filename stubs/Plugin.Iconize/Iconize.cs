// Stand-in for the Plugin.Iconize library (icon fonts; nothing to draw headless): an IconButton is
// a Button whose Text names its icon, e.g. "fas-plus".
using Xamarin.Forms;

namespace Plugin.Iconize
{
    public class IconButton : Button
    {
    }

    /// <summary>An icon font: the Android renderers load its typeface from FontPath.</summary>
    public interface IIconModule
    {
        string FontPath { get; }
    }

    public static class Iconize
    {
        /// <summary>Android start-up call naming the toolbar and tab layout resources: nothing to set up here.</summary>
        public static void Init(int toolbarResourceId = 0, int tabLayoutResourceId = 0) { }
    }
}
