// Stand-in for the Java VM behind JNI: handles, classes, method ids, and the managed replacements of jar classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Java.Interop
{
    // Marks a managed class as the replacement of a jar's Java class (one or more JNI names). Its members are
    // the Java members, found by Java name and argument count: constructors, methods, static fields/properties.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute(params string[] names)
        {
            Names = names;
        }

        public string[] Names { get; }

        // The JNI names of the Java interfaces the class implements.
        public string[] Implements { get; set; } = new string[0];
    }

    // A jar replacement whose Java constructor also sets up its managed peer's bound base (Java's super(...)).
    public interface IJavaPeerAware
    {
        void OnPeer(IJavaObject peer);
    }

    public sealed class JavaClass
    {
        internal JavaClass(string name, Type impl)
        {
            Name = name;
            Impl = impl;
        }

        public string Name { get; }

        public Type Impl { get; }

        public override string ToString() => Name;
    }

    sealed class JavaMethodId
    {
        public JavaClass Class;
        public string Name;
        public string Signature;
    }

    public static class JavaPeers
    {
        // A Java object: its Java side (null when the managed peer is all of it) and its peer, held weakly as the
        // GC may take a peer nobody uses; a new one is made on the next use of the handle.
        sealed class Entry
        {
            WeakReference<IJavaObject> peer;

            public object Java;

            public bool Transient;

            public bool OwnedByPeer;

            public IJavaObject Peer
            {
                get => peer != null && peer.TryGetTarget(out IJavaObject p) ? p : null;
                set => peer = value == null ? null : new WeakReference<IJavaObject>(value);
            }

            public bool Collected => (Java == null || OwnedByPeer) && peer != null && Peer == null;
        }

        sealed class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) => ReferenceEquals(a, b);
            public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o);
        }

        static readonly object gate = new object();
        static readonly Dictionary<IntPtr, Entry> entries = new Dictionary<IntPtr, Entry>();
        static readonly Dictionary<object, IntPtr> javaHandles = new Dictionary<object, IntPtr>(new RefEq());
        static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>();
        static readonly Dictionary<string, IntPtr> classHandles = new Dictionary<string, IntPtr>();
        static readonly Dictionary<string, IntPtr> methodIds = new Dictionary<string, IntPtr>();
        static readonly Dictionary<Type, string> typeNames = new Dictionary<Type, string>();
        static Dictionary<string, Type> impls;
        static Dictionary<string, Type> registered;
        static int scannedAssemblies;
        static long next = 0x10000;

        static IntPtr Add(Entry e)
        {
            lock (gate)
            {
                // Handle values climb by 8 from 0x10000 and are never reused; the sweep of
                // collected entries runs when next reaches a multiple of 0x80000, first after
                // 57344 handles and then every 65536. JNI instead frees a reference when it is
                // deleted or when its native frame returns.
                if (((next += 8) & 0x7FFF8) == 0)
                {
                    foreach (IntPtr dead in entries.Where(kv => kv.Value.Collected).Select(kv => kv.Key).ToList())
                    {
                        entries.Remove(dead);
                    }
                }
                var h = new IntPtr(next);
                entries[h] = e;
                if (e.Java != null && !e.Transient && !e.OwnedByPeer)
                {
                    javaHandles[e.Java] = h;
                }
                return h;
            }
        }

        static Entry Get(IntPtr h)
        {
            lock (gate)
            {
                if (h == IntPtr.Zero || !entries.TryGetValue(h, out Entry e))
                {
                    // A JVM raises no Java exception for a deleted or invalid reference, as
                    // passing one is undefined in JNI; here any handle not in the table, zero
                    // included, throws NullPointerException.
                    throw new Java.Lang.NullPointerException("Invalid or deleted JNI reference 0x" + h.ToString("x"));
                }
                return e;
            }
        }

        // ---- handles -----------------------------------------------------------------------------------------

        public static IntPtr ToHandle(object value)
        {
            switch (value)
            {
                case null:
                    return IntPtr.Zero;
                case IJavaObject peer:
                    if (peer.Handle == IntPtr.Zero)
                    {
                        throw new Java.Lang.IllegalStateException("Peer without Java object: " + peer.GetType());
                    }
                    return peer.Handle;
                case string s:
                    return Add(new Entry { Java = s, Transient = true });
            }
            lock (gate)
            {
                // A non-string object keeps one handle while registered, so equal handles mean the
                // same object; JNI may hand out several distinct references to one object,
                // compared with IsSameObject.
                return javaHandles.TryGetValue(value, out IntPtr h) ? h : Add(new Entry { Java = value });
            }
        }

        internal static void Attach(IntPtr handle, IJavaObject peer)
        {
            Entry e = Get(handle);
            if (e.Peer == null || e.Peer.GetType().IsAssignableFrom(peer.GetType()))
            {
                e.Peer = peer;
                (e.Java as IJavaPeerAware)?.OnPeer(peer);
            }
        }

        internal static IntPtr NewPeer(IJavaObject peer) => Add(new Entry { Peer = peer });

        // A handle for a new Java object whose Java side is a plain value (a String's text, a box's number) kept by its peer.
        public static IntPtr NewJava(object value) => Add(new Entry { Java = value, OwnedByPeer = true });

        internal static void Delete(IntPtr handle)
        {
            lock (gate)
            {
                // Only string handles made by ToHandle are ever removed here; deleting any other
                // handle leaves it usable, while JNI's DeleteLocalRef and DeleteGlobalRef
                // invalidate whatever reference they get.
                if (entries.TryGetValue(handle, out Entry e) && e.Transient)
                {
                    entries.Remove(handle);
                }
            }
        }

        // The Java-side object behind a handle or a peer (a jar replacement instance, a string, an array), or null.
        public static object JavaOf(IntPtr handle) => handle == IntPtr.Zero ? null : Get(handle).Java;

        public static object JavaOf(IJavaObject peer) => peer == null || peer.Handle == IntPtr.Zero ? null : Get(peer.Handle).Java;

        public static object GetPeer(IntPtr handle, Type want)
        {
            if (handle == IntPtr.Zero)
            {
                return null;
            }
            Entry e = Get(handle);
            if (e.Peer != null && want.IsInstanceOfType(e.Peer))
            {
                return e.Peer;
            }
            if (e.Java is string s && want.IsAssignableFrom(typeof(Java.Lang.String)))
            {
                return new Java.Lang.String(s);
            }
            Type type = PeerType(e, want);
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            if (ctor == null)
            {
                throw new Java.Lang.ClassCastException(ClassNameOf(e) + " cannot be cast to " + want.FullName);
            }
            return ctor.Invoke(new object[] { handle, JniHandleOwnership.DoNotTransfer });
        }

        static Type PeerType(Entry e, Type want)
        {
            if (e.Java != null)
            {
                foreach (string name in JavaNamesOf(e.Java.GetType()))
                {
                    Type t = Registered(name);
                    if (t != null && want.IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                    {
                        return t;
                    }
                }
            }
            if (!want.IsAbstract && !want.IsInterface)
            {
                return want;
            }
            return want.Assembly.GetType(want.FullName + "Invoker")
                ?? throw new Java.Lang.ClassCastException(ClassNameOf(e) + " cannot be cast to " + want.FullName);
        }

        // ---- classes -----------------------------------------------------------------------------------------

        static void Scan()
        {
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            if (impls != null && all.Length == scannedAssemblies)
            {
                return;
            }
            var i = new Dictionary<string, Type>();
            var r = new Dictionary<string, Type>();
            foreach (Assembly a in all)
            {
                if (a.IsDynamic || (a != typeof(JavaPeers).Assembly && !a.GetReferencedAssemblies().Any(n => n.Name == "Mono.Android")))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (Type t in types)
                {
                    var jc = t.GetCustomAttribute<JavaClassAttribute>(false);
                    if (jc != null)
                    {
                        foreach (string n in jc.Names)
                        {
                            i[n] = t;
                        }
                    }
                    var reg = t.GetCustomAttribute<RegisterAttribute>(false);
                    if (reg != null && (!r.TryGetValue(reg.Name, out Type old) || old.IsAbstract || old.IsInterface))
                    {
                        r[reg.Name] = t;
                    }
                }
            }
            impls = i;
            registered = r;
            scannedAssemblies = all.Length;
        }

        static Type Impl(string name)
        {
            lock (gate)
            {
                Scan();
                return impls.TryGetValue(name, out Type t) ? t : null;
            }
        }

        static Type Registered(string name)
        {
            lock (gate)
            {
                Scan();
                return registered.TryGetValue(name, out Type t) ? t : null;
            }
        }

        public static JavaClass FindClass(string name)
        {
            name = name.Replace('.', '/');
            lock (gate)
            {
                if (!classes.TryGetValue(name, out JavaClass c))
                {
                    // An unknown name still gets a JavaClass, with a null Impl; JNI's FindClass
                    // returns null and raises NoClassDefFoundError for a class it cannot load.
                    classes[name] = c = new JavaClass(name, Impl(name));
                }
                return c;
            }
        }

        internal static IntPtr ClassHandle(string name)
        {
            JavaClass c = FindClass(name);
            lock (gate)
            {
                if (!classHandles.TryGetValue(c.Name, out IntPtr h))
                {
                    classHandles[c.Name] = h = Add(new Entry { Java = c });
                }
                return h;
            }
        }

        internal static JavaClass ClassOf(IntPtr classHandle) => (JavaClass)Get(classHandle).Java;

        internal static IntPtr MethodId(IntPtr classHandle, string name, string sig)
        {
            JavaClass c = ClassOf(classHandle);
            string key = c.Name + "." + name + sig;
            lock (gate)
            {
                // Any name and signature get an id, even with no such method; JNI's GetMethodID
                // raises NoSuchMethodError at lookup, while here a missing method throws
                // NoSuchMethodError only when Call or CallStatic runs.
                if (!methodIds.TryGetValue(key, out IntPtr h))
                {
                    methodIds[key] = h = Add(new Entry { Java = new JavaMethodId { Class = c, Name = name, Signature = sig } });
                }
                return h;
            }
        }

        internal static JavaMethodId Method(IntPtr methodId) => (JavaMethodId)Get(methodId).Java;

        // The JNI name of a managed type: its own [Register] or [JavaClass] name, else the nearest base type's.
        public static string JniNameOf(Type type)
        {
            lock (gate)
            {
                if (typeNames.TryGetValue(type, out string n))
                {
                    return n;
                }
            }
            string name = null;
            for (Type t = type; t != null && name == null; t = t.BaseType)
            {
                name = t.GetCustomAttribute<RegisterAttribute>(false)?.Name ?? t.GetCustomAttribute<JavaClassAttribute>(false)?.Names[0];
            }
            name = name ?? "java/lang/Object";
            lock (gate)
            {
                typeNames[type] = name;
            }
            return name;
        }

        static IEnumerable<string> JavaNamesOf(Type javaType)
        {
            for (Type t = javaType; t != null; t = t.BaseType)
            {
                var jc = t.GetCustomAttribute<JavaClassAttribute>(false);
                foreach (string n in jc == null ? new string[0] : jc.Names.Concat(jc.Implements))
                {
                    yield return n;
                }
            }
        }

        static IEnumerable<string> RegisteredNamesOf(Type type)
        {
            foreach (Type t in new[] { type }.Concat(type.GetInterfaces()))
            {
                for (Type b = t; b != null; b = b.BaseType)
                {
                    var reg = b.GetCustomAttribute<RegisterAttribute>(false);
                    if (reg != null)
                    {
                        yield return reg.Name;
                    }
                }
            }
        }

        static string ClassNameOf(Entry e)
        {
            if (e.Java is string)
            {
                return "java/lang/String";
            }
            if (e.Java is JavaClass)
            {
                return "java/lang/Class";
            }
            string name = e.Java == null ? null : JavaNamesOf(e.Java.GetType()).FirstOrDefault();
            return name ?? JniNameOf(e.Peer?.GetType() ?? typeof(Java.Lang.Object));
        }

        internal static string ClassNameOf(IntPtr handle) => ClassNameOf(Get(handle));

        internal static bool IsInstanceOf(IntPtr handle, JavaClass c)
        {
            // JNI's IsInstanceOf returns true for a null reference; here a zero handle makes Get
            // throw NullPointerException.
            Entry e = Get(handle);
            if (c.Name == "java/lang/Object")
            {
                return true;
            }
            if (e.Java != null && (JavaNamesOf(e.Java.GetType()).Contains(c.Name) || (c.Impl != null && c.Impl.IsInstanceOfType(e.Java))))
            {
                return true;
            }
            return e.Peer != null && RegisteredNamesOf(e.Peer.GetType()).Contains(c.Name);
        }

        // ---- objects and calls -------------------------------------------------------------------------------

        // Creates the Java object of a managed type's nearest bound class; without a jar replacement the peer is all.
        public static unsafe IntPtr NewObject(Type type) => NewObject(type, "()V", null);

        public static unsafe IntPtr NewObject(Type type, string ctorSignature, JniArgumentValue* args)
        {
            return NewObject(FindClass(JniNameOf(type)), ctorSignature, args);
        }

        internal static unsafe IntPtr NewObject(JavaClass c, string ctorSignature, JniArgumentValue* args)
        {
            if (c.Impl == null)
            {
                return Add(new Entry());
            }
            string[] ps = Params(ctorSignature);
            ConstructorInfo ctor = c.Impl.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(k => Fits(k.GetParameters(), ps));
            if (ctor == null)
            {
                if (ps.Length == 0)
                {
                    return Add(new Entry());
                }
                throw new Java.Lang.NoSuchMethodError(c.Name + ".<init>" + ctorSignature);
            }
            return Add(new Entry { Java = ctor.Invoke(Args(ctor.GetParameters(), ps, args)) });
        }

        internal static unsafe object Call(IntPtr self, string name, string sig, JniArgumentValue* args)
        {
            Entry e = Get(self);
            if (e.Java != null && !(e.Java is string))
            {
                MethodInfo m = Find(e.Java.GetType(), name, sig, false);
                if (m != null)
                {
                    return Invoke(m, e.Java, sig, args);
                }
            }
            if (e.Peer != null)
            {
                MethodInfo m = Overridden(e.Peer.GetType(), name, sig);
                if (m != null)
                {
                    return Invoke(m, e.Peer, sig, args);
                }
            }
            throw new Java.Lang.NoSuchMethodError(ClassNameOf(e) + "." + name + sig);
        }

        internal static unsafe object CallStatic(JavaClass c, string name, string sig, JniArgumentValue* args)
        {
            MethodInfo m = c.Impl == null ? null : Find(c.Impl, name, sig, true);
            if (m == null)
            {
                throw new Java.Lang.NoSuchMethodError(c.Name + "." + name + sig);
            }
            return Invoke(m, null, sig, args);
        }

        internal static object GetStatic(JavaClass c, string name)
        {
            const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            // Static fields are looked up by name alone, and a static property of that name also
            // counts; JNI's GetStaticFieldID also needs the field's type signature.
            FieldInfo f = c.Impl?.GetField(name, all);
            if (f != null)
            {
                return f.GetValue(null);
            }
            PropertyInfo p = c.Impl?.GetProperty(name, all);
            if (p != null)
            {
                return p.GetValue(null);
            }
            throw new Java.Lang.NoSuchFieldError(c.Name + "." + name);
        }

        // A Java virtual call from jar code: the managed override of the peer (an app subclass) when there is one,
        // else the jar replacement's own method. Arguments and result are managed objects.
        public static object CallVirtual(object self, string name, string sig, params object[] args)
        {
            Entry e = Get(ToHandle(self));
            MethodInfo m = e.Peer == null ? null : Overridden(e.Peer.GetType(), name, sig);
            if (m != null)
            {
                return Run(m, e.Peer, args);
            }
            m = e.Java == null ? null : Find(e.Java.GetType(), name, sig, false);
            if (m == null)
            {
                throw new Java.Lang.AbstractMethodError(ClassNameOf(e) + "." + name + sig);
            }
            return Run(m, e.Java, args);
        }

        static object Run(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                throw Rethrow(ex.InnerException);
            }
        }

        static MethodInfo Find(Type type, string name, string sig, bool isStatic)
        {
            string[] ps = Params(sig);
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            foreach (MethodInfo m in type.GetMethods(flags))
            {
                if (m.Name == name && Fits(m.GetParameters(), ps))
                {
                    return m;
                }
            }
            return null;
        }

        // The managed member bound by [Register(name, sig)] in the type's bindings, resolved to its most derived
        // override; null when only the binding's own (JNI-calling) body would run, as that would call back here.
        static MethodInfo Overridden(Type type, string name, string sig)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (Type t in new[] { type }.Concat(type.GetInterfaces()))
            {
                for (Type b = t; b != null; b = b.BaseType)
                {
                    foreach (MethodInfo m in b.GetMethods(all | BindingFlags.DeclaredOnly))
                    {
                        RegisterAttribute reg = m.GetCustomAttribute<RegisterAttribute>(false)
                            ?? (m.IsSpecialName ? b.GetProperties(all | BindingFlags.DeclaredOnly)
                                .FirstOrDefault(p => p.GetMethod == m || p.SetMethod == m)?.GetCustomAttribute<RegisterAttribute>(false) : null);
                        if (reg == null || reg.Name != name || (reg.Signature != null && reg.Signature != sig))
                        {
                            continue;
                        }
                        MethodInfo target = m;
                        if (t.IsInterface)
                        {
                            InterfaceMapping map = type.GetInterfaceMap(t);
                            target = map.TargetMethods[Array.IndexOf(map.InterfaceMethods, m)];
                        }
                        else if (m.IsVirtual)
                        {
                            MethodInfo baseDef = m.GetBaseDefinition();
                            target = type.GetMethods(all).FirstOrDefault(x => x.GetBaseDefinition() == baseDef) ?? m;
                        }
                        bool bindingBody = target.DeclaringType.GetCustomAttribute<RegisterAttribute>(false)?.DoNotGenerateAcw == true;
                        return bindingBody || target.IsAbstract ? null : target;
                    }
                }
            }
            return null;
        }

        // ---- marshalling -------------------------------------------------------------------------------------

        internal static string[] Params(string sig)
        {
            var list = new List<string>();
            int i = sig.IndexOf('(') + 1;
            while (i > 0 && i < sig.Length && sig[i] != ')')
            {
                int start = i;
                while (sig[i] == '[')
                {
                    i++;
                }
                i = sig[i] == 'L' ? sig.IndexOf(';', i) + 1 : i + 1;
                list.Add(sig.Substring(start, i - start));
            }
            return list.ToArray();
        }

        static string Return(string sig) => sig.Substring(sig.IndexOf(')') + 1);

        static Type Primitive(char c)
        {
            switch (c)
            {
                case 'Z': return typeof(bool);
                case 'B': return typeof(sbyte);
                case 'C': return typeof(char);
                case 'S': return typeof(short);
                case 'I': return typeof(int);
                case 'J': return typeof(long);
                case 'F': return typeof(float);
                case 'D': return typeof(double);
                default: return null;
            }
        }

        static bool Fits(ParameterInfo[] pars, string[] ps)
        {
            // Overloads are matched by argument count and by where primitives stand: any reference
            // parameter, primitive arrays included, fits any non-primitive type and class names
            // are not compared, so with Foo(String) and Foo(Object) the first found by reflection
            // wins, while JNI picks the method whose signature matches exactly.
            if (pars.Length != ps.Length)
            {
                return false;
            }
            for (int i = 0; i < ps.Length; i++)
            {
                Type prim = ps[i].Length == 1 ? Primitive(ps[i][0]) : null;
                if (prim != null ? pars[i].ParameterType != prim : pars[i].ParameterType.IsPrimitive)
                {
                    return false;
                }
            }
            return true;
        }

        static unsafe object[] Args(ParameterInfo[] pars, string[] ps, JniArgumentValue* args)
        {
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                JniArgumentValue a = args[i];
                switch (ps[i][0])
                {
                    case 'Z': values[i] = a.z; break;
                    case 'B': values[i] = a.b; break;
                    case 'C': values[i] = a.c; break;
                    case 'S': values[i] = a.s; break;
                    case 'I': values[i] = a.i; break;
                    case 'J': values[i] = a.j; break;
                    case 'F': values[i] = a.f; break;
                    case 'D': values[i] = a.d; break;
                    default: values[i] = Resolve(a.l, pars[i].ParameterType); break;
                }
            }
            return values;
        }

        // A reference argument as the parameter type wants it: the Java-side object, the peer, or a new peer.
        public static object Resolve(IntPtr handle, Type want)
        {
            if (handle == IntPtr.Zero)
            {
                return null;
            }
            Entry e = Get(handle);
            foreach (object o in new object[] { e.Java, e.Peer })
            {
                if (o != null && want.IsInstanceOfType(o))
                {
                    return o;
                }
            }
            if (typeof(IJavaObject).IsAssignableFrom(want))
            {
                return GetPeer(handle, want);
            }
            if (want == typeof(string))
            {
                return e.Java?.ToString() ?? e.Peer?.ToString();
            }
            throw new Java.Lang.ClassCastException(ClassNameOf(e) + " cannot be cast to " + want.FullName);
        }

        static unsafe object Invoke(MethodInfo m, object target, string sig, object[] values)
        {
            object result = Run(m, target, values);
            string ret = Return(sig);
            return ret == "V" ? null : ret.Length == 1 ? result : (object)ToHandle(result);
        }

        static unsafe object Invoke(MethodInfo m, object target, string sig, JniArgumentValue* args)
        {
            return Invoke(m, target, sig, Args(m.GetParameters(), Params(sig), args));
        }

        static System.Exception Rethrow(System.Exception inner)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(inner).Throw();
            return inner;
        }

        // A Java array or collection behind a handle, as managed elements of the given type.
        internal static IEnumerable<object> Elements(IntPtr handle, Type elementType)
        {
            object java = JavaOf(handle);
            if (java == null && GetPeer(handle, typeof(Java.Lang.Object)) is IEnumerable peerItems)
            {
                java = peerItems;
            }
            foreach (object item in (IEnumerable)java ?? Array.Empty<object>())
            {
                if (item == null || elementType.IsInstanceOfType(item))
                {
                    yield return item;
                }
                else
                {
                    yield return Resolve(ToHandle(item), elementType);
                }
            }
        }
    }
}
