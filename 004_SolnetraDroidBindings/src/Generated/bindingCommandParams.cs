/*
 * Binds the Java CommandParams class, which is built around a single object and returns it through
 * getParams. The constructor passes that object to the Java (Ljava/lang/Object;)V constructor, and
 * the Params property reads it back by calling getParams. The n_GetParams callback serves Java
 * calls to getParams by reading the managed Params property.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Solnetra.Internal.Command {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solnetra.internal.command']/class[@name='CommandParams']"
	[global::Android.Runtime.Register ("com/solnetra/internal/command/CommandParams", DoNotGenerateAcw=true)]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public partial class CommandParams : global::Java.Lang.Object {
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

		protected CommandParams (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/internal/command/CommandParams", typeof (CommandParams));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solnetra.internal.command']/class[@name='CommandParams']/constructor[@name='CommandParams' and count(parameter)=1 and parameter[1][@type='java.lang.Object']]"
		[Register (".ctor", "(Ljava/lang/Object;)V", "")]
		public unsafe CommandParams (global::Java.Lang.Object p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// An existing Java peer means the object was already constructed, so p0 is not passed
			// to a second Java constructor.
			if (Handle != IntPtr.Zero)
				return;

			// ToLocalJniHandle makes a new local reference for p0. This constructor owns it and
			// deletes it in finally, even if construction throws.
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.ToLocalJniHandle (p0);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_p0);
				// The same argument array is passed to both StartCreateInstance and
				// FinishCreateInstance, so the Java constructor receives p0.
				global::Java.Interop.JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/Object;)V", ((object) this).GetType (), __args);
				SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/Object;)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
				// Keeps p0's wrapper reachable until the Java constructor has finished using its
				// handle.
				GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.command']/class[@name='CommandParams']/method[@name='getParams' and count(parameter)=0]"
		public virtual unsafe global::Java.Lang.Object Params {
			[Register ("getParams", "()Ljava/lang/Object;", "GetGetParamsHandler")]
			get {
				const string __id = "getParams.()Ljava/lang/Object;";

				// The Java method returns a local reference, which the returned wrapper takes over
				// through TransferLocalRef.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getParams;
#pragma warning disable 0169
		static Delegate GetGetParamsHandler ()
		{
			// The delegate is built on the first request and then reused for every inbound
			// getParams call.
			if (cb_getParams == null)
				cb_getParams = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetParams);
			return cb_getParams;
		}

		static IntPtr n_GetParams (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Solnetra.Internal.Command.CommandParams __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Command.CommandParams> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed Params value is returned to Java as a new local reference; native__this
			// was wrapped with DoNotTransfer because the caller owns it.
			return JNIEnv.ToLocalJniHandle (__this.Params);
		}
#pragma warning restore 0169

	}
}
