/*
 * Lets C# code use and subclass a Java notification-handling class through JNI. Each wrapper packs
 * its argument into a one-slot stack array and calls the Java method through the shared _members
 * table, looked up by a "name.signature" string. For the five overridable callbacks, a static
 * Get…Handler method lazily builds and caches a delegate to an n_ method. When Java calls one of
 * those callbacks, the delegate finds the managed peer from the native this pointer, wraps the
 * argument, and calls the virtual C# member, so an override in a managed subclass runs. List
 * arguments become local JNI references that are deleted after each call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Android.Content;
using Java.Interop;
using Java.Lang;


namespace Solnetra.Notification
{
 
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solnetra.notification']/class[@name='NotificationServiceExtension']"
	[Register ("com/solnetra/notification/NotificationServiceExtension", DoNotGenerateAcw=true)]
	public class NotificationServiceExtension : Java.Lang.Object
	{
		/// <summary>
		/// Each of these stays null until its Get…Handler method first runs, and is then reused for
		/// every later registration.
		/// </summary>
		static Delegate cb_isAppOnForeground;
		static Delegate cb_onMessageOpened_Lcom_solnetra_notification_PushMessage_;
		static Delegate cb_onMessageReceived_Lcom_solnetra_notification_PushMessage_;
		static Delegate cb_onMessagesGroupOpened_Ljava_util_List_;
		static Delegate cb_startActivityForPushMessage_Lcom_solnetra_notification_PushMessage_;

		/// <summary>
		/// Binds the Java class name to this managed type; every method lookup below goes through
		/// it, so each "name.signature" string must match the Java declaration exactly or the
		/// lookup fails at call time.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/notification/NotificationServiceExtension", typeof (NotificationServiceExtension));

		/// <summary>
		/// Raw JNI handle of the Java class that _members resolves.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The runtime compares against these to tell an instance of this exact type from a managed
		/// subclass when choosing virtual or nonvirtual dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java object; transfer says whether this wrapper
		/// takes over the given reference.
		/// </summary>
		protected NotificationServiceExtension (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solnetra.notification']/class[@name='NotificationServiceExtension']/constructor[@name='NotificationServiceExtension' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe NotificationServiceExtension () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java object is already attached, so returning here avoids
			// creating a second one.
			if (Handle != IntPtr.Zero)
				return;
			
			try {
				// GetType() makes the Java object match the actual runtime type, so a managed
				// subclass gets its own Java-side class. The handle is set before
				// FinishCreateInstance, and TransferLocalRef hands the local reference to this
				// wrapper.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			
			} finally {
			}
		}

		protected unsafe Android.Content.Context ApplicationContext {
			[Register ("getApplicationContext", "()Landroid/content/Context;", "GetGetApplicationContextHandler")]
			get {
				// A nonvirtual call, so the Java class's own getApplicationContext runs.
				// TransferLocalRef lets the returned Context wrapper take ownership of the local
				// reference.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("getApplicationContext.()Landroid/content/Context;", this, null);
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Named in the Register attribute on IsAppOnForeground; the runtime calls it while binding
		/// native methods, and it creates the delegate only once.
		/// </summary>
		static Delegate GetIsAppOnForegroundHandler ()
		{
			if (cb_isAppOnForeground == null)
				cb_isAppOnForeground = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsAppOnForeground);
			return cb_isAppOnForeground;
		}

		/// <summary>
		/// Entry point from Java. DoNotTransfer is used because the this reference belongs to the
		/// JNI caller and must not be released here.
		/// </summary>
		static bool n_IsAppOnForeground (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<NotificationServiceExtension> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsAppOnForeground;
		}

		/// <summary>
		/// Overriding this changes the value Java receives when it calls isAppOnForeground on a
		/// managed subclass instance.
		/// </summary>
		protected virtual unsafe bool IsAppOnForeground {
			[Register ("isAppOnForeground", "()Z", "GetIsAppOnForegroundHandler")]
			get { return _members.InstanceMethods.InvokeVirtualBooleanMethod ("isAppOnForeground.()Z", this, null); }
		}
		
		[Register ("handleMessage", "(Landroid/os/Bundle;)V", "")]
		public unsafe void HandleMessage (global::Android.OS.Bundle p0)
		{
			// A null Bundle is passed as IntPtr.Zero, which Java sees as null.
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("handleMessage.(Landroid/os/Bundle;)V", this, __args);
			// Keeps p0's wrapper reachable until the Java call has returned, so its handle is not
			// released while Java is still using it.
			GC.KeepAlive (p0);
		}
		
		[Register ("handleNotification", "(Landroid/os/Bundle;)V", "")]
		public unsafe void HandleNotification (global::Android.OS.Bundle p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("handleNotification.(Landroid/os/Bundle;)V", this, __args);
			GC.KeepAlive (p0);
		}
		
		/// <summary>
		/// A nonvirtual call that is not registered as overridable, so overriding it in C# does not
		/// change what Java calls.
		/// </summary>
		[Register ("handleNotificationGroup", "(Ljava/util/List;)V", "")]
		public unsafe void HandleNotificationGroup (IList<global::Solnetra.Notification.PushMessage> p0)
		{
			// Produces a local JNI reference to a Java list for p0. The finally block deletes it
			// even if the call throws, so repeated calls do not fill the local reference table.
			IntPtr native_p0 = JavaList<global::Solnetra.Notification.PushMessage>.ToLocalJniHandle (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("handleNotificationGroup.(Ljava/util/List;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				GC.KeepAlive (p0);
			}
		}

		static Delegate GetOnMessageOpened_Lcom_solnetra_notification_PushMessage_Handler ()
		{
			if (cb_onMessageOpened_Lcom_solnetra_notification_PushMessage_ == null)
				cb_onMessageOpened_Lcom_solnetra_notification_PushMessage_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnMessageOpened_Lcom_solnetra_notification_PushMessage_);
			return cb_onMessageOpened_Lcom_solnetra_notification_PushMessage_;
		}

		/// <summary>
		/// Called from Java. It wraps both references without taking ownership, then runs the C#
		/// virtual, so a subclass override handles the opened message.
		/// </summary>
		static void n_OnMessageOpened_Lcom_solnetra_notification_PushMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<NotificationServiceExtension> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A null native_p0 comes through as a null p0.
			var p0 = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.PushMessage> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnMessageOpened (p0);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification']/class[@name='NotificationServiceExtension']/method[@name='onMessageOpened' and count(parameter)=1 and parameter[1][@type='com.solnetra.notification.PushMessage']]"
		[Register ("onMessageOpened", "(Lcom/solnetra/notification/PushMessage;)V", "GetOnMessageOpened_Lcom_solnetra_notification_PushMessage_Handler")]
		protected virtual unsafe void OnMessageOpened (global::Solnetra.Notification.PushMessage p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
			// When this is a managed subclass, the call goes to the Java implementation
			// nonvirtually, so calling base.OnMessageOpened from an override reaches Java's
			// version rather than looping back into the override.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onMessageOpened.(Lcom/solnetra/notification/PushMessage;)V", this, __args);
			GC.KeepAlive (p0);
		}

		static Delegate GetOnMessageReceived_Lcom_solnetra_notification_PushMessage_Handler ()
		{
			if (cb_onMessageReceived_Lcom_solnetra_notification_PushMessage_ == null)
				cb_onMessageReceived_Lcom_solnetra_notification_PushMessage_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_OnMessageReceived_Lcom_solnetra_notification_PushMessage_);
			return cb_onMessageReceived_Lcom_solnetra_notification_PushMessage_;
		}

		/// <summary>
		/// The bool returned by the C# virtual, or by its override, becomes the Java method's
		/// boolean result.
		/// </summary>
		static bool n_OnMessageReceived_Lcom_solnetra_notification_PushMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<NotificationServiceExtension> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.PushMessage> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.OnMessageReceived (p0);
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification']/class[@name='NotificationServiceExtension']/method[@name='onMessageReceived' and count(parameter)=1 and parameter[1][@type='com.solnetra.notification.PushMessage']]"
		[Register ("onMessageReceived", "(Lcom/solnetra/notification/PushMessage;)Z", "GetOnMessageReceived_Lcom_solnetra_notification_PushMessage_Handler")]
		protected virtual unsafe bool OnMessageReceived (global::Solnetra.Notification.PushMessage p0)
		{
			// Same packing as the other single-argument wrappers. The boolean comes straight from
			// the Java onMessageReceived, or from its nonvirtual form when called from a subclass.
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
			bool __ret = _members.InstanceMethods.InvokeVirtualBooleanMethod ("onMessageReceived.(Lcom/solnetra/notification/PushMessage;)Z", this, __args);
			GC.KeepAlive (p0);
			return __ret;
		}

		static Delegate GetOnMessagesGroupOpened_Ljava_util_List_Handler ()
		{
			if (cb_onMessagesGroupOpened_Ljava_util_List_ == null)
				cb_onMessagesGroupOpened_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnMessagesGroupOpened_Ljava_util_List_);
			return cb_onMessagesGroupOpened_Ljava_util_List_;
		}

		/// <summary>
		/// The Java list reference belongs to the caller, so it is wrapped with DoNotTransfer
		/// before the list is handed to the override.
		/// </summary>
		static void n_OnMessagesGroupOpened_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<NotificationServiceExtension> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = JavaList<global::Solnetra.Notification.PushMessage>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnMessagesGroupOpened (p0);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification']/class[@name='NotificationServiceExtension']/method[@name='onMessagesGroupOpened' and count(parameter)=1 and parameter[1][@type='java.util.List']]"
		[Register ("onMessagesGroupOpened", "(Ljava/util/List;)V", "GetOnMessagesGroupOpened_Ljava_util_List_Handler")]
		protected virtual unsafe void OnMessagesGroupOpened (IList<global::Solnetra.Notification.PushMessage> p0)
		{
			// Same pattern as HandleNotificationGroup, but the call is virtual, so a managed
			// subclass that calls the base method reaches the Java implementation.
			IntPtr native_p0 = JavaList<global::Solnetra.Notification.PushMessage>.ToLocalJniHandle (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onMessagesGroupOpened.(Ljava/util/List;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cached like the other handler getters, and named in the Register attribute on
		/// StartActivityForPushMessage.
		/// </summary>
		static Delegate GetStartActivityForPushMessage_Lcom_solnetra_notification_PushMessage_Handler ()
		{
			if (cb_startActivityForPushMessage_Lcom_solnetra_notification_PushMessage_ == null)
				cb_startActivityForPushMessage_Lcom_solnetra_notification_PushMessage_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_StartActivityForPushMessage_Lcom_solnetra_notification_PushMessage_);
			return cb_startActivityForPushMessage_Lcom_solnetra_notification_PushMessage_;
		}

		/// <summary>
		/// Called from Java when an activity is to be started for a message; the override decides
		/// what happens.
		/// </summary>
		static void n_StartActivityForPushMessage_Lcom_solnetra_notification_PushMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<NotificationServiceExtension> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.PushMessage> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StartActivityForPushMessage (p0);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification']/class[@name='NotificationServiceExtension']/method[@name='startActivityForPushMessage' and count(parameter)=1 and parameter[1][@type='com.solnetra.notification.PushMessage']]"
		[Register ("startActivityForPushMessage", "(Lcom/solnetra/notification/PushMessage;)V", "GetStartActivityForPushMessage_Lcom_solnetra_notification_PushMessage_Handler")]
		protected virtual unsafe void StartActivityForPushMessage (global::Solnetra.Notification.PushMessage p0)
		{
			// A null p0 becomes Java null; the Java method decides how it handles that.
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("startActivityForPushMessage.(Lcom/solnetra/notification/PushMessage;)V", this, __args);
			// Releases nothing; it only delays collection of p0's wrapper until after the Java
			// call.
			GC.KeepAlive (p0);
		}
	}
}
