// Stand-in for Couchbase.Lite 1.x Manager: opens the databases kept under the device's data folder (ANDROID_DATA/couchbase).
using System;
using System.Collections.Generic;
using System.IO;

namespace Couchbase.Lite
{
    public sealed class Manager
    {
        private static Manager sharedInstance;
        private static readonly object padlock = new object();
        private readonly Dictionary<string, Database> bases = new Dictionary<string, Database>();

        public static Manager SharedInstance
        {
            get
            {
                lock (padlock)
                {
                    if (sharedInstance == null)
                    {
                        sharedInstance = new Manager(Path.Combine(CarpetaDatos(), "couchbase"));
                    }
                    return sharedInstance;
                }
            }
        }

        private Manager(string directorio)
        {
            Directory = directorio;
            System.IO.Directory.CreateDirectory(directorio);
        }

        public string Directory { get; }

        internal static string CarpetaDatos()
        {
            var datos = Environment.GetEnvironmentVariable("ANDROID_DATA");
            return string.IsNullOrEmpty(datos) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data") : datos;
        }

        public Database GetDatabase(string name)
        {
            return Abrir(name, true);
        }

        public Database GetExistingDatabase(string name)
        {
            return Abrir(name, false);
        }

        /// <summary>
        /// This stub accepts any database name, whereas Couchbase Lite rejects names outside its
        /// allowed characters.
        /// </summary>
        private Database Abrir(string nombre, bool crear)
        {
            lock (bases)
            {
                if (bases.TryGetValue(nombre, out var abierta))
                {
                    return abierta;
                }
                var carpeta = Path.Combine(Directory, nombre + ".cblite2");
                if (!System.IO.Directory.Exists(carpeta))
                {
                    if (!crear)
                    {
                        return null;
                    }
                    System.IO.Directory.CreateDirectory(carpeta);
                }
                var db = new Database(nombre, carpeta);
                bases[nombre] = db;
                return db;
            }
        }

        public void Close()
        {
            lock (bases)
            {
                foreach (var db in bases.Values)
                {
                    db.Cerrar();
                }
                bases.Clear();
            }
            lock (padlock)
            {
                if (sharedInstance == this)
                {
                    sharedInstance = null;
                }
            }
        }
    }
}
