// Stand-in for Android.Net (Uri, ConnectivityManager, NetworkInfo) and Android.Net.Wifi: the device is online on Wi-Fi while its network is on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Net
{
    /// <summary>An immutable URI reference, split as Android splits it (scheme, authority, path, query, fragment).</summary>
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;

        Uri(string uriString) { text = uriString; }

        public static Uri Parse(string uriString)
        {
            if (uriString == null) throw new Java.Lang.NullPointerException("uriString");
            return new Uri(uriString);
        }

        /// <summary>
        /// The absolute path is appended without percent-encoding, so a space stays raw in
        /// ToString. Android's Uri.fromFile encodes it as %20.
        /// </summary>
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        int SchemeEnd
        {
            get
            {
                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    if (c == ':') return i;
                    if (c == '/' || c == '?' || c == '#') return -1;
                }
                return -1;
            }
        }

        public string Scheme => SchemeEnd > 0 ? text.Substring(0, SchemeEnd) : null;
        public bool IsAbsolute => Scheme != null;
        public bool IsHierarchical => !IsAbsolute || (text.Length > SchemeEnd + 1 && text[SchemeEnd + 1] == '/');
        public bool IsOpaque => !IsHierarchical;

        string EncodedAuthority
        {
            get
            {
                int start = SchemeEnd + 1;
                if (text.Length < start + 2 || text[start] != '/' || text[start + 1] != '/') return null;
                int end = start + 2;
                while (end < text.Length && "/?#".IndexOf(text[end]) < 0) end++;
                return text.Substring(start + 2, end - start - 2);
            }
        }

        public string Authority => Decode(EncodedAuthority);

        public string Host
        {
            get
            {
                var a = EncodedAuthority;
                if (a == null) return null;
                int at = a.LastIndexOf('@');
                a = a.Substring(at + 1);
                int colon = a.LastIndexOf(':');
                if (colon >= 0 && !a.EndsWith("]")) a = a.Substring(0, colon);
                return Decode(a);
            }
        }

        public int Port
        {
            get
            {
                var a = EncodedAuthority;
                if (a == null) return -1;
                a = a.Substring(a.LastIndexOf('@') + 1);
                int colon = a.LastIndexOf(':');
                return colon >= 0 && int.TryParse(a.Substring(colon + 1), out int p) ? p : -1;
            }
        }

        public string EncodedPath
        {
            get
            {
                if (IsOpaque) return null;
                int start = SchemeEnd + 1;
                if (text.Length >= start + 2 && text[start] == '/' && text[start + 1] == '/')
                {
                    start += 2;
                    while (start < text.Length && "/?#".IndexOf(text[start]) < 0) start++;
                }
                int end = start;
                while (end < text.Length && "?#".IndexOf(text[end]) < 0) end++;
                return text.Substring(start, end - start);
            }
        }

        public string Path => Decode(EncodedPath);

        public IList<string> PathSegments =>
            (EncodedPath ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Decode).ToList();

        public string LastPathSegment => PathSegments.LastOrDefault();

        public string EncodedQuery
        {
            get
            {
                if (IsOpaque) return null;
                int q = text.IndexOf('?');
                if (q < 0) return null;
                int h = text.IndexOf('#', q);
                return h < 0 ? text.Substring(q + 1) : text.Substring(q + 1, h - q - 1);
            }
        }

        public string Query => Decode(EncodedQuery);

        public string Fragment
        {
            get
            {
                int h = text.IndexOf('#');
                return h < 0 ? null : Decode(text.Substring(h + 1));
            }
        }

        static string Decode(string s) => s == null ? null : System.Uri.UnescapeDataString(s);

        public override string ToString() => text;
        public override bool Equals(object obj) => obj is Uri u && u.text == text;
        public override int GetHashCode() => text.GetHashCode();
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1 }

    public class NetworkInfo : Java.Lang.Object
    {
        public sealed class State : Java.Lang.Object
        {
            State(string n) { Name = n; }
            public string Name { get; }
            public static readonly State Connected = new State("CONNECTED");
            public static readonly State Disconnected = new State("DISCONNECTED");
            public override string ToString() => Name;
        }

        internal NetworkInfo(ConnectivityType type, State state) { Type = type; state0 = state; }
        readonly State state0;

        public ConnectivityType Type { get; }
        public bool IsConnected => state0 == State.Connected;
        public State GetState() => state0;
    }

    /// <summary>The device's networks: Wi-Fi connected while the device's network is on (the backend is reached through it), mobile data off.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public static ConnectivityManager Instance { get; } = new ConnectivityManager();

        /// <summary>Whether the phone has a network, as the device sets it ("network on|off").</summary>
        public static bool DeviceNetwork { get; set; } = true;

        /// <summary>
        /// The device is always reported as connected on Wi-Fi while DeviceNetwork is true, and
        /// GetNetworkInfo always gives mobile as disconnected. Android reports the actual active
        /// network, or none.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo => DeviceNetwork ? new NetworkInfo(ConnectivityType.Wifi, NetworkInfo.State.Connected) : null;

        public NetworkInfo GetNetworkInfo(ConnectivityType networkType) =>
            new NetworkInfo(networkType, DeviceNetwork && networkType == ConnectivityType.Wifi ? NetworkInfo.State.Connected : NetworkInfo.State.Disconnected);
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        public static WifiManager Instance { get; } = new WifiManager();
    }
}
