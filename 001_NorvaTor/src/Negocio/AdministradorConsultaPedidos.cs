/*
 * Serves order-tracking screens from one shared instance. Each public query reads UdnCliente and
 * ClaveCliente from the current user in AdministradorUsuarios and calls ServicioConsultaPedidos.
 * It then either returns the response or writes a console line and returns null. ConsultarPedidos
 * fetches the summary, builds empty status buckets for the user's profile and fills them with
 * converted, sorted product lines in ListaEstatusPedidos, which ObtenerDetalleSeguimiento reads
 * and loads lazily. Setting AccionRealizadaEnSeguimiento to true drops that cache, while
 * ObtenerEncabezados and ObtenerProductosSeleccionados reshape and toggle the lines for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.BL.ConsultaPedidos.Dto;
using NorvaTor.Core.BL.OrdenDeTrabajo.Dto;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Utilerias;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Only one object of this class exists per process, reached only through Instance because the
    /// constructor is private. Its cached status list and its properties are therefore shared by
    /// every caller.
    /// </summary>
    public class AdministradorConsultaPedidos
    {
        #region Local
        /// <summary>
        /// Created once in the constructor, and every remote query below goes through this same
        /// object.
        /// </summary>
        ServicioConsultaPedidos servicioConsultaPedidos;
        CBRepositorio repositorio;
        /// <summary>
        /// Holds the singleton and stays null until the first read of Instance.
        /// </summary>
        private static AdministradorConsultaPedidos instance = null;
        /// <summary>
        /// Guards both the lazy creation and the reset of UltimoMensajeError, so two threads
        /// reading Instance at the same time cannot build two objects.
        /// </summary>
        private static readonly object padlock = new object();
        /// <summary>
        /// Backing field for AccionRealizadaEnSeguimiento and starts false.
        /// </summary>
        bool accionSeguimiento = false;
        /// <summary>
        /// Every read clears UltimoMensajeError under the lock, not only the first read. A caller
        /// that wants the message left by a failed query must read it before going through Instance
        /// again.
        /// </summary>
        public static AdministradorConsultaPedidos Instance
        {
            get
            {
                lock (padlock)
                {
                    UltimoMensajeError = string.Empty;

                    if (instance == null)
                    {
                        instance = new AdministradorConsultaPedidos();
                    }
                    return instance;
                }
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Runs only once, from Instance. It takes the repository singleton and creates the single
        /// service object that every query in this class uses.
        /// </summary>
        private AdministradorConsultaPedidos()
        {
            repositorio = CBRepositorio.Instance;
            servicioConsultaPedidos = new ServicioConsultaPedidos();
        }
        #endregion

        #region Sesión
        /// <summary>
        /// Starts null and is written only when a service response has EstatusProceso Invalido.
        /// Every Instance read clears it to an empty string. Null responses, validation failures
        /// and other statuses leave it as it was, so an empty value does not prove that the last
        /// call succeeded.
        /// </summary>
        public static string UltimoMensajeError { get; private set; }
        /// <summary>
        /// Set by successful summary and detail queries from the response's Mensaje, as an empty
        /// string when there is none. The public setter lets any caller overwrite it.
        /// </summary>
        public static string MensajeDetallePedido { get; set; }

        #endregion

        #region Propiedades
        /// <summary>
        /// Accion de Seguimiento
        /// </summary>
        public bool AccionRealizadaEnSeguimiento
        {
            get
            {
                return accionSeguimiento;
            }
            // Setting true discards ListaEstatusPedidos, so the next ObtenerDetalleSeguimiento
            // reloads through ConsultarPedidos. Setting false keeps whatever list is cached.
            set
            {
                if (value)
                    ListaEstatusPedidos = null;

                accionSeguimiento = value;
            }
        }

        /// <summary>
        /// Estatus del Pedido.
        /// </summary>
        public List<ItemEstatusPedido> ListaEstatusPedidos { get; set; }

        /// <summary>
        /// Tipo de entrega.
        /// </summary>
        public Enumerados.TipoEntrega TipoEntrega { get; set; }

        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Obtener lista de productos que cumplen con los criterios.
        /// </summary>
        /// <param name="listaProductos"></param>
        /// <param name="producto"></param>
        /// <returns></returns>
        public async Task<List<ItemProductoConsultas>> ObtenerProductosSeleccionados(List<ItemProductoConsultas> listaProductos, ItemProductoConsultas producto)
        {
            // Changes the Seleccionado flag of items in place and returns the same list reference.
            // If the toggled item has ClavePromocion 99, or any item with its NumeroPedido does,
            // the whole order follows the toggled item's flag; otherwise only the matching item
            // changes. Example: A(pedido 5, promo 99), B(pedido 5, promo 1), C(pedido 6);
            // selecting B selects A and B and leaves C unchanged. Any exception, such as a null
            // producto, returns null.
            try
            {
                // Toggling a promotion-99 line selects or clears every line with the same
                // NumeroPedido, including lines that have no promotion.
                if (producto.ClavePromocion == 99)
                {
                    listaProductos?.ForEach(obj =>
                    {
                        if (obj?.NumeroPedido == producto?.NumeroPedido && producto.Seleccionado)
                            obj.Seleccionado = true;
                        else if (obj?.NumeroPedido == producto?.NumeroPedido && !producto.Seleccionado)
                            obj.Seleccionado = false;
                    });
                }
                else
                {
                    // Checks whether the toggled line's order contains a promotion-99 line. A null
                    // listaProductos throws here, and the method returns null.
                    var res = listaProductos.Exists(arg => arg.ClavePromocion == 99 && arg.NumeroPedido == producto.NumeroPedido);

                    if (res)
                    {
                        // The order contains a promotion-99 line, so every line of that order
                        // takes the toggled line's flag, just as in the branch above.
                        listaProductos?.ForEach(obj =>
                        {
                            if (obj?.NumeroPedido == producto?.NumeroPedido && producto.Seleccionado)
                                obj.Seleccionado = true;
                            else if (obj?.NumeroPedido == producto?.NumeroPedido && !producto.Seleccionado)
                                obj.Seleccionado = false;
                        });
                    }
                    else
                    {
                        // Neither the line nor its order has promotion 99, so only the element
                        // equal to producto by == is updated. For a class without an overloaded
                        // operator this is reference identity, so a copy of the item would match
                        // nothing.
                        listaProductos?.ForEach(obj =>
                        {
                            if (obj == producto)
                            {
                                if (producto.Seleccionado)
                                    obj.Seleccionado = true;
                                else
                                    obj.Seleccionado = false;
                            }
                        });
                    }
                }

                return listaProductos;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorConsultaPedidos -> ObtenerProductosSeleccionados: " + ex.Message);
                // On any failure callers receive null, not the unchanged list.
                return null;
            }
        }

        /// <summary>
        /// Micorservicio de Consutas de Pedidos.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ConsultarPedidos()
        {
            // Returns false and leaves ListaEstatusPedidos untouched when the summary call failed
            // or returned no ResumenPedidos. Otherwise it rebuilds the cache and returns true once
            // every status group has been processed.
            var resumen = await ConsultarResumenPedidoMovil();

            if (resumen == null || resumen.ResumenPedidos == null)
            {
                return false;
            }

            ListaEstatusPedidos = new List<ItemEstatusPedido>();
            // The buckets come from the user's profile and the delivery type in this response. A
            // status group from the service with no matching bucket is discarded, and a bucket
            // with no group keeps zero totals and a null DetallePedido.
            ListaEstatusPedidos = CrearEstatusTipoCliente(resumen.TipoEntrega);

            // Parallel.ForEach blocks until every group is done, so true is returned only after
            // the whole cache is filled. Conversion and sorting, which call other managers, run
            // outside the lock; only the updates to the shared list run under lockEstatus.
            Parallel.ForEach(resumen.ResumenPedidos, estatus =>
            {
                var listConsultas = convertirAModeloConsultas(estatus.DetallePedidos);
                ordenarPorEstatus(ref listConsultas, estatus.ClaveEstatusPedido);

                lock (lockEstatus)
                {
                    // SingleOrDefault throws if two buckets share a key, and that exception would
                    // leave the loop wrapped in an AggregateException. CrearEstatusTipoCliente
                    // adds each named status once per profile.
                    var s = ListaEstatusPedidos.SingleOrDefault(arg => arg.ClaveEstatusPedido == estatus.ClaveEstatusPedido);
                    if (s != null)
                    {
                        // These totals come straight from the service's figures, not from the
                        // converted lines.
                        s.CantidadTotalProductos = estatus.CantidadTotalProductos;
                        s.ImporteTotalProductos = estatus.ImporteTotalProductos;
                        s.DetallePedido = listConsultas;
                    }

                    // The bucket keyed 0 gets totals from shipping guides: its count is the number
                    // of resumen.Guias, and its amount is the sum of Precio over every line, in
                    // all groups, that has GuiasEmbarque. Example: three guides and guide-bearing
                    // lines priced 100 and 250 give 3 and 350. The same values are recomputed in
                    // every iteration.
                    var sA = ListaEstatusPedidos.FirstOrDefault(arg => arg.ClaveEstatusPedido == 0);
                    if (sA != null)
                    {
                        // Without guides this step changes nothing.
                        if (resumen?.Guias != null && resumen.Guias.Count > 0)
                        {
                            sA.CantidadTotalProductos = resumen.Guias.Count;

                            var p = resumen.ResumenPedidos.SelectMany(x => x.DetallePedidos)
                                   .Where(x => x.GuiasEmbarque != null).ToList();

                            sA.ImporteTotalProductos = p.Sum(x => (x.Precio));
                        }
                    }
                }

            });

            return true;
        }

        /// <summary>
        /// Instance-level lock shared by the parallel loop bodies in ConsultarPedidos, because
        /// List&lt;T&gt; and the bucket objects are not synchronized.
        /// </summary>
        private object lockEstatus = new object();

        /// <summary>
        /// Microservicio de Consulta de Resumen del Pedido Móvil.
        /// </summary>
        /// <returns></returns>
        public async Task<ConsultaPedidosRespuestaDto> ConsultarResumenPedidoMovil()
        {
            // Returns the service response only when EstatusProceso is Correcto. Every other
            // outcome throws inside the try and ends as a console line and null, so callers cannot
            // tell a missing user key from a service failure. A missing current user also lands
            // there as a caught exception.
            try
            {
                AdministradorUsuarios localUsuario = AdministradorUsuarios.Instance;
                var numPedido = localUsuario.UsuarioActual.UdnCliente;
                var clave = localUsuario.UsuarioActual.ClaveCliente;
                // EsEstrella is sent to the service along with EscaleraDescuentosActiva and the
                // literal 3, which most queries here also pass.
                var esEstrella = localUsuario.EsEstrella;

                // Both UdnCliente and ClaveCliente must be non-empty; if either is missing, the
                // generic invalid-values exception is raised.
                if (!string.IsNullOrEmpty(numPedido) && !string.IsNullOrEmpty(clave))
                {
                    var resultado = await servicioConsultaPedidos.ConsultarResumenPedidoMovil(numPedido, clave, esEstrella, AdministradorPedidos.Instance.EscaleraDescuentosActiva, 3);

                    if (resultado != null)
                    {
                        if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                        {
                            // These side effects happen only on success. MensajeDetallePedido is
                            // refreshed, and TipoEntrega is stored; ConsultarPedidos passes this
                            // same delivery type to CrearEstatusTipoCliente.
                            MensajeDetallePedido = string.IsNullOrEmpty(resultado.Mensaje) ? "" : resultado.Mensaje;
                            TipoEntrega = resultado.TipoEntrega;
                            return resultado;
                        }
                        else if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            // An Invalido response stores its MensajeProceso and then falls
                            // through to the throw. Any other non-Correcto status leaves
                            // UltimoMensajeError alone.
                            UltimoMensajeError = resultado.MensajeProceso;
                        }
                        
                        // Every non-Correcto status reaches this throw. The default text is used
                        // only when MensajeProceso is null.
                        throw new Exception(resultado?.MensajeProceso ?? "Error al consultar su resumen");
                    }
                    else
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorConsultaPedidos -> ConsultarResumenPedidoMovil: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Microservicio de Consulta de Detalle del Pedido Móvil.
        /// </summary>
        /// <returns></returns>
        public async Task<List<ItemProductoConsultas>> ConsultarDetallePedidoMovil(short estatusPedido)
        {
            // Uses the same validation and status handling as the summary query, but for one
            // status. The lines are converted and then sorted with the rule ordenarPorEstatus
            // applies to that status. A Correcto response without DetallePedidos returns null with
            // no log line or message, so it looks the same as a failure.
            try
            {
                AdministradorUsuarios localUsuario = AdministradorUsuarios.Instance;
                var numPedido = localUsuario.UsuarioActual.UdnCliente;
                var clave = localUsuario.UsuarioActual.ClaveCliente;

                if (!string.IsNullOrEmpty(numPedido) && !string.IsNullOrEmpty(clave))
                {
                    // Unlike the summary call, this call does not send EsEstrella.
                    var resultado = await servicioConsultaPedidos.ConsultarDetallePedidoMovil(numPedido, clave, estatusPedido, AdministradorPedidos.Instance.EscaleraDescuentosActiva, 3);

                    if (resultado != null)
                    {
                        if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                        {
                            if (resultado?.DetallePedidos != null)
                            {
                                var listConsultas = convertirAModeloConsultas(resultado.DetallePedidos);
                                // estatusPedido is a short widened to int. Statuses without a rule
                                // of their own sort by FechaCancelacion, newest first.
                                ordenarPorEstatus(ref listConsultas, estatusPedido);

                                MensajeDetallePedido = string.IsNullOrEmpty(resultado.Mensaje) ? "" : resultado.Mensaje;

                                return listConsultas;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = resultado.MensajeProceso;
                        }

                        throw new Exception(resultado?.MensajeProceso ?? "Error al consultar detalle");
                    }
                    else
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorConsultaPedidos -> ConsultarDetallePedidoMovil: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Microservicio de Registrar Prórroga.
        /// </summary>
        /// <param name="claveEstatusPedido"></param>
        /// <param name="productos"></param>
        /// <returns></returns>
        public async Task<DtoRespuesta> RegistrarProrroga(Byte claveEstatusPedido, List<ProductoOrdenBaseDto> productos)
        {
            // Requires a non-empty productos list and both user keys. The service receives
            // ClaveCliente before UdnCliente here, the reverse of the query calls. Returns the
            // Correcto response; any failure is logged and returns null.
            try
            {
                AdministradorUsuarios localUsuario = AdministradorUsuarios.Instance;
                var clave = localUsuario.UsuarioActual.ClaveCliente;
                var numPedido = localUsuario.UsuarioActual.UdnCliente;

                if (productos != null && productos.Count > 0 && !string.IsNullOrEmpty(clave) && !string.IsNullOrEmpty(numPedido))
                {
                    var resultado = await servicioConsultaPedidos.RegistrarProrroga(clave, numPedido, claveEstatusPedido, productos, 3);

                    if (resultado != null)
                    {
                        if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                        {
                            return resultado;
                        }
                        else if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = resultado.MensajeProceso;
                        }
                        
                        throw new Exception(resultado?.MensajeProceso ?? "Error al hacer prorroga");
                    }
                    else
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorConsultaPedidos -> RegistrarProrroga: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Microservicio de Cancelar Producto del Pedido.
        /// </summary>
        /// <param name="claveEstatusPedido"></param>
        /// <param name="descripcionEstatus"></param>
        /// <param name="productos"></param>
        /// <returns></returns>
        public async Task<DtoRespuesta> CancelarProductoPedido(Byte claveEstatusPedido, string descripcionEstatus, List<CancelaProductoDto> productos)
        {
            // Cancels the given product lines for one status. Besides the user keys it requires a
            // non-empty descripcionEstatus and a non-empty productos list. Like RegistrarProrroga,
            // it passes ClaveCliente before UdnCliente. Returns the Correcto response, or null
            // after logging.
            try
            {
                AdministradorUsuarios localUsuario = AdministradorUsuarios.Instance;
                var clave = localUsuario.UsuarioActual.ClaveCliente;
                var numPedido = localUsuario.UsuarioActual.UdnCliente;

                if (!string.IsNullOrEmpty(descripcionEstatus) && !string.IsNullOrEmpty(clave) && !string.IsNullOrEmpty(numPedido) && productos != null && productos.Count > 0)
                {
                    var resultado = await servicioConsultaPedidos.CancelarProductoPedido(clave, numPedido, claveEstatusPedido, descripcionEstatus, productos, 3);

                    if (resultado != null)
                    {
                        if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                        {
                            return resultado;
                        }
                        else if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = resultado.MensajeProceso;
                        }
                        
                        throw new Exception(resultado?.MensajeProceso ?? "Error al hacer prorroga");
                    }
                    else
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorConsultaPedidos -> CancelarProductoPedido: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Microservicio de Consultar Estadística mensual.
        /// </summary>
        /// <returns></returns>
        public async Task<EstadisticaMensualRespuestaDto> ConsultarEstadisticaMensual()
        {
            // Monthly statistics for the current user. Both keys are required, a Correcto response
            // is returned, and anything else gives null, with UltimoMensajeError set only on
            // Invalido.
            try
            {
                AdministradorUsuarios localUsuario = AdministradorUsuarios.Instance;
                var numPedido = localUsuario.UsuarioActual.UdnCliente;
                var clave = localUsuario.UsuarioActual.ClaveCliente;

                if (!string.IsNullOrEmpty(numPedido) && !string.IsNullOrEmpty(clave))
                {
                    var resultado = await servicioConsultaPedidos.ConsultarEstadisticaMensual(numPedido, clave, 3);

                    if (resultado != null)
                    {
                        if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                        {
                            return resultado;
                        }
                        else if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = resultado.MensajeProceso;
                        }
                        
                        throw new Exception(resultado?.MensajeProceso ?? "Error al consultar estadística mensual");
                    }
                    else
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorConsultaPedidos -> ConsultarEstadisticaMensual: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Microservicio de Consulta Resumen de Saldos
        /// </summary>
        /// <param name="diasAtras"></param>
        /// <returns></returns>
        public async Task<ResumenSaldoRespuestaDto> ConsultarResumenSaldos(short diasAtras)
        {
            // Only ClaveCliente is checked; UdnCliente is sent as read, even when null or empty.
            // diasAtras is passed on unchanged, with no range check.
            try
            {
                var clave = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
                var udn = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente;

                if (!string.IsNullOrEmpty(clave))
                {
                    var resultado = await servicioConsultaPedidos.ConsultarResumenSaldos(udn, clave, diasAtras, 3);

                    if (resultado != null)
                    {
                        if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                        {
                            return resultado;
                        }
                        else if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = resultado.MensajeProceso;
                        }
                        
                        throw new Exception(resultado?.MensajeProceso ?? "Error al consultar resumen saldos");
                    }
                    else
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministrarConsultaPedidos -> ConsultarResumenSaldos: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Microservicio de Consulta Resumen de Saldos
        /// </summary>
        /// <param name="diasAtras"></param>
        /// <param name="claveEstatus"></param>
        /// <returns></returns>
        public async Task<SaldoRespuestaDto> ConsultarSaldos(short diasAtras, string claveEstatus)
        {
            // Requires udn, clave and claveEstatus. The service arguments go in the order udn,
            // diasAtras, clave, claveEstatus, and the trailing literal is 1 here instead of 3.
            try
            {
                AdministradorUsuarios localUsuario = AdministradorUsuarios.Instance;
                var udn = localUsuario.UsuarioActual.UdnCliente;
                var clave = localUsuario.UsuarioActual.ClaveCliente;

                if (!String.IsNullOrEmpty(udn) && !String.IsNullOrEmpty(clave) && !String.IsNullOrEmpty(claveEstatus))
                {
                    var resultado = await servicioConsultaPedidos.ConsultarSaldos(udn, diasAtras, clave, claveEstatus, 1);

                    if (resultado != null)
                    {
                        if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                        {
                            return resultado;
                        }
                        else if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = resultado.MensajeProceso;
                        }
                        
                        throw new Exception(resultado?.MensajeProceso ?? "Error al consultar resumen saldos");
                    }
                    else
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception ex)
            {
                // Log lines from this method carry the AdministradorUsuarios -> ConsultarSaldos
                // label, and ConsultarPromociones logs under the same label.
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarSaldos: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Microservicio de Consulta a Cargos de Cancelación 
        /// </summary>
        /// <returns></returns>
        public async Task<CargosCancelacionRespuestaDto> ConsultarCargosCancelacion()
        {
            // Cancellation charges for the current user. Both keys are required, and responses are
            // handled the same way as the other queries: Correcto is returned, and Invalido
            // records its message.
            try
            {
                AdministradorUsuarios localUsuario = AdministradorUsuarios.Instance;
                var udn = localUsuario.UsuarioActual.UdnCliente;
                var clave = localUsuario.UsuarioActual.ClaveCliente;

                if (!string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(clave))
                {
                    var resultado = await servicioConsultaPedidos.ConsultarCargosCancelacion(udn, clave, 3);

                    if (resultado != null)
                    {
                        if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                        {
                            return resultado;
                        }
                        else if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = resultado.MensajeProceso;
                        }
                        
                        throw new Exception(resultado?.MensajeProceso ?? "Error al consultar resumen saldos");
                    }
                    else
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorConsultaPedidos -> ConsultarCargosCancelacion: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Obtener encabezados
        /// </summary>
        /// <param name="productos"></param>
        /// <param name="clave"></param>
        /// <returns></returns>
        public List<ItemProductoConsultas> ObtenerEncabezados(List<ItemProductoConsultas> productos, int clave)
        {
            // Flattens products into display rows: for each group a header row comes first,
            // followed by that group's products. The group key depends on clave: 1, 3, 8 and 16
            // group by FechaCancelacion, 2 by FechaCompromiso, and 9, 10 and 11 by NumeroPedido.
            // Any other clave leaves lista empty, so the result is an empty list. Any failure,
            // including a null productos, returns null.
            try
            {
                List<ItemProductoConsultas> listaCompleta = new List<ItemProductoConsultas>();
                List<ItemProductoConsultas> lista = new List<ItemProductoConsultas>();

                switch (clave)
                {
                    case 3:
                    case 8:
                    case 1:
                    case 16:
                        // DistinctBy keeps the first item for each key in source order. Groups
                        // therefore appear in the order the products were sorted, and that first
                        // item supplies the header's copied fields.
                        lista = productos.DistinctBy(x => x.FechaCancelacion).ToList();
                        break;
                    case 2:
                        lista = productos.DistinctBy(x => x.FechaCompromiso).ToList();
                        break;
                    case 10:
                    case 11:
                        lista = productos.DistinctBy(x => x.NumeroPedido).ToList();
                        break;
                    case 9:
                        lista = productos.DistinctBy(x => x.NumeroPedido).ToList();
                        break;
                }
                

                // Example with clave 3, where p1 and p2 are cancelled on date A and p3 on date B:
                // the result is headerA, p1, p2, headerB, p3. Products whose key is null form
                // their own group, keyed null.
                foreach (var item in lista)
                {
                    // A header that failed to build is added as null, so consumers of this list
                    // must tolerate null entries.
                    listaCompleta.Add(obtenerEncabezadoSeguimiento(item, productos, clave));

                    List<ItemProductoConsultas> productosAux = null;

                    // This switch must mirror the one above and the one in
                    // obtenerEncabezadoSeguimiento. If a clave is added to only one of them,
                    // productosAux stays null, AddRange throws, and the whole result becomes null.
                    switch (clave)
                    {
                        case 3:
                        case 8:
                        case 1:
                        case 16:
                            productosAux = productos.Where(x => x.FechaCancelacion == item.FechaCancelacion).ToList();
                            break;
                        case 2:
                            productosAux = productos.Where(x => x.FechaCompromiso == item.FechaCompromiso).ToList();
                            break;
                        case 10:
                        case 11:
                            productosAux = productos.Where(x => x.NumeroPedido == item.NumeroPedido).ToList();
                            break;
                        case 9:
                            productosAux = productos.Where(x => x.NumeroPedido == item.NumeroPedido).ToList();
                            break;
                    }


                    // These are the same products the header just summarized, selected with the
                    // same key.
                    listaCompleta.AddRange(productosAux);
                }

                return listaCompleta;

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentConsultasDetallePedidos -> obtenerEncabezados: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Obtener encabezados
        /// </summary>
        /// <param name="item"></param>
        /// <param name="productos"></param>
        /// <param name="clave"></param>
        /// <returns></returns>
        private ItemProductoConsultas obtenerEncabezadoSeguimiento(ItemProductoConsultas item, List<ItemProductoConsultas> productos, int clave)
        {
            // Builds a summary row for the group that item belongs to, using the same key rules as
            // ObtenerEncabezados. Cantidad and PrecioEstrella are summed over the group. PrecioCF
            // is summed after parsing, except with clave 9, where the first line's PrecioCF is
            // used alone. Example: lines with Cantidad 2 and 3 and PrecioCF "100" and "50" give 5
            // and "150", or 5 and "100" with clave 9. Any exception returns null.
            try
            {
                List<ItemProductoConsultas> lista = new List<ItemProductoConsultas>();

                switch (clave)
                {
                    case 3: 
                    case 8:
                    case 1:
                    case 16:
                    lista = productos.Where(x => x.FechaCancelacion == item.FechaCancelacion).ToList();
                    break;
                    case 2:
                        lista = productos.Where(x => x.FechaCompromiso == item.FechaCompromiso).ToList();
                        break;
                    case 10:
                    case 11:
                        lista = productos.Where(x => x.NumeroPedido == item.NumeroPedido).ToList();
                        break;
                    case 9:
                        lista = productos.Where(x => x.NumeroPedido == item.NumeroPedido).ToList();
                        break;
                }
                

                var cantidadTotalProductos = lista.Sum(z => z.Cantidad);
                // Double.Parse and ToString use the current culture, so price strings must be in a
                // format that culture reads. A null or unreadable price throws, and the header
                // becomes null.
                var precioCFTotal = clave == 9 ? Double.Parse(lista.First().PrecioCF) : lista.Sum(x => Double.Parse(x.PrecioCF));
                var PrecioEstrellaTotal = lista.Sum(x => Double.Parse(x.PrecioEstrella));

                // Asignar guias en caso de que sea OrdenTrabajo
                List<string> guiasEmbarqueArray = null;

                // Only clave 11 puts guides on the header, taken from the first line of the order
                // whose GuiasEmbarque is not null. Every other clave leaves the header's guides
                // null.
                if(clave == 11)
                    guiasEmbarqueArray = lista.Where(x => x.NumeroPedido == item?.NumeroPedido && x.GuiasEmbarque != null).FirstOrDefault()?.GuiasEmbarque;

                // Dates, flags, the discount and the order number are copied from the group's
                // first item. Encabezado marks the row as a header, and it starts unselected.
                ItemProductoConsultas productoEncabezado = new ItemProductoConsultas
                {
                    Cantidad = cantidadTotalProductos,
                    PrecioCF = (precioCFTotal).ToString(),
                    PrecioEstrella = (PrecioEstrellaTotal).ToString(),
                    FechaCancelacion = item.FechaCancelacion,
                    FechaPedido = item.FechaPedido,
                    FechaEntrega = item.FechaEntrega,
                    FechaCompromiso = item.FechaCompromiso,
                    SeCancela = item.SeCancela,
                    ProximoCancelar = item.ProximoCancelar,
                    Encabezado = true,
                    Seleccionado = false,
                    DescuentoCliente = item.DescuentoCliente,
                    NumeroPedido = item.NumeroPedido,
                    HoraCancelacion = item?.HoraCancelacion,
                    GuiasEmbarque = guiasEmbarqueArray
                };

                return productoEncabezado;

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en obtenerEncabezadoSeguimiento -> obtenerEncabezadoSeguimiento: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Obtener el detalle de seguimiento de un estatus.
        /// </summary>
        /// <param name="estatusPedido"></param>
        /// <returns></returns>
        public async Task<List<ItemProductoConsultas>> ObtenerDetalleSeguimiento(Enumerados.EnumEstatusPedidos estatusPedido)
        {
            // Reads ListaEstatusPedidos when it is cached, and otherwise runs ConsultarPedidos
            // first. A bucket filled by the last load returns its lines, while a bucket the
            // service never reported returns null. A status with no bucket throws inside the try
            // and returns the empty list created here.
            List<ItemProductoConsultas> listConsultas = new List<ItemProductoConsultas>();
            try
            {
                if (ListaEstatusPedidos != null)
                {
                    listConsultas = ListaEstatusPedidos.FirstOrDefault(arg => arg.ClaveEstatusPedido == (int)estatusPedido).DetallePedido;
                }
                else
                {
                    // If ConsultarPedidos returns false, the cache stays null, so the next lookup
                    // throws into the catch and the empty list is returned.
                    await ConsultarPedidos();

                    listConsultas = ListaEstatusPedidos.FirstOrDefault(arg => arg.ClaveEstatusPedido == (int)estatusPedido).DetallePedido;
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return listConsultas;
        }

        /// <summary>
        /// Microservicio de Consulta Resumen de Promociones
        /// </summary>
        /// <param name="diasAtras"></param>
        /// <returns></returns>
        public async Task<ResumenSaldoRespuestaDto> ConsultarResumenPromociones(short diasAtras)
        {
            // Works like ConsultarResumenSaldos, but for promotions. Only ClaveCliente is checked;
            // UdnCliente and diasAtras are sent as read.
            try
            {
                var clave = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
                var udn = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente;

                if (!string.IsNullOrEmpty(clave))
                {
                    var resultado = await servicioConsultaPedidos.ConsultarResumenPromociones(udn, clave, diasAtras, 3);

                    if (resultado != null)
                    {
                        if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                        {
                            return resultado;
                        }
                        else if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = resultado.MensajeProceso;
                        }
                        
                        throw new Exception(resultado?.MensajeProceso ?? "Error al consultar resumen saldos");
                    }
                    else
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministrarConsultaPedidos -> ConsultarResumenSaldos: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Microservicio de Consulta de Promociones
        /// </summary>
        /// <param name="diasAtras"></param>
        /// <param name="claveEstatus"></param>
        /// <returns></returns>
        public async Task<SaldoRespuestaDto> ConsultarPromociones(short diasAtras, string claveEstatus)
        {
            // Uses the same validation, argument order and trailing literal 1 as ConsultarSaldos,
            // and returns the Correcto response or null after logging.
            try
            {
                AdministradorUsuarios localUsuario = AdministradorUsuarios.Instance;
                var udn = localUsuario.UsuarioActual.UdnCliente;
                var clave = localUsuario.UsuarioActual.ClaveCliente;

                if (!String.IsNullOrEmpty(udn) && !String.IsNullOrEmpty(clave) && !String.IsNullOrEmpty(claveEstatus))
                {
                    var resultado = await servicioConsultaPedidos.ConsultarPromociones(udn, diasAtras, clave, claveEstatus, 1);

                    if (resultado != null)
                    {
                        if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                        {
                            return resultado;
                        }
                        else if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = resultado.MensajeProceso;
                        }
                        
                        throw new Exception(resultado?.MensajeProceso ?? "Error al consultar resumen saldos");
                    }
                    else
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarSaldos: " + ex.Message);
            }
            return null;
        }
        #endregion

        #region Metodos privados

        /// <summary>
        /// Crear lista de estatus por perfil.
        /// </summary>
        /// <returns></returns>
        private List<ItemEstatusPedido> CrearEstatusTipoCliente(Enumerados.TipoEntrega tipoEntrega)
        {
            // Builds zero-valued buckets, in the order added. Star users outside the call center
            // get ExistenciasInmediatas, PromocionDestacada, PedidoEnCreacion and
            // ProgramacionProductos. Star call-center users get PedidoEnCreacion,
            // PedidoEnCapturaCC, both integrated statuses and ProgramacionProductos. Non-star
            // call-center users get the two integrated statuses for home delivery, and
            // ExistenciasInmediatas and PromocionDestacada otherwise. Other users get those last
            // two. Star wholesalers also get PreciosMayoreo, and every call-center user also gets
            // PicoPlaca.
            List<ItemEstatusPedido> listConsultasTodas = new List<ItemEstatusPedido>();

            try
            {
                // These conditions cover all four combinations of EsEstrella and EsCallCenter, so
                // exactly one profile branch runs.
                if (AdministradorUsuarios.Instance.EsEstrella && !AdministradorUsuarios.Instance.EsCallCenter)
                {
                    listConsultasTodas.Add(new ItemEstatusPedido
                    {
                        CantidadTotalProductos = 0,
                        ImporteTotalProductos = 0,
                        ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.ExistenciasInmediatas
                    });

                    listConsultasTodas.Add(new ItemEstatusPedido
                    {
                        CantidadTotalProductos = 0,
                        ImporteTotalProductos = 0,
                        ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PromocionDestacada
                    });

                    listConsultasTodas.Add(new ItemEstatusPedido
                    {
                        CantidadTotalProductos = 0,
                        ImporteTotalProductos = 0,
                        ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PedidoEnCreacion
                    });

                    listConsultasTodas.Add(new ItemEstatusPedido
                    {
                        CantidadTotalProductos = 0,
                        ImporteTotalProductos = 0,
                        ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.ProgramacionProductos
                    });
                }
                else if (AdministradorUsuarios.Instance.EsEstrella && AdministradorUsuarios.Instance.EsCallCenter)
                {
                    listConsultasTodas.Add(new ItemEstatusPedido
                    {
                        CantidadTotalProductos = 0,
                        ImporteTotalProductos = 0,
                        ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PedidoEnCreacion
                    });

                    listConsultasTodas.Add(new ItemEstatusPedido
                    {
                        CantidadTotalProductos = 0,
                        ImporteTotalProductos = 0,
                        ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PedidoEnCapturaCC
                    });

                    listConsultasTodas.Add(new ItemEstatusPedido
                    {
                        CantidadTotalProductos = 0,
                        ImporteTotalProductos = 0,
                        ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PedidoIntegradoATienda
                    });

                    listConsultasTodas.Add(new ItemEstatusPedido
                    {
                        CantidadTotalProductos = 0,
                        ImporteTotalProductos = 0,
                        ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PedidoIntegradoAEntregaDomicilio
                    });

                    listConsultasTodas.Add(new ItemEstatusPedido
                    {
                        CantidadTotalProductos = 0,
                        ImporteTotalProductos = 0,
                        ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.ProgramacionProductos
                    });
                }
                else if (!AdministradorUsuarios.Instance.EsEstrella)
                {
                    if (AdministradorUsuarios.Instance.EsCallCenter)
                    {
                        // The delivery type comes from the summary response, and only this
                        // non-star call-center branch depends on it.
                        if (AdministradorUsuarios.EsEntregaDomicilio((int)tipoEntrega))
                        {
                            listConsultasTodas.Add(new ItemEstatusPedido
                            {
                                CantidadTotalProductos = 0,
                                ImporteTotalProductos = 0,
                                ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PedidoIntegradoATienda
                            });

                            listConsultasTodas.Add(new ItemEstatusPedido
                            {
                                CantidadTotalProductos = 0,
                                ImporteTotalProductos = 0,
                                ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PedidoIntegradoAEntregaDomicilio
                            });
                        }
                        else
                        {
                            listConsultasTodas.Add(new ItemEstatusPedido
                            {
                                CantidadTotalProductos = 0,
                                ImporteTotalProductos = 0,
                                ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.ExistenciasInmediatas
                            });

                            listConsultasTodas.Add(new ItemEstatusPedido
                            {
                                CantidadTotalProductos = 0,
                                ImporteTotalProductos = 0,
                                ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PromocionDestacada
                            });
                        }


                    }
                    else
                    {
                        listConsultasTodas.Add(new ItemEstatusPedido
                        {
                            CantidadTotalProductos = 0,
                            ImporteTotalProductos = 0,
                            ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.ExistenciasInmediatas
                        });

                        listConsultasTodas.Add(new ItemEstatusPedido
                        {
                            CantidadTotalProductos = 0,
                            ImporteTotalProductos = 0,
                            ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PromocionDestacada
                        });
                    }
                }

                // PreciosMayoreo is appended after the profile buckets. A missing Datos throws,
                // and the catch returns the buckets added so far.
                if (AdministradorUsuarios.Instance.EsEstrella && AdministradorUsuarios.Instance.UsuarioActual.Datos.TipoCliente == Enumerados.TipoCliente.Mayorista)
                {
                    listConsultasTodas.Add(new ItemEstatusPedido
                    {
                        CantidadTotalProductos = 0,
                        ImporteTotalProductos = 0,
                        ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PreciosMayoreo
                    });
                }

                // Every call-center user, star or not, gets PicoPlaca as the last bucket.
                if (AdministradorUsuarios.Instance.EsCallCenter)
                {
                    listConsultasTodas.Add(new ItemEstatusPedido
                    {
                        CantidadTotalProductos = 0,
                        ImporteTotalProductos = 0,
                        ClaveEstatusPedido = (int)Enumerados.EnumEstatusPedidos.PicoPlaca
                    });
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            // Never null. After an exception it holds the partial list built before the failure.
            return listConsultasTodas;
        }

        /// <summary>
        ///  Ordenar en base al estatus del pedido.
        /// </summary>
        /// <param name="listConsultas"></param>
        /// <param name="estatusPedido"></param>
        private void ordenarPorEstatus(ref List<ItemProductoConsultas> listConsultas, int estatusPedido)
        {
            // Replaces the caller's variable, through ref, with a new ordered list. Dates are
            // parsed with the current culture from the yyyy/MM/dd strings that
            // convertirAModeloConsultas writes. A null or unreadable date, or a null list, throws,
            // and the caller keeps its unsorted list (or null).
            try
            {
                switch (estatusPedido)
                {
                    // Newest cancellation date first.
                    case (int)Enumerados.EnumEstatusPedidos.PedidoEnCreacion:
                        listConsultas = listConsultas.OrderByDescending(arg => DateTime.Parse(arg.FechaCancelacion)).ToList();
                        break;
                    // Store and home-delivery integrated orders both sort by order date, newest
                    // first.
                    case (int)Enumerados.EnumEstatusPedidos.PedidoIntegradoATienda:
                        listConsultas = listConsultas.OrderByDescending(arg => DateTime.Parse(arg.FechaPedido)).ToList();
                        break;
                    case (int)Enumerados.EnumEstatusPedidos.PedidoIntegradoAEntregaDomicilio:
                        listConsultas = listConsultas.OrderByDescending(arg => DateTime.Parse(arg.FechaPedido)).ToList();
                        break;
                    // Sorts by commitment date, newest first. A line without a commitment date has
                    // a null FechaCompromiso, which makes the whole sort fail and keeps the
                    // original order.
                    case (int)Enumerados.EnumEstatusPedidos.ExistenciasInmediatas:
                        listConsultas = listConsultas.OrderByDescending(arg => DateTime.Parse(arg.FechaCompromiso)).ToList();
                        break;
                    // The only ascending rule: earliest cancellation date first.
                    case (int)Enumerados.EnumEstatusPedidos.PedidoEnCapturaCC:
                        listConsultas = listConsultas.OrderBy(arg => DateTime.Parse(arg.FechaCancelacion)).ToList();
                        break;
                    // Every other status sorts the same way as PedidoEnCreacion.
                    default:
                        listConsultas = listConsultas.OrderByDescending(arg => DateTime.Parse(arg.FechaCancelacion)).ToList();
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorConsultaPedidos -> OrdenarPorEstatus: " + ex.Message);
            }
        }

        /// <summary>
        /// Convertir a modelo Vista completando información faltante.
        /// </summary>
        /// <param name="productos"></param>
        /// <returns></returns>
        private List<ItemProductoConsultas> convertirAModeloConsultas(List<ProductoPorEstatusDto> productos)
        {
            // Turns service records into view items one at a time, adding data from a product
            // lookup by ClaveProducto and a contact lookup by ClaveContacto. An exception on any
            // item discards the whole batch and returns null. ConsultarPedidos then stores that
            // null as the bucket's DetallePedido.
            try
            {
                List<ItemProductoConsultas> listConsultas = new List<ItemProductoConsultas>();

                foreach (var producto in productos)
                {
                    // When the product is not found, Imagen falls back to the record's own image
                    // with spaces removed, or to a name built from M_, Code and pn.jpg. Color and
                    // Material are then empty.
                    var productoDetalle = AdministradorProductos.Instance.ObtenerProductoLucene(producto.ClaveProducto);

                    var contactoDto = AdministradorContactos.Instance.ObtenerContacto(producto.ClaveContacto.ToString());

                    // A contact that is found supplies its Nombre. ClaveContacto 0 with no contact
                    // falls back to the current client's own name, and any other unknown contact
                    // leaves the name empty.
                    string nombre = string.Empty;
                    if (contactoDto == null)
                    {
                        if (producto.ClaveContacto == 0)
                        {
                            nombre = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.Nombre;
                        }
                    }
                    else
                    {
                        nombre = contactoDto.Nombre;
                    }

                    // Prices depend on EscaleraDescuentosActiva. When it is off, PrecioCF is the
                    // formatted discounted total and PrecioEstrella the discounted price per unit,
                    // so 300 for 3 units gives 100. When it is on, PrecioCF is the formatted list
                    // Precio and PrecioEstrella the discounted total. Dates use the pattern
                    // yyyy/MM/dd, whose slash becomes the current culture's date separator, and
                    // missing dates stay null. EsSMP is true only when TieneMP is false; a null
                    // TieneMP gives false.
                    var productoConsulta = new ItemProductoConsultas
                    {
                        ClaveProducto = producto.ClaveProducto,
                        Code = producto.Code,
                        CodeModelo = !(string.IsNullOrEmpty(producto.Code.ToString())) ? producto.Code.ToString() : producto.Modelo.ToString(),
                        ClaveTalla = short.Parse(producto.ClaveTalla.ToString()),
                        DescripcionTalla = producto.DescripcionTalla, //Para saber si es hombre o mujer (Talla)
                        PrecioCF = !AdministradorPedidos.Instance.EscaleraDescuentosActiva ? UtileriasDeTexto.FormatoDePrecioNumero(producto.PrecioConDescuentoCliente.ToString()) : UtileriasDeTexto.FormatoDePrecioNumero(producto.Precio.ToString()),
                        PrecioEstrella = !AdministradorPedidos.Instance.EscaleraDescuentosActiva ? ((producto.PrecioConDescuentoCliente / producto.Cantidad)).ToString() : (producto.PrecioConDescuentoCliente).ToString(),
                        DescuentoCliente = (producto.DescuentoCliente).ToString(),
                        FechaPedido = producto.FechaPedido.ToString("yyyy/MM/dd"),
                        FechaCancelacion = producto.FechaCancelacion == null ? null : producto.FechaCancelacion.GetValueOrDefault().ToString("yyyy/MM/dd"),
                        FechaCompromiso = producto.FechaCompromiso == null ? null : producto.FechaCompromiso.GetValueOrDefault().ToString("yyyy/MM/dd"),
                        Cantidad = producto.Cantidad,
                        NumeroPedido = producto.NumeroPedido,
                        PermiteProrroga = producto.PermiteProrroga,
                        Prorroga = producto.Prorroga,
                        SeCancela = producto.SeCancela,
                        ProximoCancelar = producto.ProximoCancelar,
                        SesionPedido = producto.SesionPedido,
                        ClavePromocion = producto.ClavePromocion,
                        Imagen = productoDetalle != null ? productoDetalle.Imagen : (producto?.Imagen == null ? ($"{"M_"}{producto.Code}{"pn.jpg"}") : producto?.Imagen.Replace(" ", string.Empty)),
                        NombreContacto = nombre,
                        Color = productoDetalle != null ? AdministradorProductos.Instance.ObtenerPropiedadProducto(productoDetalle, Enumerados.TipoDatoObtener.Color) : string.Empty,
                        Material = productoDetalle != null ? AdministradorProductos.Instance.ObtenerPropiedadProducto(productoDetalle, Enumerados.TipoDatoObtener.Material) : string.Empty,
                        ClaveContacto = producto.ClaveContacto,
                        EsSMP = !(producto?.TieneMP) ?? false,
                        Vistas = producto?.Vistas == null ? new List<Producto.VistaDto>() : producto.Vistas,
                        CantidadTotalUnidades = producto.CantidadTotalUnidades,
                        HoraCancelacion = producto?.HoraCancelacion,                        
                        GuiasEmbarque = producto?.GuiasEmbarque
                    };

                    listConsultas.Add(productoConsulta);
                }

                return listConsultas;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorConsultaPedidos -> ConsultarDetallePedidoMovil: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Microservicio de Consutlas de Ventas por periodo.
        /// </summary>
        /// <param name="fechaInicio"></param>
        /// <param name="fechaFin"></param>
        /// <returns></returns>
        public async Task<VentasPorPeriodoRespuestaDto> ConsultarVentasPorPeriodo(string fechaInicio, string fechaFin)
        {
            // Unlike the other queries, it validates neither the user keys nor the dates; the
            // strings are passed as given, with the trailing literal 1. A null response skips the
            // throw and returns null with no log line. A non-Correcto response is logged and
            // returns null, with UltimoMensajeError set on Invalido.
            try
            {
                AdministradorUsuarios localUsuario = AdministradorUsuarios.Instance;
                var clave = localUsuario.UsuarioActual.ClaveCliente;
                var numPedido = localUsuario.UsuarioActual.UdnCliente;

                var resultado = await servicioConsultaPedidos.ConsultarVentasPorPeriodo(numPedido, clave, fechaInicio, fechaFin, 1);

                if (resultado != null)
                {
                    if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        return resultado;
                    }
                    else if (resultado?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = resultado.MensajeProceso;
                    }
                    throw new Exception(resultado?.MensajeProceso ?? "Error al consultar ventas por periodo");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorConsultaPedidos -> ConsultarVentasPorPeriodo: " + ex.Message);
            }
            return null;
        }
        #endregion
    }
}
