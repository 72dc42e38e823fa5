/*
 * Wraps a Java class of build constants so managed code can read them as C# constants and create
 * instances of it over JNI. The Java class reference is looked up once and cached in
 * java_class_handle. The parameterless constructor's method ID is cached in id_ctor on first use.
 * Both caches are static and shared by every instance. The constructor picks between two creation
 * paths, depending on whether it runs for this exact type or for a managed subclass.
 */
using System;
using Android.Runtime;

namespace SectionedRecyclerview.Droid
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='BuildConfig']"
    [global::Android.Runtime.Register("com/afollestad/sectionedrecyclerview/BuildConfig", DoNotGenerateAcw = true)]
    public sealed class BuildConfig : global::Java.Lang.Object
    {
        // Metadata.xml XPath field reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='BuildConfig']/field[@name='APPLICATION_ID']"
        [Register("APPLICATION_ID")]
        public const string ApplicationId = (string) "com.afollestad.sectionedrecyclerview";

        // Metadata.xml XPath field reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
        [Register("BUILD_TYPE")]
        public const string BuildType = (string) "release";

        // Metadata.xml XPath field reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='BuildConfig']/field[@name='DEBUG']"
        [Register("DEBUG")]
        public const bool Debug = (bool) false;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='BuildConfig']/field[@name='FLAVOR']"
        [Register("FLAVOR")]
        public const string Flavor = (string) "";

        // Metadata.xml XPath field reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
        [Register("VERSION_CODE")]
        public const int VersionCode = (int) 16;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
        [Register("VERSION_NAME")]
        public const string VersionName = (string) "0.5.0";

        /// <summary>
        /// Cached JNI class reference that FindClass fills on the first class_ref read and reuses
        /// afterwards; the new keyword hides the base class field of the same name.
        /// </summary>
        internal static new IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/afollestad/sectionedrecyclerview/BuildConfig", ref java_class_handle);
            }
        }

        /// <summary>
        /// Together with ThresholdType, this tells the runtime which Java class and managed type
        /// this wrapper binds, which decides between virtual and nonvirtual Java calls.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (BuildConfig); }
        }

        /// <summary>
        /// Wraps an existing Java object; transfer decides whether this wrapper takes over the JNI
        /// reference it is handed.
        /// </summary>
        internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        static IntPtr id_ctor;

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.afollestad.sectionedrecyclerview']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
        [Register (".ctor", "()V", "")]
        public BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // If a Java peer already exists, the constructor returns so that no second Java object
            // is created.
            if (Handle != IntPtr.Zero)
                return;

            // For a managed subclass, the Java object is created from the subclass's own type
            // through its "()V" constructor rather than through the cached ID of this class.
            if (GetType () != typeof (BuildConfig)) {
                SetHandle (
                        JNIEnv.StartCreateInstance (GetType (), "()V"),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, "()V");
                return;
            }

            // The "<init>" method ID is looked up only on the first construction; later
            // constructions reuse it.
            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
            SetHandle (
                    JNIEnv.StartCreateInstance (class_ref, id_ctor),
                    JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
        }

    }
}
