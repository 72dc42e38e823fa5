/*
 * Exposes static members of a Java badge class. The BadgeNumber property reads and writes an int
 * through a Java getter and setter. AddBadgeNumber passes an int to another static Java method.
 * All three go through the shared _members table, keyed by JNI signature strings.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Solnetra.Badge
{
	[global::Android.Runtime.Register("com/solnetra/badge/SolnetraBadge", DoNotGenerateAcw = true)]
	public class SolnetraBadge : global::Java.Lang.Object
	{
		internal static readonly JniPeerMembers _members = new XAPeerMembers("com/solnetra/badge/SolnetraBadge", typeof(SolnetraBadge));

		internal static IntPtr class_ref
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers
		{
			get { return _members; }
		}

		protected override IntPtr ThresholdClass
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType
		{
			get { return _members.ManagedPeerType; }
		}

		protected SolnetraBadge(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Getter and setter are static JNI calls that need no peer instance, so they skip the
		/// virtual-dispatch choice instance methods make.
		/// </summary>
		public static unsafe int BadgeNumber
		{
			[Register("getBadgeNumber", "()I", "GetGetBadgeNumberHandler")]
			get
			{
				var __ret = _members.StaticMethods.InvokeInt32Method("getBadgeNumber.()I", null);
				return __ret;
			}

			[Register("setBadgeNumber", "(I)V", "GetSetBadgeNumber_IHandler")]
			set
			{
				// The int is passed in a one-slot stack buffer, so nothing is allocated on the
				// managed heap for the call.
				var __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(value);
				_members.StaticMethods.InvokeVoidMethod("setBadgeNumber.(I)V", __args);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.solnetra.badge']/class[@name='SolnetraBadge']/constructor[@name='SolnetraBadge' and count(parameter)=0]"
		[Register(".ctor", "()V", "")]
		public unsafe SolnetraBadge() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means Java already created the object and this peer is being
			// activated, so construction stops here.
			if ((this).Handle != IntPtr.Zero)
				return;

			JniObjectReference o;
			o = _members.InstanceMethods.StartCreateInstance("()V", ((object)this).GetType(), null);
			SetHandle(o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.solnetra.badge']/class[@name='SolnetraBadge']/method[@name='addBadgeNumber' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register("addBadgeNumber", "(I)V", "")]
		public static unsafe void AddBadgeNumber(int p0)
		{
			// Same marshalling as the BadgeNumber setter: one int argument in a stack buffer, then
			// a static void call.
			var __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(p0);
			_members.StaticMethods.InvokeVoidMethod("addBadgeNumber.(I)V", __args);
		}
	}
}
