// Stand-in for the Plugin.Permissions package: asks the stand-in device through the current activity, as the plugin does.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Plugin.CurrentActivity;
using Plugin.Permissions.Abstractions;
using AndroidPermission = Android.Content.PM.Permission;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// Only three values; the plugin's enum also has Camera, Contacts, Microphone, Sms and more.
    /// </summary>
    public enum Permission { Unknown, Location, Storage }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation : IPermissions
    {
        private const int RequestCode = 25;
        private TaskCompletionSource<Dictionary<Permission, PermissionStatus>> _pending;
        private Permission[] _asked;

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        private static string[] Names(Permission permission)
        {
            switch (permission)
            {
                case Permission.Location: return new[] { Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation };
                case Permission.Storage: return new[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage };
                default: return new string[0];
            }
        }

        private static PermissionStatus Status(Permission permission)
        {
            var names = Names(permission);
            if (names.Length == 0) return PermissionStatus.Granted;
            return names.All(n => StandIn.App.CheckSelfPermission(n) == AndroidPermission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied;
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(Status(permission));

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            var activity = CrossCurrentActivity.Current.Activity;
            return Task.FromResult(activity != null && Names(permission).Any(activity.ShouldShowRequestPermissionRationale));
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var activity = CrossCurrentActivity.Current.Activity;
            var missing = permissions.Where(p => Status(p) != PermissionStatus.Granted).ToArray();
            if (missing.Length == 0 || activity == null || _pending != null)
                return Task.FromResult(permissions.ToDictionary(p => p, p => activity == null && Status(p) != PermissionStatus.Granted ? PermissionStatus.Unknown : Status(p)));
            _asked = permissions;
            _pending = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
            activity.RequestPermissions(missing.SelectMany(Names).ToArray(), RequestCode);
            return _pending.Task;
        }

        /// <summary>
        /// Ignores the permissions and grantResults passed in and rechecks each asked permission on
        /// the device instead, where the plugin reads the grant results.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, AndroidPermission[] grantResults)
        {
            if (requestCode != RequestCode || _pending == null) return;
            var pending = _pending;
            _pending = null;
            pending.TrySetResult(_asked.Distinct().ToDictionary(p => p, Status));
        }
    }
}
