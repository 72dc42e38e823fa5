// Stand-in for the Xamarin.Android manifest attributes ([Activity], [Application], [Service], [BroadcastReceiver], [IntentFilter], [MetaData]); the device reads them by reflection.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; } = true;
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AllowBackup { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; } = true;
        public string Permission { get; set; }
        public string Process { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; } = true;
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions ?? new string[0]; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPath { get; set; }
        public string DataPathPrefix { get; set; }
        public string[] DataSchemes { get; set; }
        public string[] DataHosts { get; set; }
        public string[] DataPathPrefixes { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public int Priority { get; set; }

        /// <summary>Whether an implicit intent (action and data URI) is for this filter.</summary>
        internal bool Matches(Intent intent)
        {
            // Only the action and data URI are checked. Categories and the MIME type are not. On
            // Android, every category of the intent must also be listed in the filter.
            if (intent.Action == null || !Actions.Contains(intent.Action)) return false;
            var schemes = (DataSchemes ?? new string[0]).Concat(DataScheme == null ? new string[0] : new[] { DataScheme }).ToArray();
            if (intent.Data == null) return schemes.Length == 0;
            var s = intent.Data.ToString();
            int i = s.IndexOf("://", StringComparison.Ordinal);
            if (i < 0) return false;
            var scheme = s.Substring(0, i);
            var rest = s.Substring(i + 3);
            var host = rest.Split('/', '?', '#')[0];
            var path = rest.Substring(host.Length);
            // Scheme and host are compared ignoring case here. Android's own intent filter
            // matching is case-sensitive for both.
            if (!schemes.Any(x => string.Equals(x, scheme, StringComparison.OrdinalIgnoreCase))) return false;
            var hosts = (DataHosts ?? new string[0]).Concat(DataHost == null ? new string[0] : new[] { DataHost }).ToArray();
            if (hosts.Length > 0 && !hosts.Any(h => string.Equals(h, host, StringComparison.OrdinalIgnoreCase))) return false;
            if (DataPath != null && path != DataPath) return false;
            var prefixes = (DataPathPrefixes ?? new string[0]).Concat(DataPathPrefix == null ? new string[0] : new[] { DataPathPrefix }).ToArray();
            return prefixes.Length == 0 || prefixes.Any(p => path.StartsWith(p, StringComparison.Ordinal));
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class UsesPermissionAttribute : Attribute
    {
        public UsesPermissionAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>
    /// LaunchMode defines only SingleTop here. Android also defines Multiple (0), SingleTask (2)
    /// and SingleInstance (3).
    /// </summary>
    public enum LaunchMode { SingleTop = 1 }

    [Flags]
    public enum ForegroundService { None = 0 }
}
