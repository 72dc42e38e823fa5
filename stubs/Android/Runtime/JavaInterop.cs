// Stand-in for Java.Interop's peer-member surface (JniPeerMembers, JniObjectReference, JniArgumentValue, attributes), over JavaPeers.
using System;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method)]
    public sealed class JavaTypeParametersAttribute : Attribute
    {
        public JavaTypeParametersAttribute(string[] typeParameters)
        {
            TypeParameters = typeParameters;
        }

        public string[] TypeParameters { get; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        /// <summary>
        /// Always null here, because there is no ExportAttribute(string) constructor; in
        /// Java.Interop that constructor sets the exported Java name.
        /// </summary>
        public string Name { get; }
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] internal bool z;
        [FieldOffset(0)] internal sbyte b;
        [FieldOffset(0)] internal char c;
        [FieldOffset(0)] internal short s;
        [FieldOffset(0)] internal int i;
        [FieldOffset(0)] internal long j;
        [FieldOffset(0)] internal float f;
        [FieldOffset(0)] internal double d;
        [FieldOffset(0)] internal IntPtr l;

        public JniArgumentValue(int value) : this() { i = value; }
        public JniArgumentValue(IntPtr value) : this() { l = value; }
    }

    public sealed class JniPeerType
    {
        readonly string name;
        IntPtr handle;

        internal JniPeerType(string name)
        {
            this.name = name;
        }

        public string Name => name;

        public JniObjectReference PeerReference => new JniObjectReference(handle == IntPtr.Zero ? handle = JavaPeers.ClassHandle(name) : handle);
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType) : this(jniPeerTypeName, managedPeerType, false)
        {
        }

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            JniPeerType = new JniPeerType(jniPeerTypeName);
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            StaticFields = new JniStaticFields(this);
        }

        public string JniPeerTypeName { get; }

        public Type ManagedPeerType { get; }

        public JniPeerType JniPeerType { get; }

        public JniInstanceMethods InstanceMethods { get; }

        public JniStaticMethods StaticMethods { get; }

        public JniStaticFields StaticFields { get; }

        internal JavaClass Class => JavaPeers.FindClass(JniPeerTypeName);

        internal static void Split(string encodedMember, out string name, out string signature)
        {
            int dot = encodedMember.IndexOf('.');
            name = encodedMember.Substring(0, dot);
            signature = encodedMember.Substring(dot + 1);
        }

        public sealed unsafe class JniInstanceMethods
        {
            readonly JniPeerMembers members;

            internal JniInstanceMethods(JniPeerMembers members)
            {
                this.members = members;
            }

            object Call(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
            {
                Split(encodedMember, out string name, out string sig);
                return JavaPeers.Call(self.Handle, name, sig, parameters);
            }

            JniObjectReference Ref(object handle) => new JniObjectReference((IntPtr)handle);

            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                JavaClass c = declaringType == members.ManagedPeerType ? members.Class : JavaPeers.FindClass(JavaPeers.JniNameOf(declaringType));
                return new JniObjectReference(JavaPeers.NewObject(c, constructorSignature, parameters));
            }

            /// <summary>
            /// Empty. For a subclass, Java.Interop allocates in StartCreateInstance and runs the
            /// constructor here, but here StartCreateInstance builds every object.
            /// </summary>
            public void FinishCreateInstance(string constructorSignature, IJavaObject self, JniArgumentValue* parameters)
            {
            }

            public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Ref(Call(encodedMember, self, parameters));
            public void InvokeVirtualVoidMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call(encodedMember, self, parameters);
            public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (bool)Call(encodedMember, self, parameters);
            public int InvokeVirtualInt32Method(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (int)Call(encodedMember, self, parameters);
            /// <summary>
            /// Uses the same lookup as the virtual calls, whereas Java.Interop's nonvirtual
            /// invocation runs this peer type's own implementation even when self overrides it.
            /// </summary>
            public JniObjectReference InvokeNonvirtualObjectMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Ref(Call(encodedMember, self, parameters));
            public void InvokeNonvirtualVoidMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call(encodedMember, self, parameters);
            public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Ref(Call(encodedMember, self, parameters));
            public int InvokeAbstractInt32Method(string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (int)Call(encodedMember, self, parameters);
        }

        public sealed unsafe class JniStaticMethods
        {
            readonly JniPeerMembers members;

            internal JniStaticMethods(JniPeerMembers members)
            {
                this.members = members;
            }

            object Call(string encodedMember, JniArgumentValue* parameters)
            {
                Split(encodedMember, out string name, out string sig);
                return JavaPeers.CallStatic(members.Class, name, sig, parameters);
            }

            public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => new JniObjectReference((IntPtr)Call(encodedMember, parameters));
            public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => Call(encodedMember, parameters);
            public int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => (int)Call(encodedMember, parameters);
        }

        public sealed class JniStaticFields
        {
            readonly JniPeerMembers members;

            internal JniStaticFields(JniPeerMembers members)
            {
                this.members = members;
            }

            public JniObjectReference GetObjectValue(string encodedMember)
            {
                Split(encodedMember, out string name, out string sig);
                return new JniObjectReference(JavaPeers.ToHandle(JavaPeers.GetStatic(members.Class, name)));
            }
        }
    }
}
