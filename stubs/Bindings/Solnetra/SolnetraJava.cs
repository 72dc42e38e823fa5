// Stand-in for the Solnetra jar's Java code: com.solnetra.Solnetra (registration, tags, push history), the
// push handling chain, the notification service extension (notification, open), the badge and VibrateType.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Java.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Solnetra.Function;
using Solnetra.Notification;
using Solnetra.Notification.Handlers.Message.User;

namespace Solnetra
{
    /// <summary>
    /// Keeps the SDK's state (app id, hardware id, push token, tags, purchases) in a solnetra.json
    /// file in the app's data folder, creating a hardware id on first use and rewriting the whole
    /// file after every change. An arriving push, including a scheduled local one whose timer
    /// fires, goes through Receive. Receive stores it in a history that drops the oldest entry past
    /// PushHistoryCapacity, passes it to each message handler in the chain, and then hands it to
    /// the extension. The extension is the app's subclass if reflection finds one, and otherwise
    /// the default. The extension posts a notification unless onMessageReceived returns true.
    /// Tapping that notification sends a broadcast to OpenReceiver, which calls Open. Open records
    /// the message as the launch notification and then starts the MainLauncher activity with the
    /// push JSON attached.
    /// </summary>
    [JavaClass("com/solnetra/Solnetra")]
    sealed class SolnetraJava
    {
        const string OpenAction = "com.solnetra.NOTIFICATION_OPEN";
        static SolnetraJava instance;
        static OpenReceiver receiver;
        readonly object gate = new object();
        readonly JObject state;
        readonly List<PushMessage> history = new List<PushMessage>();
        PushMessage launch;
        int nextId;

        SolnetraJava()
        {
            string file = StateFile;
            state = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
            if (state["hwid"] == null)
            {
                state["hwid"] = Guid.NewGuid().ToString("N");
                Save();
            }
        }

        internal static SolnetraJava Instance
        {
            get
            {
                lock (typeof(SolnetraJava))
                {
                    return instance ??= new SolnetraJava();
                }
            }
        }

        static string StateFile => Path.Combine(Android.Content.Context.DataFolder, "solnetra.json");

        static Context AppContext => Solnetra.Internal.Platform.AndroidPlatformModule.ApplicationContext ?? Application.Context;

        internal string UserId => (string)state["userId"];

        void Save()
        {
            lock (gate)
            {
                File.WriteAllText(StateFile, state.ToString(Formatting.Indented));
            }
        }

        string Get(string key) => (string)state[key];

        void Set(string key, JToken value)
        {
            lock (gate)
            {
                state[key] = value;
            }
            Save();
        }

        internal static void Start(Context context)
        {
            Solnetra.Internal.Platform.AndroidPlatformModule.Init(context);
            ListenForOpens();
            Instance.Set("started", DateTime.UtcNow.ToString("o"));
        }

        // The SDK's NotificationOpenReceiver: a tap on one of its notifications opens the push.
        static void ListenForOpens()
        {
            lock (typeof(SolnetraJava))
            {
                if (receiver == null)
                {
                    receiver = new OpenReceiver();
                    AppContext.RegisterReceiver(receiver, new IntentFilter(OpenAction));
                }
            }
        }

        internal void SetUserId(string value) => Set("userId", value);

        static void Reply(ICallback callback, Java.Lang.Object data, string error)
        {
            callback?.Process(new Solnetra.Function.Result(data, error == null ? null : new Solnetra.Exception.SolnetraException(error)));
        }

        // ---- com.solnetra.Solnetra ---------------------------------------------------------------------------

        static SolnetraJava getInstance() => Instance;

        string getAppId() => Get("appId");

        void setAppId(string value) => Set("appId", value);

        string getHwid() => Get("hwid");

        string getLanguage() => Get("language") ?? System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

        void setLanguage(string value) => Set("language", value);

        string getSenderId() => Get("senderId");

        void setSenderId(string value) => Set("senderId", value);

        string getPushToken() => Get("pushToken");

        PushMessage getLaunchNotification() => launch;

        void clearLaunchNotification() => launch = null;

        List<PushMessage> getPushHistory()
        {
            lock (gate)
            {
                return history.ToList();
            }
        }

        void clearPushHistory()
        {
            lock (gate)
            {
                history.Clear();
            }
        }

        void registerForPushNotifications() => registerForPushNotifications(null);

        void registerForPushNotifications(ICallback callback)
        {
            if (getPushToken() == null)
            {
                Set("pushToken", "fcm:" + getHwid() + ":" + Guid.NewGuid().ToString("N").Substring(0, 12));
            }
            Reply(callback, new Java.Lang.String(getPushToken()), null);
        }

