/*
 * Renderer for CustomNavigationPage that swaps the toolbar's back arrow for a custom drawable
 * whenever a page is pushed. The activity is taken from the renderer's context at construction,
 * and the toolbar is looked up again on each push.
 */
using Android.Runtime;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using static Android.Views.View;

[assembly: ExportRenderer(typeof(Abfallratgeber.UIComponents.Navigation.CustomNavigationPage), typeof(Abfallratgeber.Droid.UIComponents.NavigationPageRendererDroid))]

namespace Abfallratgeber.Droid.UIComponents
{
    public class NavigationPageRendererDroid : NavigationPageRenderer
    {
        public Android.App.Activity _activity;
        public Toolbar _toolbar;

        public NavigationPageRendererDroid(Android.Content.Context context) : base(context)
        {
            _activity = (Android.App.Activity)Context;
        }

        protected override System.Threading.Tasks.Task<bool> OnPushAsync(Page view, bool animated)
        {
            // The base push task is started but not awaited, so the icon swap runs while the push
            // proceeds. The same task is returned to the caller.
            var pushed = base.OnPushAsync(view, animated);

            _toolbar = _activity.FindViewById<Toolbar>(Resource.Id.toolbar);

            // Only an existing navigation icon is replaced, so a page without a back button does
            // not gain one.
            if (_toolbar != null && _toolbar.NavigationIcon != null)
            {
                _toolbar.NavigationIcon = ContextCompat.GetDrawable(_activity, Resource.Drawable.outline_arrow_back_black_24);
            }

            return pushed;
        }
    }
}
