/*
 * Cast<T> reads a public Instance property through reflection and returns its value as T, or null.
 */
using Android.Runtime;
using Java.Lang;
using Java.Interop;
using System;

namespace CyvoMex.Utilerias.Clases
{
    public static class ObjectTypeHelper
    {
        public static T Cast<T>(this Java.Lang.Object obj) where T: class
        {
            var propInfo = obj.GetType().GetProperty("Instance");
            return propInfo == null ? null : propInfo.GetValue(obj, null) as T;
        }
    }
}
