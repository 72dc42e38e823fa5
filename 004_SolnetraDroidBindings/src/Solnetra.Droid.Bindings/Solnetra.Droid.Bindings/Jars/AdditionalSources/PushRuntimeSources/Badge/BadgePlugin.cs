/*
 * Binds a Java plugin class so that managed code can call it and Java can call back into managed
 * overrides. Outgoing calls to GetPrefsMigrationSchemes and Init go through the static _members
 * table as JNI instance calls keyed by signature strings. Incoming calls enter through the n_
 * methods. Their wrapper delegates are built on demand by the handler methods named in each
 * Register attribute, then cached in the cb_ fields. The public constructor creates the Java
 * object, and the protected one wraps a Java object that already exists.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Solnetra.Badge {
	/// <summary>
	/// DoNotGenerateAcw binds an existing Java class instead of producing a Java wrapper for it, so
	/// the JNI name here must match that class exactly.
	/// </summary>
	[global::Android.Runtime.Register ("com/solnetra/badge/BadgePlugin", DoNotGenerateAcw=true)]
	public class BadgePlugin : global::Java.Lang.Object, global::Solnetra.Internal.IPlugin {
		/// <summary>
		/// Every call in this type resolves its Java class and method IDs through this one table,
		/// by the JNI signature strings passed to it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/badge/BadgePlugin", typeof (BadgePlugin));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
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

		/// <summary>
		/// Lets the runtime wrap a Java object that already exists; transfer decides whether this
		/// peer takes over the passed reference or leaves it with the caller.
		/// </summary>
		protected BadgePlugin (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static Delegate? cb_getPrefsMigrationSchemes_Lcom_solnetra_internal_platform_prefs_PrefsProvider_;
#pragma warning disable 0169

		/// <summary>
		/// Connector named in the Register attribute on GetPrefsMigrationSchemes. It builds the
		/// wrapper once and returns the same one afterwards, and the wrapper sends a managed
		/// exception back to Java instead of letting it cross JNI.
		/// </summary>
		static Delegate GetGetPrefsMigrationSchemes_Lcom_solnetra_internal_platform_prefs_PrefsProvider_Handler ()
		{
			if (cb_getPrefsMigrationSchemes_Lcom_solnetra_internal_platform_prefs_PrefsProvider_ == null)
				cb_getPrefsMigrationSchemes_Lcom_solnetra_internal_platform_prefs_PrefsProvider_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetPrefsMigrationSchemes_Lcom_solnetra_internal_platform_prefs_PrefsProvider_);
			return cb_getPrefsMigrationSchemes_Lcom_solnetra_internal_platform_prefs_PrefsProvider_;
		}

		/// <summary>
		/// Entry point for Java calls. It maps native__this and native_p0 to managed objects
		/// without taking ownership of either reference. It then calls the virtual managed method
		/// and returns the collection as a new local JNI reference, which Java then owns.
		/// </summary>
		static IntPtr n_GetPrefsMigrationSchemes_Lcom_solnetra_internal_platform_prefs_PrefsProvider_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Solnetra.Badge.BadgePlugin> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<global::Solnetra.Internal.Platform.Prefs.IPrefsProvider> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JavaCollection<global::Solnetra.Internal.Platform.Prefs.Migration.MigrationScheme>.ToLocalJniHandle (__this.GetPrefsMigrationSchemes (p0));
			return __ret;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Same caching pattern as the handler above, using cb_init, which is declared further down
		/// the class.
		/// </summary>
		static Delegate GetInitHandler ()
		{
			if (cb_init == null)
				cb_init = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Init);
			return cb_init;
		}

		static void n_Init (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Solnetra.Badge.BadgePlugin> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Init ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.badge']/class[@name='BadgePlugin']/constructor[@name='BadgePlugin' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe BadgePlugin () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means Java created the object first and is activating this peer,
			// so no second Java instance may be made.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			JniObjectReference o;
			// StartCreateInstance makes the Java object for the runtime type, which may be a
			// managed subclass. SetHandle then links it and keeps the reference before
			// FinishCreateInstance completes construction, so the peer is already bound if the
			// constructor calls back.
			o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.badge']/class[@name='BadgePlugin']/method[@name='getPrefsMigrationSchemes' and count(parameter)=1 and parameter[1][@type='com.solnetra.internal.platform.prefs.PrefsProvider']]"
		[Register ("getPrefsMigrationSchemes", "(Lcom/solnetra/internal/platform/prefs/PrefsProvider;)Ljava/util/Collection;", "GetGetPrefsMigrationSchemes_Lcom_solnetra_internal_platform_prefs_PrefsProvider_Handler")]
		public virtual unsafe global::System.Collections.Generic.ICollection<global::Solnetra.Internal.Platform.Prefs.Migration.MigrationScheme> GetPrefsMigrationSchemes (global::Solnetra.Internal.Platform.Prefs.IPrefsProvider? p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null p0 is sent as IntPtr.Zero, which Java receives as a null PrefsProvider.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) (object) p0).Handle);
			// The call dispatches virtually for an exact BadgePlugin but goes straight to this
			// class's Java method for managed subclasses, so an override calling base does not
			// loop. FromJniHandle takes over the returned local reference.
			global::System.Collections.Generic.ICollection<global::Solnetra.Internal.Platform.Prefs.Migration.MigrationScheme> __ret = JavaCollection<global::Solnetra.Internal.Platform.Prefs.Migration.MigrationScheme>.FromJniHandle (_members.InstanceMethods.InvokeVirtualObjectMethod ("getPrefsMigrationSchemes.(Lcom/solnetra/internal/platform/prefs/PrefsProvider;)Ljava/util/Collection;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			// Keeps p0 reachable until Java returns, so its handle is not released while Java
			// still uses it.
			GC.KeepAlive (p0);
			return __ret;
		}

		static Delegate? cb_init;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.badge']/class[@name='BadgePlugin']/method[@name='init' and count(parameter)=0]"
		[Register ("init", "()V", "GetInitHandler")]
		public virtual unsafe void Init ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("init.()V", this, null);
		}

	}
}
