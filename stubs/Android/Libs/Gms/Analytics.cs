// Stand-in for Google Analytics v4 (Android.Gms.Analytics): trackers keep the screen name and the hits they send.
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics : Java.Lang.Object
    {
        private static readonly GoogleAnalytics instancia = new GoogleAnalytics();
        private readonly Dictionary<string, Tracker> rastreadores = new Dictionary<string, Tracker>();

        public static GoogleAnalytics GetInstance(Context context) => instancia;

        public Tracker NewTracker(string trackingId)
        {
            lock (rastreadores)
            {
                if (!rastreadores.TryGetValue(trackingId, out var t))
                {
                    t = new Tracker(trackingId);
                    rastreadores[trackingId] = t;
                }
                return t;
            }
        }
    }

    public class Tracker : Java.Lang.Object
    {
        private readonly List<IDictionary<string, string>> hits = new List<IDictionary<string, string>>();

        internal Tracker(string trackingId)
        {
            TrackingId = trackingId;
        }

        public string TrackingId { get; }
        public string ScreenName { get; private set; }

        public void SetScreenName(string screenName)
        {
            ScreenName = screenName;
        }

        public void Send(IDictionary<string, string> @params)
        {
            var hit = new Dictionary<string, string>(@params) { ["&tid"] = TrackingId };
            if (ScreenName != null && !hit.ContainsKey("&cd"))
            {
                hit["&cd"] = ScreenName;
            }
            lock (hits)
            {
                // Hits are only stored in this in-memory list, whereas the real Tracker sends them
                // to Google Analytics.
                hits.Add(hit);
            }
        }
    }
}

namespace Android.Gms.Analytics.HitBuilders
{
    public class AppViewBuilder : Java.Lang.Object
    {
        public IDictionary<string, string> Build() => new Dictionary<string, string> { ["&t"] = "screenview" };
    }
}
