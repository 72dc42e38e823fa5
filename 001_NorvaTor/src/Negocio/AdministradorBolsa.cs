/*
 * Manages the current user's shopping bag. The active bag is one repository document, read and
 * rewritten whole on every access to ProductosBolsa. Bags saved per user and Udn live in a second
 * document behind BolsaCompraMemoria. Adding, removing and emptying go through the stored list,
 * keyed by contact, product and size, and reset the cached contact views so they are rebuilt.
 * ObtenerListaContactosBolsa builds per-contact totals and fills ListaProductos, which
 * ObtenerListaProductosPorContacto serves or filters. GuardarBolsaCompras and ObtenerBolsaUdn move
 * a bag between the saved document and the active one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Utilerias;

namespace NorvaTor.Core.Negocio
{
    public class AdministradorBolsa
    {

        private static AdministradorBolsa instance = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// Private, so instances come only from Instance; keeps the repository and product manager
        /// singletons for later calls.
        /// </summary>
        private AdministradorBolsa()
        {
            repositorio = CBRepositorio.Instance;
            administradorProductos = AdministradorProductos.Instance;

        }

        /// <summary>
        /// Lazily creates the single instance; the lock is taken on every read, so two threads
        /// reaching it first cannot build two managers.
        /// </summary>
        public static AdministradorBolsa Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new AdministradorBolsa();
                    }
                    return instance;
                }
            }
        }
        /// <summary>
        /// Bag items filled in with product details and contact names by
        /// ObtenerListaContactosBolsa; ObtenerListaProductosPorContacto serves or filters this
        /// list, and null there means it must be built first.
        /// </summary>
        public List<ItemProductoPedido> ListaProductos { set; get; }
        /// <summary>
        /// Cached result of ObtenerListaContactosBolsa; while it is not null that method returns it
        /// without reading the bag, which is why bag changes set it to null.
        /// </summary>
        public List<ContactoBolsa> ListaContactos { get; set; }

        /// <summary>
        /// Backing field of ListContactosPedidosBolsa: one bag item per contact key, built on first
        /// read.
        /// </summary>
        private List<ItemProductoPedido> listContactosPedidosBolsa;

        private AdministradorProductos administradorProductos;
        private CBRepositorio repositorio;

        /// <summary>
        /// Each get reads the BolsaCompras document anew and each set writes a new document with
        /// that Id, replacing the whole bag; a missing document reads as an empty list and a null
        /// value is ignored.
        /// </summary>
        public List<ItemProductoPedido> ProductosBolsa
        {

            get
            {

                BolsaDeCompras productosBolsa = repositorio.GetDocument<BolsaDeCompras>("BolsaCompras", true);
                return productosBolsa?.productos ?? new List<ItemProductoPedido>();
            }
            set
            {
                if (value != null)
                {
                    var productos = new BolsaDeCompras()
                    {
                        Id = "BolsaCompras",
                        Type = "BolsaCompras",
                        productos = value
                    };
                    repositorio.SetDocument(productos);
                }
            }
        }

        /// <summary>
        /// Same pattern as ProductosBolsa over the BolsaComprasMemoria document, which holds bags
        /// saved per user and Udn; the getter never returns null.
        /// </summary>
        public List<BolsaCompraUdn> BolsaCompraMemoria
        {

            get
            {
                BolsaCompraGuardado bolsaCompraUdns = repositorio.GetDocument<BolsaCompraGuardado>("BolsaComprasMemoria", true);
                return bolsaCompraUdns?.ListaBolsaUdns ?? new List<BolsaCompraUdn>();
            }
            set
            {
                if (value != null)
                {
                    var productos = new BolsaCompraGuardado()
                    {
                        Id = "BolsaComprasMemoria",
                        Type = "BolsaComprasMemoria",
                        ListaBolsaUdns = value
                    };
                    repositorio.SetDocument(productos);
                }
            }
        }
        /// <summary>
        /// Total units in the bag, not distinct lines. It first drops items whose product
        /// ObtenerProductoLucene can't find, then rereads the bag and sums CantidadSolicitada, e.g.
        /// lines of 2 and 3 units give 5. Any exception is logged and gives 0.
        /// </summary>
        public int NumeroProductos
        {
            get
            {
                try
                {
                    List<ItemProductoPedido> listaProductos = ProductosBolsa;
                    foreach (var producto in listaProductos)
                    {
                        Producto productoDetail = AdministradorProductos.Instance.ObtenerProductoLucene(producto.ClaveProducto);
                        if (productoDetail == null)
                        {
                            // EliminarProducto never awaits, so each removal is saved before this
                            // call returns.
                            EliminarProducto(producto.ClaveProducto, producto.ClaveTalla, producto.ClaveContacto.Value);
                        }
                    }
                    // Reread so the removals above are reflected in the sum.
                    listaProductos = ProductosBolsa;
                    int cantidadProductos = 0;
                    listaProductos.ForEach(x =>
                     {
                         cantidadProductos += x.CantidadSolicitada;
                     });
                    return cantidadProductos;

                }
                catch (Exception e)
                {
                    Console.WriteLine("Numero Productos-CBConnector: " + e.Message);

                }

                return 0;
            }
        }

        /// <summary>
        /// Refreshes stored data for the bag's products in one BusquedaProductos call with the
        /// current price zone, country and language. Each result is marked EnUso and saved via
        /// ActualizarProductoLucene. An empty bag returns true and a search with no results returns
        /// false; otherwise the result is true only if every update succeeded.
        /// </summary>
        public async Task<bool> ActualizarProductosBolsa()
        {
            var listaProductosBolsa = ProductosBolsa;
            if (listaProductosBolsa.Count > 0)
            {
                List<Producto> listaProductos;
                bool respuesta = true;
                // int.Parse throws if CodigoLenguajeActual isn't numeric; items with an empty
                // product key are left out of the search.
                listaProductos = await administradorProductos.BusquedaProductos(
                                          string.Empty,
                                          AdministradorComun.Instance.ZonaPreciosActual,
                                          AdministradorComun.Instance.PaisActualNumerico,
                                          int.Parse(AdministradorComun.Instance.CodigoLenguajeActual),
                                          1,
                                          listaProductosBolsa.Where(x => !String.IsNullOrEmpty(x.ClaveProducto))
                                                             .Select(c => c.ClaveProducto).ToList());
                if (listaProductos?.Count > 0)
                {
                    foreach (var producto in listaProductos)
                    {
                        producto.EnUso = true;
                        bool resp = await administradorProductos.ActualizarProductoLucene(producto);
                        respuesta = (respuesta && resp);
                    }
                    return respuesta;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// On a pool thread, removes from the bag each item marked Seleccionado in the current
        /// order's Reservados and EnBusqueda lists, then clears all three cached views. Each
        /// removal has its own try, so one failing item doesn't stop the rest.
        /// </summary>
        public Task BorrarBolsaComprasPedido()
        {
            return Task.Run(() =>
            {
                try
                {
                    var administradortPedido = AdministradorPedidos.Instance;
                    var eliminandoProductos = administradortPedido.PedidoActual.Reservados.Where(x => x.Seleccionado);
                    foreach (var producto in eliminandoProductos)
                    {
                        try
                        {
                            this.EliminarProducto(producto.ClaveProducto, producto.ClaveTalla, producto.ClaveContacto.Value);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                        }

                    }

                    var eliminandoProductosBusqueda = administradortPedido.PedidoActual.EnBusqueda.Where(x => x.Seleccionado);
                    foreach (var producto in eliminandoProductosBusqueda)
                    {
                        try
                        {
                            this.EliminarProducto(producto.ClaveProducto, producto.ClaveTalla, producto.ClaveContacto.Value);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                        }

                    }
                    ListaContactos = null;
                    ListaProductos = null;
                    this.ListContactosPedidosBolsa = null;
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Error en AdministradorBolsa -> BorrarBolsaComprasPedido: " + e.Message);
                }
            });
        }
        /// <summary>
        /// Empties the product list inside the stored BolsaCompras document and saves it, keeping
        /// the document itself. It resets ListaContactos and ListContactosPedidosBolsa, while
        /// ListaProductos is left as is. Errors are logged, not thrown.
        /// </summary>
        public void VaciarBolsa()
        {
            try
            {
                Usuario usuario = AdministradorUsuarios.Instance.UsuarioActual;
                BolsaDeCompras bolsaDeCompras = repositorio.GetDocument<BolsaDeCompras>("BolsaCompras", true);
                if (bolsaDeCompras != null)
                {
                    bolsaDeCompras.productos.Clear();
                    repositorio.SetDocument(bolsaDeCompras);

                }
                ListaContactos = null;
                this.ListContactosPedidosBolsa = null;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en AdministradorBolsa -> VaciarBolsa: " + e.Message);
            }
        }
        /// <summary>
        /// Removes the first bag item matching product, size and contact and saves the bag. If none
        /// matches, the exception thrown below is caught here and only logged, so callers never see
        /// it. The method never awaits, so all of this finishes before it returns; only the EnUso
        /// update runs later.
        /// </summary>
        public async void EliminarProducto(string claveProducto, short claveTalla, long claveContacto)
        {
            try
            {
                BolsaDeCompras bolsaDeCompras = repositorio.GetDocument<BolsaDeCompras>("BolsaCompras", true);
                bool eliminado = false;
                for (int i = 0; i < bolsaDeCompras.productos.Count; i++)
                {
                    if (bolsaDeCompras.productos[i].ClaveProducto == claveProducto && bolsaDeCompras.productos[i].ClaveTalla == claveTalla && bolsaDeCompras.productos[i].ClaveContacto == claveContacto)
                    {
                        bolsaDeCompras.productos.RemoveAt(i);
                        eliminado = true;
                        break;
                    }
                }
                if (!eliminado)
                {
                    throw new Exception("El producto no existe");
                }

                repositorio.SetDocument(bolsaDeCompras);

                // When no other item with this product remains in the bag, say after its last size
                // was removed, the product's EnUso flag is set from ChecarUso's result in a
                // continuation.
                List<ItemProductoPedido> listaP = bolsaDeCompras.productos.Where(x => x.ClaveProducto == claveProducto).ToList();
                if (listaP?.Count <= 0)
                {
                    var producto = AdministradorProductos.Instance.ObtenerProductoLucene(claveProducto);
                    if (producto != null)
                    {
                        var productoValue = AdministradorProductos.Instance.ChecarUso(claveProducto, true);
                        productoValue.ContinueWith(x =>
                        {
                            producto.EnUso = x.Result;
                            AdministradorProductos.Instance.ActualizarProductoLucene(producto);
                        });
                    }
                }
                // Clear the contact caches so the next ObtenerListaContactosBolsa reflects the
                // removal.
                ListaContactos = null;
                this.ListContactosPedidosBolsa = null;


            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en CBRepositorio -> EliminarProducto: " + e);
            }
        }

        /// <summary>
        /// Adds an item, or merges it with the one of the same contact, product and size. The new
        /// item takes the place of the old with the quantities summed: 2 in the bag plus 3 gives
        /// one line of 5 carrying the new status, price and Seleccionado. When the contact isn't
        /// found, the contact name falls back to the current user's name and first surname.
        /// </summary>
        public void AgregarProducto(string claveProducto, short claveTalla, string talla, int cantidad, long claveContacto, string estatus, decimal precio, bool check)
        {
            var contactoET = AdministradorContactos.Instance.ObtenerContacto(claveContacto.ToString());
            var listaP = ProductosBolsa;
            var datosPersonales = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente;
            var Nombre = datosPersonales.Nombre + " " + datosPersonales.ApellidoPaterno;
            ItemProductoPedido producto = new ItemProductoPedido()
            {
                ClaveProducto = claveProducto,
                ClaveTalla = claveTalla,
                DescripcionTalla = talla,
                CantidadSolicitada = cantidad,
                ClaveContacto = claveContacto,
                YaExiste = true,
                Estatus = estatus,
                PrecioCF = precio.ToString(),
                Seleccionado = check,
                NombreContacto = contactoET?.Nombre ?? Nombre
            };
            var existeProducto = false;
            for (int i = 0; i < listaP.Count; i++)
            {
                ItemProductoPedido p = listaP[i];
                if (p.ClaveContacto == producto.ClaveContacto && p.ClaveProducto == producto.ClaveProducto && p.ClaveTalla == producto.ClaveTalla)
                {
                    producto.CantidadSolicitada += p.CantidadSolicitada;
                    listaP[i] = producto;
                    existeProducto = true;
                    break;
                }
            }
            if (!existeProducto)
            {
                listaP.Add(producto);
            }
            // Keeps the bag ordered by the text key contact:product:size; compared as strings,
            // contact 10 sorts before contact 2 because '1' comes before '2'.
            listaP.Sort((a, b) =>
            {
                var keyA = a.ClaveContacto + ":" + a.ClaveProducto + ":" + a.ClaveTalla;
                var keyB = b.ClaveContacto + ":" + b.ClaveProducto + ":" + b.ClaveTalla;
                return keyA.CompareTo(keyB);
            });
            // Writing the list back saves the whole bag; the contact caches are then cleared.
            this.ProductosBolsa = listaP;
            ListaContactos = null;
            this.ListContactosPedidosBolsa = null;

        }

        // Forma en que lo llama el catálogo web (iPaper): el producto es para el propio cliente (contacto 0), al precio vigente de la página
        public void AgregarProducto(string productoId, short productoTallaId, string productoTallaDescripcion, int cantidad, decimal productoPrecio, string tipoProducto, decimal PrecioVigente, bool esIpaper)
            => AgregarProducto(productoId, productoTallaId, productoTallaDescripcion, cantidad, 0, tipoProducto, PrecioVigente, esIpaper);

        /// <summary>
        /// Overload without a contact: checks the limits as for contact 0.
        /// </summary>
        public Task<bool> ChecarCantidadProductos(Enumerados.EnumTipoCantidadBolsa CantidadBolsaPorUnidad, string productoId, short ProductoTallaId, string productoTallaDescripcion, int cantidad, decimal productoPrecio, string tipoProducto, decimal PrecioVigente, bool esIpaper)
            => ChecarCantidadProductos(CantidadBolsaPorUnidad, productoId, ProductoTallaId, productoTallaDescripcion, cantidad, 0, tipoProducto, PrecioVigente, esIpaper);

        /// <summary>
        /// Tells whether adding cantidad would pass a limit read from parameters
        /// UnidadesXAlternativa (10 when empty) or CantidadAlternativasBolsa (40 when empty). Per
        /// line: with 8 units of the same contact, product and size already in the bag plus 3 more,
        /// 11 &gt; 10 gives true; with no such line the result stays false. Whole bag: 38 units
        /// plus 3 gives 41 &gt; 40, true.
        /// </summary>
        public async Task<bool> ChecarCantidadProductos(Enumerados.EnumTipoCantidadBolsa tipo, string claveProducto = null, short claveTalla = 0, string talla = null, int cantidad = 0, long claveContacto = 0, string estatus = null, decimal precio = 0, bool check = false)
        {
            var auxCantidadXAlternativa = AdministradorComun.Instance.ObtenerValorDeParametros("UnidadesXAlternativa");
            var auxCantidadAlternativasBolsa = AdministradorComun.Instance.ObtenerValorDeParametros("CantidadAlternativasBolsa");
            var cantidadxalternativa = (String.IsNullOrEmpty(auxCantidadXAlternativa)) ? "10" : auxCantidadXAlternativa;
            var cantidadBolsa = (String.IsNullOrEmpty(auxCantidadAlternativasBolsa)) ? "40" : auxCantidadAlternativasBolsa;
            bool mostrarBloqueo = false;
            var contactoET = AdministradorContactos.Instance.ObtenerContacto(claveContacto.ToString());
            var listaP = ProductosBolsa;
            var datosPersonales = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente;
            var Nombre = datosPersonales.Nombre + " " + datosPersonales.ApellidoPaterno;
            // Only the three key fields of this item are read below.
            ItemProductoPedido producto = new ItemProductoPedido()
            {
                ClaveProducto = claveProducto,
                ClaveTalla = claveTalla,
                DescripcionTalla = talla,
                CantidadSolicitada = cantidad,
                ClaveContacto = claveContacto,
                YaExiste = true,
                Estatus = estatus,
                PrecioCF = precio.ToString(),
                Seleccionado = check,
                NombreContacto = contactoET?.Nombre ?? Nombre
            };


            // Convert.ToInt32 on a non-numeric parameter throws inside the task, and the exception
            // reaches the awaiting caller.
            return await Task.Run(() =>
             {
                 switch (tipo)
                 {
                     case Enumerados.EnumTipoCantidadBolsa.CantidadXAlternativa:
                         foreach (ItemProductoPedido p in listaP)
                         {
                             if (p.ClaveContacto == producto.ClaveContacto && p.ClaveProducto == producto.ClaveProducto && p.ClaveTalla == producto.ClaveTalla)
                             {
                                 cantidad += p.CantidadSolicitada;
                                 mostrarBloqueo = cantidad > Convert.ToInt32(cantidadxalternativa) ? true : false;
                             }
                         }
                         break;
                     case Enumerados.EnumTipoCantidadBolsa.CantidadAlternativasBolsa:

                         int totalP = 0;
                         foreach (ItemProductoPedido p in listaP)
                         {

                             totalP += p.CantidadSolicitada;
                         }
                         var suma = totalP + cantidad;
                         mostrarBloqueo = suma > Convert.ToInt32(cantidadBolsa) ? true : false;
                         break;
                 }

                 return mostrarBloqueo;
             });


        }


        /// <summary>
        /// Built lazily as the first bag item of each distinct ClaveContacto and kept until some
        /// method sets it to null; ObtenerListaContactosBolsa iterates it.
        /// </summary>
        public List<ItemProductoPedido> ListContactosPedidosBolsa
        {
            get
            {
                if (listContactosPedidosBolsa != null)
                {
                    return listContactosPedidosBolsa;
                }
                return listContactosPedidosBolsa = ProductosBolsa.DistinctBy(x => x.ClaveContacto).ToList();


            }
            set
            {
                listContactosPedidosBolsa = new List<ItemProductoPedido>();
                listContactosPedidosBolsa = value;
            }
        }


        /// <summary>
        /// On a pool thread, builds one ContactoBolsa per contact in the bag, or returns
        /// ListaContactos when already set. Contact 0 is filled from the current user; others come
        /// from AdministradorContactos. Cantidad sums units and Total sums PrecioConsumidor times
        /// units, e.g. 2 units at 150 plus 1 at 80 give 3 and 380. Enriched items become
        /// ListaProductos. Any error is logged and gives null.
        /// </summary>
        public Task<List<ContactoBolsa>> ObtenerListaContactosBolsa()
        {


            return Task.Run(() =>
           {
               try
               {
                   if (ListaContactos != null)
                   {
                       return ListaContactos;
                   }
                   List<ContactoBolsa> listContB = new List<ContactoBolsa>();
                   List<ItemProductoPedido> tempProductos = ProductosBolsa;
                   foreach (ItemProductoPedido contacto in ListContactosPedidosBolsa)
                   {
                       ContactoBolsa contbolsa = new ContactoBolsa();

                       if (contacto.ClaveContacto != 0)
                       {
                           ContactoDto contactoET = Negocio.AdministradorContactos.Instance.ObtenerContacto(contacto.ClaveContacto.ToString());
                           if (contactoET != null)
                           {
                               contbolsa.ClaveContacto = contactoET.ClaveContacto;
                               contbolsa.Email = contactoET.Email;
                               contbolsa.EstrellaClave = contactoET.EstrellaClave;
                               contbolsa.Nombre = contactoET.Nombre;
                               contbolsa.Telefono = contactoET.Telefono;
                           }
                           else
                           {

                               // A contact that isn't found has all its items removed from the
                               // stored bag and gets no entry; the bag is reread so later totals
                               // skip those items.
                               ProductosBolsa = ProductosBolsa.Where(x => x.ClaveContacto != contacto.ClaveContacto).ToList();
                               tempProductos = ProductosBolsa;
                               continue;
                           }
                       }
                       else
                       {
                           contbolsa.ClaveContacto = 0;
                           contbolsa.Email = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.Email;
                           contbolsa.EstrellaClave = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
                           contbolsa.Nombre = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.Nombre + " " + AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.ApellidoPaterno;
                           contbolsa.Telefono = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.Telefono.Numero;
                       }

                       contbolsa.Checked = true;
                       var productosPorContacto = tempProductos.Where(x => x.ClaveContacto == contacto.ClaveContacto).ToList();
                       contbolsa.Cantidad = 0;
                       contbolsa.Total = 0;
                       foreach (ItemProductoPedido producto in productosPorContacto)
                       {
                           tempProductos.RemoveAll(x => x == null);
                           // The index lets the enriched item replace the original in
                           // tempProductos, which becomes ListaProductos.
                           var index = tempProductos.IndexOf(producto);
                           var pDetail = AdministradorProductos.Instance.ObtenerProductoLucene(producto.ClaveProducto);
                           var zona = AdministradorProductos.Instance.ObtenerPreciosPorZona(pDetail);
                           contbolsa.Cantidad += producto.CantidadSolicitada;
                           // A missing consumer price counts as zero.
                           contbolsa.Total += zona.PrecioConsumidor.GetValueOrDefault() * producto.CantidadSolicitada;
                           tempProductos[index] = AdministradorProductos.Instance.CompletarInformacionProductos(tempProductos[index], true);
                           tempProductos[index].NombreContacto = contbolsa.Nombre;
                       }
                       listContB.Add(contbolsa);
                   }

                   this.ListaProductos = tempProductos;
                   this.ListaContactos = listContB;
                   return listContB;
               }
               catch (Exception e)
               {
                   System.Console.WriteLine("Error en AdministradorBolsa -> ObtenerListaContactosBolsa: " + e.Message);
               }
               return null;
           });
        }

        /// <summary>
        /// With contacts given, returns the ListaProductos items of every Checked contact, filled
        /// in with product details and the contact's name when cargarInformacionProductos is set;
        /// this needs ListaProductos built, otherwise the caught exception gives null. Without
        /// contacts, returns ListaProductos, building it through ObtenerListaContactosBolsa first
        /// when it is null.
        /// </summary>
        public Task<List<ItemProductoPedido>> ObtenerListaProductosPorContacto(List<ContactoBolsa> contactosBolsa = null, bool cargarInformacionProductos = false)
        {


            return Task.Run(async () =>
           {
               try
               {
                   List<ItemProductoPedido> lisProductosContacto = new List<ItemProductoPedido>();
                   if (contactosBolsa != null)
                   {
                       foreach (ContactoBolsa contacto in contactosBolsa)
                       {
                           if (contacto.Checked)
                           {
                               var prodC = ListaProductos.Where(x => x.ClaveContacto == contacto.ClaveContacto).ToList();

                               if (cargarInformacionProductos)
                               {
                                   foreach (var product in ListaProductos.Where(x => x.ClaveContacto == contacto.ClaveContacto).ToList())
                                   {
                                       var index = prodC.IndexOf(product);
                                       var pDetail = AdministradorProductos.Instance.ObtenerProductoLucene(product.ClaveProducto);
                                       var zona = AdministradorProductos.Instance.ObtenerPreciosPorZona(pDetail);
                                       prodC[index] = AdministradorProductos.Instance.CompletarInformacionProductos(prodC[index], true);
                                       prodC[index].NombreContacto = contacto.Nombre;
                                       lisProductosContacto.Add(prodC[index]);
                                   }

                               }
                               else
                               {
                                   lisProductosContacto.AddRange(prodC);

                               }
                           }
                       }
                   }
                   else
                   {
                       if (ListaProductos != null)
                       {
                           return ListaProductos;
                       }
                       else
                       {
                           // The continuation runs after the build has set ListaProductos, so it
                           // can copy it.
                           await ObtenerListaContactosBolsa().ContinueWith(x =>
                           {
                               lisProductosContacto = this.ListaProductos;
                           });
                       }

                   }
                   return lisProductosContacto;
               }
               catch (Exception e)
               {
                   System.Console.WriteLine(e.Message);
                   return null;
               }
           });
        }


        /// <summary>
        /// For a user with a ClaveCliente, stores the active bag in the saved-bags document under
        /// that ClaveCliente and UdnCliente, replacing any earlier entry for the pair, then empties
        /// the active bag. Returns true even when there is no user.
        /// </summary>
        public async Task<bool> GuardarBolsaCompras()
        {
            var memoriaBolsaUdns = BolsaCompraMemoria;
            Usuario usuario = AdministradorUsuarios.Instance.UsuarioActual;
            if (usuario != null && !String.IsNullOrEmpty(usuario.ClaveCliente))
            {

                // BolsaCompraMemoria never returns null, so Add works on an empty list here.
                if (memoriaBolsaUdns == null || memoriaBolsaUdns.Count == 0)
                {
                    memoriaBolsaUdns.Add(new BolsaCompraUdn()
                    {
                        ClaveUsuario = usuario.ClaveCliente,
                        ClaveUdn = usuario.UdnCliente,
                        ProductosBolsa = ProductosBolsa
                    });
                }
                else
                {
                    var bolsaCompraUdn = memoriaBolsaUdns.Where(x => x.ClaveUdn == usuario.UdnCliente && x.ClaveUsuario == usuario.ClaveCliente).FirstOrDefault();
                    if (bolsaCompraUdn != null)
                    {
                        memoriaBolsaUdns.Remove(bolsaCompraUdn);

                    }
                    memoriaBolsaUdns.Add(new BolsaCompraUdn()
                    {
                        ClaveUsuario = usuario.ClaveCliente,
                        ClaveUdn = usuario.UdnCliente,
                        ProductosBolsa = ProductosBolsa
                    });
                }
                BolsaCompraMemoria = memoriaBolsaUdns;
                VaciarBolsa();


            }
            return true;

        }

        /// <summary>
        /// For a signed-in user, loads the bag saved for their ClaveCliente and UdnCliente into the
        /// active bag. When online it also refreshes the bag's products, the wish list and the
        /// contacts, then builds the contact list. When not signed in, the active bag is emptied.
        /// Errors are logged, not thrown.
        /// </summary>
        public async Task ObtenerBolsaUdn()
        {
            try
            {
                Console.WriteLine("Entra al metodo de ObtenerBolsaUdn");
                Console.WriteLine("Usuario autenticado:" + AdministradorUsuarios.Instance.Autenticado);
                if (AdministradorUsuarios.Instance.Autenticado)
                {

                    Usuario usuario = AdministradorUsuarios.Instance.UsuarioActual;

                    var bolsaCompraUdn = BolsaCompraMemoria.Where(x => x.ClaveUdn == usuario.UdnCliente && x.ClaveUsuario == usuario.ClaveCliente).FirstOrDefault();
                    if (bolsaCompraUdn != null)
                    {
                        // Replaces the active bag whole; with no saved entry the active bag is
                        // kept.
                        ProductosBolsa = bolsaCompraUdn.ProductosBolsa;

                    }
                    if (ValidateConexionInternet.Validar())
                    {
                        var respuesta = await ActualizarProductosBolsa();

                        if (respuesta)
                        {
                            Console.WriteLine("PRODUCTOS EN BOLSA ACTUALIZADOS CORRECTAMENTE");
                        }
                        await AdministradorListaDeseos.Instance.ActualizarProductosListaDeseos();
                        await AdministradorContactos.Instance.ConsultarContactosPorEstrella();
                    }
                    // This rebuilds the contact list only when ListaContactos is null.
                    await this.ObtenerListaContactosBolsa();

                }
                else
                {
                    Console.WriteLine("Vacia la bolsa");
                    //Seccion para vaciar la bolsa y que no mantenga los productos de un contacto que ya no existe
                    //Debido a que la bolsa pasara a ser Global cuando el usuario no este autenticado
                    VaciarBolsa();
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error -> " + e.Message);
            }

        }
    }
}
