// Stand-in for Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res: Context, Intent, receivers, resources.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string LayoutInflaterService = "layout_inflater";

        public virtual Resources Resources => Resources.Instance;
        public virtual AssetManager Assets => AssetManager.Instance;
        public virtual string PackageName => StandIn.PackageName;

        public string GetString(int resId) => Resources.GetString(resId);
        public Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case AlarmService: return AlarmManager.FromContext(this);
                case "input_method": return InputMethodManager.FromContext(this);
                case LayoutInflaterService: return LayoutInflater.From(this);
                case "notification": return NotificationManager.FromContext(this);
                case "power": return PowerManager.FromContext(this);
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => StandIn.StartActivity(intent);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void SendBroadcast(Intent intent) => StandIn.SendBroadcast(intent);

        public virtual Permission CheckSelfPermission(string permission) =>
            StandIn.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x04000000, SingleTop = 0x20000000, NoHistory = 0x40000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryDefault = "android.intent.category.DEFAULT";

        private Bundle _extras;

        public Intent() { }
        /// <summary>
        /// The context is ignored and only the target class is kept, whereas Android records the
        /// package and class together as the component.
        /// </summary>
        public Intent(Context packageContext, Type type) { TargetType = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Intent other)
        {
            Action = other.Action; Data = other.Data; TargetType = other.TargetType; Flags = other.Flags;
            if (other._extras != null) _extras = new Bundle(other._extras);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        /// <summary>Stand-in for the component: the class the intent targets.</summary>
        public Type TargetType { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        private Intent Put(string name, object value) { (_extras ??= new Bundle()).Map[name] = value; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public string GetStringExtra(string name) => _extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => _extras == null ? defaultValue : _extras.GetInt(name, defaultValue);

        internal void ReplaceExtras(Intent other) => _extras = other._extras == null ? null : new Bundle(other._extras);
        internal string FilterKey => $"{TargetType?.FullName}|{Action}|{Data}";

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Data != null) parts.Add("dat=" + Data);
            if (TargetType != null) parts.Add("cmp=" + TargetType.Name);
            if (Flags != 0) parts.Add("flg=" + Flags);
            if (_extras != null) parts.Add("extras=" + string.Join(", ", _extras.Map.Select(kv => kv.Key + "=" + kv.Value)));
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);

        /// <summary>Keeps the broadcast open after OnReceive returns, until Finish; the device never ends its process early.</summary>
        public PendingResult GoAsync() => new PendingResult();

        public sealed class PendingResult
        {
            /// <summary>
            /// Does nothing, unlike Android, where Finish completes the broadcast held open by
            /// GoAsync.
            /// </summary>
            public void Finish() { }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
    }

    /// <summary>Same attribute as Android.App.IntentFilterAttribute, reachable from files that import only Android.Content.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Android.App.IntentFilterAttribute
    {
        public IntentFilterAttribute(string[] actions) : base(actions) { }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, KeyboardHidden = 0x20, ScreenSize = 0x400, UiMode = 0x200, ScreenLayout = 0x100, SmallestScreenSize = 0x800 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors) { States = states; Colors = colors; }
        public int[][] States { get; }
        public int[] Colors { get; }
        /// <summary>
        /// Takes the last colour, unlike Android, which takes the colour of the first empty state
        /// set, else the first colour. ValueOf gives a single colour, so both agree there.
        /// </summary>
        public int DefaultColor => Colors.Length > 0 ? Colors[Colors.Length - 1] : 0;
        public static ColorStateList ValueOf(Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public string GetString(int id)
        {
            // The OK text is fixed in English here, unlike Android, which returns the text in the
            // device language.
            if (id == Android.Resource.String.Ok) return "OK";
            var name = ResourceTable.Name("String", id) ?? throw new NotFoundException($"String resource ID #0x{id:x}");
            return ResourceTable.String(name) ?? throw new NotFoundException($"String resource '{name}' not in strings.xml");
        }

        public Drawable GetDrawable(int id)
        {
            var name = ResourceTable.Name("Drawable", id) ?? (id == Android.Resource.Drawable.IcDialogAlert ? "ic_dialog_alert" : null);
            return name == null ? throw new NotFoundException($"Drawable resource ID #0x{id:x}") : new Drawable { ResourceName = name };
        }
    }
}
