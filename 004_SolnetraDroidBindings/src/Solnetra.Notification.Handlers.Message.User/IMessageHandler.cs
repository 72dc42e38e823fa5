/*
 * Wraps a Java object that implements the com.solnetra MessageHandler interface so managed code
 * can call it through IMessageHandler, and lets Java call a managed implementation. The
 * constructor first checks the handle against the interface class, then keeps a JNI global
 * reference to the object's concrete class. HandlePushMessage looks up its method ID on that class
 * once and reuses it, and Dispose releases the global reference. In the other direction, the
 * static n_ callback is reached through a lazily created delegate and turns raw JNI handles back
 * into managed peers before dispatching.
 */
namespace Solnetra.Notification.Handlers.Message.User {
	using System;
	using Android.Runtime;
	using Java.Interop;

	/// <summary>
	/// <para>Message handler.</para>
	/// </summary>
	/// <java-name>
	/// com/solnetra/notification/handlers/message/user/MessageHandler
	/// </java-name>
	[global::Android.Runtime.Register ("com/solnetra/notification/handlers/message/user/MessageHandler", DoNotGenerateAcw=true)]
	internal class IMessageHandlerInvoker : global::Java.Lang.Object, global::Solnetra.Notification.Handlers.Message.User.IMessageHandler {
		/// <summary>
		/// Shared JNI metadata for the Java interface type; java_class_ref, which Validate checks
		/// handles against, is read from here.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/solnetra/notification/handlers/message/user/MessageHandler", typeof (IMessageHandlerInvoker));

		/// <summary>
		/// Global reference to the concrete Java class of the wrapped instance, not to the
		/// interface; it is set in the constructor, used for the method ID lookup and as
		/// ThresholdClass, and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for a handle, and transfer says whether the caller's reference
		/// is taken over.
		/// </summary>
		public static new global::Solnetra.Notification.Handlers.Message.User.IMessageHandler GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Solnetra.Notification.Handlers.Message.User.IMessageHandler> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Validate runs inside the base constructor call, so a handle whose object does not
			// implement the Java interface fails with InvalidCastException before the base class
			// takes ownership of it.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.solnetra.notification.handlers.message.user.MessageHandler"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The zero check skips the delete on a second Dispose, and zeroing the field
			// afterwards keeps repeated disposal harmless.
			if (this.class_ref != IntPtr.Zero) {
				JNIEnv.DeleteGlobalRef (this.class_ref);
			}

			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		static IntPtr java_class_ref {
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

		public IMessageHandlerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame, so it is promoted to a global reference for later calls and the local one is
			// freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_handlePushMessage_Lcom_solnetra_notification_PushMessage_;
#pragma warning disable 0169
		static Delegate GetHandlePushMessage_Lcom_solnetra_notification_PushMessage_Handler ()
		{
			// Created on the first request and cached in the static field, so every later request
			// returns the same delegate.
			if (cb_handlePushMessage_Lcom_solnetra_notification_PushMessage_ == null)
				cb_handlePushMessage_Lcom_solnetra_notification_PushMessage_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_HandlePushMessage_Lcom_solnetra_notification_PushMessage_);
			return cb_handlePushMessage_Lcom_solnetra_notification_PushMessage_;
		}

		static void n_HandlePushMessage_Lcom_solnetra_notification_PushMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_message)
		{
			// DoNotTransfer is used because Java still owns both incoming references; the callback
			// only borrows them for the length of the call.
			global::Solnetra.Notification.Handlers.Message.User.IMessageHandler __this = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.Handlers.Message.User.IMessageHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Solnetra.Notification.PushMessage message = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.PushMessage> (native_message, JniHandleOwnership.DoNotTransfer);
			__this.HandlePushMessage (message);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cached per instance; zero means it has not been looked up yet.
		/// </summary>
		IntPtr id_handlePushMessage_Lcom_solnetra_notification_PushMessage_;
		public unsafe void HandlePushMessage (global::Solnetra.Notification.PushMessage p0)
		{
			// The lookup uses class_ref, the instance's concrete class, and the signature string
			// must match the Java method exactly or GetMethodID fails.
			if (id_handlePushMessage_Lcom_solnetra_notification_PushMessage_ == IntPtr.Zero)
				id_handlePushMessage_Lcom_solnetra_notification_PushMessage_ = JNIEnv.GetMethodID (class_ref, "handlePushMessage", "(Lcom/solnetra/notification/PushMessage;)V");
			JValue* __args = stackalloc JValue [1];
			// A null message is passed as a zero handle, which Java receives as null.
			__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_handlePushMessage_Lcom_solnetra_notification_PushMessage_, __args);
		}

	}
}
