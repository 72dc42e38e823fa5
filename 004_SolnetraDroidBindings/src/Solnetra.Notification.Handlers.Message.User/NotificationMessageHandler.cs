/*
 * Abstract managed base for a Java MessageHandler whose subclasses implement HandleNotification.
 * Creating a managed subclass builds the matching Java object through the parameterless
 * constructor. Java calls into managed code through the two n_ callbacks: handleNotification
 * reaches the subclass's HandleNotification, and handlePushMessage reaches HandlePushMessage. The
 * cached Get...Handler delegates connect those Java methods to the callbacks. Unless
 * HandlePushMessage is overridden, it forwards to the Java implementation.
 */
namespace Solnetra.Notification.Handlers.Message.User {
	using System;
	using Android.Runtime;
	using Java.Interop;

	/// <java-name>
	/// com/solnetra/notification/handlers/message/user/NotificationMessageHandler
	/// </java-name>
	[global::Android.Runtime.Register ("com/solnetra/notification/handlers/message/user/NotificationMessageHandler", DoNotGenerateAcw=true)]
	public abstract class NotificationMessageHandler : global::Java.Lang.Object, global::Solnetra.Notification.Handlers.Message.User.IMessageHandler {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/notification/handlers/message/user/NotificationMessageHandler", typeof (NotificationMessageHandler));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java instance without creating a new one.
		/// </summary>
		protected NotificationMessageHandler (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solnetra.notification.handlers.message.user']/class[@name='NotificationMessageHandler']/constructor[@name='NotificationMessageHandler' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe NotificationMessageHandler () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means a Java object is bound to this peer, so creating
			// another one would duplicate it.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			// StartCreateInstance allocates the Java object for the runtime type, which may be a
			// subclass. SetHandle binds it to this peer before FinishCreateInstance runs the Java
			// constructor, so a callback made during construction finds this peer.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		static Delegate cb_handleNotification_Lcom_solnetra_notification_PushMessage_;
#pragma warning disable 0169
		static Delegate GetHandleNotification_Lcom_solnetra_notification_PushMessage_Handler ()
		{
			// Created on the first request and cached in the static field.
			if (cb_handleNotification_Lcom_solnetra_notification_PushMessage_ == null)
				cb_handleNotification_Lcom_solnetra_notification_PushMessage_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_HandleNotification_Lcom_solnetra_notification_PushMessage_);
			return cb_handleNotification_Lcom_solnetra_notification_PushMessage_;
		}

		static void n_HandleNotification_Lcom_solnetra_notification_PushMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_message)
		{
			// Both references are borrowed, and a null message reaches HandleNotification as null.
			global::Solnetra.Notification.Handlers.Message.User.NotificationMessageHandler __this = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.Handlers.Message.User.NotificationMessageHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Solnetra.Notification.PushMessage message = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.PushMessage> (native_message, JniHandleOwnership.DoNotTransfer);
			__this.HandleNotification (message);
		}
#pragma warning restore 0169

		static Delegate cb_handlePushMessage_Lcom_solnetra_notification_PushMessage_;
#pragma warning disable 0169
		static Delegate GetHandlePushMessage_Lcom_solnetra_notification_PushMessage_Handler ()
		{
			// Cached on the first request and shared by all instances.
			if (cb_handlePushMessage_Lcom_solnetra_notification_PushMessage_ == null)
				cb_handlePushMessage_Lcom_solnetra_notification_PushMessage_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_HandlePushMessage_Lcom_solnetra_notification_PushMessage_);
			return cb_handlePushMessage_Lcom_solnetra_notification_PushMessage_;
		}

		static void n_HandlePushMessage_Lcom_solnetra_notification_PushMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_message)
		{
			global::Solnetra.Notification.Handlers.Message.User.NotificationMessageHandler __this = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.Handlers.Message.User.NotificationMessageHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Solnetra.Notification.PushMessage message = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.PushMessage> (native_message, JniHandleOwnership.DoNotTransfer);
			// Dispatches through the managed virtual method, so a managed override of
			// HandlePushMessage runs.
			__this.HandlePushMessage (message);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification.handlers.message.user']/class[@name='NotificationMessageHandler']/method[@name='handleNotification' and count(parameter)=1 and parameter[1][@type='com.solnetra.notification.PushMessage']]"
		[global::Android.Runtime.Register ("handleNotification", "(Lcom/solnetra/notification/PushMessage;)V", "GetHandleNotification_Lcom_solnetra_notification_PushMessage_Handler")]
		protected abstract void HandleNotification (global::Solnetra.Notification.PushMessage p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification.handlers.message.user']/class[@name='NotificationMessageHandler']/method[@name='handlePushMessage' and count(parameter)=1 and parameter[1][@type='com.solnetra.notification.PushMessage']]"
		[global::Android.Runtime.Register ("handlePushMessage", "(Lcom/solnetra/notification/PushMessage;)V", "GetHandlePushMessage_Lcom_solnetra_notification_PushMessage_Handler")]
		public virtual unsafe void HandlePushMessage (global::Solnetra.Notification.PushMessage p0)
		{
			const string __id = "handlePushMessage.(Lcom/solnetra/notification/PushMessage;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null message is sent as a zero handle, which Java sees as null.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// When this is a managed subclass, InvokeVirtualVoidMethod calls the Java method
			// nonvirtually, so the Java base implementation runs instead of re-entering this
			// override through the callback.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

	}
}
