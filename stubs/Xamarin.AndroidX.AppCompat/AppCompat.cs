// Stand-in for the Xamarin.AndroidX.AppCompat binding: AppCompatActivity, Toolbar (navigation button), DrawerArrowDrawable.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity { }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        private ImageButton _navigationButton;

        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Only stored; the AppCompat toolbar also shows the title in a text view.
        /// </summary>
        public string Title { get; set; }

        /// <summary>Shown on the navigation button, the toolbar's first child while an icon is set.</summary>
        public global::Android.Graphics.Drawables.Drawable NavigationIcon
        {
            get => _navigationButton?.Drawable;
            set
            {
                if (value == null)
                {
                    if (_navigationButton != null) RemoveView(_navigationButton);
                    _navigationButton = null;
                    return;
                }
                if (_navigationButton == null) AddView(_navigationButton = new ImageButton(Context), 0);
                _navigationButton.SetImageDrawable(value);
            }
        }
    }
}

namespace AndroidX.AppCompat.Graphics.Drawable
{
    public class DrawerArrowDrawable : global::Android.Graphics.Drawables.Drawable
    {
        /// <summary>
        /// Ignores the context and draws nothing, unlike the AppCompat drawable.
        /// </summary>
        public DrawerArrowDrawable(Context context) { }
    }
}
