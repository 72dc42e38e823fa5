/*
 * Exposes a Java object's two integer coordinates, a section number and a position relative to it,
 * to managed code, and lets managed subclasses override them. On its first call, each accessor
 * caches its Java method ID in a static field. It then calls the Java method virtually, or
 * nonvirtually on the bound Java class when the object is a subclass. The n_ callbacks run the
 * other way: Java calls them, and they find the managed object for the native handle and forward
 * to the virtual method.
 */
using System;
using Android.Runtime;

namespace SectionedRecyclerview.Droid
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='ItemCoord']"
	[global::Android.Runtime.Register ("com/afollestad/sectionedrecyclerview/ItemCoord", DoNotGenerateAcw=true)]
	public class ItemCoord : global::Java.Lang.Object
	{
		internal static new IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/afollestad/sectionedrecyclerview/ItemCoord", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ItemCoord); }
		}

		protected ItemCoord (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Delegate that GetRelativePosHandler builds once and reuses for every registration of the
		/// relativePos callback.
		/// </summary>
		static Delegate? cb_relativePos;
#pragma warning disable 0169
		static Delegate GetRelativePosHandler ()
		{
			if (cb_relativePos == null)
				cb_relativePos = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_RelativePos);
			return cb_relativePos;
		}

		/// <summary>
		/// Called from Java; DoNotTransfer leaves ownership of native__this with the caller, so
		/// looking up the wrapper does not release it.
		/// </summary>
		static int n_RelativePos (IntPtr jnienv, IntPtr native__this)
		{
			var del = GetObject<global::SectionedRecyclerview.Droid.ItemCoord> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return del.RelativePos ();
		}
#pragma warning restore 0169

		static IntPtr id_relativePos;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='ItemCoord']/method[@name='relativePos' and count(parameter)=0]"
		[Register ("relativePos", "()I", "GetRelativePosHandler")]
		public virtual unsafe int RelativePos ()
		{
			if (id_relativePos == IntPtr.Zero)
				id_relativePos = JNIEnv.GetMethodID (class_ref, "relativePos", "()I");
			// A virtual Java call would re-enter a managed subclass that overrides RelativePos, so
			// for subclasses the base Java implementation is called nonvirtually instead.
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod  (Handle, id_relativePos);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "relativePos", "()I"));
		}

		static Delegate? cb_section;
#pragma warning disable 0169
		static Delegate GetSectionHandler ()
		{
			if (cb_section == null)
				cb_section = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_Section);
			return cb_section;
		}

		static int n_Section (IntPtr jnienv, IntPtr native__this)
		{
			var del = GetObject<global::SectionedRecyclerview.Droid.ItemCoord> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return del.Section ();
		}
#pragma warning restore 0169

		static IntPtr id_section;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='ItemCoord']/method[@name='section' and count(parameter)=0]"
		[Register ("section", "()I", "GetSectionHandler")]
		public virtual unsafe int Section ()
		{
			// Same pattern as RelativePos: the ID is resolved once against class_ref, and a fresh
			// ID is looked up on ThresholdClass for the nonvirtual path.
			if (id_section == IntPtr.Zero)
				id_section = JNIEnv.GetMethodID (class_ref, "section", "()I");
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod  (Handle, id_section);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "section", "()I"));
		}
	}
}
