/*
 * Wraps a Java object that implements the ManagerProvider interface so managed code can read
 * eleven platform objects from it, and lets Java call into a managed implementation of the same
 * interface. The constructor first checks the handle's Java type, then keeps the object's concrete
 * class as a global reference in class_ref. Each property looks up its Java getter on that class
 * the first time it is read, then calls it. The static n_ methods go the other way: they turn a
 * Java call into a managed property read and return a new local reference. Dispose releases
 * class_ref before the base object is released.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Java.Interop;
using System;
using IOPath = System.IO.Path;

namespace Com.Solnetra.Internal.Platform.Manager
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']"
	[global::Android.Runtime.Register ("com/solnetra/internal/platform/manager/ManagerProvider", DoNotGenerateAcw=true)]
	internal partial class IManagerProviderInvoker : global::Java.Lang.Object, global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider {

		/// <summary>
		/// Method ID of getActivityManager, zero until ActivityManager is first read. It is an
		/// instance field because it is looked up on this instance's class_ref, the concrete Java
		/// class, and not on the interface.
		/// </summary>
		IntPtr id_getActivityManager;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']/method[@name='getActivityManager' and count(parameter)=0]"
		public global::Android.App.ActivityManager ActivityManager {
			get {
				// Only the first read does the lookup, and later reads reuse the stored ID. The
				// name and the JNI signature must match the Java method exactly (no arguments, an
				// android.app.ActivityManager result), or the lookup fails.
				if (id_getActivityManager == IntPtr.Zero)
					id_getActivityManager = JNIEnv.GetMethodID (class_ref, "getActivityManager", "()Landroid/app/ActivityManager;");
				// The Java call returns a local reference. TransferLocalRef makes the returned
				// wrapper responsible for it, so no DeleteLocalRef follows here. The cast to
				// Java.Lang.Object reaches the Handle of this wrapped instance.
				return global::Java.Lang.Object.GetObject<global::Android.App.ActivityManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getActivityManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for getAlarmManager, filled on the first AlarmManager read in the same way as
		/// the ActivityManager getter.
		/// </summary>
		IntPtr id_getAlarmManager;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']/method[@name='getAlarmManager' and count(parameter)=0]"
		public global::Android.App.AlarmManager AlarmManager {
			get {
				if (id_getAlarmManager == IntPtr.Zero)
					id_getAlarmManager = JNIEnv.GetMethodID (class_ref, "getAlarmManager", "()Landroid/app/AlarmManager;");
				return global::Java.Lang.Object.GetObject<global::Android.App.AlarmManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAlarmManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for getAssets. Its Java getter returns an android.content.res.AssetManager,
		/// and the property is named Assets after the getter.
		/// </summary>
		IntPtr id_getAssets;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']/method[@name='getAssets' and count(parameter)=0]"
		public global::Android.Content.Res.AssetManager Assets {
			get {
				if (id_getAssets == IntPtr.Zero)
					id_getAssets = JNIEnv.GetMethodID (class_ref, "getAssets", "()Landroid/content/res/AssetManager;");
				return global::Java.Lang.Object.GetObject<global::Android.Content.Res.AssetManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAssets), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for getAudioManager. Each getter keeps its own field, so reading one property
		/// never resolves the others.
		/// </summary>
		IntPtr id_getAudioManager;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']/method[@name='getAudioManager' and count(parameter)=0]"
		public global::Android.Media.AudioManager AudioManager {
			get {
				if (id_getAudioManager == IntPtr.Zero)
					id_getAudioManager = JNIEnv.GetMethodID (class_ref, "getAudioManager", "()Landroid/media/AudioManager;");
				return global::Java.Lang.Object.GetObject<global::Android.Media.AudioManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAudioManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for getConnectivityManager, resolved against class_ref on first use.
		/// </summary>
		IntPtr id_getConnectivityManager;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']/method[@name='getConnectivityManager' and count(parameter)=0]"
		public global::Android.Net.ConnectivityManager ConnectivityManager {
			get {
				if (id_getConnectivityManager == IntPtr.Zero)
					id_getConnectivityManager = JNIEnv.GetMethodID (class_ref, "getConnectivityManager", "()Landroid/net/ConnectivityManager;");
				return global::Java.Lang.Object.GetObject<global::Android.Net.ConnectivityManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getConnectivityManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for getKeyguardManager, zero until KeyguardManager is first read.
		/// </summary>
		IntPtr id_getKeyguardManager;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']/method[@name='getKeyguardManager' and count(parameter)=0]"
		public global::Android.App.KeyguardManager KeyguardManager {
			get {
				if (id_getKeyguardManager == IntPtr.Zero)
					id_getKeyguardManager = JNIEnv.GetMethodID (class_ref, "getKeyguardManager", "()Landroid/app/KeyguardManager;");
				return global::Java.Lang.Object.GetObject<global::Android.App.KeyguardManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getKeyguardManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for getNotificationManager, resolved once per instance on first use.
		/// </summary>
		IntPtr id_getNotificationManager;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']/method[@name='getNotificationManager' and count(parameter)=0]"
		public global::Android.App.NotificationManager NotificationManager {
			get {
				if (id_getNotificationManager == IntPtr.Zero)
					id_getNotificationManager = JNIEnv.GetMethodID (class_ref, "getNotificationManager", "()Landroid/app/NotificationManager;");
				return global::Java.Lang.Object.GetObject<global::Android.App.NotificationManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getNotificationManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for getPackageManager, resolved once per instance on first use.
		/// </summary>
		IntPtr id_getPackageManager;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']/method[@name='getPackageManager' and count(parameter)=0]"
		public global::Android.Content.PM.PackageManager PackageManager {
			get {
				if (id_getPackageManager == IntPtr.Zero)
					id_getPackageManager = JNIEnv.GetMethodID (class_ref, "getPackageManager", "()Landroid/content/pm/PackageManager;");
				return global::Java.Lang.Object.GetObject<global::Android.Content.PM.PackageManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getPackageManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for getPowerManager, looked up lazily like the other getters.
		/// </summary>
		IntPtr id_getPowerManager;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']/method[@name='getPowerManager' and count(parameter)=0]"
		public global::Android.OS.PowerManager PowerManager {
			get {
				if (id_getPowerManager == IntPtr.Zero)
					id_getPowerManager = JNIEnv.GetMethodID (class_ref, "getPowerManager", "()Landroid/os/PowerManager;");
				return global::Java.Lang.Object.GetObject<global::Android.OS.PowerManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getPowerManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for getTelephonyManager, looked up lazily like the other getters.
		/// </summary>
		IntPtr id_getTelephonyManager;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']/method[@name='getTelephonyManager' and count(parameter)=0]"
		public global::Android.Telephony.TelephonyManager TelephonyManager {
			get {
				if (id_getTelephonyManager == IntPtr.Zero)
					id_getTelephonyManager = JNIEnv.GetMethodID (class_ref, "getTelephonyManager", "()Landroid/telephony/TelephonyManager;");
				return global::Java.Lang.Object.GetObject<global::Android.Telephony.TelephonyManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getTelephonyManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached ID for getWindowManager. Java's WindowManager is an interface, so the signature
		/// names android/view/WindowManager while the wrapper is requested as IWindowManager.
		/// </summary>
		IntPtr id_getWindowManager;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.platform.manager']/interface[@name='ManagerProvider']/method[@name='getWindowManager' and count(parameter)=0]"
		public global::Android.Views.IWindowManager WindowManager {
			get {
				if (id_getWindowManager == IntPtr.Zero)
					id_getWindowManager = JNIEnv.GetMethodID (class_ref, "getWindowManager", "()Landroid/view/WindowManager;");
				return global::Java.Lang.Object.GetObject<global::Android.Views.IWindowManager> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getWindowManager), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Holds the JNI-callable delegate for n_GetActivityManager. It is static, so one delegate
		/// serves every instance.
		/// </summary>
		static Delegate cb_getActivityManager;
#pragma warning disable 0169
		static Delegate GetGetActivityManagerHandler ()
		{
			// Built on the first request and reused afterwards. The cast fixes the shape the JNI
			// side expects: environment pointer and receiver handle in, object handle out.
			if (cb_getActivityManager == null)
				cb_getActivityManager = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActivityManager);
			return cb_getActivityManager;
		}

		/// <summary>
		/// Turns a Java call to getActivityManager into a read of the managed ActivityManager
		/// property. jnienv is the calling thread's JNI environment and native__this is the
		/// receiver.
		/// </summary>
		static IntPtr n_GetActivityManager (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the Java caller owns native__this, so the wrapper
			// found here must not release it.
			global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle hands back a new local reference to the managed result, which Java
			// receives as the method's return value.
			return JNIEnv.ToLocalJniHandle (__this.ActivityManager);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getAlarmManager callback. The same build-once pattern repeats for
		/// each getter below.
		/// </summary>
		static Delegate cb_getAlarmManager;
#pragma warning disable 0169
		static Delegate GetGetAlarmManagerHandler ()
		{
			if (cb_getAlarmManager == null)
				cb_getAlarmManager = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAlarmManager);
			return cb_getAlarmManager;
		}

		static IntPtr n_GetAlarmManager (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.AlarmManager);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getAssets callback, built on its first request.
		/// </summary>
		static Delegate cb_getAssets;
#pragma warning disable 0169
		static Delegate GetGetAssetsHandler ()
		{
			if (cb_getAssets == null)
				cb_getAssets = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAssets);
			return cb_getAssets;
		}

		/// <summary>
		/// Serves Java calls to getAssets by reading the managed Assets property and returning it
		/// as a new local handle.
		/// </summary>
		static IntPtr n_GetAssets (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Assets);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getAudioManager callback, built on its first request.
		/// </summary>
		static Delegate cb_getAudioManager;
#pragma warning disable 0169
		static Delegate GetGetAudioManagerHandler ()
		{
			if (cb_getAudioManager == null)
				cb_getAudioManager = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAudioManager);
			return cb_getAudioManager;
		}

		static IntPtr n_GetAudioManager (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.AudioManager);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getConnectivityManager callback, built on its first request.
		/// </summary>
		static Delegate cb_getConnectivityManager;
#pragma warning disable 0169
		static Delegate GetGetConnectivityManagerHandler ()
		{
			if (cb_getConnectivityManager == null)
				cb_getConnectivityManager = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetConnectivityManager);
			return cb_getConnectivityManager;
		}

		static IntPtr n_GetConnectivityManager (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ConnectivityManager);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getKeyguardManager callback, built on its first request.
		/// </summary>
		static Delegate cb_getKeyguardManager;
#pragma warning disable 0169
		static Delegate GetGetKeyguardManagerHandler ()
		{
			if (cb_getKeyguardManager == null)
				cb_getKeyguardManager = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetKeyguardManager);
			return cb_getKeyguardManager;
		}

		static IntPtr n_GetKeyguardManager (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.KeyguardManager);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getNotificationManager callback, built on its first request.
		/// </summary>
		static Delegate cb_getNotificationManager;
#pragma warning disable 0169
		static Delegate GetGetNotificationManagerHandler ()
		{
			if (cb_getNotificationManager == null)
				cb_getNotificationManager = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetNotificationManager);
			return cb_getNotificationManager;
		}

		static IntPtr n_GetNotificationManager (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.NotificationManager);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getPackageManager callback, built on its first request.
		/// </summary>
		static Delegate cb_getPackageManager;
#pragma warning disable 0169
		static Delegate GetGetPackageManagerHandler ()
		{
			if (cb_getPackageManager == null)
				cb_getPackageManager = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPackageManager);
			return cb_getPackageManager;
		}

		static IntPtr n_GetPackageManager (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.PackageManager);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getPowerManager callback, built on its first request.
		/// </summary>
		static Delegate cb_getPowerManager;
#pragma warning disable 0169
		static Delegate GetGetPowerManagerHandler ()
		{
			if (cb_getPowerManager == null)
				cb_getPowerManager = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPowerManager);
			return cb_getPowerManager;
		}

		static IntPtr n_GetPowerManager (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.PowerManager);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getTelephonyManager callback, built on its first request.
		/// </summary>
		static Delegate cb_getTelephonyManager;
#pragma warning disable 0169
		static Delegate GetGetTelephonyManagerHandler ()
		{
			if (cb_getTelephonyManager == null)
				cb_getTelephonyManager = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTelephonyManager);
			return cb_getTelephonyManager;
		}

		static IntPtr n_GetTelephonyManager (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.TelephonyManager);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getWindowManager callback, built on its first request.
		/// </summary>
		static Delegate cb_getWindowManager;
#pragma warning disable 0169
		static Delegate GetGetWindowManagerHandler ()
		{
			if (cb_getWindowManager == null)
				cb_getWindowManager = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetWindowManager);
			return cb_getWindowManager;
		}

		/// <summary>
		/// Returns the managed IWindowManager to Java as a local handle. The interface value is
		/// converted like any other Java object.
		/// </summary>
		static IntPtr n_GetWindowManager (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.WindowManager);
		}
#pragma warning restore 0169

		/// <summary>
		/// Describes the ManagerProvider interface type by its JNI name. Its class handle is what
		/// java_class_ref returns and what Validate tests against.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/solnetra/internal/platform/manager/ManagerProvider", typeof (IManagerProviderInvoker));
		/// <summary>
		/// Handle of the interface class held by _members. Within this class, only Validate reads
		/// it, for the instance check.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The threshold class is this instance's own concrete class from class_ref, while the
		/// threshold type comes from the interface's member table.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the wrapped object's runtime class. It is created in the
		/// constructor, released in Dispose, and used by every method ID lookup above.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Wraps a raw handle as IManagerProvider. transfer decides whether the returned wrapper
		/// takes over the reference.
		/// </summary>
		public static global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Platform.Manager.IManagerProvider> (handle, transfer);
		}

		/// <summary>
		/// Runs as the base constructor's argument, so a handle of the wrong type is rejected
		/// before the base class or class_ref is set up.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// Example: a handle to a java.lang.String fails IsInstanceOf, and the exception names
			// java.lang.String as the source type and the ManagerProvider class as the target.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.solnetra.internal.platform.manager.ManagerProvider"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Checked and then zeroed, so a repeated Dispose does not delete the same global
			// reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			// The base release comes last, after class_ref has been released.
			base.Dispose (disposing);
		}

		public IManagerProviderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only until the current native
			// frame returns. It is promoted to a global reference for later property reads, and
			// the local one is then deleted.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

	}
}
