/*
 * Wraps a Java helper class that has two static calls. GetSummaryNotification asks Java for a
 * Notification for an int argument, and FireSummaryNotification hands a Notification to Java. Both
 * go through the shared static method table and need no instance. The public parameterless
 * constructor still creates a Java instance through the same two-step create sequence used by the
 * other bindings.
 */
namespace Solnetra.Notification {
	using System;
	using Android.Runtime;
	using Java.Interop;

	/// <summary>
	/// <para>Manages summary notification cache.</para>
	/// </summary>
	/// <java-name>
	/// com/solnetra/notification/SummaryNotificationUtils
	/// </java-name>
	[global::Android.Runtime.Register ("com/solnetra/notification/SummaryNotificationUtils", DoNotGenerateAcw=true)]
	public class SummaryNotificationUtils : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/notification/SummaryNotificationUtils", typeof (SummaryNotificationUtils));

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
		protected SummaryNotificationUtils (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// <para>Fires summary notification stored in cache.</para>
		/// </summary>
		/// <java-name>
		/// fireSummaryNotification
		/// </java-name>
		[global::Android.Runtime.Register ("fireSummaryNotification", "(Landroid/app/Notification;)V", "")]
		public static unsafe void FireSummaryNotification (global::Android.App.Notification p0)
		{
			const string __id = "fireSummaryNotification.(Landroid/app/Notification;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null notification is sent as a zero handle, which Java sees as null.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
			// Keeps p0 reachable until the Java call returns, so its managed peer cannot be
			// collected and its handle released while Java is still using it.
			global::System.GC.KeepAlive (p0);
		}

		/// <summary>
		/// <para>summaryNotification should be passed to fireSummaryNotification to fire notification</para>
		/// </summary>
		/// <java-name>
		/// getSummaryNotification
		/// </java-name>
		[global::Android.Runtime.Register ("getSummaryNotification", "(I)Landroid/app/Notification;", "")]
		public static unsafe global::Android.App.Notification GetSummaryNotification (int p0)
		{
			const string __id = "getSummaryNotification.(I)Landroid/app/Notification;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The int is passed by value as the only argument.
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// The Notification peer takes over the returned local reference; a null Java result
			// gives null.
			return global::Java.Lang.Object.GetObject<global::Android.App.Notification> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary><para>Instantiate SummaryNotificationUtils class.</para></summary>
		/// <java-name>
		/// &lt;init&gt;
		/// </java-name>
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe SummaryNotificationUtils () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means a Java object is bound to this peer, so no second
			// one is created.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			// Allocates the Java object for the runtime type; SetHandle binds it before
			// FinishCreateInstance runs the Java constructor.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

	}
}