        void unregisterForPushNotifications() => unregisterForPushNotifications(null);

        void unregisterForPushNotifications(ICallback callback)
        {
            Set("pushToken", null);
            Reply(callback, null, null);
        }

        void sendAppOpen() => Set("lastAppOpen", DateTime.UtcNow.ToString("o"));

        void sendTags(Solnetra.Tags.TagsBundle tags) => sendTags(tags, null);

        void sendTags(Solnetra.Tags.TagsBundle tags, ICallback callback)
        {
            if (tags == null)
            {
                Reply(callback, null, "Tags are null");
                return;
            }
            var all = (JObject)state["tags"] ?? new JObject();
            all.Merge(tags.Values);
            Set("tags", all);
            Reply(callback, null, null);
        }

        void getTags(ICallback callback)
        {
            Reply(callback, new Solnetra.Tags.TagsBundle((JObject)state["tags"] ?? new JObject()), null);
        }

        void sendInappPurchase(string sku, Java.Math.BigDecimal price, string currency)
        {
            var all = (JArray)state["purchases"] ?? new JArray();
            all.Add(new JObject { ["sku"] = sku, ["price"] = price?.ToString(), ["currency"] = currency, ["date"] = DateTime.UtcNow.ToString("o") });
            Set("purchases", all);
        }

        LocalNotificationRequest scheduleLocalNotification(LocalNotification notification)
        {
            var data = new JObject { ["title"] = notification.Message, ["local"] = true };
            var timer = new System.Threading.Timer(_ => Receive(data), null, notification.DelaySeconds * 1000L, System.Threading.Timeout.Infinite);
            return new LocalNotificationRequest(System.Threading.Interlocked.Increment(ref nextId), timer);
        }

        // ---- push arrival and opening ------------------------------------------------------------------------

        internal static PushMessage Receive(JObject data)
        {
            var message = new PushMessage(data);
            ListenForOpens();
            SolnetraJava s = Instance;
            lock (s.gate)
            {
                s.history.Add(message);
                if (s.history.Count > PushNotificationsManager.PushHistoryCapacity)
                {
                    s.history.RemoveAt(0);
                }
            }
            foreach (IMessageHandler handler in ChainJava.Handlers.Items.OfType<IMessageHandler>().ToList())
            {
                handler.HandlePushMessage(message);
            }
            ExtensionJava.Of(Extension()).Handle(message, System.Threading.Interlocked.Increment(ref s.nextId));
            return message;
        }

        internal static void Open(PushMessage message)
        {
            Instance.launch = message;
            ExtensionJava.Of(Extension()).Opened(message);
        }

