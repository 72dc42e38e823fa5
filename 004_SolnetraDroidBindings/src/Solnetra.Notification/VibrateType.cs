namespace Solnetra.Notification {
	using System;
	using Android.Runtime;
	using Java.Interop;

	/// <summary>
	/// <para>Used to enable/disable vibration.</para>
	/// </summary>
	/// <java-name>
	/// com/solnetra/notification/VibrateType
	/// </java-name>
	[global::Android.Runtime.Register ("com/solnetra/notification/VibrateType", DoNotGenerateAcw=true)]
	public sealed class VibrateType : global::Java.Lang.Enum {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/solnetra/notification/VibrateType", typeof (VibrateType));

		[global::Android.Runtime.Register ("ALWAYS")]
		public static global::Solnetra.Notification.VibrateType Always {
			get {
				return global::Java.Lang.Object.GetObject<global::Solnetra.Notification.VibrateType> (_members.StaticFields.GetObjectValue ("ALWAYS.Lcom/solnetra/notification/VibrateType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("DEFAULT_MODE")]
		public static global::Solnetra.Notification.VibrateType DefaultMode {
			get {
				return global::Java.Lang.Object.GetObject<global::Solnetra.Notification.VibrateType> (_members.StaticFields.GetObjectValue ("DEFAULT_MODE.Lcom/solnetra/notification/VibrateType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("NO_VIBRATE")]
		public static global::Solnetra.Notification.VibrateType NoVibrate {
			get {
				return global::Java.Lang.Object.GetObject<global::Solnetra.Notification.VibrateType> (_members.StaticFields.GetObjectValue ("NO_VIBRATE.Lcom/solnetra/notification/VibrateType;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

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

		internal VibrateType (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public unsafe int Value {
			/// <summary><para>Returns enum value.</para></summary>
			/// <returns>
			/// <para>Enum value.</para>
			/// </returns>
			[global::Android.Runtime.Register ("getValue", "()I", "GetGetValueHandler")]
			get {
				const string __id = "getValue.()I";
				var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// <para>Creates enum instance from int.</para>
		/// </summary>
		/// <returns>
		/// <para>Enum value or DEFAULT_MODE.</para>
		/// </returns>
		/// <java-name>
		/// fromInt
		/// </java-name>
		[global::Android.Runtime.Register ("fromInt", "(I)Lcom/solnetra/notification/VibrateType;", "")]
		public static unsafe global::Solnetra.Notification.VibrateType FromInt (int p0)
		{
			const string __id = "fromInt.(I)Lcom/solnetra/notification/VibrateType;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::Solnetra.Notification.VibrateType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// <para>Returns the enum constant of this type with the specified name.
		/// The string must match <i>exactly</i> an identifier used to declare an
		/// enum constant in this type.  (Extraneous whitespace characters are
		/// not permitted.)</para>
		/// </summary>
		/// <returns>
		/// <para>the enum constant with the specified name</para>
		/// </returns>
		/// <java-name>
		/// valueOf
		/// </java-name>
		[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/solnetra/notification/VibrateType;", "")]
		public static unsafe global::Solnetra.Notification.VibrateType ValueOf (string p0)
		{
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/solnetra/notification/VibrateType;", __args);
				return global::Java.Lang.Object.GetObject<global::Solnetra.Notification.VibrateType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// <para>Returns an array containing the constants of this type, in
		/// the order they are declared.  This method may be used to iterate
		/// over the constants as follows:
		/// </para><para><code>for (VibrateType c : VibrateType.values())
		///     System.out.println(c);</code></para>
		/// </summary>
		/// <returns>
		/// <para>an array containing the constants of this type, in the order they are declared</para>
		/// </returns>
		/// <java-name>
		/// values
		/// </java-name>
		[global::Android.Runtime.Register ("values", "()[Lcom/solnetra/notification/VibrateType;", "")]
		public static unsafe global::Solnetra.Notification.VibrateType[] Values ()
		{
			return (global::Solnetra.Notification.VibrateType[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/solnetra/notification/VibrateType;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Solnetra.Notification.VibrateType));
		}

	}
}
