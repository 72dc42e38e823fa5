// Stand-in for Android.App notifications (Notification, NotificationManager, NotificationChannel, PendingIntent) and AndroidX.Core.App.NotificationCompat/NotificationManagerCompat: notifications are recorded for the device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public enum NotificationImportance { None = 0, Min = 1, Default = 3, Max = 5 }

    [Flags]
    public enum PendingIntentFlags { NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864 }

    public class Notification : Java.Lang.Object, IParcelable
    {
        public string ChannelId { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string BigText { get; set; }
        public int SmallIcon { get; set; }
        public bool AutoCancel { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public long When { get; set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public override string ToString() => Title + ": " + (BigText ?? Text);
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A posted notification as the status bar holds it.</summary>
    public class PostedNotification
    {
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public Notification Notification { get; internal set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        readonly List<PostedNotification> active = new List<PostedNotification>();
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        /// <summary>The notifications in the status bar now.</summary>
        public static IReadOnlyList<PostedNotification> Active { get { lock (Instance.active) return Instance.active.ToList(); } }

        public static NotificationManager FromContext(Context context) => Instance;

        public void CreateNotificationChannel(NotificationChannel channel) { lock (channels) channels[channel.Id] = channel; }

        public void Notify(int id, Notification notification) => Notify(null, id, notification);

        public void Notify(string tag, int id, Notification notification)
        {
            lock (active)
            {
                active.RemoveAll(n => n.Id == id && n.Tag == tag);
                active.Add(new PostedNotification { Tag = tag, Id = id, Notification = notification });
            }
            DeviceState.NotificationPosted(notification);
        }

        public void Cancel(string tag, int id) { lock (active) active.RemoveAll(n => n.Id == id && n.Tag == tag); }
        public void CancelAll() { lock (active) active.Clear(); }

        /// <summary>Opens a posted notification as a tap on it does (sends its content intent, cancels it if auto-cancel).</summary>
        public static void Open(PostedNotification n)
        {
            if (n.Notification.AutoCancel) Instance.Cancel(n.Tag, n.Id);
            n.Notification.ContentIntent?.Send();
        }
    }

    public sealed class PendingIntent : Java.Lang.Object, IParcelable
    {
        enum Kind { Activity, Service, Broadcast }
        static readonly List<PendingIntent> all = new List<PendingIntent>();
        readonly Kind kind;
        readonly Context context;
        readonly int requestCode;

        PendingIntent(Kind k, Context c, int code, Intent i) { kind = k; context = c; requestCode = code; Intent = i; }

        public Intent Intent { get; private set; }

        /// <summary>
        /// Flags without Immutable pass here. On Android 12 and later, an app targeting it gets an
        /// exception when it gives neither the immutable nor the mutable flag.
        /// </summary>
        static PendingIntent Get(Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (all)
            {
                var existing = all.FirstOrDefault(p => p.kind == kind && p.requestCode == requestCode && Same(p.Intent, intent));
                if ((flags & PendingIntentFlags.NoCreate) != 0) return existing;
                if (existing != null && (flags & PendingIntentFlags.CancelCurrent) != 0) { all.Remove(existing); existing = null; }
                if (existing != null)
                {
                    if ((flags & PendingIntentFlags.UpdateCurrent) != 0) existing.Intent = new Intent(intent);
                    return existing;
                }
                var p = new PendingIntent(kind, context, requestCode, new Intent(intent));
                all.Add(p);
                return p;
            }
        }

        /// <summary>
        /// Only the action, component class name and data are compared here. Android's
        /// Intent.filterEquals also compares MIME type, categories, package and identifier. So
        /// intents that differ only in those share one pending intent here but not on Android.
        /// Extras are ignored in both.
        /// </summary>
        static bool Same(Intent a, Intent b) => a.Action == b.Action && a.Component?.ClassName == b.Component?.ClassName && a.Data?.ToString() == b.Data?.ToString();

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(Kind.Activity, context, requestCode, intent, flags);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(Kind.Broadcast, context, requestCode, intent, flags);

        public void Send()
        {
            var i = new Intent(Intent);
            if (kind == Kind.Activity) ActivityThread.StartActivity(null, i, -1, null);
            else if (kind == Kind.Service) ActivityThread.StartService(i);
            else ActivityThread.SendBroadcast(context, i);
        }
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() { }
        protected Service(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }
        public Application Application => Application.Current;
    }

    public enum StartCommandResult { Sticky = 1 }

    [Flags]
    public enum StartCommandFlags { None = 0, Retry = 2 }
}

namespace Android.Content
{
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
    }
}
