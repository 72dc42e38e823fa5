/*
 * Lazy singleton that keeps the wish list as a single repository document with Id and Type
 * "ListaDeDeseos". Add and remove read the whole list through the property getter, change it, and
 * write a whole new document through the setter. ActualizarProductosListaDeseos looks the stored
 * ids up again through AdministradorProductos and rewrites each product found to Lucene with EnUso
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorvaTor.Core.Datos;
using static NorvaTor.Core.Datos.ListaDeDeseos;

namespace NorvaTor.Core.Negocio
{
    public class AdministradorListaDeseos
    {
        private static AdministradorListaDeseos instance = null;
        private static readonly object padlock = new object();
        /// <summary>
        /// Taken once from CBRepositorio.Instance in the constructor and reused for every read and
        /// write.
        /// </summary>
        private CBRepositorio repositorio;

        private AdministradorListaDeseos()
        {
            repositorio = CBRepositorio.Instance;
        }

        public static AdministradorListaDeseos Instance
        {
            get
            {
                // Locking on every access, not only at creation, means racing threads still create
                // a single instance, at the cost of a lock per call.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new AdministradorListaDeseos();
                    }
                    return instance;
                }
            }
        }

        public List<ItemListaDeseos> ProductosListaDeseos
        {
            get
            {
                ListaDeDeseos listaDeseos = repositorio.GetDocument<ListaDeDeseos>("ListaDeDeseos", true);
                // A missing document or null Products both yield a new empty list, so callers
                // never get null; that list is not stored until the setter runs.
                return listaDeseos?.Products ?? new List<ItemListaDeseos>();
            }
            set
            {
                // Each assignment replaces the stored document entirely, and this setter turns
                // null into an empty list.
                repositorio.SetDocument(new ListaDeDeseos()
                {
                    Id = "ListaDeDeseos",
                    Type = "ListaDeDeseos",
                    Products = value ?? new List<ItemListaDeseos>()
                });
            }
        }

        public void AgregarProductoListaDeseos(string idProducto)
        {
            var productos = ProductosListaDeseos;
            // Null or empty ids are ignored, and duplicates are caught by exact, case-sensitive
            // comparison: adding "A1" twice stores it once and writes only once.
            if (!string.IsNullOrEmpty(idProducto) && !productos.Exists(x => x.idProducto == idProducto))
            {
                productos.Add(new ItemListaDeseos() { idProducto = idProducto });
                ProductosListaDeseos = productos;
            }
        }

        public void EliminarProductoListaDeseos(string idProducto)
        {
            var productos = ProductosListaDeseos;
            // RemoveAll drops every matching entry, and the write happens only when at least one
            // was removed.
            if (productos.RemoveAll(x => x.idProducto == idProducto) > 0)
            {
                ProductosListaDeseos = productos;
            }
        }

        /// <summary>
        /// Vuelve a consultar los productos de la lista de deseos y los actualiza en Lucene.
        /// </summary>
        public async Task<bool> ActualizarProductosListaDeseos()
        {
            try
            {
                var productosLista = ProductosListaDeseos;
                // An empty list counts as success without querying anything.
                if (productosLista.Count == 0)
                    return true;

                var listaProductos = await AdministradorProductos.Instance.BusquedaProductos(
                                          string.Empty,
                                          AdministradorComun.Instance.ZonaPreciosActual,
                                          AdministradorComun.Instance.PaisActualNumerico,
                                          int.Parse(AdministradorComun.Instance.CodigoLenguajeActual),
                                          1,
                                          productosLista.Select(x => x.idProducto).ToList());
                // A null or empty search result falls through to return false, even though the
                // wish list had ids.
                if (listaProductos?.Count > 0)
                {
                    bool respuesta = true;
                    foreach (var producto in listaProductos)
                    {
                        producto.EnUso = true;
                        // The update runs before the && test, so every product is written even
                        // after a failure. Results true, false, true give three writes and false.
                        respuesta = await AdministradorProductos.Instance.ActualizarProductoLucene(producto) && respuesta;
                    }
                    return respuesta;
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged and the method returns false.
                Console.WriteLine("Error en AdministradorListaDeseos -> ActualizarProductosListaDeseos: " + ex.Message);
            }
            return false;
        }
    }
}
