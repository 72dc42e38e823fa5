/*
 * Binds the Java LogSender class: a no-argument constructor plus two static methods that forward a
 * Throwable or a string to Java's submitCustomError and submitCustomLog. The constructor returns
 * early when a Java peer already exists; otherwise it creates one and adopts its local reference.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Solnetra.Internal.Crash {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solnetra.internal.crash']/class[@name='LogSender']"
	[global::Android.Runtime.Register ("com/solnetra/internal/crash/LogSender", DoNotGenerateAcw=true)]
	public partial class LogSender : global::Java.Lang.Object {
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected LogSender (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/internal/crash/LogSender", typeof (LogSender));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solnetra.internal.crash']/class[@name='LogSender']/constructor[@name='LogSender' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe LogSender () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// An existing peer means the Java object is already built, so the creation steps below
			// are skipped.
			if (Handle != IntPtr.Zero)
				return;

			global::Java.Interop.JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
			SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.crash']/class[@name='LogSender']/method[@name='submitCustomError' and count(parameter)=1 and parameter[1][@type='java.lang.Throwable']]"
		[Register ("submitCustomError", "(Ljava/lang/Throwable;)V", "")]
		public static unsafe void SubmitCustomError (global::Java.Lang.Throwable p0)
		{
			// One argument slot is allocated on the stack. A null Throwable is sent as a zero
			// handle, which Java sees as null.
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
			// The static method is found by its name and JNI signature joined with a dot.
			_members.StaticMethods.InvokeVoidMethod ("submitCustomError.(Ljava/lang/Throwable;)V", __args);
			// Keeps p0 reachable until the Java call has returned, so the handle copied into
			// __args stays valid throughout the call.
			GC.KeepAlive (p0);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.crash']/class[@name='LogSender']/method[@name='submitCustomLog' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("submitCustomLog", "(Ljava/lang/String;)V", "")]
		public static unsafe void SubmitCustomLog (string p0)
		{
			// The managed string becomes a new Java string local reference. This method owns it
			// and frees it in finally, even if the Java call throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_p0);
				_members.StaticMethods.InvokeVoidMethod ("submitCustomLog.(Ljava/lang/String;)V", __args);
			} finally {
				// Deleting the reference here stops repeated logging calls from building up local
				// references in the current frame.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

	}
}
