// Stand-in for Android.Gms.Common: Google Play services availability (the device has them, up to date).
using Android.Content;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
        public const int ServiceInvalid = 9;

        internal static string Nombre(int code)
        {
            switch (code)
            {
                case Success: return "SUCCESS";
                case ServiceMissing: return "SERVICE_MISSING";
                case ServiceVersionUpdateRequired: return "SERVICE_VERSION_UPDATE_REQUIRED";
                case ServiceDisabled: return "SERVICE_DISABLED";
                case ServiceInvalid: return "SERVICE_INVALID";
                default: return "UNKNOWN_ERROR_CODE(" + code + ")";
            }
        }
    }

    public class GoogleApiAvailabilityLight : Java.Lang.Object
    {
        /// <summary>The device's Play services state (ConnectionResult code); the device may change it.</summary>
        public static int DeviceStatus { get; set; } = ConnectionResult.Success;

        /// <summary>
        /// This stub returns the settable DeviceStatus and ignores the context; the real call
        /// checks the Play services package installed on the device.
        /// </summary>
        public virtual int IsGooglePlayServicesAvailable(Context context) => DeviceStatus;

        public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing
            || errorCode == ConnectionResult.ServiceVersionUpdateRequired || errorCode == ConnectionResult.ServiceDisabled
            || errorCode == ConnectionResult.ServiceInvalid;

        public string GetErrorString(int errorCode) => ConnectionResult.Nombre(errorCode);
    }

    public class GoogleApiAvailability : GoogleApiAvailabilityLight
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public Android.App.Dialog GetErrorDialog(Android.App.Activity activity, int errorCode, int requestCode)
        {
            if (!IsUserResolvableError(errorCode))
            {
                return null;
            }
            // This dialog has only a title and the error text, whereas the real error dialog
            // offers the user an action to install, update or enable Play services.
            return new Android.App.AlertDialog.Builder(activity)
                .SetTitle("Google Play services")
                .SetMessage(GetErrorString(errorCode))
                .Create();
        }
    }

    public static class GooglePlayServicesUtil
    {
        public static int IsGooglePlayServicesAvailable(Context context) => GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context);

        public static bool IsUserRecoverableError(int errorCode) => GoogleApiAvailability.Instance.IsUserResolvableError(errorCode);

        public static string GetErrorString(int errorCode) => GoogleApiAvailability.Instance.GetErrorString(errorCode);
    }
}
