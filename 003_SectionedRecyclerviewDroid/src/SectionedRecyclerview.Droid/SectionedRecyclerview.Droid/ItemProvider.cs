/*
 * Declares the managed view of a Java interface that supplies a section count, per-section item
 * counts and two display flags, plus an invoker that implements it by calling a Java object
 * through JNI. When Java hands over an object of this interface, the invoker checks its type and
 * keeps a global reference to the object's concrete class. It resolves each method ID against that
 * class on first use and caches the ID per instance. The static n_ callbacks serve the opposite
 * direction, letting Java call a managed implementation: the Register attributes on the interface
 * name these handlers by type, and each handler forwards to the matching interface member.
 */
using System;
using Android.Runtime;

namespace SectionedRecyclerview.Droid
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/interface[@name='ItemProvider']"
	[global::Android.Runtime.Register ("com/afollestad/sectionedrecyclerview/ItemProvider", "", "SectionedRecyclerview.Droid.IItemProviderInvoker")]
	internal partial interface IItemProvider : IJavaObject
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/interface[@name='ItemProvider']/method[@name='getSectionCount' and count(parameter)=0]"
		[Register ("getSectionCount", "()I", "GetGetSectionCountHandler:SectionedRecyclerview.Droid.IItemProviderInvoker, SectionedRecyclerview.Droid")]
		int SectionCount {
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/interface[@name='ItemProvider']/method[@name='getItemCount' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getItemCount", "(I)I", "GetGetItemCount_IHandler:SectionedRecyclerview.Droid.IItemProviderInvoker, SectionedRecyclerview.Droid")]
		int GetItemCount (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/interface[@name='ItemProvider']/method[@name='showFooters' and count(parameter)=0]"
		[Register ("showFooters", "()Z", "GetShowFootersHandler:SectionedRecyclerview.Droid.IItemProviderInvoker, SectionedRecyclerview.Droid")]
		bool ShowFooters ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/interface[@name='ItemProvider']/method[@name='showHeadersForEmptySections' and count(parameter)=0]"
		[Register ("showHeadersForEmptySections", "()Z", "GetShowHeadersForEmptySectionsHandler:SectionedRecyclerview.Droid.IItemProviderInvoker, SectionedRecyclerview.Droid")]
		bool ShowHeadersForEmptySections ();

	}

	/// <summary>
	/// Used when a Java object implements the interface but has no managed class of its own;
	/// DoNotGenerateAcw means no Java wrapper class is produced for this type.
	/// </summary>
	[global::Android.Runtime.Register ("com/afollestad/sectionedrecyclerview/ItemProvider", DoNotGenerateAcw=true)]
	internal class IItemProviderInvoker : global::Java.Lang.Object, IItemProvider
	{
		/// <summary>
		/// Reference to the interface itself, used by Validate for the instance-of check; it
		/// differs from class_ref, which is the wrapped object's concrete class.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/afollestad/sectionedrecyclerview/ItemProvider");

		/// <summary>
		/// Global reference owned by this invoker and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IItemProviderInvoker); }
		}

		public static new global::SectionedRecyclerview.Droid.IItemProvider? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::SectionedRecyclerview.Droid.IItemProvider> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle whose Java object does not implement the
		/// interface throws InvalidCastException and no wrapper is built.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.afollestad.sectionedrecyclerview.ItemProvider"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after the delete makes a second Dispose call skip the release
			// instead of deleting the same reference twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);

			class_ref = IntPtr.Zero;

			base.Dispose (disposing);
		}

		public IItemProviderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local class reference is promoted to a global one so it outlives this JNI call,
			// and the local one is freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}



		static Delegate? cb_getSectionCount;
		/// <summary>
		/// Method IDs are kept per instance, not static, because each invoker may wrap a different
		/// concrete Java class and the IDs are resolved against class_ref.
		/// </summary>
		IntPtr id_getSectionCount;
#pragma warning disable 0169
		static Delegate GetGetSectionCountHandler ()
		{
			if (cb_getSectionCount == null)
				cb_getSectionCount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSectionCount);
			return cb_getSectionCount;
		}

		/// <summary>
		/// Entry point when Java calls getSectionCount on a managed implementation; the native this
		/// handle is looked up without taking ownership.
		/// </summary>
		static int n_GetSectionCount (IntPtr jnienv, IntPtr native__this)
		{
			var del = GetObject<global::SectionedRecyclerview.Droid.IItemProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return del.SectionCount;
		}
#pragma warning restore 0169

		public unsafe int SectionCount {
			get {
				if (id_getSectionCount == IntPtr.Zero)
					id_getSectionCount = JNIEnv.GetMethodID (class_ref, "getSectionCount", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getSectionCount);
			}
		}

		static Delegate? cb_getItemCount_I;
		IntPtr id_getItemCount_I;
#pragma warning disable 0169
		static Delegate GetGetItemCount_IHandler ()
		{
			if (cb_getItemCount_I == null)
				cb_getItemCount_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetItemCount_I);
			return cb_getItemCount_I;
		}

		static int n_GetItemCount_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var del = GetObject<global::SectionedRecyclerview.Droid.IItemProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return del.GetItemCount (p0);
		}
#pragma warning restore 0169

		public unsafe int GetItemCount (int p0)
		{
			if (id_getItemCount_I == IntPtr.Zero)
				id_getItemCount_I = JNIEnv.GetMethodID (class_ref, "getItemCount", "(I)I");
			// The one int argument is packed into a one-element JValue array on the stack to match
			// the "(I)I" signature, so no heap allocation is needed per call.
			var __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JNIEnv.CallIntMethod (Handle, id_getItemCount_I, __args);
		}

		static Delegate? cb_showFooters;
		IntPtr id_showFooters;
#pragma warning disable 0169
		static Delegate GetShowFootersHandler ()
		{
			if (cb_showFooters == null)
				cb_showFooters = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_ShowFooters);
			return cb_showFooters;
		}

		static bool n_ShowFooters (IntPtr jnienv, IntPtr native__this)
		{
			var del = GetObject<global::SectionedRecyclerview.Droid.IItemProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return del.ShowFooters ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Returns Java's boolean result unchanged; like the other members, it looks up the method
		/// ID only on the first call.
		/// </summary>
		public unsafe bool ShowFooters ()
		{
			if (id_showFooters == IntPtr.Zero)
				id_showFooters = JNIEnv.GetMethodID (class_ref, "showFooters", "()Z");
			return JNIEnv.CallBooleanMethod (Handle, id_showFooters);
		}

		static Delegate? cb_showHeadersForEmptySections;
		IntPtr id_showHeadersForEmptySections;
#pragma warning disable 0169
		static Delegate GetShowHeadersForEmptySectionsHandler ()
		{
			if (cb_showHeadersForEmptySections == null)
				cb_showHeadersForEmptySections = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_ShowHeadersForEmptySections);
			return cb_showHeadersForEmptySections;
		}

		static bool n_ShowHeadersForEmptySections (IntPtr jnienv, IntPtr native__this)
		{
			var del = GetObject<global::SectionedRecyclerview.Droid.IItemProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return del.ShowHeadersForEmptySections ();
		}
#pragma warning restore 0169

		public unsafe bool ShowHeadersForEmptySections ()
		{
			if (id_showHeadersForEmptySections == IntPtr.Zero)
				id_showHeadersForEmptySections = JNIEnv.GetMethodID (class_ref, "showHeadersForEmptySections", "()Z");
			return JNIEnv.CallBooleanMethod (Handle, id_showHeadersForEmptySections);
		}

	}
}
