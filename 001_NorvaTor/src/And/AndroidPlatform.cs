using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Couchbase.Lite;
using Couchbase.Lite.Storage.CustomSQLite;
using Couchbase.Lite.Support;

namespace NorvaTor.Core.And
{
	/// <summary>
	/// Initializes Couchbase Lite on Android by registering the custom SQLite storage plugin and
	/// then activating support with the given context.
	/// </summary>
	public static class AndroidPlatform
	{
        /// <summary>
        /// Inicializa el framework CouchbaseLite en Android
        /// </summary>
        /// <param name="context">Contexto de la aplicación Android</param>
        public static void InicializarCBLAndroid(Context context)
        {
            Plugin.Register();
            Droid.Activate(context);
        }
    }
}
