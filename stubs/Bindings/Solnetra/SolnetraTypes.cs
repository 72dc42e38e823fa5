// Stand-in for the Solnetra push SDK types that the 004 binding and the app name but the binding does not hold.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Solnetra
{
    // The SDK start (the jar's SolnetraInitProvider does it on Android): loads the saved registration state.
    public static class SolnetraInitializer
    {
        public static void Init(Android.Content.Context context)
        {
            SolnetraJava.Start(context);
            Solnetra.Notification.Handlers.Message.User.MessageHandleChainProvider.Init();
        }
    }

    // The push manager. Push(json) is the entry point of a push from the device (FCM's message as JSON, its "data"
    // map or a flat object): the SDK's handlers get it and a notification is shown; OpenNotification opens a push.
    public class PushManager : Java.Lang.Object
    {
        static PushManager instance;

        public static PushManager Instance
        {
            get => instance ??= new PushManager();
            set => instance = value;
        }

    }
}

namespace Solnetra.Internal.Platform
{
    [Register("com/solnetra/internal/platform/AndroidPlatformModule")]
    public static class AndroidPlatformModule
    {
        public static Android.Content.Context ApplicationContext { get; private set; }

        public static void Init(Android.Content.Context context)
        {
            ApplicationContext = context?.ApplicationContext ?? context;
        }
    }
}

namespace Solnetra.Internal.Preference
{
    [Register("com/solnetra/internal/preference/PreferenceIntValue")]
    public class PreferenceIntValue : Java.Lang.Object
    {
    }
}

namespace Solnetra.Internal
{
    [Register("com/solnetra/internal/Plugin", "", "")]
    public interface IPlugin : IJavaObject
    {
    }
}

namespace Solnetra.Internal.Chain
{
    [Register("com/solnetra/internal/chain/Chain", "", "")]
    public interface IChain : IJavaObject
    {
        void RemoveItem(Java.Lang.Object item);
    }
}

namespace Solnetra.Internal.Event
{
    [Register("com/solnetra/internal/event/Event", "", "")]
    public interface IEvent : IJavaObject
    {
    }
}

namespace Solnetra.Internal.Platform.Prefs
{
    [Register("com/solnetra/internal/platform/prefs/PrefsProvider", "", "")]
    public interface IPrefsProvider : IJavaObject
    {
    }
}

namespace Solnetra.Internal.Platform.Prefs.Migration
{
    [Register("com/solnetra/internal/platform/prefs/migration/MigrationScheme")]
    public class MigrationScheme : Java.Lang.Object
    {
    }
}

namespace Com.Solnetra.Internal.Command
{
    [Register("com/solnetra/internal/command/CommandType", "", "")]
    public interface ICommandType : IJavaObject
    {
    }
}

namespace Com.Solnetra.Internal.Platform.Manager
{
    [Register("com/solnetra/internal/platform/manager/ManagerProvider", "", "Com.Solnetra.Internal.Platform.Manager.IManagerProviderInvoker")]
    public interface IManagerProvider : IJavaObject
    {
        Android.App.ActivityManager ActivityManager { get; }

        Android.App.AlarmManager AlarmManager { get; }

        Android.Content.Res.AssetManager Assets { get; }

        Android.Media.AudioManager AudioManager { get; }

        Android.Net.ConnectivityManager ConnectivityManager { get; }

        Android.App.KeyguardManager KeyguardManager { get; }

        Android.App.NotificationManager NotificationManager { get; }

        Android.Content.PM.PackageManager PackageManager { get; }

        Android.OS.PowerManager PowerManager { get; }

        Android.Telephony.TelephonyManager TelephonyManager { get; }

        Android.Views.IWindowManager WindowManager { get; }
    }
}

namespace Com.Solnetra.Richmedia
{
    [Register("com/solnetra/richmedia/RichMediaPresentingDelegate", "", "Com.Solnetra.Richmedia.IRichMediaPresentingDelegateInvoker")]
    public interface IRichMediaPresentingDelegate : IJavaObject
    {
        [Register("onClose", "(Lcom/solnetra/richmedia/RichMedia;)V", "")]
        void OnClose(RichMedia p0);

        [Register("onError", "(Lcom/solnetra/richmedia/RichMedia;Lcom/solnetra/exception/SolnetraException;)V", "")]
        void OnError(RichMedia p0, global::Solnetra.Exception.SolnetraException p1);

        [Register("onPresent", "(Lcom/solnetra/richmedia/RichMedia;)V", "")]
        void OnPresent(RichMedia p0);

        [Register("shouldPresent", "(Lcom/solnetra/richmedia/RichMedia;)Z", "")]
        bool ShouldPresent(RichMedia p0);
    }

    [Register("com/solnetra/richmedia/RichMediaStyle")]
    public class RichMediaStyle : Java.Lang.Object
    {
    }
}

