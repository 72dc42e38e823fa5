/*
 * Exposes the Java PWFileProvider class, a subclass of the support-library FileProvider, to
 * managed code. Besides the peer plumbing, it offers only a no-argument constructor that creates
 * the Java object.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Solnetra.Internal.Fileprovider {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solnetra.internal.fileprovider']/class[@name='PWFileProvider']"
	[global::Android.Runtime.Register ("com/solnetra/internal/fileprovider/PWFileProvider", DoNotGenerateAcw=true)]
	public partial class PWFileProvider : global::Android.Support.V4.Content.FileProvider {
		internal static new IntPtr class_ref {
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

		protected PWFileProvider (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/internal/fileprovider/PWFileProvider", typeof (PWFileProvider));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solnetra.internal.fileprovider']/class[@name='PWFileProvider']/constructor[@name='PWFileProvider' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe PWFileProvider () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If this object already has a Java peer when the constructor runs, it returns without
			// creating a second one.
			if (Handle != IntPtr.Zero)
				return;

			// The runtime type is passed so that a managed subclass gets an instance of its own
			// Java class. SetHandle then takes over the new local reference, and
			// FinishCreateInstance runs the ()V constructor.
			global::Java.Interop.JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
			SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

	}
}
