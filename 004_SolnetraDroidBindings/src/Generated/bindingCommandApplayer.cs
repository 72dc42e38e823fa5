/*
 * Binds the Java CommandApplayer class so managed code can create it and call applyCommand, and so
 * a managed subclass can override ApplyCommand and still receive calls made from Java. Going out,
 * ApplyCommand packs both arguments as JNI handles and invokes the Java method on this instance.
 * Coming in, the n_ApplyCommand callback turns JNI handles back into managed wrappers and calls
 * the virtual ApplyCommand. The Register attribute on ApplyCommand names the handler getter that
 * supplies the inbound delegate.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Solnetra.Internal.Command {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.solnetra.internal.command']/class[@name='CommandApplayer']"
	[global::Android.Runtime.Register ("com/solnetra/internal/command/CommandApplayer", DoNotGenerateAcw=true)]
	public partial class CommandApplayer : global::Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.solnetra.internal.command']/class[@name='CommandApplayer']/field[@name='TAG']"
		[Register ("TAG")]
		public const string Tag = (string) "Command";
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

		protected CommandApplayer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/internal/command/CommandApplayer", typeof (CommandApplayer));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solnetra.internal.command']/class[@name='CommandApplayer']/constructor[@name='CommandApplayer' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe CommandApplayer () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// When a Java peer already exists, the Java ()V constructor is not run a second time.
			if (Handle != IntPtr.Zero)
				return;

			// The runtime type is passed so that a managed subclass gets an instance of its own
			// Java class, whose local reference SetHandle then takes over.
			global::Java.Interop.JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
			SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.internal.command']/class[@name='CommandApplayer']/method[@name='applyCommand' and count(parameter)=2 and parameter[1][@type='com.solnetra.internal.command.CommandType'] and parameter[2][@type='com.solnetra.internal.command.CommandParams']]"
		[Register ("applyCommand", "(Lcom/solnetra/internal/command/CommandType;Lcom/solnetra/internal/command/CommandParams;)V", "GetApplyCommand_Lcom_solnetra_internal_command_CommandType_Lcom_solnetra_internal_command_CommandParams_Handler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
		public virtual unsafe void ApplyCommand (global::Com.Solnetra.Internal.Command.ICommandType p0, global::Com.Solnetra.Internal.Command.CommandParams p1)
		{
			// Two argument slots are used, and either argument may be null, in which case it is
			// sent as a zero handle. p0 is cast to Java.Lang.Object to reach its Handle, because
			// ICommandType is an interface.
			global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new global::Java.Interop.JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			// The key pairs the Java method name with its full signature, which must match
			// applyCommand(CommandType, CommandParams) exactly.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("applyCommand.(Lcom/solnetra/internal/command/CommandType;Lcom/solnetra/internal/command/CommandParams;)V", this, __args);
			// Both arguments are kept reachable until the Java call returns, so their handles in
			// __args remain valid.
			GC.KeepAlive (p0);
			GC.KeepAlive (p1);
		}

		/// <summary>
		/// Static cache for the inbound delegate, shared by every CommandApplayer instance.
		/// </summary>
		static Delegate cb_applyCommand_Lcom_solnetra_internal_command_CommandType_Lcom_solnetra_internal_command_CommandParams_;
#pragma warning disable 0169
		static Delegate GetApplyCommand_Lcom_solnetra_internal_command_CommandType_Lcom_solnetra_internal_command_CommandParams_Handler ()
		{
			// The delegate is built on the first request. Its Action shape takes the environment,
			// the receiver and the two argument handles, and returns nothing, to match the void
			// Java method.
			if (cb_applyCommand_Lcom_solnetra_internal_command_CommandType_Lcom_solnetra_internal_command_CommandParams_ == null)
				cb_applyCommand_Lcom_solnetra_internal_command_CommandType_Lcom_solnetra_internal_command_CommandParams_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_ApplyCommand_Lcom_solnetra_internal_command_CommandType_Lcom_solnetra_internal_command_CommandParams_);
			return cb_applyCommand_Lcom_solnetra_internal_command_CommandType_Lcom_solnetra_internal_command_CommandParams_;
		}

		static void n_ApplyCommand_Lcom_solnetra_internal_command_CommandType_Lcom_solnetra_internal_command_CommandParams_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// All three handles belong to the Java caller, so each wrapper is obtained with
			// DoNotTransfer and none of them releases its reference.
			global::Com.Solnetra.Internal.Command.CommandApplayer __this = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Command.CommandApplayer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Solnetra.Internal.Command.ICommandType p0 = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Command.ICommandType> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Solnetra.Internal.Command.CommandParams p1 = global::Java.Lang.Object.GetObject<global::Com.Solnetra.Internal.Command.CommandParams> (native_p1, JniHandleOwnership.DoNotTransfer);
			// The call goes through the virtual ApplyCommand, so a managed override receives calls
			// that come from Java.
			__this.ApplyCommand (p0, p1);
		}
#pragma warning restore 0169

	}
}
