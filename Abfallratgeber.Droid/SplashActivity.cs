/*
 * Launcher activity that shows the splash theme and immediately starts MainActivity. NoHistory
 * keeps the splash off the back stack, so Back does not return to it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;

namespace Abfallratgeber.Droid
{


    [Activity(Theme = "@style/SplashTheme", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var intent = new Intent(this, typeof(MainActivity));
            StartActivity(intent);
        }

    }
}
