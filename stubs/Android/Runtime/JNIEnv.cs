// Stand-in for Mono.Android's Android.Runtime JNI surface (JNIEnv, JValue, attributes, TypeManager, JavaList...), over JavaPeers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property
        | AttributeTargets.Field | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }

        public string Signature { get; set; }

        public string Connector { get; set; }

        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IntDefinitionAttribute : Attribute
    {
        public IntDefinitionAttribute(string constantMember)
        {
            ConstantMember = constantMember;
        }

        public string ConstantMember { get; }

        public string JniField { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;

        public bool Conditional;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct JValue
    {
        [FieldOffset(0)] bool z;
        [FieldOffset(0)] sbyte b;
        [FieldOffset(0)] char c;
        [FieldOffset(0)] short s;
        [FieldOffset(0)] int i;
        [FieldOffset(0)] long j;
        [FieldOffset(0)] float f;
        [FieldOffset(0)] double d;
        [FieldOffset(0)] IntPtr l;

        public JValue(bool value) : this() { z = value; }
        public JValue(int value) : this() { i = value; }
        public JValue(IntPtr value) : this() { l = value; }
        public JValue(IJavaObject value) : this() { l = value == null ? IntPtr.Zero : value.Handle; }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged, whereas Xamarin.Android wraps it so that a managed
        /// exception is passed to Java instead of escaping the native callback.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static unsafe class JNIEnv
    {
        // JValue and JniArgumentValue share one layout (a union of the JNI types).
        static JniArgumentValue* A(JValue* args) => (JniArgumentValue*)args;

        public static IntPtr FindClass(string classname) => JavaPeers.ClassHandle(classname);

        public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
        {
            if (cachedJniClassHandle == IntPtr.Zero)
            {
                cachedJniClassHandle = FindClass(classname);
            }
            return cachedJniClassHandle;
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => JavaPeers.MethodId(kls, name, signature);

        public static IntPtr GetObjectClass(IntPtr jobject) => FindClass(JavaPeers.ClassNameOf(jobject));

        /// <summary>
        /// A null handle gives false here, whereas JNI's IsInstanceOf reports true, since null can
        /// be cast to any class.
        /// </summary>
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => obj != IntPtr.Zero && JavaPeers.IsInstanceOf(obj, JavaPeers.ClassOf(clazz));

        public static string GetClassNameFromInstance(IntPtr jobject) => JavaPeers.ClassNameOf(jobject).Replace('/', '.');

        /// <summary>
        /// Hands back the same handle, and DeleteGlobalRef frees nothing, whereas JNI creates and
        /// releases a separate global reference.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr jobject) => jobject;

        public static void DeleteGlobalRef(IntPtr jobject)
        {
        }

        public static void DeleteLocalRef(IntPtr jobject) => JavaPeers.Delete(jobject);

        public static IntPtr ToLocalJniHandle(IJavaObject value) => JavaPeers.ToHandle(value);

        public static IntPtr NewString(string text) => JavaPeers.ToHandle(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            if (value == IntPtr.Zero)
            {
                return null;
            }
            string s = JavaPeers.JavaOf(value) as string ?? JavaPeers.GetPeer(value, typeof(Java.Lang.Object))?.ToString();
            if (transfer != JniHandleOwnership.DoNotTransfer)
            {
                JavaPeers.Delete(value);
            }
            return s;
        }

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            if (array_ptr == IntPtr.Zero)
            {
                return null;
            }
            // transfer is ignored here, so the handle is never deleted; GetString above deletes
            // it, and Xamarin.Android releases a transferred reference.
            object[] items = JavaPeers.Elements(array_ptr, element_type).ToArray();
            Array result = Array.CreateInstance(element_type, items.Length);
            Array.Copy(items, result, items.Length);
            return result;
        }

        static object Call(IntPtr jobject, IntPtr jmethod, JniArgumentValue* args)
        {
            JavaMethodId m = JavaPeers.Method(jmethod);
            return JavaPeers.Call(jobject, m.Name, m.Signature, args);
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, jmethod, A(parms));
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) => (int)Call(jobject, jmethod, null);
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => (int)Call(jobject, jmethod, A(parms));
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) => (bool)Call(jobject, jmethod, null);
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => (bool)Call(jobject, jmethod, A(parms));
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => (IntPtr)Call(jobject, jmethod, null);
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => (IntPtr)Call(jobject, jmethod, A(parms));
        /// <summary>
        /// jclass is ignored, so the call is not bound to that class, whereas JNI's nonvirtual call
        /// runs exactly the given class's implementation.
        /// </summary>
        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => (bool)Call(jobject, jmethod, null);
        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => (int)Call(jobject, jmethod, null);
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => (IntPtr)Call(jobject, jmethod, null);

        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature) => StartCreateInstance(type, jniCtorSignature, null);

        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, JValue* constructorParameters)
        {
            return JavaPeers.NewObject(type, jniCtorSignature, A(constructorParameters));
        }

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId) => StartCreateInstance(jclass, constructorId, null);

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
        {
            return JavaPeers.NewObject(JavaPeers.ClassOf(jclass), JavaPeers.Method(constructorId).Signature, A(constructorParameters));
        }

        /// <summary>
        /// Empty, so nothing runs after StartCreateInstance, whereas Xamarin.Android can invoke the
        /// Java constructor here on an instance that StartCreateInstance only allocated.
        /// </summary>
        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature)
        {
        }

        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, JValue* constructorParameters)
        {
        }

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId)
        {
        }

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
        {
        }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    public static class TypeManager
    {
        static readonly List<KeyValuePair<string, Converter<string, Type>>> packages = new List<KeyValuePair<string, Converter<string, Type>>>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (TypeManager.packages)
            {
                for (int i = 0; i < packages.Length; i++)
                {
                    TypeManager.packages.Add(new KeyValuePair<string, Converter<string, Type>>(packages[i], lookups[i]));
                }
            }
        }

        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            string prefix = javaType + ":";
            return mappings.FirstOrDefault(m => m.StartsWith(prefix, StringComparison.Ordinal))?.Substring(prefix.Length);
        }
    }

    // Copies the application's resource ids (CyvoMex.Resource) into the library designers' same-named fields, as the
    // UpdateIdValues that Xamarin.Android generates in the app's designer does.
    public static class ResourceIdManager
    {
        static readonly object gate = new object();
        static bool updated;

        public static void UpdateIdValues()
        {
            lock (gate)
            {
                if (updated)
                {
                    return;
                }
                Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
                Type app = all.Where(a => !a.IsDynamic).Select(a => a.GetType("CyvoMex.Resource")).FirstOrDefault(t => t != null);
                if (app == null)
                {
                    return;
                }
                updated = true;
                const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                MethodInfo own = app.GetMethod("UpdateIdValues", statics);
                if (own != null)
                {
                    own.Invoke(null, null);
                    return;
                }
                foreach (Assembly a in all.Where(a => a != app.Assembly && !a.IsDynamic && a.GetReferencedAssemblies().Any(n => n.Name == "Mono.Android")))
                {
                    foreach (Type lib in a.GetTypes().Where(t => t.Name == "Resource" && t.DeclaringType == null))
                    {
                        foreach (Type nested in lib.GetNestedTypes(statics))
                        {
                            Type source = app.GetNestedType(nested.Name, statics);
                            foreach (FieldInfo f in source == null ? new FieldInfo[0] : nested.GetFields(statics))
                            {
                                FieldInfo value = source.GetField(f.Name, statics);
                                if (!f.IsLiteral && !f.IsInitOnly && value != null && value.FieldType == f.FieldType)
                                {
                                    f.SetValue(null, value.GetValue(null));
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public class JavaList<T> : Java.Lang.Object
    {
        public static IntPtr ToLocalJniHandle(IList<T> items) => items == null ? IntPtr.Zero : JavaPeers.ToHandle(new List<T>(items));

        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            // Returns a detached copy and ignores transfer, whereas Xamarin.Android returns a
            // JavaList bound to the Java list, so writes through it reach Java.
            return handle == IntPtr.Zero ? null : JavaPeers.Elements(handle, typeof(T)).Cast<T>().ToList();
        }
    }

    public class JavaCollection<T> : Java.Lang.Object
    {
        public static IntPtr ToLocalJniHandle(ICollection<T> items) => items == null ? IntPtr.Zero : JavaPeers.ToHandle(new List<T>(items));

        public static ICollection<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            // Also a detached copy, where Xamarin.Android wraps the Java collection itself.
            return handle == IntPtr.Zero ? null : JavaPeers.Elements(handle, typeof(T)).Cast<T>().ToList();
        }
    }
}
