/*
 * Wraps the Java RichMediaManager class. Its bound operations are static: reading the current
 * style, presenting a RichMedia and installing the presenting delegate, each invoked by name and
 * signature through the shared _members. The public constructor creates a Java instance only when
 * the peer has no handle yet.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace Com.Solnetra.Richmedia {
    [Register ("com/solnetra/richmedia/RichMediaManager", DoNotGenerateAcw=true)]
    public class RichMediaManager : Java.Lang.Object {

        internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/richmedia/RichMediaManager", typeof (RichMediaManager));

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

        protected RichMediaManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "()V", "")]
        public unsafe RichMediaManager () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The base call leaves Handle at zero, so this returns early only if a handle was
            // already bound during peer creation.
            if (Handle != IntPtr.Zero)
                return;

            // StartCreateInstance obtains the Java object, and SetHandle binds it and takes over
            // the local reference. FinishCreateInstance then completes the ()V constructor; it
            // comes last because it needs this peer to hold its handle.
            var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }

        public static unsafe RichMediaStyle RichMediaStyle {
            [Register ("getRichMediaStyle", "()Lcom/solnetra/richmedia/RichMediaStyle;", "GetGetRichMediaStyleHandler")]
            get {
                // Each read calls the static getter again and wraps the returned reference.
                var __rm = _members.StaticMethods.InvokeObjectMethod ("getRichMediaStyle.()Lcom/solnetra/richmedia/RichMediaStyle;", null);
                return Java.Lang.Object.GetObject<RichMediaStyle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register ("present", "(Lcom/solnetra/richmedia/RichMedia;)V", "")]
        public static unsafe void Present (RichMedia p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            // A null RichMedia is sent as a null Java reference.
            __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
            _members.StaticMethods.InvokeVoidMethod ("present.(Lcom/solnetra/richmedia/RichMedia;)V", __args);
            // Keeps p0 reachable until the Java call has returned, so its handle cannot be
            // released partway through the call.
            global::System.GC.KeepAlive (p0);
        }

        [Register ("setDelegate", "(Lcom/solnetra/richmedia/RichMediaPresentingDelegate;)V", "")]
        public static unsafe void SetDelegate (IRichMediaPresentingDelegate p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
            _members.StaticMethods.InvokeVoidMethod ("setDelegate.(Lcom/solnetra/richmedia/RichMediaPresentingDelegate;)V", __args);
            global::System.GC.KeepAlive (p0);
        }
    }
}
