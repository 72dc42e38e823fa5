// Stand-in for Couchbase.Lite.Support.Droid: keeps the Android context the databases belong to.
using System;

namespace Couchbase.Lite.Support
{
    public static class Droid
    {
        public static Android.Content.Context Contexto { get; private set; }

        public static void Activate(Android.Content.Context context)
        {
            Contexto = context ?? throw new ArgumentNullException(nameof(context));
        }
    }
}
