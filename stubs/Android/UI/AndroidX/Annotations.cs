// Stand-in for AndroidX.Annotations: [MainThread] marks methods meant for the UI thread (documentation only, as on Android).
using System;

namespace AndroidX.Annotations
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class MainThreadAttribute : Attribute
    {
    }
}
