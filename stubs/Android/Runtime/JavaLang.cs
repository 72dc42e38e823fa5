// Stand-in for Mono.Android's java.lang bindings (Throwable and exceptions, String, ICharSequence, Runnable, boxes, Class, Enum, System) and java.lang.reflect.Field.
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    public interface ICharSequence : IJavaObject, System.Collections.Generic.IEnumerable<char>
    {
        int Length();

        string ToString();
    }

    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    [Register("java/lang/Runnable")]
    public class Runnable : Object, IRunnable
    {
        readonly Action handler;

        public Runnable()
        {
        }

        public Runnable(Action handler)
        {
            this.handler = handler;
        }

        [Register("run", "()V", "")]
        public virtual void Run()
        {
            handler?.Invoke();
        }
    }

    [Register("java/lang/String")]
    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value) : base(JavaPeers.NewJava(value ?? ""), JniHandleOwnership.TransferLocalRef)
        {
            this.value = value ?? "";
        }

        public int Length() => value.Length;

        public override string ToString() => value;

        public System.Collections.Generic.IEnumerator<char> GetEnumerator() => value.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public override bool Equals(object obj) => obj is String s && s.value == value;

        public override int GetHashCode() => value.GetHashCode();
    }

    [Register("java/lang/Integer")]
    public sealed class Integer : Object, IConvertible
    {
        readonly int value;

        TypeCode IConvertible.GetTypeCode() => TypeCode.Int32;
        bool IConvertible.ToBoolean(IFormatProvider p) => value != 0;
        byte IConvertible.ToByte(IFormatProvider p) => checked((byte)value);
        char IConvertible.ToChar(IFormatProvider p) => checked((char)value);
        DateTime IConvertible.ToDateTime(IFormatProvider p) => ((IConvertible)value).ToDateTime(p);
        decimal IConvertible.ToDecimal(IFormatProvider p) => value;
        double IConvertible.ToDouble(IFormatProvider p) => value;
        short IConvertible.ToInt16(IFormatProvider p) => checked((short)value);
        int IConvertible.ToInt32(IFormatProvider p) => value;
        long IConvertible.ToInt64(IFormatProvider p) => value;
        sbyte IConvertible.ToSByte(IFormatProvider p) => checked((sbyte)value);
        float IConvertible.ToSingle(IFormatProvider p) => value;
        string IConvertible.ToString(IFormatProvider p) => value.ToString(p);
        object IConvertible.ToType(Type t, IFormatProvider p) => System.Convert.ChangeType(value, t, p);
        ushort IConvertible.ToUInt16(IFormatProvider p) => checked((ushort)value);
        uint IConvertible.ToUInt32(IFormatProvider p) => checked((uint)value);
        ulong IConvertible.ToUInt64(IFormatProvider p) => checked((ulong)value);

        public Integer(int value) : base(JavaPeers.NewJava(value), JniHandleOwnership.TransferLocalRef)
        {
            this.value = value;
        }

        public static int ParseInt(string s)
        {
            if (s == null || !int.TryParse(s, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out int v))
            {
                throw new NumberFormatException("For input string: \"" + s + "\"");
            }
            return v;
        }

        public static Integer ValueOf(int i) => new Integer(i);

        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [Register("java/lang/Long")]
    public sealed class Long : Object
    {
        readonly long value;

        public Long(long value) : base(JavaPeers.NewJava(value), JniHandleOwnership.TransferLocalRef)
        {
            this.value = value;
        }

        public static Long ValueOf(long l) => new Long(l);

        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [Register("java/lang/Boolean")]
    public sealed class Boolean : Object
    {
        readonly bool value;

        public Boolean(bool value) : base(JavaPeers.NewJava(value), JniHandleOwnership.TransferLocalRef)
        {
            this.value = value;
        }

        public static Boolean ValueOf(bool b) => new Boolean(b);

        public override string ToString() => value ? "true" : "false";
    }

    [Register("java/lang/Double")]
    public sealed class Double : Object
    {
        readonly double value;

        public Double(double value) : base(JavaPeers.NewJava(value), JniHandleOwnership.TransferLocalRef)
        {
            this.value = value;
        }

        /// <summary>
        /// Uses .NET's round-trip format, so 1.0 prints as "1" here, where Java's Double.toString
        /// gives "1.0".
        /// </summary>
        public override string ToString() => value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static class Character
    {
        public static bool IsUpperCase(char ch) => char.IsUpper(ch);

        public static char ToUpperCase(char ch) => char.ToUpperInvariant(ch);
    }

    public static class JavaSystem
    {
        /// <summary>
        /// Collects the managed heap only; Mono.Android's JavaSystem.Gc asks the Java VM to
        /// collect.
        /// </summary>
        public static void Gc() => GC.Collect();
    }

    [Register("java/lang/Enum", DoNotGenerateAcw = true)]
    public abstract class Enum : Object
    {
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    // A java.lang.Class: the managed type bound to a Java class name.
    [Register("java/lang/Class")]
    public sealed class Class : Object
    {
        readonly Type type;

        Class(Type type)
        {
            this.type = type;
        }

        public string Name => JavaPeers.JniNameOf(type).Replace('/', '.');

        public static Class ForName(string className)
        {
            string jni = className.Replace('.', '/');
            // Unlike Java's Class.forName, which needs the exact case-sensitive binary name, here
            // a type also matches when its managed FullName equals the given name ignoring case.
            Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        return ex.Types.Where(t => t != null).ToArray();
                    }
                })
                .FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>(false)?.Name == jni
                    || string.Equals(t.FullName, className, StringComparison.OrdinalIgnoreCase));
            if (type == null)
            {
                throw new ClassNotFoundException(className);
            }
            return new Class(type);
        }

        public Reflect.Field GetDeclaredField(string name)
        {
            const BindingFlags all = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            string plain = name.Replace("_", "");
            // Java's getDeclaredField finds only a field with the exact name; here properties
            // count too, and names match ignoring case and underscores, so "max_size" finds a
            // member named MaxSize.
            MemberInfo member = type.GetMembers(all).FirstOrDefault(m => (m is FieldInfo || m is PropertyInfo)
                && (m.GetCustomAttribute<RegisterAttribute>(false)?.Name == name || string.Equals(m.Name.Replace("_", ""), plain, StringComparison.OrdinalIgnoreCase)));
            if (member == null)
            {
                throw new NoSuchFieldException(name);
            }
            return new Reflect.Field(member);
        }

        public override string ToString() => "class " + Name;
    }

    [Register("java/lang/Throwable", DoNotGenerateAcw = true)]
    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable()
        {
            Handle = JavaPeers.NewPeer(this);
        }

        public Throwable(string message) : base(message)
        {
            Handle = JavaPeers.NewPeer(this);
        }

        public Throwable(string message, Throwable cause) : base(message, cause)
        {
            Handle = JavaPeers.NewPeer(this);
        }

        public Throwable(IntPtr handle, JniHandleOwnership transfer)
        {
            // The ownership argument is ignored here; Mono.Android uses it to decide whether to
            // take over or release the passed JNI reference.
            Handle = handle;
            JavaPeers.Attach(handle, this);
        }

        public IntPtr Handle { get; }

        public static Throwable FromException(System.Exception e)
        {
            // Mono.Android wraps a managed exception in a proxy Throwable that keeps that
            // exception; this one keeps only its type name and message, with no cause attached.
            return e as Throwable ?? new Throwable(e?.GetType().FullName + ": " + e?.Message, null);
        }

        public void PrintStackTrace()
        {
            // Writes the managed exception text to the console's error stream, not Java's
            // printStackTrace output.
            Console.Error.WriteLine(this);
        }

        /// <summary>
        /// Empty here; Mono.Android's Dispose releases the JNI reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    [Register("java/lang/Exception")]
    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, Throwable cause) : base(message, cause)
        {
        }

        public Exception(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    [Register("java/lang/RuntimeException")]
    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/IllegalArgumentException")]
    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException()
        {
        }

        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/NumberFormatException")]
    public class NumberFormatException : IllegalArgumentException
    {
        public NumberFormatException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/IllegalStateException")]
    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException()
        {
        }

        public IllegalStateException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/NullPointerException")]
    public class NullPointerException : RuntimeException
    {
        public NullPointerException()
        {
        }

        public NullPointerException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/ClassCastException")]
    public class ClassCastException : RuntimeException
    {
        public ClassCastException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/UnsupportedOperationException")]
    public class UnsupportedOperationException : RuntimeException
    {
        public UnsupportedOperationException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/ReflectiveOperationException")]
    public class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/ClassNotFoundException")]
    public class ClassNotFoundException : ReflectiveOperationException
    {
        public ClassNotFoundException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/NoSuchFieldException")]
    public class NoSuchFieldException : ReflectiveOperationException
    {
        public NoSuchFieldException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/IllegalAccessException")]
    public class IllegalAccessException : ReflectiveOperationException
    {
        public IllegalAccessException(string message) : base(message)
        {
        }
    }

    [Register("java/lang/Error")]
    public class Error : Throwable
    {
        public Error(string message) : base(message)
        {
        }
    }

    [Register("java/lang/NoSuchMethodError")]
    public class NoSuchMethodError : Error
    {
        public NoSuchMethodError(string message) : base(message)
        {
        }
    }

    [Register("java/lang/NoSuchFieldError")]
    public class NoSuchFieldError : Error
    {
        public NoSuchFieldError(string message) : base(message)
        {
        }
    }

    [Register("java/lang/AbstractMethodError")]
    public class AbstractMethodError : Error
    {
        public AbstractMethodError(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    [Register("java/lang/reflect/Field")]
    public sealed class Field : Java.Lang.Object
    {
        readonly MemberInfo member;

        internal Field(MemberInfo member)
        {
            this.member = member;
        }

        public bool Accessible { get; set; }

        // Sets the field (a static one when obj is null); a get-only property is set through its backing field.
        public void Set(Java.Lang.Object obj, Java.Lang.Object value)
        {
            // Java's Field.set throws for a static final field even after setAccessible(true);
            // here Accessible lets readonly fields and get-only properties be written.
            if (!Accessible && !(member is FieldInfo pf && pf.IsPublic && !pf.IsInitOnly))
            {
                throw new Java.Lang.IllegalAccessException(member.Name + " is not accessible");
            }
            object target = obj;
            if (member is FieldInfo f)
            {
                f.SetValue(target, value);
                return;
            }
            var p = (PropertyInfo)member;
            if (p.SetMethod != null)
            {
                p.SetValue(target, value, null);
                return;
            }
            FieldInfo backing = p.DeclaringType.GetField("<" + p.Name + ">k__BackingField", BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic)
                ?? throw new Java.Lang.IllegalAccessException(member.Name + " cannot be set");
            backing.SetValue(target, value);
        }
    }
}
