/*
 * Bridges C# and a Java sectioned adapter and its view holder over JNI.
 * SectionedRecyclerViewAdapterInvoker stands in for Java adapter instances that have no managed
 * subclass, and forwards each member to Java with a cached method ID and a stack-allocated
 * argument array. SectionedViewHolder works in both directions: its properties call into Java,
 * while static n_ callbacks, handed out by the Get…Handler methods named in Register attributes,
 * let Java reach managed overrides. IPositionDelegateInvoker wraps any Java object that implements
 * the nested position interface, and it holds a global reference to that object's class for method
 * lookups until Dispose.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace SectionedRecyclerview.Droid
{
	/// <summary>
	/// Concrete type the runtime can build around a Java adapter handle whose class has no managed
	/// counterpart. DoNotGenerateAcw means no Java peer class is produced for it, so it only ever
	/// wraps Java objects that already exist.
	/// </summary>
	[Register("com/afollestad/sectionedrecyclerview/SectionedRecyclerViewAdapter", DoNotGenerateAcw = true)]
	internal class SectionedRecyclerViewAdapterInvoker : SectionedRecyclerViewAdapter
	{
		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='SectionedRecyclerViewAdapter']/method[@name='getSectionCount' and count(parameter)=0]"
		[global::Android.Runtime.Register("getSectionCount", "()I", "GetGetSectionCountHandler")]
		public override unsafe int SectionCount {
			// The method ID is looked up once against the Java class and kept in the static field
			// below. The call is virtual on the Java side, so an override in a Java subclass
			// answers it.
			get {
				if (id_getSectionCount == IntPtr.Zero)
					id_getSectionCount = JNIEnv.GetMethodID (class_ref, "getSectionCount", "()I");
				return JNIEnv.CallIntMethod  (((global::Java.Lang.Object) this).Handle, id_getSectionCount);
			}
		}

		/// <summary>
		/// Zero until SectionCount is first read. It is shared by all instances because JNI method
		/// IDs belong to a class, not to an object.
		/// </summary>
		static IntPtr id_getSectionCount;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='SectionedRecyclerViewAdapter']/method[@name='getItemCount' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register("getItemCount", "(I)I", "GetGetItemCount_IHandler")]
		public override unsafe int GetItemCount (int p0)
		{
			// Same lazy lookup as above. The signature "(I)I" must match the Java method exactly,
			// or GetMethodID fails.
			if (id_getItemCount_I == IntPtr.Zero)
				id_getItemCount_I = JNIEnv.GetMethodID (class_ref, "getItemCount", "(I)I");
			// Arguments go into a stack buffer in the order of the JNI signature. Here p0 is the
			// only slot and passes through unchanged as a Java int.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JNIEnv.CallIntMethod  (((global::Java.Lang.Object) this).Handle, id_getItemCount_I, __args);
		}

		static IntPtr id_getItemCount_I;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='SectionedRecyclerViewAdapter']/method[@name='onBindFooterViewHolder' and count(parameter)=2 and parameter[1][@type='com.afollestad.sectionedrecyclerview.SectionedViewHolder'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register("onBindFooterViewHolder", "(Lcom/afollestad/sectionedrecyclerview/SectionedViewHolder;I)V", "GetOnBindFooterViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_IHandler")]
		public override unsafe void OnBindFooterViewHolder (global::Java.Lang.Object p0, int p1)
		{
			if (id_onBindFooterViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_I == IntPtr.Zero)
				id_onBindFooterViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_I = JNIEnv.GetMethodID (class_ref, "onBindFooterViewHolder", "(Lcom/afollestad/sectionedrecyclerview/SectionedViewHolder;I)V");
			// The holder wrapper is turned into a fresh local reference just for this call. It has
			// to be released afterwards because each thread's JNI local reference table is
			// limited.
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onBindFooterViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_I, __args);
			} finally {
				// The finally block runs even if the Java method throws, so the local reference is
				// always deleted. KeepAlive stops the collector from finalizing p0, and so
				// dropping its Java reference, before the native call has returned.
				JNIEnv.DeleteLocalRef (native_p0);
				global::System.GC.KeepAlive (p0);
			}
		}

		static IntPtr id_onBindFooterViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_I;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='SectionedRecyclerViewAdapter']/method[@name='onBindHeaderViewHolder' and count(parameter)=3 and parameter[1][@type='com.afollestad.sectionedrecyclerview.SectionedViewHolder'] and parameter[2][@type='int'] and parameter[3][@type='boolean']]"
		[global::Android.Runtime.Register("onBindHeaderViewHolder", "(Lcom/afollestad/sectionedrecyclerview/SectionedViewHolder;IZ)V", "GetOnBindHeaderViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_IZHandler")]
		public override unsafe void OnBindHeaderViewHolder (global::Java.Lang.Object p0, int p1, bool p2)
		{
			if (id_onBindHeaderViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_IZ == IntPtr.Zero)
				id_onBindHeaderViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_IZ = JNIEnv.GetMethodID (class_ref, "onBindHeaderViewHolder", "(Lcom/afollestad/sectionedrecyclerview/SectionedViewHolder;IZ)V");
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			try {
				// Three slots in the order of "(…IZ)": the holder reference, the int p1 and the
				// boolean p2.
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onBindHeaderViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_IZ, __args);
			} finally {
				// Same cleanup as in OnBindFooterViewHolder. The local reference is freed first,
				// and p0 is kept reachable until this point.
				JNIEnv.DeleteLocalRef (native_p0);
				global::System.GC.KeepAlive (p0);
			}
		}

		static IntPtr id_onBindHeaderViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_IZ;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='SectionedRecyclerViewAdapter']/method[@name='onBindViewHolder' and count(parameter)=4 and parameter[1][@type='com.afollestad.sectionedrecyclerview.SectionedViewHolder'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		[global::Android.Runtime.Register("onBindViewHolder", "(Lcom/afollestad/sectionedrecyclerview/SectionedViewHolder;III)V", "GetOnBindViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_IIIHandler")]
		public override unsafe void OnBindViewHolder (global::Java.Lang.Object p0, int p1, int p2, int p3)
		{
			if (id_onBindViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_III == IntPtr.Zero)
				id_onBindViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_III = JNIEnv.GetMethodID (class_ref, "onBindViewHolder", "(Lcom/afollestad/sectionedrecyclerview/SectionedViewHolder;III)V");
			IntPtr native_p0 = JNIEnv.ToLocalJniHandle (p0);
			try {
				// Four slots: the holder reference followed by the three ints p1, p2 and p3,
				// matching "(…III)V".
				JValue* __args = stackalloc JValue [4];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				__args [3] = new JValue (p3);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onBindViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_III, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				global::System.GC.KeepAlive (p0);
			}
		}

		static IntPtr id_onBindViewHolder_Lcom_afollestad_sectionedrecyclerview_SectionedViewHolder_III;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='SectionedRecyclerViewAdapter']/method[@name='onCreateViewHolder' and count(parameter)=2 and parameter[1][@type='android.view.ViewGroup'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register("onCreateViewHolder", "(Landroid/view/ViewGroup;I)Landroid/support/v7/widget/RecyclerView$ViewHolder;", "GetOnCreateViewHolder_Landroid_view_ViewGroup_IHandler")]
		public override unsafe global::Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder (global::Android.Views.ViewGroup parent, int viewType)
		{
			if (id_onCreateViewHolder_Landroid_view_ViewGroup_I == IntPtr.Zero)
				id_onCreateViewHolder_Landroid_view_ViewGroup_I = JNIEnv.GetMethodID (class_ref, "onCreateViewHolder", "(Landroid/view/ViewGroup;I)Landroid/support/v7/widget/RecyclerView$ViewHolder;");
			JValue* __args = stackalloc JValue [2];
			// parent is passed by its own handle, with no separate local reference. The KeepAlive
			// below is what keeps its wrapper, and so that handle, valid while Java uses it.
			__args [0] = new JValue (parent);
			__args [1] = new JValue (viewType);
			// TransferLocalRef hands the returned local reference to the managed wrapper, which
			// then owns and releases it. A null Java result gives back a null ViewHolder.
			global::Android.Support.V7.Widget.RecyclerView.ViewHolder __ret = global::Java.Lang.Object.GetObject<global::Android.Support.V7.Widget.RecyclerView.ViewHolder> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_onCreateViewHolder_Landroid_view_ViewGroup_I, __args), JniHandleOwnership.TransferLocalRef);
			global::System.GC.KeepAlive (parent);
			return __ret;
		}

		static IntPtr id_onCreateViewHolder_Landroid_view_ViewGroup_I;

		/// <summary>
		/// The runtime calls this when it must wrap a Java handle. transfer says whether this
		/// wrapper takes ownership of that reference or leaves it with the caller.
		/// </summary>
		public SectionedRecyclerViewAdapterInvoker(IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>
		/// Reporting the invoker itself as the threshold type lets base-class code that compares
		/// GetType() against ThresholdType treat this wrapper as not being a managed subclass.
		/// </summary>
		protected override System.Type ThresholdType {
			get { return typeof (SectionedRecyclerViewAdapterInvoker); }
		}
	}

	/// <summary>
	/// Abstract managed view holder over the Java class. Managed subclasses override IsFooter,
	/// IsHeader or RelativePosition, and Java reaches those overrides through the n_ callbacks
	/// registered below.
	/// </summary>
	[Register("com/afollestad/sectionedrecyclerview/SectionedViewHolder", DoNotGenerateAcw = true)]
	public abstract class SectionedViewHolder : global::Android.Support.V7.Widget.RecyclerView.ViewHolder
	{
		/// <summary>
		/// Cached Java class reference that FindClass fills on the first read of class_ref. The new
		/// modifier hides the base ViewHolder members, so lookups here target this Java class
		/// instead of ViewHolder.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/afollestad/sectionedrecyclerview/SectionedViewHolder", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the getters below which Java class supplies the
		/// non-virtual implementation and which managed type counts as "not a subclass".
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (SectionedViewHolder); }
		}

		/// <summary>
		/// Wraps a Java object that already exists, as when an instance reaches managed code from
		/// Java instead of being built in C#.
		/// </summary>
		protected SectionedViewHolder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Constructor ID for "(Landroid/view/View;)V". It is resolved on first use and reused
		/// afterwards.
		/// </summary>
		static IntPtr id_ctor_Landroid_view_View_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='SectionedViewHolder']/constructor[@name='SectionedViewHolder' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
		[Register (".ctor", "(Landroid/view/View;)V", "")]
		public unsafe SectionedViewHolder (global::Android.Views.View p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means this object is being attached to an existing Java
			// instance, so no new Java object is created.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// For a managed subclass, the Java object is created from the subclass's own type so
			// that its Java peer is instantiated and its overrides can be reached from Java.
			// StartCreateInstance, then SetHandle, then FinishCreateInstance must run in this
			// order, so the handle is bound before the Java constructor finishes.
			if (GetType () != typeof (SectionedViewHolder)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/view/View;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Landroid/view/View;)V", __args);
				return;
			}

			// Otherwise the Java class's own constructor is resolved once and invoked with p0,
			// using the same start, bind and finish sequence.
			if (id_ctor_Landroid_view_View_ == IntPtr.Zero)
				id_ctor_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/view/View;)V");
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_view_View_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Landroid_view_View_, __args);
		}

		/// <summary>
		/// Delegate given to the runtime when Java's isFooter is bound to a managed override. It is
		/// created once and reused.
		/// </summary>
		static Delegate cb_isFooter;
#pragma warning disable 0169
		static Delegate GetIsFooterHandler ()
		{
			if (cb_isFooter == null)
				cb_isFooter = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsFooter);
			return cb_isFooter;
		}

		/// <summary>
		/// Entry point from Java. It recovers the managed holder for the Java this handle with
		/// DoNotTransfer, because that reference belongs to the caller, and returns its possibly
		/// overridden IsFooter.
		/// </summary>
		static bool n_IsFooter (IntPtr jnienv, IntPtr native__this)
		{
			global::SectionedRecyclerview.Droid.SectionedViewHolder __this = global::Java.Lang.Object.GetObject<global::SectionedRecyclerview.Droid.SectionedViewHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsFooter;
		}
#pragma warning restore 0169

		static IntPtr id_isFooter;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='SectionedViewHolder']/method[@name='isFooter' and count(parameter)=0]"
		[Register ("isFooter", "()Z", "GetIsFooterHandler")]
		protected virtual bool IsFooter {
			get {
				if (id_isFooter == IntPtr.Zero)
					id_isFooter = JNIEnv.GetMethodID (class_ref, "isFooter", "()Z");
				// When the runtime type is exactly this class, a normal virtual Java call is made.
				// For a managed subclass the call is non-virtual on ThresholdClass, because a
				// virtual call would reach the subclass's Java peer, come back through n_IsFooter
				// into the override, and loop whenever that override calls base.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isFooter);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isFooter", "()Z"));
			}
		}

		static Delegate cb_isHeader;
#pragma warning disable 0169
		/// <summary>
		/// The same bridge as the isFooter pair, for isHeader. The delegate is created once, and
		/// the handler name matches the Register attribute on IsHeader.
		/// </summary>
		static Delegate GetIsHeaderHandler ()
		{
			if (cb_isHeader == null)
				cb_isHeader = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsHeader);
			return cb_isHeader;
		}

		static bool n_IsHeader (IntPtr jnienv, IntPtr native__this)
		{
			global::SectionedRecyclerview.Droid.SectionedViewHolder __this = global::Java.Lang.Object.GetObject<global::SectionedRecyclerview.Droid.SectionedViewHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsHeader;
		}
#pragma warning restore 0169

		static IntPtr id_isHeader;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='SectionedViewHolder']/method[@name='isHeader' and count(parameter)=0]"
		[Register ("isHeader", "()Z", "GetIsHeaderHandler")]
		protected virtual bool IsHeader {
			get {
				if (id_isHeader == IntPtr.Zero)
					id_isHeader = JNIEnv.GetMethodID (class_ref, "isHeader", "()Z");
				// Same dispatch rule as IsFooter: virtual when this exact type runs it,
				// non-virtual on ThresholdClass for subclasses, so a base call from an override
				// does not recurse.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isHeader);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isHeader", "()Z"));
			}
		}

		static Delegate cb_getRelativePosition;
#pragma warning disable 0169
		/// <summary>
		/// Bridge for getRelativePosition. Its delegate returns a handle instead of a bool because
		/// the result is a Java object.
		/// </summary>
		static Delegate GetGetRelativePositionHandler ()
		{
			if (cb_getRelativePosition == null)
				cb_getRelativePosition = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRelativePosition);
			return cb_getRelativePosition;
		}

		static IntPtr n_GetRelativePosition (IntPtr jnienv, IntPtr native__this)
		{
			global::SectionedRecyclerview.Droid.SectionedViewHolder __this = global::Java.Lang.Object.GetObject<global::SectionedRecyclerview.Droid.SectionedViewHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The ItemCoord from the managed override goes back to Java as a new local reference.
			// A null RelativePosition goes back as a zero handle.
			return JNIEnv.ToLocalJniHandle (__this.RelativePosition);
		}
#pragma warning restore 0169

		static IntPtr id_getRelativePosition;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='SectionedViewHolder']/method[@name='getRelativePosition' and count(parameter)=0]"
		[Register ("getRelativePosition", "()Lcom/afollestad/sectionedrecyclerview/ItemCoord;", "GetGetRelativePositionHandler")]
		protected virtual global::SectionedRecyclerview.Droid.ItemCoord RelativePosition {
			get {
				if (id_getRelativePosition == IntPtr.Zero)
					id_getRelativePosition = JNIEnv.GetMethodID (class_ref, "getRelativePosition", "()Lcom/afollestad/sectionedrecyclerview/ItemCoord;");
				// Each branch wraps the returned local reference with TransferLocalRef, so the
				// ItemCoord wrapper owns it. The non-virtual branch looks its method ID up on
				// every call instead of caching it.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::SectionedRecyclerview.Droid.ItemCoord> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getRelativePosition), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::SectionedRecyclerview.Droid.ItemCoord> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRelativePosition", "()Lcom/afollestad/sectionedrecyclerview/ItemCoord;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Managed form of the Java nested interface PositionDelegate. Its Register attribute names
		/// IPositionDelegateInvoker as the type used to wrap Java implementations, and each method
		/// names its handler there.
		/// </summary>
		[Register ("com/afollestad/sectionedrecyclerview/SectionedViewHolder$PositionDelegate", "", "SectionedRecyclerview.Droid.SectionedViewHolder/IPositionDelegateInvoker")]
		public interface IPositionDelegate : global::Android.Runtime.IJavaObject
		{

			[Register ("isFooter", "(I)Z", "GetIsFooter_IHandler:SectionedRecyclerview.Droid.SectionedViewHolder/IPositionDelegateInvoker, SectionedRecyclerview.Droid")]
			bool IsFooter (int p0);

			[Register ("isHeader", "(I)Z", "GetIsHeader_IHandler:SectionedRecyclerview.Droid.SectionedViewHolder/IPositionDelegateInvoker, SectionedRecyclerview.Droid")]
			bool IsHeader (int p0);

			[Register ("relativePosition", "(I)Lcom/afollestad/sectionedrecyclerview/ItemCoord;", "GetRelativePosition_IHandler:SectionedRecyclerview.Droid.SectionedViewHolder/IPositionDelegateInvoker, SectionedRecyclerview.Droid")]
			global::SectionedRecyclerview.Droid.ItemCoord RelativePosition (int p0);

		}

		/// <summary>
		/// Wraps a Java object that implements PositionDelegate so managed code can call its
		/// isFooter, isHeader and relativePosition methods through JNI.
		/// </summary>
		[Register ("com/afollestad/sectionedrecyclerview/SectionedViewHolder$PositionDelegate", DoNotGenerateAcw = true)]
		internal class IPositionDelegateInvoker : global::Java.Lang.Object, global::SectionedRecyclerview.Droid.SectionedViewHolder.IPositionDelegate
		{

			/// <summary>
			/// The interface class, resolved once when the type is initialized. Validate uses it to
			/// check instances.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/afollestad/sectionedrecyclerview/SectionedViewHolder$PositionDelegate");

			/// <summary>
			/// Global reference to the wrapped object's concrete class. The per-instance method IDs
			/// are looked up on it, not on the interface.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed wrapper the runtime already has for this handle, or creates one
			/// through the registered invoker type.
			/// </summary>
			public static new global::SectionedRecyclerview.Droid.SectionedViewHolder.IPositionDelegate GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<SectionedRecyclerview.Droid.SectionedViewHolder.IPositionDelegate> (handle, transfer);
			}

			/// <summary>
			/// Runs inside the base-constructor call, before the handle is taken. A Java object
			/// that does not implement the interface is rejected with an InvalidCastException that
			/// names its actual class, instead of being wrapped.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.afollestad.sectionedrecyclerview.SectionedViewHolder.PositionDelegate"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference and then sets the field to zero, so a repeated
			/// Dispose does not delete it twice.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// The class is kept as a global reference because the local one from GetObjectClass
			/// stops being valid once this call returns. The local reference is then freed straight
			/// away.
			/// </summary>
			public IPositionDelegateInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			protected override IntPtr ThresholdClass {
				get { return this.class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IPositionDelegateInvoker); }
			}

			static Delegate cb_isFooter_I;
#pragma warning disable 0169
			/// <summary>
			/// Handler used when a managed class implements IPositionDelegate and Java calls its
			/// isFooter. The delegate is created once and reused.
			/// </summary>
			static Delegate GetIsFooter_IHandler ()
			{
				if (cb_isFooter_I == null)
					cb_isFooter_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_IsFooter_I);
				return cb_isFooter_I;
			}

			static bool n_IsFooter_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				// Finds the managed implementer for the Java handle without taking ownership, and
				// forwards p0 to its IsFooter.
				global::SectionedRecyclerview.Droid.SectionedViewHolder.IPositionDelegate __this = global::Java.Lang.Object.GetObject<global::SectionedRecyclerview.Droid.SectionedViewHolder.IPositionDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.IsFooter (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// A per-instance field rather than a static one, because class_ref can be a different
			/// Java class for each wrapped object.
			/// </summary>
			IntPtr id_isFooter_I;
			public unsafe bool IsFooter (int p0)
			{
				// Resolved lazily on this instance's class_ref, then called with p0 as the single
				// int argument.
				if (id_isFooter_I == IntPtr.Zero)
					id_isFooter_I = JNIEnv.GetMethodID (class_ref, "isFooter", "(I)Z");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				return JNIEnv.CallBooleanMethod  (((global::Java.Lang.Object) this).Handle, id_isFooter_I, __args);
			}

			static Delegate cb_isHeader_I;
#pragma warning disable 0169
			/// <summary>
			/// The same bridge as isFooter, for isHeader(int).
			/// </summary>
			static Delegate GetIsHeader_IHandler ()
			{
				if (cb_isHeader_I == null)
					cb_isHeader_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_IsHeader_I);
				return cb_isHeader_I;
			}

			static bool n_IsHeader_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				global::SectionedRecyclerview.Droid.SectionedViewHolder.IPositionDelegate __this = global::Java.Lang.Object.GetObject<global::SectionedRecyclerview.Droid.SectionedViewHolder.IPositionDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.IsHeader (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per instance for the same reason as id_isFooter_I.
			/// </summary>
			IntPtr id_isHeader_I;
			public unsafe bool IsHeader (int p0)
			{
				if (id_isHeader_I == IntPtr.Zero)
					id_isHeader_I = JNIEnv.GetMethodID (class_ref, "isHeader", "(I)Z");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				return JNIEnv.CallBooleanMethod  (((global::Java.Lang.Object) this).Handle, id_isHeader_I, __args);
			}

			static Delegate cb_relativePosition_I;
#pragma warning disable 0169
			/// <summary>
			/// Bridge for relativePosition(int). It returns a handle because the Java result is an
			/// object.
			/// </summary>
			static Delegate GetRelativePosition_IHandler ()
			{
				if (cb_relativePosition_I == null)
					cb_relativePosition_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_RelativePosition_I);
				return cb_relativePosition_I;
			}

			static IntPtr n_RelativePosition_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				global::SectionedRecyclerview.Droid.SectionedViewHolder.IPositionDelegate __this = global::Java.Lang.Object.GetObject<global::SectionedRecyclerview.Droid.SectionedViewHolder.IPositionDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The ItemCoord from the managed implementer is returned to Java as a new local
				// reference. A null result becomes a zero handle.
				return JNIEnv.ToLocalJniHandle (__this.RelativePosition (p0));
			}
#pragma warning restore 0169

			IntPtr id_relativePosition_I;
			public unsafe global::SectionedRecyclerview.Droid.ItemCoord RelativePosition (int p0)
			{
				if (id_relativePosition_I == IntPtr.Zero)
					id_relativePosition_I = JNIEnv.GetMethodID (class_ref, "relativePosition", "(I)Lcom/afollestad/sectionedrecyclerview/ItemCoord;");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The ItemCoord wrapper takes ownership of the local reference the Java call
				// returns.
				return global::Java.Lang.Object.GetObject<global::SectionedRecyclerview.Droid.ItemCoord> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_relativePosition_I, __args), JniHandleOwnership.TransferLocalRef);
			}

		}
	}
}
