/*
 * Exposes two static Java members of MessageHandleChainProvider to managed code. Init invokes the
 * Java init method, and HandleProcessor fetches the Java chain object and wraps it as IChain. Both
 * go through the shared static method table, so neither needs an instance.
 */
namespace Solnetra.Notification.Handlers.Message.User {
	using System;
	using Android.Runtime;
	using Java.Interop;

	/// <java-name>
	/// com/solnetra/notification/handlers/message/user/MessageHandleChainProvider
	/// </java-name>
	[global::Android.Runtime.Register ("com/solnetra/notification/handlers/message/user/MessageHandleChainProvider", DoNotGenerateAcw=true)]
	public class MessageHandleChainProvider : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/notification/handlers/message/user/MessageHandleChainProvider", typeof (MessageHandleChainProvider));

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
		/// Wraps an existing Java instance; transfer decides whether this peer takes over the given
		/// reference.
		/// </summary>
		protected MessageHandleChainProvider (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public static unsafe global::Solnetra.Internal.Chain.IChain HandleProcessor {
			[global::Android.Runtime.Register ("getHandleProcessor", "()Lcom/solnetra/internal/chain/Chain;", "GetGetHandleProcessorHandler")]
			get {
				// The id joins the Java method name and its JNI signature, and _members resolves
				// the static method from it.
				const string __id = "getHandleProcessor.()Lcom/solnetra/internal/chain/Chain;";
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// TransferLocalRef hands the returned local reference to the peer, so the caller
				// does not free it; a null Java result gives null.
				return global::Java.Lang.Object.GetObject<global::Solnetra.Internal.Chain.IChain> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.notification.handlers.message.user']/class[@name='MessageHandleChainProvider']/method[@name='init' and count(parameter)=0]"
		[global::Android.Runtime.Register ("init", "()V", "")]
		public static unsafe void Init ()
		{
			const string __id = "init.()V";
			// Passes no arguments, matching the ()V signature in the id.
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

	}
}
