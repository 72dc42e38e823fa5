using System;
using Java.Lang;

namespace CyvoMex
{
    /// <summary>
    /// Wraps a managed object in a Java.Lang.Object so it can go where Android expects a Java
    /// object. The managed object stays reachable through Instance while the holder lives.
    /// </summary>
    public class JavaHolder : Java.Lang.Object
    {
        /// <summary>
        /// Holds the in-scope object C# object so that Android can't destroy it.
        /// </summary>
        public readonly object Instance;

        public JavaHolder() { }

        /// <summary>
        /// C'tor.
        /// </summary>
        /// <param name="instance">The C# object to store as a Java.Lang.Object.</param>
        public JavaHolder(object instance)
        {
            Instance = instance;
        }

    }

    public static class ObjectExtensions
    {
        /// <summary>
        /// Allows a C# object to be stored as a Java object.
        /// </summary>
        /// <example>
        /// using(var object = myNetObject.ToJavaObject()) {
        ///    Intent.PutExtra("key", object);
        /// }
        /// </example>
        /// <returns>A Java.Lang.Object which can then be added to a Bundle/Intent.</returns>
        /// <param name="value"></param>
        /// <typeparam name="TObject"></typeparam>
        public static Java.Lang.Object ToJavaObject<TObject>(this TObject value)
        {
            // A null reference maps to null rather than to an empty holder. Value types are always
            // wrapped, even default ones such as 0, and a null int? is wrapped too because
            // Nullable is a value type.
            if (object.Equals(value, default(TObject)) && !typeof(TObject).IsValueType)
                return null;

            var holder = new JavaHolder(value);
            return holder;
        }

        /// <summary>
        /// Used on a Java.Lang.Object which holds a C# object, this will return the
        /// C# object. If the Java.Lang.Object is not a C# object instance, an exception
        /// will be thrown.
        /// </summary>
        /// <returns>The C# object wrapped by the Java.Lang.Object.</returns>
        /// <param name="value">The value to cast as a C# object.</param>
        /// <typeparam name="TObject">The C# type of the object being stored in the Java.Lang.Object</typeparam>
        public static TObject ToNetObject<TObject>(this Java.Lang.Object value)
        {
            if (value == null)
                return default(TObject);

            // Only holders made by ToJavaObject are accepted; any other Java object throws here.
            if (!(value is JavaHolder))
                throw new System.InvalidOperationException("Unable to convert to .NET object. Only Java.Lang.Object created with .ToJavaObject() can be converted.");

            try
            {
                // A mismatched TObject throws InvalidCastException, and the finally still runs.
                return (TObject)((JavaHolder)value).Instance;
            }
            finally
            {
                // The holder is disposed after this one read, whether the cast succeeded or not.
                // Do not use the same reference afterwards.
                value.Dispose();
            }
        }
    }
}
