// Stand-in for Xamarin.Essentials (Platform, Browser, Clipboard, Connectivity) over the Android stand-in.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        private static Activity iniciada;

        /// <summary>The activity in front (as the device tracks it), else the one given to Init.</summary>
        public static Activity CurrentActivity => DeviceState.CurrentActivity ?? iniciada;

        public static void Init(Activity activity, Bundle bundle)
        {
            iniciada = activity;
        }

        /// <summary>
        /// Empty in this stub. Xamarin.Essentials passes these results on to its pending
        /// Permissions requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1,
    }

    public static class Browser
    {
        /// <summary>Opens the URI in the system browser: an ACTION_VIEW intent from the current activity.</summary>
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentNullException(nameof(uri));
            }
            // launchMode is ignored here. Xamarin.Essentials opens SystemPreferred in a custom
            // tab.
            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri));
            var actividad = Platform.CurrentActivity;
            if (actividad != null)
            {
                actividad.StartActivity(intent);
            }
            else
            {
                intent.AddFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(intent);
            }
            return Task.FromResult(true);
        }
    }

    public static class Clipboard
    {
        /// <summary>The device's clipboard text (the toolkit has no ClipboardManager).</summary>
        public static string Text { get; private set; }

        public static Task SetTextAsync(string text)
        {
            Text = text;
            return Task.CompletedTask;
        }
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        Internet = 4,
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var red = global::Android.Net.ConnectivityManager.Instance.ActiveNetworkInfo;
                return red != null && red.IsConnected ? NetworkAccess.Internet : NetworkAccess.None;
            }
        }
    }
}
