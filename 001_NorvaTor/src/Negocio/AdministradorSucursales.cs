/*
 * Holds one lazily created shared instance that fetches the branch document by handing the
 * "Sucursales" key, 1 and true to the common manager's GuardarDocumentos. Any exception is written
 * to the console and becomes a null result, so callers get either the document or null.
 */
using NorvaTor.Core.Datos;
using System;
using System.Threading.Tasks;

namespace NorvaTor.Core.Negocio
{
    public sealed class AdministradorSucursales
    {
        private static AdministradorSucursales instance = null;
        private static readonly object padlock = new object();
        
        private CBRepositorio repositorio;

        public static AdministradorSucursales Instance
        {
            get
            {
                // Creation and return both happen inside one lock, so concurrent first callers get
                // the same instance; every later read still takes the lock.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new AdministradorSucursales();
                    }
                    return instance;
                }
            }
        }

        private AdministradorSucursales()
        {
            repositorio = CBRepositorio.Instance;
        }

        public async Task<DocumentoSucursalDto> ObtenerSucursales() 
        {
            try
            {
                return await AdministradorComun.Instance.GuardarDocumentos<DocumentoSucursalDto>("Sucursales", 1, true);
            }
            catch (Exception e) 
            {
                Console.WriteLine("Error en AdministradorSucursales -> ObtenerSucursales: " + e.Message);
                // The exception is not rethrown, so callers must check for null.
                return null;
            }
        }
    }
}
