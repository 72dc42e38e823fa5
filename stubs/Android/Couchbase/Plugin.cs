// Stand-in for Couchbase.Lite.Storage.CustomSQLite.Plugin (1.x storage engine registration); the stand-in stores JSON files.
namespace Couchbase.Lite.Storage.CustomSQLite
{
    public static class Plugin
    {
        public static bool Registrado { get; private set; }

        public static void Register()
        {
            Registrado = true;
        }
    }
}
