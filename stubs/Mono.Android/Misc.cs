// Stand-in for Mono.Android's small namespaces: Android (Resource, Manifest), Runtime, OS, Util, Locations, Media, Net, Provider.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Android
{
    public sealed class Resource
    {
        public sealed class Drawable { public const int IcDialogAlert = 0x01080027; }
        public sealed class Id { public const int Text1 = 0x01020014; }
        public sealed class Layout { public const int SimpleSpinnerDropDownItem = 0x01090009; }
        public sealed class String { public const int Ok = 0x0104000a; }
        public sealed class Style { public const int ThemeMaterialDialogAlert = 0x01030226; }
    }

    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Does nothing here, while Mono.Android's version updates the app's Resource id fields.
        /// </summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>Stand-in: settable by a run or test.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.R;
        }
    }

    public interface IBinder { }

    public class Binder : Java.Lang.Object, IBinder { }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) foreach (var kv in other.Map) Map[kv.Key] = kv.Value; }

        public void PutString(string key, string value) => Map[key] = value;
        public string GetString(string key) => Map.TryGetValue(key, out var v) ? v as string : null;
        public int GetInt(string key, int defaultValue = 0) => Map.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public ICollection<string> KeySet() => new List<string>(Map.Keys);
        /// <summary>
        /// Lists only the keys, as {a, b}, whereas Android's Bundle.toString gives Bundle[{a=1,
        /// b=2}] with the values.
        /// </summary>
        public override string ToString() => "{" + string.Join(", ", Map.Keys) + "}";
    }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        /// <summary>
        /// The looper is ignored, and Post and PostDelayed hand the action to StandIn, whereas
        /// Android queues it on that looper's thread.
        /// </summary>
        public Handler(Looper looper) { }
        public bool Post(Action action) { StandIn.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { StandIn.PostDelayed(action, delayMillis); return true; }
    }

    public class PowerManager : Java.Lang.Object
    {
        /// <summary>Stand-in answer for IsIgnoringBatteryOptimizations.</summary>
        public static bool IgnoringBatteryOptimizations { get; set; }
        public static PowerManager FromContext(Context context) => new PowerManager();
        /// <summary>
        /// The package name is ignored, so every package gets the same answer.
        /// </summary>
        public bool IsIgnoringBatteryOptimizations(string packageName) => IgnoringBatteryOptimizations;
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    public static class Log
    {
        /// <summary>
        /// Output goes through StandIn.Trace, not to logcat as on a device.
        /// </summary>
        private static void Write(string level, string tag, string msg) => StandIn.Trace($"{level}/{tag}: {msg}");
        public static void Debug(string tag, string msg) => Write("D", tag, msg);
        public static void Debug(string tag, string format, params object[] args) => Write("D", tag, string.Format(format, args));
        public static void Info(string tag, string msg) => Write("I", tag, msg);
        public static void Info(string tag, string format, params object[] args) => Write("I", tag, string.Format(format, args));
        public static void Warn(string tag, string msg) => Write("W", tag, msg);
        public static void Warn(string tag, string format, params object[] args) => Write("W", tag, string.Format(format, args));
        public static void Error(string tag, string msg) => Write("E", tag, msg);
        public static void Error(string tag, string format, params object[] args) => Write("E", tag, string.Format(format, args));
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Density and ScaledDensity start at 2 here and stay there until set, whereas on a device
        /// they come from the display.
        /// </summary>
        public float Density { get; set; } = 2f;
        public float ScaledDensity { get; set; } = 2f;
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Dip ? value * metrics.Density : unit == ComplexUnitType.Sp ? value * metrics.ScaledDensity : value;
    }
}

namespace Android.Locations
{
    public class Address : Java.Lang.Object
    {
        public Address() { }
        public Address(Java.Util.Locale locale) { }
        public string Locality { get; set; }
        public string PostalCode { get; set; }
        public string AdminArea { get; set; }
        public string SubAdminArea { get; set; }
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Geocoder : Java.Lang.Object
    {
        /// <summary>Stand-in answer: the addresses every lookup returns; null as a device without a geocoder backend answers.</summary>
        public static List<Address> Answer { get; set; } = new List<Address>();
        /// <summary>Stand-in record: each (latitude, longitude) asked for.</summary>
        public static List<(double Latitude, double Longitude)> Requests { get; } = new List<(double, double)>();

        public Geocoder(Context context) { }
        public Geocoder(Context context, Java.Util.Locale locale) { }

        public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults)
        {
            lock (Requests) Requests.Add((latitude, longitude));
            StandIn.Trace(string.Format(CultureInfo.InvariantCulture, "[geocoder] {0}, {1}", latitude, longitude));
            if (Answer == null) return Task.FromResult<IList<Address>>(null);
            var list = new List<Address>(Answer);
            if (list.Count > maxResults) list.RemoveRange(maxResults, list.Count - maxResults);
            return Task.FromResult<IList<Address>>(list);
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;
        private Uri(string text) { _text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => _text;
    }
}

namespace Android.Media
{
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4, All = 7 }

    public class RingtoneManager : Java.Lang.Object
    {
        /// <summary>
        /// Builds a fixed URI from the type name rather than reading the ringtone the user has
        /// chosen; Android reads the stored setting and can return null.
        /// </summary>
        public static Android.Net.Uri GetActualDefaultRingtoneUri(Context context, RingtoneType type) =>
            Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant() + "_sound");
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionIgnoreBatteryOptimizationSettings = "android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS";
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
    }
}
