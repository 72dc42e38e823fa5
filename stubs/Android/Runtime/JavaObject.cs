// Stand-in for Mono.Android's Java peer base: Java.Lang.Object, IJavaObject and the JNI handle ownership.
using System;
using Java.Interop;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public static class Extensions
    {
        /// <summary>
        /// A plain C# cast: it throws InvalidCastException unless the object's own type implements
        /// TResult, while Mono.Android checks the Java type and can return a new TResult wrapper.
        /// </summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject => (TResult)instance;
    }
}

namespace Java.Lang
{
    [Android.Runtime.Register("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : Android.Runtime.IJavaObject
    {
        static readonly JniPeerMembers _members = new JniPeerMembers("java/lang/Object", typeof(Object));

        public Object()
        {
            // Like an ACW: the Java side of the nearest bound class is created with its no-argument constructor.
            Handle = JavaPeers.NewObject(GetType());
            JavaPeers.Attach(Handle, this);
        }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
            {
                SetHandle(handle, transfer);
            }
        }

        public IntPtr Handle { get; private set; }

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => JavaPeers.ClassHandle(JavaPeers.JniNameOf(GetType()));

        protected virtual Type ThresholdType => typeof(Object);

        /// <summary>
        /// transfer is ignored here; Mono.Android uses it to take over or release the JNI reference
        /// it is given.
        /// </summary>
        protected void SetHandle(IntPtr value, Android.Runtime.JniHandleOwnership transfer)
        {
            Handle = value;
            JavaPeers.Attach(value, this);
        }

        public static T GetObject<T>(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class, Android.Runtime.IJavaObject
        {
            return (T)JavaPeers.GetPeer(handle, typeof(T));
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class, Android.Runtime.IJavaObject
        {
            return GetObject<T>(handle, transfer);
        }

        public static Object FromArray<T>(T[] value)
        {
            return value == null ? null : GetObject<Object>(JavaPeers.ToHandle(value), Android.Runtime.JniHandleOwnership.TransferLocalRef);
        }

        // The elements of this Java array (Mono.Android's JavaObjectExtensions.ToArray; an instance method so callers need no using).
        public T[] ToArray<T>()
        {
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<T>(JavaPeers.Elements(Handle, typeof(T))));
        }

        public override string ToString()
        {
            object java = JavaPeers.JavaOf(this);
            return java != null && !(java is Array) ? java.ToString() : JavaPeers.JniNameOf(GetType()).Replace('/', '.') + "@" + GetHashCode().ToString("x");
        }

        public static implicit operator Object(bool value) => new Boolean(value);

        public static implicit operator Object(int value) => new Integer(value);

        public static implicit operator Object(long value) => new Long(value);

        public static implicit operator Object(double value) => new Double(value);

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static explicit operator bool(Object value) => (bool)Unbox(value, typeof(bool));

        public static explicit operator int(Object value) => (int)Unbox(value, typeof(int));

        public static explicit operator long(Object value) => (long)Unbox(value, typeof(long));

        public static explicit operator double(Object value) => (double)Unbox(value, typeof(double));

        public static explicit operator string(Object value) => value?.ToString();

        static object Unbox(Object value, Type type)
        {
            object java = JavaPeers.JavaOf(value);
            if (value == null || !(java is IConvertible) || java is string)
            {
                throw new ClassCastException((value == null ? "null" : value.GetType().FullName) + " cannot be cast to " + type.Name);
            }
            return System.Convert.ChangeType(java, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Empty here, so Handle stays set after Dispose; Mono.Android's Dispose releases the Java
        /// reference and sets Handle to zero.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
