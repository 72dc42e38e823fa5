/*
 * Abstract managed base over a Java factory that builds a summary notification. Subclasses supply
 * an icon resource id and a message for a given int, and may override whether the summary cancels
 * itself. OnGenerateSummaryNotification and ApplicationContext call the Java implementation
 * nonvirtually, while the three overridable members are reachable from Java through n_ callbacks
 * whose delegates are created once and cached. SummaryNotificationFactoryInvoker is the concrete
 * type for wrapping a Java object of this abstract class, and it implements the two abstract
 * members by calling the Java methods.
 */
namespace Solnetra.Notification {
	using System;
	using Android.Runtime;
	using Java.Interop;

	/// <summary><para>
	///  Allows to create a summary notification  and define automatic cancellation.
	///  </para></summary>
	///  <java-name>
	/// com/solnetra/notification/SummaryNotificationFactory
	/// </java-name>
	[global::Android.Runtime.Register ("com/solnetra/notification/SummaryNotificationFactory", DoNotGenerateAcw=true)]
	public abstract class SummaryNotificationFactory : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/notification/SummaryNotificationFactory", typeof (SummaryNotificationFactory));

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
		/// Wraps an existing Java instance; transfer decides ownership of the reference.
		/// </summary>
		protected SummaryNotificationFactory (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		protected unsafe global::Android.Content.Context ApplicationContext {
			[global::Android.Runtime.Register ("getApplicationContext", "()Landroid/content/Context;", "GetGetApplicationContextHandler")]
			get {
				const string __id = "getApplicationContext.()Landroid/content/Context;";
				// A nonvirtual call, so this class's Java getApplicationContext runs even when a
				// subclass overrides it; the Context peer takes over the returned local reference.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public static unsafe global::Android.Content.Intent NotificationIntent {
			[global::Android.Runtime.Register ("getNotificationIntent", "()Landroid/content/Intent;", "GetGetNotificationIntentHandler")]
			get {
				const string __id = "getNotificationIntent.()Landroid/content/Intent;";
				// A static Java getter, so no instance is needed; the Intent peer takes over the
				// returned local reference, and a null result gives null.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// One callback delegate for each overridable Java method, shared by all instances and
		/// filled on the first request.
		/// </summary>
		static Delegate cb_autoCancelSummaryNotification;
		static Delegate cb_summaryNotificationIconResId;
		static Delegate cb_summaryNotificationMessage_I;

#pragma warning disable 0169

		static Delegate GetAutoCancelSummaryNotificationHandler ()
		{
			// Created on the first request and reused afterwards.
			if (cb_autoCancelSummaryNotification == null)
				cb_autoCancelSummaryNotification = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_AutoCancelSummaryNotification);
			return cb_autoCancelSummaryNotification;
		}

		static bool n_AutoCancelSummaryNotification (IntPtr jnienv, IntPtr native__this)
		{
			global::Solnetra.Notification.SummaryNotificationFactory __this = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.SummaryNotificationFactory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Calls AutoCancelSummaryNotification on the managed peer for this Java object, and
			// the bool goes back to Java unchanged.
			return __this.AutoCancelSummaryNotification ();
		}

		static Delegate GetSummaryNotificationIconResIdHandler ()
		{
			// Cached on the first request, like the other handler delegates.
			if (cb_summaryNotificationIconResId == null)
				cb_summaryNotificationIconResId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_SummaryNotificationIconResId);
			return cb_summaryNotificationIconResId;
		}

		static int n_SummaryNotificationIconResId (IntPtr jnienv, IntPtr native__this)
		{
			global::Solnetra.Notification.SummaryNotificationFactory __this = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.SummaryNotificationFactory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The int resource id goes back to Java unchanged.
			return __this.SummaryNotificationIconResId ();
		}

		static Delegate GetSummaryNotificationMessage_IHandler ()
		{
			// The delegate's Func signature includes the extra int argument that the Java method
			// takes.
			if (cb_summaryNotificationMessage_I == null)
				cb_summaryNotificationMessage_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SummaryNotificationMessage_I);
			return cb_summaryNotificationMessage_I;
		}

		static IntPtr n_SummaryNotificationMessage_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Solnetra.Notification.SummaryNotificationFactory __this = global::Java.Lang.Object.GetObject<global::Solnetra.Notification.SummaryNotificationFactory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The int is passed straight through, and the managed result becomes a new Java
			// string; a null result gives a null reference.
			return JNIEnv.NewString (__this.SummaryNotificationMessage (p0));
		}

#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification']/class[@name='SummaryNotificationFactory']/method[@name='autoCancelSummaryNotification' and count(parameter)=0]"
		[global::Android.Runtime.Register ("autoCancelSummaryNotification", "()Z", "GetAutoCancelSummaryNotificationHandler")]
		public virtual unsafe bool AutoCancelSummaryNotification ()
		{
			const string __id = "autoCancelSummaryNotification.()Z";
			// A virtual call, so a Java override of autoCancelSummaryNotification runs; for a
			// managed subclass the Java method is called nonvirtually, which avoids re-entering
			// the managed override.
			var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification']/class[@name='SummaryNotificationFactory']/method[@name='onGenerateSummaryNotification' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("onGenerateSummaryNotification", "(I)Landroid/app/Notification;", "")]
		public unsafe global::Android.App.Notification OnGenerateSummaryNotification (int p0)
		{
			const string __id = "onGenerateSummaryNotification.(I)Landroid/app/Notification;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The int is passed by value as the only JNI argument.
			__args [0] = new JniArgumentValue (p0);
			// A nonvirtual call, so this class's Java onGenerateSummaryNotification runs
			// regardless of overrides; the Notification peer takes over the returned local
			// reference, and a null result gives null.
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Android.App.Notification> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification']/class[@name='SummaryNotificationFactory']/method[@name='summaryNotificationIconResId' and count(parameter)=0]"
		[global::Android.Runtime.Register ("summaryNotificationIconResId", "()I", "GetSummaryNotificationIconResIdHandler")]
		public abstract int SummaryNotificationIconResId ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification']/class[@name='SummaryNotificationFactory']/method[@name='summaryNotificationMessage' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("summaryNotificationMessage", "(I)Ljava/lang/String;", "GetSummaryNotificationMessage_IHandler")]
		public abstract string SummaryNotificationMessage (int p0);

	}

	/// <summary><para>
	///  Allows to create a summary notification  and define automatic cancellation.
	///  </para></summary>
	///  <java-name>
	/// com/solnetra/notification/SummaryNotificationFactory
	/// </java-name>
	[global::Android.Runtime.Register ("com/solnetra/notification/SummaryNotificationFactory", DoNotGenerateAcw=true)]
	internal class SummaryNotificationFactoryInvoker : SummaryNotificationFactory {
		/// <summary>
		/// Hides the base _members so that this invoker's JniPeerMembers and ThresholdType report
		/// the invoker type.
		/// </summary>
		internal static new readonly JniPeerMembers _members = new JniPeerMembers ("com/solnetra/notification/SummaryNotificationFactory", typeof (SummaryNotificationFactoryInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Passes the handle and ownership mode unchanged to the base constructor.
		/// </summary>
		public SummaryNotificationFactoryInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification']/class[@name='SummaryNotificationFactory']/method[@name='summaryNotificationIconResId' and count(parameter)=0]"
		[global::Android.Runtime.Register ("summaryNotificationIconResId", "()I", "GetSummaryNotificationIconResIdHandler")]
		public override unsafe int SummaryNotificationIconResId ()
		{
			const string __id = "summaryNotificationIconResId.()I";
			// InvokeAbstractInt32Method always dispatches virtually, which is required because the
			// Java method is abstract and has no base implementation to call nonvirtually.
			var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification']/class[@name='SummaryNotificationFactory']/method[@name='summaryNotificationMessage' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("summaryNotificationMessage", "(I)Ljava/lang/String;", "GetSummaryNotificationMessage_IHandler")]
		public override unsafe string SummaryNotificationMessage (int p0)
		{
			const string __id = "summaryNotificationMessage.(I)Ljava/lang/String;";
			// A single int argument, placed on the stack for the duration of the call.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// Virtual dispatch for the same reason as in SummaryNotificationIconResId, since the
			// Java method is abstract.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			// Copies the Java string into a managed string and frees the local reference; a null
			// Java string gives null.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}
	}
}