        // The app's NotificationServiceExtension subclass when it has one, else the SDK's own.
        static NotificationServiceExtension Extension()
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(SolnetraJava).Assembly && !a.IsDynamic)
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        return ex.Types.Where(t => t != null).ToArray();
                    }
                })
                .FirstOrDefault(t => t.IsSubclassOf(typeof(NotificationServiceExtension)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
            return type == null ? new NotificationServiceExtension() : (NotificationServiceExtension)Activator.CreateInstance(type);
        }

        internal static Intent LaunchIntent(Context context)
        {
            Type launcher = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        return ex.Types.Where(t => t != null).ToArray();
                    }
                })
                .FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true);
            return launcher == null ? null : new Intent(context, launcher);
        }

        sealed class OpenReceiver : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                string json = intent.GetStringExtra(PushNotificationsManager.PushReceiveEvent);
                if (json != null)
                {
                    Open(new PushMessage(JObject.Parse(json)));
                }
            }
        }

        internal static Intent OpenIntent(PushMessage message)
        {
            return new Intent(OpenAction).PutExtra(PushNotificationsManager.PushReceiveEvent, message.ToJson());
        }
    }

    // com.solnetra.notification.NotificationServiceExtension: shows a received push unless the app handled it,
    // and on open starts the launcher activity with the push JSON in the PUSH_RECEIVE_EVENT extra.
    [JavaClass("com/solnetra/notification/NotificationServiceExtension")]
    sealed class ExtensionJava
    {
        internal static ExtensionJava Of(NotificationServiceExtension peer) => (ExtensionJava)JavaPeers.JavaOf(peer);

        const string MessageSig = "(Lcom/solnetra/notification/PushMessage;)";

        internal void Handle(PushMessage message, int id)
        {
            if ((bool)JavaPeers.CallVirtual(this, "onMessageReceived", MessageSig + "Z", message))
            {
                return;
            }
            Context context = Application.Context;
            var notification = new Android.App.Notification
            {
                Title = message.Header ?? context.ApplicationInfo?.PackageName,
                Text = message.Message,
                AutoCancel = true,
                ContentIntent = PendingIntent.GetBroadcast(context, id, SolnetraJava.OpenIntent(message), PendingIntentFlags.UpdateCurrent),
            };
            NotificationManager.FromContext(context).Notify("solnetra", id, notification);
        }

        internal void Opened(PushMessage message)
        {
            JavaPeers.CallVirtual(this, "onMessageOpened", MessageSig + "V", message);
            JavaPeers.CallVirtual(this, "startActivityForPushMessage", MessageSig + "V", message);
        }

        Context getApplicationContext() => Application.Context;

        void handleMessage(Android.OS.Bundle bundle)
        {
            var data = new JObject();
            foreach (string key in bundle.KeySet())
            {
                data[key] = bundle.Get(key)?.ToString();
            }
            SolnetraJava.Receive(data);
        }

        void handleNotification(Android.OS.Bundle bundle) => handleMessage(bundle);

        void handleNotificationGroup(List<PushMessage> messages)
        {
            foreach (PushMessage m in messages)
            {
                Handle(m, m.GetHashCode());
            }
        }

        bool onMessageReceived(PushMessage message) => false;

        void onMessageOpened(PushMessage message)
        {
        }

        void onMessagesGroupOpened(List<PushMessage> messages) => Opened(messages.LastOrDefault());

        void startActivityForPushMessage(PushMessage message)
        {
            Context context = Application.Context;
            Intent intent = SolnetraJava.LaunchIntent(context);
            if (intent == null)
            {
                return;
            }
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(PushNotificationsManager.PushReceiveEvent, message.ToJson());
            context.StartActivity(intent);
        }
    }

    // com.solnetra.notification.handlers.message.user.MessageHandleChainProvider: the chain of push handlers.
    [JavaClass("com/solnetra/notification/handlers/message/user/MessageHandleChainProvider")]
    sealed class ChainJava
    {
        internal static readonly HandlerChain Handlers = new HandlerChain();

        static HandlerChain getHandleProcessor() => Handlers;

        static void init() => Handlers.Clear();
    }

    sealed class HandlerChain : Java.Lang.Object, Solnetra.Internal.Chain.IChain
    {
        readonly List<Java.Lang.Object> items = new List<Java.Lang.Object>();

        internal IEnumerable<Java.Lang.Object> Items
        {
            get
            {
                lock (items)
                {
                    return items.ToList();
                }
            }
        }

        internal void Clear()
        {
            lock (items)
            {
                items.Clear();
            }
        }

        public void RemoveItem(Java.Lang.Object item)
        {
            lock (items)
            {
                items.Remove(item);
            }
        }
    }

    // com.solnetra.notification.handlers.message.user.NotificationMessageHandler: a handler that shows pushes.
    [JavaClass("com/solnetra/notification/handlers/message/user/NotificationMessageHandler")]
    sealed class NotificationMessageHandlerJava
    {
        void handlePushMessage(PushMessage message) => JavaPeers.CallVirtual(this, "handleNotification", "(Lcom/solnetra/notification/PushMessage;)V", message);
    }

    // com.solnetra.badge.SolnetraBadge: the launcher badge number, kept with the SDK state.
    [JavaClass("com/solnetra/badge/SolnetraBadge")]
    sealed class BadgeJava
    {
        static int number;

        static int getBadgeNumber() => number;

        static void setBadgeNumber(int value) => number = Math.Max(0, value);

        static void addBadgeNumber(int delta) => setBadgeNumber(number + delta);
    }

    // com.solnetra.notification.VibrateType: the enum constants and their int values.
    [JavaClass("com/solnetra/notification/VibrateType")]
    sealed class VibrateTypeJava
    {
        static readonly VibrateTypeJava DEFAULT_MODE = new VibrateTypeJava("DEFAULT_MODE", 0);
        static readonly VibrateTypeJava NO_VIBRATE = new VibrateTypeJava("NO_VIBRATE", 1);
        static readonly VibrateTypeJava ALWAYS = new VibrateTypeJava("ALWAYS", 2);
        readonly string name;
        readonly int value;

        VibrateTypeJava(string name, int value)
        {
            this.name = name;
            this.value = value;
        }

        int getValue() => value;

        static VibrateTypeJava[] values() => new[] { DEFAULT_MODE, NO_VIBRATE, ALWAYS };

        static VibrateTypeJava valueOf(string name) => values().FirstOrDefault(v => v.name == name) ?? throw new Java.Lang.IllegalArgumentException("No enum constant " + name);

        static VibrateTypeJava fromInt(int value) => values().FirstOrDefault(v => v.value == value) ?? DEFAULT_MODE;

        public override string ToString() => name;
    }
}
