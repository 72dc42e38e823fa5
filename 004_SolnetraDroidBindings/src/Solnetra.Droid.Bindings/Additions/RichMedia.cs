/*
 * Wraps the Java RichMedia class so managed code can read its content, lock-screen flag, required
 * flag and source. Each reading makes a virtual call into Java through the shared _members. For
 * each accessor, a static n_ method and a cached delegate let a call that arrives from Java reach
 * the managed property, so a managed subclass that overrides it is used. The third argument of
 * each Register attribute names the handler method that supplies that delegate. The nested Source
 * type wraps the Java enum: its two constants, valueOf and values. Returned Java references use
 * TransferLocalRef, so the wrapper takes over each local reference and releases it.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace Com.Solnetra.Richmedia {
    [Register ("com/solnetra/richmedia/RichMedia", DoNotGenerateAcw=true)]
    public class RichMedia : Java.Lang.Object {

        /// <summary>
        /// Keyed on the Java class name and shared by every instance. Every Invoke... call below
        /// looks up methods and fields through it.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/richmedia/RichMedia", typeof (RichMedia));

        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }

        protected override IntPtr ThresholdClass {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        protected override global::System.Type ThresholdType {
            get {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Wraps an existing Java reference; transfer decides whether this peer owns it.
        /// </summary>
        protected RichMedia (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        static Delegate cb_getContent;

        /// <summary>
        /// Creates the delegate for n_GetContent on the first request and reuses it after that.
        /// </summary>
        private static Delegate GetGetContentHandler ()
        {
            if (cb_getContent == null)
                cb_getContent = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetContent);
            return cb_getContent;
        }

        /// <summary>
        /// Turns the managed Content string into a new Java string local reference, which is handed
        /// back to the Java caller as the return value.
        /// </summary>
        private static IntPtr n_GetContent(IntPtr jnienv, IntPtr native__this)
        {
            var __this = GetObject<RichMedia>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            IntPtr ret = Android.Runtime.JNIEnv.NewString (__this.Content);
            return ret;
        }

        public virtual unsafe string Content {
            [Register ("getContent", "()Ljava/lang/String;", "GetGetContentHandler")]
            get {
                // The key is the name plus the JNI signature. Virtual dispatch means a Java
                // subclass's getContent runs, and null is passed because the method takes no
                // arguments.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getContent.()Ljava/lang/String;", this, null);
                // Converts the returned java.lang.String to a managed string and releases its
                // local reference.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_isLockScreen;
        private static Delegate GetIsLockScreenHandler ()
        {
            if (cb_isLockScreen == null)
                cb_isLockScreen = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsLockScreen);
            return cb_isLockScreen;
        }

        /// <summary>
        /// A Java call to isLockScreen lands here and reads the managed property, so a managed
        /// override takes effect.
        /// </summary>
        private static bool n_IsLockScreen(IntPtr jnienv, IntPtr native__this)
        {
            var __this = GetObject<RichMedia>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsLockScreen;
        }

        public virtual unsafe bool IsLockScreen {
            [Register ("isLockScreen", "()Z", "GetIsLockScreenHandler")]
            get {
                // A Java boolean maps directly to bool, so the result needs no conversion.
                var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("isLockScreen.()Z", this, null);
                return __rm;
            }
        }

        static Delegate cb_isRequired;
        private static Delegate GetIsRequiredHandler ()
        {
            if (cb_isRequired == null)
                cb_isRequired = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsRequired);
            return cb_isRequired;
        }

        private static bool n_IsRequired(IntPtr jnienv, IntPtr native__this)
        {
            var __this = GetObject<RichMedia>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsRequired;
        }

        public virtual unsafe bool IsRequired {
            [Register ("isRequired", "()Z", "GetIsRequiredHandler")]
            get {
                var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("isRequired.()Z", this, null);
                return __rm;
            }
        }

        static Delegate cb_getSource;
        private static Delegate GetGetSourceHandler ()
        {
            if (cb_getSource == null)
                cb_getSource = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSource);
            return cb_getSource;
        }

        /// <summary>
        /// ToLocalJniHandle gives the Java caller a local reference to the Source returned by the
        /// managed GetSource.
        /// </summary>
        private static IntPtr n_GetSource(IntPtr jnienv, IntPtr native__this)
        {
            var __this = GetObject<RichMedia>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.GetSource ());
        }

        [Register ("getSource", "()Lcom/solnetra/richmedia/RichMedia$Source;", "GetGetSourceHandler")]
        public virtual unsafe RichMedia.Source GetSource ()
        {
            var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getSource.()Lcom/solnetra/richmedia/RichMedia$Source;", this, null);
            // Returns the managed peer of the Java enum constant and takes ownership of the local
            // reference.
            return Java.Lang.Object.GetObject<RichMedia.Source> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [Register ("com/solnetra/richmedia/RichMedia$Source", DoNotGenerateAcw=true)]
        public sealed class Source : Java.Lang.Enum {

            internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/richmedia/RichMedia$Source", typeof (RichMedia.Source));

            [Register ("InAppSource")]
            public static RichMedia.Source InAppSource {
                get {
                    // Every access reads the static field through JNI again instead of caching the
                    // value.
                    var __v = _members.StaticFields.GetObjectValue ("InAppSource.Lcom/solnetra/richmedia/RichMedia$Source;");
                    return Java.Lang.Object.GetObject<RichMedia.Source> (__v.Handle, JniHandleOwnership.TransferLocalRef);
                }
            }

            [Register ("PushMessageSource")]
            public static RichMedia.Source PushMessageSource {
                get {
                    var __v = _members.StaticFields.GetObjectValue ("PushMessageSource.Lcom/solnetra/richmedia/RichMedia$Source;");
                    return Java.Lang.Object.GetObject<RichMedia.Source> (__v.Handle, JniHandleOwnership.TransferLocalRef);
                }
            }

            internal static IntPtr class_ref {
                get {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            public override Java.Interop.JniPeerMembers JniPeerMembers {
                get {
                    return _members;
                }
            }

            protected override IntPtr ThresholdClass {
                get {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            protected override global::System.Type ThresholdType {
                get {
                    return _members.ManagedPeerType;
                }
            }

            /// <summary>
            /// Internal, so managed code outside the binding cannot construct enum values.
            /// </summary>
            internal Source (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
            {
            }

            [Register ("valueOf", "(Ljava/lang/String;)Lcom/solnetra/richmedia/RichMedia$Source;", "")]
            public static unsafe RichMedia.Source ValueOf (string p0)
            {
                // NewString creates a local reference. The finally block deletes it even if the
                // invoke throws, for example when Java's valueOf rejects a name that matches no
                // constant. ValueOf("InAppSource") returns the InAppSource constant.
                IntPtr native_p0 = JNIEnv.NewString (p0);
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (native_p0);
                    var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/solnetra/richmedia/RichMedia$Source;", __args);
                    return Java.Lang.Object.GetObject<RichMedia.Source> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                    JNIEnv.DeleteLocalRef (native_p0);
                }
            }

            [Register ("values", "()[Lcom/solnetra/richmedia/RichMedia$Source;", "")]
            public static unsafe RichMedia.Source[] Values ()
            {
                var __rm = _members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/solnetra/richmedia/RichMedia$Source;", null);
                // GetArray copies the Java array into a managed Source[] using the given element
                // type, and releases the array's local reference.
                return (RichMedia.Source[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (RichMedia.Source));
            }
        }

    }
}