namespace Solnetra.Exception
{
    [Register("com/solnetra/exception/SolnetraException")]
    public class SolnetraException : Java.Lang.Exception
    {
        public SolnetraException(string message) : base(message)
        {
        }

        protected SolnetraException(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}

namespace Solnetra.Function
{
    [Register("com/solnetra/function/Callback", "", "")]
    public interface ICallback : IJavaObject
    {
        [Register("process", "(Lcom/solnetra/function/Result;)V", "")]
        void Process(Result result);
    }

    // The outcome of an SDK call: Data on success, Exception on failure.
    [Register("com/solnetra/function/Result")]
    public class Result : Java.Lang.Object
    {
        internal Result(Java.Lang.Object data, global::Solnetra.Exception.SolnetraException exception)
        {
            Data = data;
            Exception = exception;
        }

        public Java.Lang.Object Data { get; }

        public global::Solnetra.Exception.SolnetraException Exception { get; }

        public bool IsSuccess => Exception == null;

        public override string ToString() => IsSuccess ? "Result{data=" + Data + "}" : "Result{exception=" + Exception.Message + "}";
    }
}

namespace Solnetra.Tags
{
    [Register("com/solnetra/tags/TagsBundle")]
    public class TagsBundle : Java.Lang.Object
    {
        internal TagsBundle(string name, JToken value) : this(new JObject { [name] = value })
        {
        }

        internal TagsBundle(JObject values)
        {
            Values = values;
        }

        internal JObject Values { get; }

        public override string ToString() => Values.ToString(Formatting.None);
    }

    [Register("com/solnetra/tags/Tags")]
    public static class Tags
    {
        public static TagsBundle IntTag(string key, int value) => new TagsBundle(key, value);

        public static TagsBundle StringTag(string key, string value) => new TagsBundle(key, value);

        public static TagsBundle BooleanTag(string key, bool value) => new TagsBundle(key, value);

        public static TagsBundle ListTag(string key, IList<string> value) => new TagsBundle(key, value == null ? Newtonsoft.Json.Linq.JValue.CreateNull() : new JArray(value.ToArray()));
    }
}

namespace Solnetra.InApp
{
    [Register("com/solnetra/inapp/SolnetraInApp")]
    public class SolnetraInApp : Java.Lang.Object
    {
        static SolnetraInApp instance;

        public static SolnetraInApp Instance => instance ??= new SolnetraInApp();

        public string UserId
        {
            get => SolnetraJava.Instance.UserId;
            set => SolnetraJava.Instance.SetUserId(value);
        }
    }
}

namespace Solnetra.Notification
{
    // A received push: the data map that came from the device, as JSON.
    [Register("com/solnetra/notification/PushMessage")]
    public class PushMessage : Java.Lang.Object
    {
        internal PushMessage(JObject data)
        {
            Data = data;
        }

        internal JObject Data { get; }

        public string Header => (string)Data["header"];

        public string Message => (string)(Data["title"] ?? Data["message"] ?? Data["body"]);

        public string ToJson() => Data.ToString(Formatting.None);

        public override string ToString() => ToJson();
    }

    // A push the app schedules on itself: its data (as a push's JSON) arrives after the delay in seconds.
    [Register("com/solnetra/notification/LocalNotification")]
    public class LocalNotification : Java.Lang.Object
    {
        public LocalNotification(string message, int delaySeconds)
        {
            Message = message;
            DelaySeconds = delaySeconds;
        }

        public string Message { get; }

        public int DelaySeconds { get; }
    }

    [Register("com/solnetra/notification/LocalNotificationRequest")]
    public class LocalNotificationRequest : Java.Lang.Object
    {
        readonly System.Threading.Timer timer;

        internal LocalNotificationRequest(int requestId, System.Threading.Timer timer)
        {
            RequestId = requestId;
            this.timer = timer;
        }

        public int RequestId { get; }

        public void Cancel() => timer.Dispose();
    }
}

namespace Solnetra.Notification.Handlers.Message.User
{
    [Register("com/solnetra/notification/handlers/message/user/MessageHandler", "", "Solnetra.Notification.Handlers.Message.User.IMessageHandlerInvoker")]
    public interface IMessageHandler : IJavaObject
    {
        [Register("handlePushMessage", "(Lcom/solnetra/notification/PushMessage;)V", "")]
        void HandlePushMessage(global::Solnetra.Notification.PushMessage p0);
    }
}

namespace Android.Support.V4.Content
{
    // The support library's FileProvider, base of the jar's PWFileProvider, as far as the binding uses it.
    [Register("android/support/v4/content/FileProvider", DoNotGenerateAcw = true)]
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// This stub's FileProvider derives straight from Java.Lang.Object and has only this handle
        /// constructor, unlike the support library's FileProvider, which extends ContentProvider
        /// and also has the static getUriForFile and the provider query and open methods.
        /// </summary>
        protected FileProvider(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
