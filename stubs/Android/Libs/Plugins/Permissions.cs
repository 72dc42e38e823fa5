// Stand-in for Plugin.Permissions (granted on this device) and Plugin.CurrentActivity (the activity in front, from Android.App.DeviceState).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Calendar,
        Camera,
        Contacts,
        Location,
        Microphone,
        Phone,
        Photos,
        Reminders,
        Sensors,
        Sms,
        Storage,
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown,
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation : IPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>Permissions the device's user has refused (none by default: the device grants them).</summary>
        public static HashSet<Permission> DeviceDenied { get; } = new HashSet<Permission>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(Estado(permission));

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(Estado(permission) == PermissionStatus.Denied);

        /// <summary>
        /// Answers at once from DeviceDenied without showing any dialog, unlike the plugin, which
        /// asks the user; Distinct folds duplicate permissions into one entry.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions) =>
            Task.FromResult(permissions.Distinct().ToDictionary(p => p, Estado));

        /// <summary>
        /// Empty here, since every request has already resolved; in the plugin this call completes
        /// the pending RequestPermissionsAsync tasks.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        private static PermissionStatus Estado(Permission permission) => DeviceDenied.Contains(permission) ? PermissionStatus.Denied : PermissionStatus.Granted;
    }

    public static class CrossPermissions
    {
        public static IPermissions Current => PermissionsImplementation.Current;
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public class CrossCurrentActivity : ICurrentActivity
    {
        private Activity asignada;

        public static ICurrentActivity Current { get; } = new CrossCurrentActivity();

        /// <summary>The activity in front (as the device tracks it), else the one the app set.</summary>
        public Activity Activity
        {
            get => DeviceState.CurrentActivity ?? asignada;
            set => asignada = value;
        }
    }
}
