/*
 * Binds the Java class com/solnetra/Solnetra to the managed type PushNotificationsManager, so C#
 * code can drive its push-notification API and Java code can call back into managed overrides.
 * Calls from C# go through the property getters, setters and methods, which pack arguments into
 * JNI values and invoke the Java method through the shared static _members table, keyed by name
 * and JNI signature. Calls from Java take the reverse path: each Register attribute names a static
 * Get…Handler connector, which lazily builds and caches a delegate over an n_… method. That n_…
 * method unwraps the raw JNI handles, calls the managed member and converts the result back to a
 * JNI handle. Instances come only from the static Instance property or from the runtime wrapping
 * an existing Java object, since no public constructor exists.
 */
using System;
using System.Collections.Generic;

using Android.Runtime;

using Java.Interop;
using Java.Lang;
using Java.Math;

using Solnetra.Function;
using Solnetra.Notification;
using Solnetra.Tags;

namespace Solnetra
{
    /// <summary>
    /// DoNotGenerateAcw=true tells the Xamarin.Android build not to generate a Java callable
    /// wrapper for this type, so the existing Java class com/solnetra/Solnetra is used as it stands
    /// and is not replaced.
    /// </summary>
    [Register ("com/solnetra/Solnetra", DoNotGenerateAcw=true)]
    public class PushNotificationsManager : Java.Lang.Object
    {
        /// <summary>
        /// Compile-time copy of the Java field PUSH_HISTORY_CAPACITY; as a C# const it is baked
        /// into callers, so it does not follow a change on the Java side.
        /// </summary>
        [Register ("PUSH_HISTORY_CAPACITY")]
        public const int PushHistoryCapacity = 16;

        /// <summary>
        /// Compile-time copy of the Java string field PUSH_RECEIVE_EVENT; the value is inlined at
        /// each use site.
        /// </summary>
        [Register ("PUSH_RECEIVE_EVENT")]
        public const string PushReceiveEvent = "PUSH_RECEIVE_EVENT";

        /// <summary>
        /// Used by the runtime to wrap a Java object that already exists, for example when
        /// GetObject turns the reference returned by getInstance into a managed peer; transfer says
        /// whether this wrapper takes over the incoming reference.
        /// </summary>
        protected PushNotificationsManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        #region "getAppId() / setAppId(p0)"
        /// <summary>
        /// Cached delegate for the Java-to-managed getAppId path, filled on first use by
        /// GetGetAppIdHandler and reused afterwards.
        /// </summary>
        static Delegate cb_getAppId;
        /// <summary>
        /// Entry point Java reaches when getAppId is dispatched to a managed peer; jnienv is the
        /// calling thread's JNI environment and native__this is the Java receiver.
        /// </summary>
        static IntPtr n_GetAppId (IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer because the receiver reference belongs to the JNI caller; the wrapper
            // only looks it up and must not release it.
            var __this = Java.Lang.Object.GetObject<Solnetra.PushNotificationsManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Returns a new local reference to a Java string that holds the managed AppId;
            // ownership passes to the Java caller.
            return JNIEnv.NewString (__this.AppId);
        }

        static Delegate cb_setAppId_Ljava_lang_String_;
        /// <summary>
        /// Reverse path of the AppId setter: the Java string argument is turned into a managed
        /// string before the managed property is assigned.
        /// </summary>
        static void n_SetAppId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<Solnetra.PushNotificationsManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The argument reference stays owned by Java, so it is only read here and not deleted.
            var p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.AppId = p0;
        }
        #endregion

