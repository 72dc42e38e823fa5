/*
 * Wraps a Java event object and exposes its push message, its integer id and its string tag as
 * managed properties. Each getter calls the Java getter virtually through _members, so a Java
 * override is honoured. Each n_ callback goes the other way: it lets Java call a managed
 * subclass's override and converts the result back to a JNI value. The Get...Handler methods
 * create those callback delegates on first use and cache them in static fields.
 */
namespace Solnetra.Notification.Handlers.Message.User {
	using System;
	using Android.Runtime;
	using Java.Interop;

	/// <java-name>
	/// com/solnetra/notification/handlers/message/user/NotificationCreatedEvent
	/// </java-name>
	[global::Android.Runtime.Register ("com/solnetra/notification/handlers/message/user/NotificationCreatedEvent", DoNotGenerateAcw=true)]
	public class NotificationCreatedEvent : global::Java.Lang.Object, global::Solnetra.Internal.Event.IEvent {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/notification/handlers/message/user/NotificationCreatedEvent", typeof (NotificationCreatedEvent));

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
		/// Wraps an existing Java instance; no public constructor is declared, so instances come
		/// from Java handles.
		/// </summary>
		protected NotificationCreatedEvent (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static Delegate cb_getMessage;
#pragma warning disable 0169
		static Delegate GetGetMessageHandler ()
		{
			// Created on the first request and reused afterwards; the static field is shared by
			// all instances.
			if (cb_getMessage == null)
				cb_getMessage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMessage);
			return cb_getMessage;
		}

		static IntPtr n_GetMessage (IntPtr jnienv, IntPtr native__this)
		{
			// Borrows the incoming this reference without taking ownership of it.
			global::Solnetra.Notification.Handlers.Message.User.NotificationCreatedEvent __this = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.Handlers.Message.User.NotificationCreatedEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a new local reference to the message, or zero when
			// Message is null.
			return JNIEnv.ToLocalJniHandle (__this.Message);
		}
#pragma warning restore 0169

		public virtual unsafe global::Solnetra.Notification.PushMessage Message {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification.handlers.message.user']/class[@name='NotificationCreatedEvent']/method[@name='getMessage' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getMessage", "()Lcom/solnetra/notification/PushMessage;", "GetGetMessageHandler")]
			get {
				const string __id = "getMessage.()Lcom/solnetra/notification/PushMessage;";
				// A virtual call, so a Java override of getMessage runs; the peer then takes over
				// the returned local reference.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Solnetra.Notification.PushMessage> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getMessageId;
#pragma warning disable 0169
		static Delegate GetGetMessageIdHandler ()
		{
			// Cached on the first request, like the other handler delegates.
			if (cb_getMessageId == null)
				cb_getMessageId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMessageId);
			return cb_getMessageId;
		}

		static int n_GetMessageId (IntPtr jnienv, IntPtr native__this)
		{
			global::Solnetra.Notification.Handlers.Message.User.NotificationCreatedEvent __this = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.Handlers.Message.User.NotificationCreatedEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// An int return crosses JNI as it is, with no conversion.
			return __this.MessageId;
		}
#pragma warning restore 0169

		public virtual unsafe int MessageId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification.handlers.message.user']/class[@name='NotificationCreatedEvent']/method[@name='getMessageId' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getMessageId", "()I", "GetGetMessageIdHandler")]
			get {
				const string __id = "getMessageId.()I";
				// The Java int comes back directly, and there is no reference to free.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		static Delegate cb_getMessageTag;
#pragma warning disable 0169
		static Delegate GetGetMessageTagHandler ()
		{
			// Cached on the first request and shared by all instances.
			if (cb_getMessageTag == null)
				cb_getMessageTag = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMessageTag);
			return cb_getMessageTag;
		}

		static IntPtr n_GetMessageTag (IntPtr jnienv, IntPtr native__this)
		{
			global::Solnetra.Notification.Handlers.Message.User.NotificationCreatedEvent __this = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.Handlers.Message.User.NotificationCreatedEvent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed tag to a new Java string; a null tag becomes a null Java
			// reference.
			return JNIEnv.NewString (__this.MessageTag);
		}
#pragma warning restore 0169

		public virtual unsafe string MessageTag {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification.handlers.message.user']/class[@name='NotificationCreatedEvent']/method[@name='getMessageTag' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getMessageTag", "()Ljava/lang/String;", "GetGetMessageTagHandler")]
			get {
				const string __id = "getMessageTag.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetString copies the Java string into a managed string and frees the local
				// reference because of TransferLocalRef; a null Java string gives null.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

	}
}
