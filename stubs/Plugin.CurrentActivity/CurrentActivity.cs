// Stand-in for the Plugin.CurrentActivity package: the activity given to Init, else the device's current one.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    public class CurrentActivityImplementation : ICurrentActivity
    {
        private Activity _activity;

        public Activity Activity
        {
            get => _activity != null && !_activity.IsFinishing ? _activity : StandIn.CurrentActivity ?? _activity;
            // Only stores the activity; the plugin's Init also registers lifecycle callbacks to
            // track later activities.
            set => _activity = value;
        }

        public void Init(Activity activity, Bundle bundle) => _activity = activity;
    }
}