        #region "getHwid()"
        static Delegate cb_getHwid;
        /// <summary>
        /// Java-to-managed bridge for getHwid; it has no setter counterpart because Hwid is
        /// read-only in this binding.
        /// </summary>
        static IntPtr n_GetHwid(IntPtr jnienv, IntPtr native__this)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString(__this.Hwid);
        }
        #endregion

        #region "getLanguage() / setLanguage(p0)"
        static Delegate cb_getLanguage;
        /// <summary>
        /// Same pattern as n_GetAppId, reading the managed Language property and returning it as a
        /// new Java string.
        /// </summary>
        static IntPtr n_GetLanguage(IntPtr jnienv, IntPtr native__this)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString(__this.Language);
        }

        static Delegate cb_setLanguage_Ljava_lang_String_;
        /// <summary>
        /// Converts the incoming Java string and assigns it to the managed Language property.
        /// </summary>
        static void n_SetLanguage_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.Language = p0;
        }
        #endregion

        #region "getLaunchNotification()"
        static Delegate cb_getLaunchNotification;
        /// <summary>
        /// Bridges getLaunchNotification from Java; the managed PushMessage result is returned as a
        /// local reference to its Java object.
        /// </summary>
        static IntPtr n_GetLaunchNotification(IntPtr jnienv, IntPtr native__this)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // ToLocalJniHandle hands back a fresh local reference, so the Java caller gets its own
            // reference independent of the managed wrapper.
            return JNIEnv.ToLocalJniHandle(__this.LaunchNotification);
        }
        #endregion

        #region "getPushHistory()"
        static Delegate cb_getPushHistory;
        /// <summary>
        /// Bridges getPushHistory from Java to the managed PushHistory list.
        /// </summary>
        static IntPtr n_GetPushHistory(IntPtr jnienv, IntPtr native__this)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // JavaList.ToLocalJniHandle converts the managed IList back into a Java java.util.List
            // reference for the caller, whether or not it already wraps a Java list.
            return JavaList<PushMessage>.ToLocalJniHandle(__this.PushHistory);
        }
        #endregion

        #region "getPushToken()"
        static Delegate cb_getPushToken;
        /// <summary>
        /// Java-to-managed bridge for getPushToken; returns the managed string as a new Java string
        /// reference.
        /// </summary>
        static IntPtr n_GetPushToken(IntPtr jnienv, IntPtr native__this)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString(__this.PushToken);
        }
        #endregion

        #region "getSenderId() / setSenderId(p0)"
        static Delegate cb_getSenderId;
        /// <summary>
        /// Same getter bridge as the other string properties, reading SenderId.
        /// </summary>
        static IntPtr n_GetSenderId(IntPtr jnienv, IntPtr native__this)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString(__this.SenderId);
        }

        static Delegate cb_setSenderId_Ljava_lang_String_;
        /// <summary>
        /// Converts the Java string argument and assigns it to the managed SenderId property.
        /// </summary>
        static void n_SetSenderId_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SenderId = p0;
        }
        #endregion

        #region "clearLaunchNotification()"
        static Delegate cb_clearLaunchNotification;
        /// <summary>
        /// Void bridge for clearLaunchNotification: only the receiver is unwrapped, since there are
        /// no arguments or result.
        /// </summary>
        static void n_ClearLaunchNotification(IntPtr jnienv, IntPtr native__this)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ClearLaunchNotification();
        }
        #endregion

        #region "clearPushHistory()"
        static Delegate cb_clearPushHistory;
        /// <summary>
        /// Void bridge for clearPushHistory, forwarding straight to the managed method.
        /// </summary>
        static void n_ClearPushHistory(IntPtr jnienv, IntPtr native__this)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ClearPushHistory();
        }
        #endregion

        #region "getTags(p0)"
        static Delegate cb_getTags_Lcom_solnetra_function_Callback_;
        /// <summary>
        /// Bridges getTags(Callback): the Java callback object is wrapped as the managed ICallback
        /// interface before the managed GetTags is called.
        /// </summary>
        static void n_GetTags_Lcom_solnetra_function_Callback_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // GetObject with DoNotTransfer wraps or looks up the callback's managed peer without
            // taking over the caller's reference.
            Solnetra.Function.ICallback p0 = GetObject<Solnetra.Function.ICallback>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.GetTags(p0);
        }
        #endregion

        #region "registerForPushNotifications()"
        static Delegate cb_registerForPushNotifications;
        /// <summary>
        /// Bridge for the overload of registerForPushNotifications that takes no arguments.
        /// </summary>
        static void n_RegisterForPushNotifications(IntPtr jnienv, IntPtr native__this)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.RegisterForPushNotifications();
        }
        #endregion

        #region "registerForPushNotifications(p0)"
        static Delegate cb_registerForPushNotifications_Lcom_solnetra_function_Callback_;
        /// <summary>
        /// Bridge for the overload that takes a Callback; its delegate is cached separately from
        /// the no-argument overload because the JNI signatures differ.
        /// </summary>
        static void n_RegisterForPushNotifications_Lcom_solnetra_function_Callback_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Solnetra.Function.ICallback p0 = GetObject<Solnetra.Function.ICallback>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RegisterForPushNotifications(p0);
        }
        #endregion

        #region "scheduleLocalNotification(p0)"
        static Delegate cb_scheduleLocalNotification_Lcom_solnetra_notification_LocalNotification_;
        /// <summary>
        /// Bridges scheduleLocalNotification: unwraps the LocalNotification argument, calls the
        /// managed method and returns the LocalNotificationRequest as a local reference.
        /// </summary>
        static IntPtr n_ScheduleLocalNotification_Lcom_solnetra_notification_LocalNotification_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Solnetra.Notification.LocalNotification p0 = GetObject<Solnetra.Notification.LocalNotification>(native_p0, JniHandleOwnership.DoNotTransfer);
            // A null result from the managed method becomes a null JNI handle for Java.
            IntPtr __ret = JNIEnv.ToLocalJniHandle(__this.ScheduleLocalNotification(p0));
            return __ret;
        }
        #endregion

        #region "sendAppOpen()"
        static Delegate cb_sendAppOpen;
        /// <summary>
        /// Void bridge for sendAppOpen with no arguments.
        /// </summary>
        static void n_SendAppOpen(IntPtr jnienv, IntPtr native__this)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SendAppOpen();
        }
        #endregion

        #region "sendInappPurchase(p0, p1, p2)"
        static Delegate cb_sendInappPurchase_Ljava_lang_String_Ljava_math_BigDecimal_Ljava_lang_String_;
        /// <summary>
        /// Bridges sendInappPurchase: both string arguments are converted to managed strings and
        /// the BigDecimal is wrapped as a Java.Math.BigDecimal peer before forwarding.
        /// </summary>
        static void n_SendInappPurchase_Ljava_lang_String_Ljava_math_BigDecimal_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            // BigDecimal stays a Java object here; only its managed wrapper is obtained, and the
            // value is not converted to a .NET decimal.
            Java.Math.BigDecimal p1 = GetObject<Java.Math.BigDecimal>(native_p1, JniHandleOwnership.DoNotTransfer);
            string p2 = JNIEnv.GetString(native_p2, JniHandleOwnership.DoNotTransfer);
            __this.SendInappPurchase(p0, p1, p2);
        }
        #endregion

        #region "sendTags(p0)"
        static Delegate cb_sendTags_Lcom_solnetra_tags_TagsBundle_;
        /// <summary>
        /// Bridge for sendTags with a single TagsBundle argument.
        /// </summary>
        static void n_SendTags_Lcom_solnetra_tags_TagsBundle_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Wraps the Java TagsBundle reference without taking ownership of it.
            Solnetra.Tags.TagsBundle p0 = GetObject<Solnetra.Tags.TagsBundle>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SendTags(p0);
        }
        #endregion

        #region "sendTags(p0, p1)"
        static Delegate cb_sendTags_Lcom_solnetra_tags_TagsBundle_Lcom_solnetra_function_Callback_;
        /// <summary>
        /// Bridge for the two-argument sendTags; the bundle and the callback are each unwrapped
        /// before the managed overload is called.
        /// </summary>
        static void n_SendTags_Lcom_solnetra_tags_TagsBundle_Lcom_solnetra_function_Callback_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Solnetra.Tags.TagsBundle p0 = GetObject<Solnetra.Tags.TagsBundle>(native_p0, JniHandleOwnership.DoNotTransfer);
            Solnetra.Function.ICallback p1 = GetObject<Solnetra.Function.ICallback>(native_p1, JniHandleOwnership.DoNotTransfer);
            __this.SendTags(p0, p1);
        }
        #endregion

        #region "unregisterForPushNotifications()"
        static Delegate cb_unregisterForPushNotifications;
        /// <summary>
        /// Bridge for unregisterForPushNotifications with no arguments.
        /// </summary>
        static void n_UnregisterForPushNotifications(IntPtr jnienv, IntPtr native__this)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.UnregisterForPushNotifications();
        }
        #endregion

        #region "unregisterForPushNotifications(p0)"
        static Delegate cb_unregisterForPushNotifications_Lcom_solnetra_function_Callback_;
        /// <summary>
        /// Bridge for the callback overload of unregisterForPushNotifications.
        /// </summary>
        static void n_UnregisterForPushNotifications_Lcom_solnetra_function_Callback_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Solnetra.PushNotificationsManager __this = GetObject<Solnetra.PushNotificationsManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Solnetra.Function.ICallback p0 = GetObject<Solnetra.Function.ICallback>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.UnregisterForPushNotifications(p0);
        }
        #endregion

        /// <summary>
        /// Raw JNI class handle for com/solnetra/Solnetra, taken from the shared _members table.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Exposes the per-class member table so the base Java.Lang.Object machinery resolves
        /// methods against com/solnetra/Solnetra.
        /// </summary>
        public override JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType report the Java class and managed type this binding was
        /// registered for; the Java.Lang.Object base uses them when handling instances of managed
        /// subclasses.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Connector named by the Register attribute on AppId's getter; the runtime calls it to get
        /// the delegate it links to the Java method so Java calls reach n_GetAppId.
        /// </summary>
        static Delegate GetGetAppIdHandler ()
        {
            // The delegate is created only on first request and cached in the static field, so
            // each later registration reuses the same instance.
            if (cb_getAppId == null) {
                // JNINativeWrapper.CreateDelegate wraps n_GetAppId so that managed exceptions are
                // handled at the JNI boundary; the Func shape (env, this) → IntPtr must match
                // n_GetAppId's parameters exactly.
                cb_getAppId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAppId);
            }
            return cb_getAppId;
        }

        /// <summary>
        /// Connector for the AppId setter; it uses an Action shape because setAppId returns void
        /// and takes one extra handle for the string.
        /// </summary>
        static Delegate GetSetAppId_Ljava_lang_String_Handler ()
        {
            if (cb_setAppId_Ljava_lang_String_ == null) {
                cb_setAppId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetAppId_Ljava_lang_String_);
            }
            return cb_setAppId_Ljava_lang_String_;
        }

        /// <summary>
        /// Virtual so a managed subclass can override it; Java calls to getAppId and setAppId then
        /// reach the override through the connectors above.
        /// </summary>
        public virtual unsafe string AppId {
            [Register ("getAppId", "()Ljava/lang/String;", "GetGetAppIdHandler")]
            get {
                // The id joins the Java method name and its JNI signature; _members uses it to
                // look up and cache the method ID, so a mismatch with the Java method fails only
                // when the call is made.
                const string __id = "getAppId.()Ljava/lang/String;";
                    
                try {
                    // Calls the Java getter on this instance; null is passed because the method
                    // takes no arguments.
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    // TransferLocalRef lets GetString take over and release the local reference
                    // returned by the call, which avoids piling up local references across
                    // repeated reads.
                    return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }

            [Register ("setAppId", "(Ljava/lang/String;)V", "GetSetAppId_Ljava_lang_String_Handler")]
            set {
                const string __id = "setAppId.(Ljava/lang/String;)V";
                    
                // Creates a Java string local reference from the managed value; it must exist
                // before the call and is released in the finally block.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    // The argument array is stack-allocated, so it is valid only for the duration
                    // of this call and costs no heap allocation.
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
                } finally {
                    // Runs even if the Java call throws, so the local string reference created
                    // above is always released.
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        /// <summary>
        /// Connector for getHwid; only a getter exists, so there is a single cached delegate.
        /// </summary>
        static Delegate GetGetHwidHandler ()
        {
            if (cb_getHwid == null) {
                cb_getHwid = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetHwid);
            }
            return cb_getHwid;
        }

        /// <summary>
        /// Read-only value read from Java each time it is accessed; nothing is cached on the
        /// managed side.
        /// </summary>
        public virtual unsafe string Hwid {
            [Register("getHwid", "()Ljava/lang/String;", "GetGetHwidHandler")]
            get {
                const string __id = "getHwid.()Ljava/lang/String;";

                try {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, null);
                    return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                }
                finally {
                }
            }
        }

        /// <summary>
        /// Static accessor that calls the Java static getInstance and returns the managed wrapper
        /// for the object it gives back; it is the normal way to obtain an instance here.
        /// </summary>
        public static unsafe global::Solnetra.PushNotificationsManager Instance {
            [Register ("getInstance", "()Lcom/solnetra/Solnetra;", "GetGetInstanceHandler")]
            get {
                const string __id = "getInstance.()Lcom/solnetra/Solnetra;";
                    
                try {
                    // Uses StaticMethods rather than InstanceMethods because getInstance belongs
                    // to the class, not to a receiver.
                    var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
                    // GetObject wraps the returned reference in a PushNotificationsManager,
                    // reusing an existing wrapper for the same Java object where the runtime has
                    // one, and takes over the local reference.
                    return GetObject<global::Solnetra.PushNotificationsManager> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Connector for getLanguage, lazily creating and caching the n_GetLanguage delegate.
        /// </summary>
        static Delegate GetGetLanguageHandler ()
        {
            if (cb_getLanguage == null) {
                cb_getLanguage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLanguage);
            }
            return cb_getLanguage;
        }

        /// <summary>
        /// Connector for setLanguage, lazily creating and caching the n_SetLanguage delegate.
        /// </summary>
        static Delegate GetSetLanguage_Ljava_lang_String_Handler ()
        {
            if (cb_setLanguage_Ljava_lang_String_ == null) {
                cb_setLanguage_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetLanguage_Ljava_lang_String_);
            }
            return cb_setLanguage_Ljava_lang_String_;
        }

        /// <summary>
        /// Language follows the same get and set path as AppId: the getter turns the returned Java
        /// string into a managed one, and the setter creates a temporary Java string and releases
        /// it afterwards.
        /// </summary>
        public virtual unsafe string Language {
            [Register ("getLanguage", "()Ljava/lang/String;", "GetGetLanguageHandler")]
            get {
                const string __id = "getLanguage.()Ljava/lang/String;";
                    
                try {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }

            [Register ("setLanguage", "(Ljava/lang/String;)V", "GetSetLanguage_Ljava_lang_String_Handler")]
            set {
                const string __id = "setLanguage.(Ljava/lang/String;)V";
                    
                // Local reference for the argument; the matching DeleteLocalRef below keeps
                // repeated assignments from exhausting the JNI local reference table.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        /// <summary>
        /// Connector for getLaunchNotification, caching the n_GetLaunchNotification delegate.
        /// </summary>
        static Delegate GetGetLaunchNotificationHandler ()
        {
            if (cb_getLaunchNotification == null) {
                cb_getLaunchNotification = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLaunchNotification);
            }
            return cb_getLaunchNotification;
        }

        /// <summary>
        /// Returns the PushMessage the Java object reports as its launch notification, wrapped as a
        /// managed peer; ClearLaunchNotification is the Java call that clears it.
        /// </summary>
        public virtual unsafe global::Solnetra.Notification.PushMessage LaunchNotification {
            [Register ("getLaunchNotification", "()Lcom/solnetra/notification/PushMessage;", "GetGetLaunchNotificationHandler")]
            get {
                const string __id = "getLaunchNotification.()Lcom/solnetra/notification/PushMessage;";
                    
                try {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    // GetObject takes over the returned local reference; a null Java result yields
                    // a null managed value.
                    return GetObject<global::Solnetra.Notification.PushMessage> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Connector for getPushHistory, caching the n_GetPushHistory delegate.
        /// </summary>
        static Delegate GetGetPushHistoryHandler ()
        {
            if (cb_getPushHistory == null) {
                cb_getPushHistory = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPushHistory);
            }
            return cb_getPushHistory;
        }

        /// <summary>
        /// Each read calls Java again and wraps the java.util.List it returns; the list is not
        /// copied into a managed collection.
        /// </summary>
        public virtual unsafe global::System.Collections.Generic.IList<global::Solnetra.Notification.PushMessage> PushHistory {
            [Register ("getPushHistory", "()Ljava/util/List;", "GetGetPushHistoryHandler")]
            get {
                const string __id = "getPushHistory.()Ljava/util/List;";
                    
                try {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    // FromJniHandle wraps the Java list as a JavaList of PushMessage, so element
                    // access goes through JNI to the Java list.
                    return global::Android.Runtime.JavaList<global::Solnetra.Notification.PushMessage>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Connector for getPushToken, caching the n_GetPushToken delegate.
        /// </summary>
        static Delegate GetGetPushTokenHandler ()
        {
            if (cb_getPushToken == null) {
                cb_getPushToken = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPushToken);
            }
            return cb_getPushToken;
        }

        /// <summary>
        /// Read-only string fetched from Java on every access.
        /// </summary>
        public virtual unsafe string PushToken {
            [Register ("getPushToken", "()Ljava/lang/String;", "GetGetPushTokenHandler")]
            get {
                const string __id = "getPushToken.()Ljava/lang/String;";
                    
                try {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Connector for getSenderId, caching the n_GetSenderId delegate.
        /// </summary>
        static Delegate GetGetSenderIdHandler ()
        {
            if (cb_getSenderId == null) {
                cb_getSenderId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSenderId);
            }
            return cb_getSenderId;
        }

        /// <summary>
        /// Connector for setSenderId, caching the n_SetSenderId delegate.
        /// </summary>
        static Delegate GetSetSenderId_Ljava_lang_String_Handler ()
        {
            if (cb_setSenderId_Ljava_lang_String_ == null) {
                cb_setSenderId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetSenderId_Ljava_lang_String_);
            }
            return cb_setSenderId_Ljava_lang_String_;
        }

        /// <summary>
        /// Same get and set pattern as AppId and Language, backed by the Java getSenderId and
        /// setSenderId methods.
        /// </summary>
        public virtual unsafe string SenderId {
            [Register ("getSenderId", "()Ljava/lang/String;", "GetGetSenderIdHandler")]
            get {
                const string __id = "getSenderId.()Ljava/lang/String;";
                    
                try {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }

            [Register ("setSenderId", "(Ljava/lang/String;)V", "GetSetSenderId_Ljava_lang_String_Handler")]
            set {
                const string __id = "setSenderId.(Ljava/lang/String;)V";
                    
                // Temporary Java string for the new value; it is freed in the finally block below
                // after the Java setter returns.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        /// <summary>
        /// Connector for clearLaunchNotification, using an Action over (env, this) because there
        /// are no arguments or result.
        /// </summary>
        static Delegate GetClearLaunchNotificationHandler ()
        {
            if (cb_clearLaunchNotification == null) {
                cb_clearLaunchNotification = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearLaunchNotification);
            }
            return cb_clearLaunchNotification;
        }

        /// <summary>
        /// Forwards to the Java clearLaunchNotification on this instance; no arguments are
        /// marshalled.
        /// </summary>
        [Register("clearLaunchNotification", "()V", "GetClearLaunchNotificationHandler")]
        public virtual unsafe void ClearLaunchNotification ()
        {
            const string __id = "clearLaunchNotification.()V";

            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }

        /// <summary>
        /// Connector for clearPushHistory, caching the n_ClearPushHistory delegate.
        /// </summary>
        static Delegate GetClearPushHistoryHandler ()
        {
            if (cb_clearPushHistory == null) {
                cb_clearPushHistory = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearPushHistory);
            }
            return cb_clearPushHistory;
        }

        /// <summary>
        /// Forwards to the Java clearPushHistory; PushHistory reflects the change on its next read
        /// because it is fetched from Java each time.
        /// </summary>
        [Register("clearPushHistory", "()V", "GetClearPushHistoryHandler")]
        public virtual unsafe void ClearPushHistory ()
        {
            const string __id = "clearPushHistory.()V";

            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getTags(Callback), caching the matching delegate.
        /// </summary>
        static Delegate GetGetTags_Lcom_solnetra_function_Callback_Handler ()
        {
            if (cb_getTags_Lcom_solnetra_function_Callback_ == null) {
                cb_getTags_Lcom_solnetra_function_Callback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_GetTags_Lcom_solnetra_function_Callback_);
            }
            return cb_getTags_Lcom_solnetra_function_Callback_;
        }

        /// <summary>
        /// Passes the callback to the Java getTags; the result comes through p0 rather than a
        /// return value, since the method returns void.
        /// </summary>
        [Register("getTags", "(Lcom/solnetra/function/Callback;)V", "GetGetTags_Lcom_solnetra_function_Callback_Handler")]
        public virtual unsafe void GetTags (global::Solnetra.Function.ICallback p0)
        {
            const string __id = "getTags.(Lcom/solnetra/function/Callback;)V";

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // ICallback is an interface, so p0 is cast to Java.Lang.Object to reach its JNI
                // handle; a null callback becomes a null Java reference.
                __args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Only the raw handle was passed to Java, so KeepAlive stops the managed wrapper,
                // and with it the handle, from being collected before the Java call returns.
                global::System.GC.KeepAlive (p0);
            }
        }

        /// <summary>
        /// Connector for the no-argument registerForPushNotifications.
        /// </summary>
        static Delegate GetRegisterForPushNotificationsHandler ()
        {
            if (cb_registerForPushNotifications == null) {
                cb_registerForPushNotifications = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RegisterForPushNotifications);
            }
            return cb_registerForPushNotifications;
        }

        /// <summary>
        /// Calls the Java registerForPushNotifications with no callback.
        /// </summary>
        [Register("registerForPushNotifications", "()V", "GetRegisterForPushNotificationsHandler")]
        public virtual unsafe void RegisterForPushNotifications ()
        {
            const string __id = "registerForPushNotifications.()V";

            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }

        /// <summary>
        /// Connector for the callback overload; it is cached in its own field so the two overloads
        /// never share a delegate.
        /// </summary>
        static Delegate GetRegisterForPushNotifications_Lcom_solnetra_function_Callback_Handler ()
        {
            if (cb_registerForPushNotifications_Lcom_solnetra_function_Callback_ == null) {
                cb_registerForPushNotifications_Lcom_solnetra_function_Callback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterForPushNotifications_Lcom_solnetra_function_Callback_);
            }
            return cb_registerForPushNotifications_Lcom_solnetra_function_Callback_;
        }

        /// <summary>
        /// Overload that hands a callback to the Java registerForPushNotifications.
        /// </summary>
        [Register("registerForPushNotifications", "(Lcom/solnetra/function/Callback;)V", "GetRegisterForPushNotifications_Lcom_solnetra_function_Callback_Handler")]
        public virtual unsafe void RegisterForPushNotifications (global::Solnetra.Function.ICallback p0)
        {
            const string __id = "registerForPushNotifications.(Lcom/solnetra/function/Callback;)V";

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // Null becomes a Java null; otherwise the callback's handle is passed through
                // without creating a new reference.
                __args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (p0);
            }
        }

        /// <summary>
        /// Connector for scheduleLocalNotification, using a Func because the Java method returns an
        /// object.
        /// </summary>
        static Delegate GetScheduleLocalNotification_Lcom_solnetra_notification_LocalNotification_Handler ()
        {
            if (cb_scheduleLocalNotification_Lcom_solnetra_notification_LocalNotification_ == null) {
                cb_scheduleLocalNotification_Lcom_solnetra_notification_LocalNotification_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_ScheduleLocalNotification_Lcom_solnetra_notification_LocalNotification_);
            }
            return cb_scheduleLocalNotification_Lcom_solnetra_notification_LocalNotification_;
        }

        /// <summary>
        /// Passes the LocalNotification to Java and returns the LocalNotificationRequest the Java
        /// method produces.
        /// </summary>
        [Register("scheduleLocalNotification", "(Lcom/solnetra/notification/LocalNotification;)Lcom/solnetra/notification/LocalNotificationRequest;", "GetScheduleLocalNotification_Lcom_solnetra_notification_LocalNotification_Handler")]
        public virtual unsafe global::Solnetra.Notification.LocalNotificationRequest ScheduleLocalNotification (global::Solnetra.Notification.LocalNotification p0)
        {
            const string __id = "scheduleLocalNotification.(Lcom/solnetra/notification/LocalNotification;)Lcom/solnetra/notification/LocalNotificationRequest;";

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
                // Uses the object-returning invocation because the signature ends in a
                // LocalNotificationRequest type.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
                // The returned local reference is taken over by GetObject; a null result gives
                // null.
                return GetObject<global::Solnetra.Notification.LocalNotificationRequest> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                // Keeps p0 alive until Java has finished with the handle passed in the argument
                // array.
                global::System.GC.KeepAlive (p0);
            }
        }

        /// <summary>
        /// Connector for sendAppOpen, caching the n_SendAppOpen delegate.
        /// </summary>
        static Delegate GetSendAppOpenHandler ()
        {
            if (cb_sendAppOpen == null) {
                cb_sendAppOpen = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SendAppOpen);
            }
            return cb_sendAppOpen;
        }

        /// <summary>
        /// Calls the Java sendAppOpen on this instance with no arguments.
        /// </summary>
        [Register("sendAppOpen", "()V", "GetSendAppOpenHandler")]
        public virtual unsafe void SendAppOpen ()
        {
            const string __id = "sendAppOpen.()V";

            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }

        /// <summary>
        /// Connector for sendInappPurchase; the Action takes five handles: env, this and the three
        /// arguments.
        /// </summary>
        static Delegate GetSendInappPurchase_Ljava_lang_String_Ljava_math_BigDecimal_Ljava_lang_String_Handler ()
        {
            if (cb_sendInappPurchase_Ljava_lang_String_Ljava_math_BigDecimal_Ljava_lang_String_ == null) {
                cb_sendInappPurchase_Ljava_lang_String_Ljava_math_BigDecimal_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_SendInappPurchase_Ljava_lang_String_Ljava_math_BigDecimal_Ljava_lang_String_);
            }
            return cb_sendInappPurchase_Ljava_lang_String_Ljava_math_BigDecimal_Ljava_lang_String_;
        }

        /// <summary>
        /// Marshals two strings and a BigDecimal to the Java sendInappPurchase; argument order must
        /// match the JNI signature in the id.
        /// </summary>
        [Register("sendInappPurchase", "(Ljava/lang/String;Ljava/math/BigDecimal;Ljava/lang/String;)V", "GetSendInappPurchase_Ljava_lang_String_Ljava_math_BigDecimal_Ljava_lang_String_Handler")]
        public virtual unsafe void SendInappPurchase (string p0, global::Java.Math.BigDecimal p1, string p2)
        {
            const string __id = "sendInappPurchase.(Ljava/lang/String;Ljava/math/BigDecimal;Ljava/lang/String;)V";

            // Both strings become Java local references before the try block so the finally block
            // can release them.
            IntPtr native_p0 = JNIEnv.NewString (p0);
           
            IntPtr native_p2 = JNIEnv.NewString (p2);

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [3];
                __args [0] = new JniArgumentValue (native_p0);
                // BigDecimal is already a Java object, so its existing handle is passed and no new
                // reference is created for it.
                __args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((Java.Lang.Object) p1).Handle);
                __args [2] = new JniArgumentValue (native_p2);

                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Only the two string references are deleted, because only they were created in
                // this method; p1's handle belongs to its managed wrapper.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p2);
                // KeepAlive covers p1 alone, since it is the one argument passed by the handle of
                // a managed wrapper.
                global::System.GC.KeepAlive (p1);
            }
        }

        /// <summary>
        /// Connector for the single-argument sendTags.
        /// </summary>
        static Delegate GetSendTags_Lcom_solnetra_tags_TagsBundle_Handler ()
        {
            if (cb_sendTags_Lcom_solnetra_tags_TagsBundle_ == null) {
                cb_sendTags_Lcom_solnetra_tags_TagsBundle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SendTags_Lcom_solnetra_tags_TagsBundle_);
            }
            return cb_sendTags_Lcom_solnetra_tags_TagsBundle_;
        }

        /// <summary>
        /// Sends a TagsBundle to the Java sendTags with no completion callback.
        /// </summary>
        [Register("sendTags", "(Lcom/solnetra/tags/TagsBundle;)V", "GetSendTags_Lcom_solnetra_tags_TagsBundle_Handler")]
        public virtual unsafe void SendTags (global::Solnetra.Tags.TagsBundle p0)
        {
            const string __id = "sendTags.(Lcom/solnetra/tags/TagsBundle;)V";

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // TagsBundle is a class, so its Handle is read directly without a cast.
                __args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (p0);
            }
        }

        /// <summary>
        /// Connector for the two-argument sendTags; the Action shape has four handles to match env,
        /// this, bundle and callback.
        /// </summary>
        static Delegate GetSendTags_Lcom_solnetra_tags_TagsBundle_Lcom_solnetra_function_Callback_Handler ()
        {
            if (cb_sendTags_Lcom_solnetra_tags_TagsBundle_Lcom_solnetra_function_Callback_ == null) {
                cb_sendTags_Lcom_solnetra_tags_TagsBundle_Lcom_solnetra_function_Callback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_SendTags_Lcom_solnetra_tags_TagsBundle_Lcom_solnetra_function_Callback_);
            }
            return cb_sendTags_Lcom_solnetra_tags_TagsBundle_Lcom_solnetra_function_Callback_;
        }

        /// <summary>
        /// Overload that also passes a callback to the Java sendTags.
        /// </summary>
        [Register("sendTags", "(Lcom/solnetra/tags/TagsBundle;Lcom/solnetra/function/Callback;)V", "GetSendTags_Lcom_solnetra_tags_TagsBundle_Lcom_solnetra_function_Callback_Handler")]
        public virtual unsafe void SendTags (global::Solnetra.Tags.TagsBundle p0, global::Solnetra.Function.ICallback p1)
        {
            const string __id = "sendTags.(Lcom/solnetra/tags/TagsBundle;Lcom/solnetra/function/Callback;)V";

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                // Either argument may be null; each null is passed to Java as a null reference.
                __args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
                __args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((Java.Lang.Object) p1).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (p0);
                global::System.GC.KeepAlive (p1);
            }
        }

        /// <summary>
        /// Connector for the no-argument unregisterForPushNotifications.
        /// </summary>
        static Delegate GetUnregisterForPushNotificationsHandler ()
        {
            if (cb_unregisterForPushNotifications == null) {
                cb_unregisterForPushNotifications = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_UnregisterForPushNotifications);
            }
            return cb_unregisterForPushNotifications;
        }

        /// <summary>
        /// Calls the Java unregisterForPushNotifications with no callback.
        /// </summary>
        [Register("unregisterForPushNotifications", "()V", "GetUnregisterForPushNotificationsHandler")]
        public virtual unsafe void UnregisterForPushNotifications ()
        {
            const string __id = "unregisterForPushNotifications.()V";

            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }

        /// <summary>
        /// Connector for the callback overload of unregisterForPushNotifications.
        /// </summary>
        static Delegate GetUnregisterForPushNotifications_Lcom_solnetra_function_Callback_Handler ()
        {
            if (cb_unregisterForPushNotifications_Lcom_solnetra_function_Callback_ == null) {
                cb_unregisterForPushNotifications_Lcom_solnetra_function_Callback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterForPushNotifications_Lcom_solnetra_function_Callback_);
            }
            return cb_unregisterForPushNotifications_Lcom_solnetra_function_Callback_;
        }

        /// <summary>
        /// Passes an optional callback to the Java unregisterForPushNotifications; p0 is kept alive
        /// until the call returns.
        /// </summary>
        [Register("unregisterForPushNotifications", "(Lcom/solnetra/function/Callback;)V", "GetUnregisterForPushNotifications_Lcom_solnetra_function_Callback_Handler")]
        public virtual unsafe void UnregisterForPushNotifications (global::Solnetra.Function.ICallback p0)
        {
            const string __id = "unregisterForPushNotifications.(Lcom/solnetra/function/Callback;)V";

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (p0);
            }
        }

        /// <summary>
        /// Shared member table for every call in this class, binding the Java class name to this
        /// managed type; XAPeerMembers resolves and caches method IDs from the name-and-signature
        /// ids used above.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/Solnetra", typeof (PushNotificationsManager));
    }
}
