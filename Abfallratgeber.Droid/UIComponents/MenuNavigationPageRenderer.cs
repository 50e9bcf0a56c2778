/*
 * Custom renderer for every Xamarin.Forms FlyoutPage that replaces the toolbar's drawer toggle
 * icon with a custom menu drawable. After each layout pass it finds the toolbar of the current
 * MainActivity. It then swaps the image of any ImageButton that still shows a DrawerArrowDrawable.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Graphics.Drawable;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Plugin.CurrentActivity;
using Xamarin.Forms.Platform.Android.AppCompat;
using R = Abfallratgeber.Droid.Resource;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.FlyoutPage), typeof(Abfallratgeber.Droid.UIComponents.MenuNavigationPageRenderer))]

namespace Abfallratgeber.Droid.UIComponents
{
    public class MenuNavigationPageRenderer : MasterDetailPageRenderer
    {
        public MenuNavigationPageRenderer(Android.Content.Context context) : base(context) { }

        /// <summary>
        /// Returns null when the current activity is not a MainActivity or has no view with the
        /// toolbar ID.
        /// </summary>
        private static Toolbar GetToolbar()
        {
            return (CrossCurrentActivity.Current.Activity as MainActivity)?.FindViewById<Toolbar>(R.Id.toolbar);
        }

        /// <summary>
        /// Runs after the base layout on every pass. Once a button is replaced, its drawable is no
        /// longer a DrawerArrowDrawable, so later passes skip it.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            var toolbar = GetToolbar();

            if (toolbar != null)
            {
                for (var index = 0; index < toolbar.ChildCount; index++)
                {
                    if (toolbar.GetChildAt(index) is ImageButton imageButton && imageButton.Drawable is DrawerArrowDrawable)
                    {
                        imageButton.SetImageDrawable(Context.GetDrawable(Resource.Drawable.outline_menu_black_24));
                    }
                }
            }
        }
    }
}
