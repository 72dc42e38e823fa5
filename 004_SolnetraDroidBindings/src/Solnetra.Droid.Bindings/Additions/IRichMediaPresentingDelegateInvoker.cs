/*
 * Lets managed code call the four callbacks of a Java object that implements the
 * RichMediaPresentingDelegate interface. It also provides static entry points that carry calls
 * from Java into a managed implementation of that interface. The constructor checks that the
 * handle is an instance of the interface. It then keeps a global reference to the object's runtime
 * class, and each outgoing call uses that reference to look up its method ID once and cache it.
 * For incoming calls, each n_ method turns raw JNI handles into managed peers without taking
 * ownership and forwards the call. The matching Get...Handler method builds the delegate for its
 * n_ method on first request and caches it. Dispose releases the class reference before the base
 * disposal runs.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace Com.Solnetra.Richmedia {
    [Register ("com/solnetra/richmedia/RichMediaPresentingDelegate", DoNotGenerateAcw=true)]
    internal class IRichMediaPresentingDelegateInvoker : Java.Lang.Object, IRichMediaPresentingDelegate {

        /// <summary>
        /// Static, so every invoker shares it; it is keyed on the Java interface name, and
        /// java_class_ref resolves the interface class through it.
        /// </summary>
        internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/solnetra/richmedia/RichMediaPresentingDelegate", typeof (IRichMediaPresentingDelegateInvoker));

        /// <summary>
        /// Global reference to the concrete class of the wrapped object, not the interface class.
        /// It is created in the constructor, deleted in Dispose, and used by every GetMethodID call
        /// below, so method IDs resolve against the implementing class.
        /// </summary>
        IntPtr class_ref;

        /// <summary>
        /// The interface class handle, used only by Validate to test instances.
        /// </summary>
        private static IntPtr java_class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }

        /// <summary>
        /// Per-instance, unlike the static interface class: it is the object's own runtime class
        /// held in class_ref.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get {
                return class_ref;
            }
        }

        protected override global::System.Type ThresholdType {
            get {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Returns the managed peer for handle; transfer decides whether ownership of the JNI
        /// reference passes to the result.
        /// </summary>
        public static IRichMediaPresentingDelegate GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return Java.Lang.Object.GetObject<IRichMediaPresentingDelegate> (handle, transfer);
        }

        /// <summary>
        /// Runs inside the base constructor call, so a handle that does not implement the interface
        /// throws InvalidCastException before any peer is built. The message names both the actual
        /// Java class and the expected interface.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            if (!Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                        Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.solnetra.richmedia.RichMediaPresentingDelegate"));
            return handle;
        }

        protected override void Dispose (bool disposing)
        {
            // The check plus the zeroing after it mean a second Dispose deletes nothing more.
            if (class_ref != IntPtr.Zero) {
                Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
            }

            class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        public IRichMediaPresentingDelegateInvoker (IntPtr handle, JniHandleOwnership transfer) : base  (Validate (handle), transfer)
        {
            // Handle is already set by the base constructor at this point. GetObjectClass yields a
            // local reference that is only valid in the current JNI frame. It is promoted to a
            // global reference for later calls, and the local reference is then deleted so it does
            // not occupy the local reference table.
            IntPtr local_ref = Android.Runtime.JNIEnv.GetObjectClass (Handle);
            class_ref = Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
            Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
        }

        /// <summary>
        /// The delegate cache is static because the entry point does not depend on the instance.
        /// The method ID is per instance because it is resolved on that instance's class_ref.
        /// </summary>
        static Delegate cb_onClose_Lcom_solnetra_richmedia_RichMedia_;
        IntPtr id_onClose_Lcom_solnetra_richmedia_RichMedia_;

        /// <summary>
        /// Builds the JNI-callable wrapper around n_OnClose on the first request and returns the
        /// same delegate after that.
        /// </summary>
        private static Delegate GetOnClose_Lcom_solnetra_richmedia_RichMedia_Handler ()
        {
            if (cb_onClose_Lcom_solnetra_richmedia_RichMedia_ == null)
                cb_onClose_Lcom_solnetra_richmedia_RichMedia_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnClose_Lcom_solnetra_richmedia_RichMedia_);
            return cb_onClose_Lcom_solnetra_richmedia_RichMedia_;
        }

        /// <summary>
        /// Native__this is the Java object receiving the call, and native_p0 is its RichMedia
        /// argument. DoNotTransfer leaves both references owned by the Java caller.
        /// </summary>
        private static void n_OnClose_Lcom_solnetra_richmedia_RichMedia_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = GetObject<Com.Solnetra.Richmedia.IRichMediaPresentingDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<Com.Solnetra.Richmedia.RichMedia> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnClose (p0);
        }

        /// <summary>
        /// The first call resolves onClose with the exact JNI signature and stores the ID, so later
        /// calls skip the lookup.
        /// </summary>
        public unsafe void OnClose (RichMedia p0)
        {
            if (id_onClose_Lcom_solnetra_richmedia_RichMedia_ == IntPtr.Zero)
                id_onClose_Lcom_solnetra_richmedia_RichMedia_ = JNIEnv.GetMethodID (class_ref, "onClose", "(Lcom/solnetra/richmedia/RichMedia;)V");
            // One stack slot for each Java parameter; the memory is released when the method
            // returns.
            JValue* __args = stackalloc JValue [1];
            // A null p0 is passed to Java as a null reference (IntPtr.Zero).
            __args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
            JNIEnv.CallVoidMethod  (Handle, id_onClose_Lcom_solnetra_richmedia_RichMedia_, __args);
        }

        static Delegate cb_onError_Lcom_solnetra_richmedia_RichMedia_Lcom_solnetra_exception_SolnetraException_;
        IntPtr id_onError_Lcom_solnetra_richmedia_RichMedia_Lcom_solnetra_exception_SolnetraException_;

        private static Delegate GetOnError_Lcom_solnetra_richmedia_RichMedia_Lcom_solnetra_exception_SolnetraException_Handler ()
        {
            if (cb_onError_Lcom_solnetra_richmedia_RichMedia_Lcom_solnetra_exception_SolnetraException_ == null)
                cb_onError_Lcom_solnetra_richmedia_RichMedia_Lcom_solnetra_exception_SolnetraException_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnError_Lcom_solnetra_richmedia_RichMedia_Lcom_solnetra_exception_SolnetraException_);
            return cb_onError_Lcom_solnetra_richmedia_RichMedia_Lcom_solnetra_exception_SolnetraException_;
        }

        /// <summary>
        /// Same shape as n_OnClose, with a third handle carrying the exception argument.
        /// </summary>
        private static void n_OnError_Lcom_solnetra_richmedia_RichMedia_Lcom_solnetra_exception_SolnetraException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            var __this = GetObject<Com.Solnetra.Richmedia.IRichMediaPresentingDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<Com.Solnetra.Richmedia.RichMedia> (native_p0, JniHandleOwnership.DoNotTransfer);
            var p1 = Java.Lang.Object.GetObject<global::Solnetra.Exception.SolnetraException> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.OnError (p0, p1);
        }

        /// <summary>
        /// The ID is cached on first use against the two-argument signature; both arguments may be
        /// null.
        /// </summary>
        public unsafe void OnError (RichMedia p0, global::Solnetra.Exception.SolnetraException p1)
        {
            if (id_onError_Lcom_solnetra_richmedia_RichMedia_Lcom_solnetra_exception_SolnetraException_ == IntPtr.Zero)
                id_onError_Lcom_solnetra_richmedia_RichMedia_Lcom_solnetra_exception_SolnetraException_ = JNIEnv.GetMethodID (class_ref, "onError", "(Lcom/solnetra/richmedia/RichMedia;Lcom/solnetra/exception/SolnetraException;)V");
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
            // The exception is cast to Java.Lang.Throwable to get its handle, matching the Java
            // parameter type in the signature.
            __args [1] = new JValue ((p1 == null) ? IntPtr.Zero : ((Java.Lang.Throwable) p1).Handle);
            JNIEnv.CallVoidMethod  (Handle, id_onError_Lcom_solnetra_richmedia_RichMedia_Lcom_solnetra_exception_SolnetraException_, __args);
        }

        static Delegate cb_onPresent_Lcom_solnetra_richmedia_RichMedia_;
        IntPtr id_onPresent_Lcom_solnetra_richmedia_RichMedia_;

        private static Delegate GetOnPresent_Lcom_solnetra_richmedia_RichMedia_Handler ()
        {
            if (cb_onPresent_Lcom_solnetra_richmedia_RichMedia_ == null)
                cb_onPresent_Lcom_solnetra_richmedia_RichMedia_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnPresent_Lcom_solnetra_richmedia_RichMedia_);
            return cb_onPresent_Lcom_solnetra_richmedia_RichMedia_;
        }

        private static void n_OnPresent_Lcom_solnetra_richmedia_RichMedia_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = GetObject<Com.Solnetra.Richmedia.IRichMediaPresentingDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<Com.Solnetra.Richmedia.RichMedia> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnPresent (p0);
        }

        public unsafe void OnPresent (RichMedia p0)
        {
            if (id_onPresent_Lcom_solnetra_richmedia_RichMedia_ == IntPtr.Zero)
                id_onPresent_Lcom_solnetra_richmedia_RichMedia_ = JNIEnv.GetMethodID (class_ref, "onPresent", "(Lcom/solnetra/richmedia/RichMedia;)V");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
            JNIEnv.CallVoidMethod  (Handle, id_onPresent_Lcom_solnetra_richmedia_RichMedia_, __args);
        }

        static Delegate cb_shouldPresent_Lcom_solnetra_richmedia_RichMedia_;
        IntPtr id_shouldPresent_Lcom_solnetra_richmedia_RichMedia_;

        private static Delegate GetShouldPresent_Lcom_solnetra_richmedia_RichMedia_Handler ()
        {
            if (cb_shouldPresent_Lcom_solnetra_richmedia_RichMedia_ == null)
                cb_shouldPresent_Lcom_solnetra_richmedia_RichMedia_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_ShouldPresent_Lcom_solnetra_richmedia_RichMedia_);
            return cb_shouldPresent_Lcom_solnetra_richmedia_RichMedia_;
        }

        /// <summary>
        /// The managed implementation's bool becomes the Java boolean return value of
        /// shouldPresent.
        /// </summary>
        private static bool n_ShouldPresent_Lcom_solnetra_richmedia_RichMedia_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = GetObject<Com.Solnetra.Richmedia.IRichMediaPresentingDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<Com.Solnetra.Richmedia.RichMedia> (native_p0, JniHandleOwnership.DoNotTransfer);
            var __ret = __this.ShouldPresent (p0);
            return __ret;
        }

        /// <summary>
        /// The Z in the signature selects CallBooleanMethod, and the Java result is returned
        /// unchanged.
        /// </summary>
        public unsafe bool ShouldPresent (RichMedia p0)
        {
            if (id_shouldPresent_Lcom_solnetra_richmedia_RichMedia_ == IntPtr.Zero)
                id_shouldPresent_Lcom_solnetra_richmedia_RichMedia_ = JNIEnv.GetMethodID (class_ref, "shouldPresent", "(Lcom/solnetra/richmedia/RichMedia;)Z");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
            var __rm = JNIEnv.CallBooleanMethod  (Handle, id_shouldPresent_Lcom_solnetra_richmedia_RichMedia_, __args);
            return __rm;
        }

    }
}
