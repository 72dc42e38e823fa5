/*
 * Holds one customer's order session in a process-wide singleton and wraps the remote order
 * service calls around it: starting a session, reserving products, handling shortages, adding size
 * or model replacements, cancelling, confirming, and paying. Each service response is turned into
 * ItemProductoPedido entries and sorted into PedidoActual's lists (Reservados, EnBusqueda,
 * NoDisponible, YaExistentes, Similares). The money and quantity properties re-read those lists on
 * every access. Almost every service wrapper follows one pattern: return the response when
 * EstatusProceso is Correcto, copy MensajeProceso into the static UltimoMensajeError when it is
 * Invalido, otherwise throw, catch, write to the console and return null. Calls depend on order:
 * InicializarPedido sets the session key that reservation, confirmation and keep-alive calls send,
 * and PagoActual must be filled by a caller before the purchase-order, shipping and card-payment
 * methods run.
 */
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.BL.Pedidos.Dto;
using NorvaTor.Core.Datos;
using static NorvaTor.Core.Datos.DocumentoBancosDto;
using static NorvaTor.Core.Datos.DocumentoMensualidades;
using NorvaTor.Core.Datos.InformacionPedidoCreada;
using NorvaTor.Core.Utilerias;
using Newtonsoft.Json;
using NorvaTor.Core.BL.Cambios.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// The constructor is private, so this class is only reachable through Instance. Every screen
    /// therefore reads and writes the same PedidoActual, PagoActual, session key and commission
    /// fields. Whatever one caller leaves behind is seen by the next, until LimpiarSesionPedido or
    /// a new reservation replaces it.
    /// </summary>
    public class AdministradorPedidos
    {
        /// <summary>
        /// Created lazily by the Instance getter and kept afterwards; no code in this class sets it
        /// back to null.
        /// </summary>
        private static AdministradorPedidos instance = null;
        /// <summary>
        /// Lock object for the Instance getter, so two threads reading it at the same time cannot
        /// both see null and build two managers.
        /// </summary>
        private static readonly object padlock = new object();
        /// <summary>
        /// Client for the order service; all remote calls in this class go through it, except the
        /// pick-up branch lookup (usuarioServicios) and the bank document downloads
        /// (AdministradorComun).
        /// </summary>
        private ServicioPedidos servicioPedidos;
        private ServicioUsuarios usuarioServicios;
        /// <summary>
        /// Assigned once from AdministradorUsuarios.Instance in the constructor and used for the
        /// Autenticado checks and the current user's keys in the session and reservation calls.
        /// </summary>
        private AdministradorUsuarios usuarios;
        private CBRepositorio repositorio;

        /// <summary>
        /// Public delegate slots that other code assigns; no method in this class invokes any of
        /// them.
        /// </summary>
        public Action<RegalosPorPromocionDto> AccionSiguientePromocionStellar;
        public Action RecargarInformacionPedido;
        public Action<PaqueteriaDto> SeleccionarPaqueteria;
        public Action<string> AccionSeleccionarBanco;
        public Action<string> AccionSeleccionarPromocion;
        public Action habilitarBotones;
        public bool regresarAInicioDesdePickUp = false;

        /// <summary>
        /// Return request and product list stored for other code. RegistrarDevolucion takes its
        /// request as a parameter and does not read this field.
        /// </summary>
        public RegistrarDevolucionSolicitudDto RegistrarDevolucionDto;
        public List<ProductosDevolucionDto> ProductosDevolucion;
        /// <summary>
        /// Backing list for ProductosReservadosSeleccionado. Its getter overwrites this list from
        /// PedidoActual.Reservados on every read, so a value stored through the setter only lasts
        /// until the next get.
        /// </summary>
        private List<ItemProductoPedido> productosReservadosSeleccionados;
        /// <summary>
        /// Backing list for ProductosBusquedaSeleccionado, rebuilt from PedidoActual.EnBusqueda on
        /// every read of the property, in the same way as the reserved list.
        /// </summary>
        private List<ItemProductoPedido> productosBusquedaSeleccionado;

        /// <summary>
        /// Return-reason identifier kept as a string; it starts at "0" and no method in this class
        /// changes it.
        /// </summary>
        public string motivoDevolucionId = "0";

        /// <summary>
        /// Besides returning the single manager, every read clears the static UltimoMensajeError.
        /// An error text must therefore be read through the class name before anything touches
        /// Instance again. That includes DesctoCliente and ObtenerDatosTarjeta, which read Instance
        /// internally.
        /// </summary>
        public static AdministradorPedidos Instance
        {
            get
            {
                lock (padlock)
                {
                    AdministradorPedidos.UltimoMensajeError = String.Empty;

                    // Creation happens inside the lock, so the constructor runs at most once even
                    // when the first reads race.
                    if (instance == null)
                    {
                        instance = new AdministradorPedidos();
                    }

                    return instance;
                }
            }
        }



        public bool mostrarDialogoConfirmarPedido = true;
        /// <summary>
        /// Only wires collaborators; no order state is set here. PedidoActual and PagoActual stay
        /// null until a reservation, CrearPedidoActualDeSeguimiento or a caller fills them.
        /// </summary>
        private AdministradorPedidos()
        {
            repositorio = CBRepositorio.Instance;
            servicioPedidos = new ServicioPedidos();
            usuarios = AdministradorUsuarios.Instance;
            usuarioServicios = new ServicioUsuarios();
        }

        #region Propiedades
        public List<BeneficioCuponDto> ListaPromocionesCupones { get; set; }

        /// <summary>
        /// Switches several rules. When false, both reservation methods refresh client data before
        /// calling the service, and DesctoCliente treats TotalDescuentoCliente as a line total.
        /// When true, that discount is multiplied by the reserved quantity, and
        /// obtenerListaProductosConfirmados sums Importe instead of PrecioEspecial times quantity.
        /// It is also sent to the purchase-order and card-payment services.
        /// </summary>
        public bool EscaleraDescuentosActiva { get; set; }

        /// <summary>
        /// Bank chosen for card payment. ObtenerDatosTarjeta dereferences it when the user is CCN,
        /// so it must be set before that call in that case.
        /// </summary>
        public BancoDto BancoActual { get; set; }

        public List<BancoDto> ListaDeBancosDisponibles { get; set; }

        public List<MensualidadBancoDto> ListaMensualidades { get; set; }

        /// <summary>
        /// Instalment plan chosen for card payment. ObtenerDatosTarjeta reads its Mensualidad for
        /// CCN users without a null check. ConfirmarPedidoPagadoMovil sends it as a byte, or 0 when
        /// this is null.
        /// </summary>
        public MensualidadBancoDto MensualidadActual { get; set; }

        /// <summary>
        /// Commission values are written together by AsignarDatosComisionBancaria.
        /// ConfirmarPedidoPagadoMovil copies ImporteComisionTarjeta into OtrosCargos and this
        /// percentage into PorcentajeRecuperacionCliente.
        /// </summary>
        public decimal PorcentajeComisionTarjeta { get; set; }

        public decimal ImporteComisionTarjeta { get; set; }

        /// <summary>
        /// Amount that AsignarDatosComisionBancaria also writes into the purchase order's
        /// TotalPorPagar, which is what the card payment finally charges.
        /// </summary>
        public decimal MontoTotalTarjeta { get; set; }

        public decimal MontoTotalTarjetaAnterior { get; set; }

        public Enumerados.FormaPagoOrden FormaDePago { get; set; }

        /// <summary>
        /// Read from the "ReintentosCargosBanco" parameter on every access, not cached. int.Parse
        /// throws if the stored value is missing or not a whole number, and nothing here catches
        /// that.
        /// </summary>
        public int IntentosPago => int.Parse(AdministradorComun.Instance.ObtenerValorDeParametros("ReintentosCargosBanco"));

        public int IntentoActual { get; set; }

        /// <summary>
        /// Each read rebuilds the list from PedidoActual.Reservados by keeping selected items and
        /// projecting them into new ItemProductoPedido objects. Editing the returned items does not
        /// change the order. If the rebuild fails, for example when there is no order, the previous
        /// list is returned unchanged.
        /// </summary>
        public List<ItemProductoPedido> ProductosReservadosSeleccionado
        {
            get
            {
                obtenerListaReservado();
                return productosReservadosSeleccionados;
            }
            set => productosReservadosSeleccionados = value;
        }

        public bool ejecutarFragmentBackStack { get; set; } = false;

        public bool regresarAInicio { get; set; } = false;

        /// <summary>
        /// Each read refilters PedidoActual.EnBusqueda for selected items. The list is new but the
        /// items are the same objects held by the order, unlike the reserved list.
        /// </summary>
        public List<ItemProductoPedido> ProductosBusquedaSeleccionado
        {
            get
            {
                obtenerListaBusqueda();
                return productosBusquedaSeleccionado;
            }
            set => productosBusquedaSeleccionado = value;
        }

        /// <summary>
        /// Holds the last Invalido service message, or the stage-prefixed error from
        /// ConfirmarPedidoPagadoMovil. It is static so it can be read without the Instance getter,
        /// which empties it.
        /// </summary>
        public static string UltimoMensajeError { get; private set; }
        public bool EsPagarDespues { get; set; }

        /// <summary>
        /// Filled only by ObtenerPromocionRegalos on success, and reset by LimpiarSesionPedido.
        /// </summary>
        public List<RegalosPorPromocionDto> listaPromocionesProgramaStellar { get; set; }

        /// <summary>
        /// Gift cancellations queued for the next confirmation. CrearDtoConfirmarPedido attaches
        /// this list and then sets the field to null in its finally block, so each queued list is
        /// sent at most once.
        /// </summary>
        public List<AlternativaCanceladoMovilDto> listaRegalosACancelar { get; set; }

        /// <summary>
        /// Payment context (folios, pending alternatives, shipping choice, address, purchase order)
        /// read by the purchase-order, shipping, antifraud and payment methods. None of them
        /// creates it, so a caller must assign it first.
        /// </summary>
        public PagoGlobal PagoActual { get; set; }

        /// <summary>
        /// Card brand used by GenerarDtoAntifraude as is, and mapped to a text code by
        /// ObtenerDatosTarjeta.
        /// </summary>
        public Enumerados.TipoTarjeta TarjetaSeleccionada { get; set; }

        /// <summary>
        /// Server session key taken from InicializarPedido. It is zero after LimpiarSesionPedido,
        /// which makes MantenerActivaSesionPedido refuse to call the service.
        /// </summary>
        public long SesionPedidoActual { get; set; }

        /// <summary>
        /// Set from the InicializarPedido response; the other delivery fields below are only stored
        /// here.
        /// </summary>
        public Enumerados.TipoEntrega TipoEntrega { get; set; }

        public Enumerados.TipoEntrega TipoEntregaAnterior { get; set; }

        public SucursalOcurreDto sucursalAnteriorOcurre { get; set; }

        public NorvaTor.Core.BL.Usuarios.Dto.SucursalesPorCiudadDto sucursalAnteriorPickUp { get; set; }

        public DireccionDto direccionAnterior { get; set; }
        public DireccionDto direccionPaqueteriaAnterior { get; set; }

        /// <summary>
        /// Current order with its item lists. ReservarAlternativas replaces it wholesale.
        /// ReservarAlternativasExistentes and AgregarASimilares extend it in place.
        /// CancelarReservado replaces its reserved and similar lists.
        /// </summary>
        public PedidoGlobal PedidoActual { get; set; }

        public List<ItemProductoPedido> ProductosConfirmados { get; set; }

        public int ContadorTiempo { get; set; }

        /// <summary>
        /// Price before discounts of non-gift units with a positive reserved quantity: selected
        /// reserved items plus selected similars. For example, reserved 150.00 × 2 and 80.00 × 1
        /// plus a selected similar at 60.00 × 1 give 440.00. Gifts are left out here and added back
        /// by TotalPago through TotalRegalo.
        /// </summary>
        public decimal SubTotal
        {
            get
            {
                decimal subTotal = 0;

                // The property rebuilds its list on each read, so it is read once into a local.
                var reservados = ProductosReservadosSeleccionado;

                if (reservados != null)
                {
                    reservados.Where(x => x.CantidadReservada > 0 && !x.EsRegalo).ToList().ForEach(y =>
                    {
                        subTotal += y.PrecioVenta * y.CantidadReservada;
                    });
                }

                // PedidoActual itself is not null-checked, so SubTotal needs an active order; only
                // the Similares list may be null.
                var similares = PedidoActual.Similares;

                if (similares != null)
                {
                    similares.Where(x => x.CantidadReservada > 0 && !x.EsRegalo && x.Seleccionado).ToList().ForEach(y =>
                    {
                        subTotal += y.PrecioVenta * y.CantidadReservada;
                    });
                }

                return subTotal;
            }
        }

        /// <summary>
        /// Price of reserved gift lines only (EsRegalo with a positive reserved quantity). Similars
        /// are not included. For example, one gift at 50.00 × 1 gives 50.00.
        /// </summary>
        public decimal TotalRegalo
        {
            get
            {
                decimal subTotal = 0;

                if (ProductosReservadosSeleccionado != null)
                {
                    ProductosReservadosSeleccionado.Where(x => x.CantidadReservada > 0 && x.EsRegalo).ToList().ForEach(y =>
                    {
                        subTotal += y.PrecioVenta * y.CantidadReservada;
                    });
                }

                return subTotal;
            }
        }

        /// <summary>
        /// Product savings: Ahorro times reserved quantity for every reserved line with a positive
        /// quantity, gifts included, plus selected similars. For example, Ahorro 10.00 × 2 gives
        /// 20.00.
        /// </summary>
        public decimal DesctoProducto
        {
            get
            {
                decimal desctoProducto = 0;

                if (ProductosReservadosSeleccionado != null)
                {
                    ProductosReservadosSeleccionado.Where(x => x.CantidadReservada > 0).ToList().ForEach(y =>
                    {
                        desctoProducto += y.Ahorro * y.CantidadReservada;
                    });
                }

                if (PedidoActual.Similares != null)
                {
                    PedidoActual.Similares.Where(x => x.CantidadReservada > 0 && x.Seleccionado).ToList().ForEach(y =>
                    {
                        desctoProducto += y.Ahorro * y.CantidadReservada;
                    });
                }

                return desctoProducto;
            }
        }

        /// <summary>
        /// For example, SubTotal 440, DesctoCliente 40, DesctoProducto 20, Tax 30 and TotalRegalo
        /// 50 give 460 when ClavePais is not 1, and 430 when it is 1, because tax is then left out.
        /// </summary>
        public decimal TotalPago
        {
            get
            {
                decimal varPagoTotal = 0;

                // Only the current user's ClavePais decides whether PedidoActual.Tax is included.
                // UsuarioActual and its address data must not be null here.
                if (AdministradorUsuarios.Instance.UsuarioActual.Datos.DomicilioCliente.ClavePais != 1)
                    varPagoTotal = (SubTotal - DesctoCliente - DesctoProducto) + (PedidoActual?.Tax ?? 0);
                else
                    varPagoTotal = SubTotal - DesctoCliente - DesctoProducto;

                // Gift value is added after the discounts have been subtracted, so gifts raise the
                // amount even though SubTotal left them out.
                varPagoTotal += TotalRegalo;

                return varPagoTotal;
            }
        }

        /// <summary>
        /// TotalPago minus PedidoActual.Tax, read without a null check, so an active order is
        /// required.
        /// </summary>
        public decimal TotalNoTax
        {
            get
            {
                decimal varPagoTotalNoTax = 0;

                varPagoTotalNoTax = TotalPago - (PedidoActual.Tax);

                return varPagoTotalNoTax;
            }
        }

        /// <summary>
        /// Unit count used for shipping. A promotion line that has sub-products counts the sum of
        /// their CantidadProductosPromocion instead of its own quantity. For example, a promotion
        /// reserved once with sub-products of 2 and 1 adds 3; a plain line reserved twice adds 2;
        /// the total is 5. Similars are not counted.
        /// </summary>
        public int CantidadTotalParaPaqueteriaPagarAhora
        {
            get
            {
                int varCantidad = 0;

                var procededentes = ProductosReservadosSeleccionado.Where(x => x.CantidadReservada > 0 && x.Seleccionado);

                foreach (var producto in procededentes)
                {
                    if (producto.Promocion && producto.Productos?.Count > 0)
                    {
                        varCantidad += producto.Productos.Sum(x => x.CantidadProductosPromocion);
                        continue;
                    }

                    varCantidad += producto.CantidadReservada;
                }
                return varCantidad;
            }
        }

        /// <summary>
        /// Reserved units of selected lines plus selected similars. Unlike SubTotal,
        /// PedidoActual.Similares is read without a null check.
        /// </summary>
        public int CantidadTotal
        {
            get
            {
                int varCantidad = 0;
                varCantidad = ProductosReservadosSeleccionado.Where(x => x.CantidadReservada > 0 && x.Seleccionado).Sum(y => y.CantidadReservada);
                varCantidad += PedidoActual.Similares.Where(x => x.CantidadReservada > 0 && x.Seleccionado).Sum(y => y.CantidadReservada);
                return varCantidad;
            }
        }

        /// <summary>
        /// Returns 0 when there is no order. Otherwise it adds each line's TotalDescuentoCliente
        /// for reserved lines and selected similars with a positive quantity.
        /// </summary>
        public decimal DesctoCliente
        {
            get
            {
                decimal desctoCliente = 0;
                if (PedidoActual != null)
                {
                    if (ProductosReservadosSeleccionado != null)
                    {
                        ProductosReservadosSeleccionado.Where(x => x.CantidadReservada > 0).ToList().ForEach(y =>
                        {
                            // With the discount ladder off, TotalDescuentoCliente is taken as the
                            // whole-line amount; with it on, it is a per-unit amount. For example,
                            // 12.50 on a line of 2 adds 12.50 or 25.00. Reading Instance here also
                            // clears UltimoMensajeError.
                            desctoCliente += !Instance.EscaleraDescuentosActiva
                            ? y.TotalDescuentoCliente
                            : (y.TotalDescuentoCliente * y.CantidadReservada);
                        });
                    }

                    if (PedidoActual.Similares != null)
                    {
                        PedidoActual.Similares.Where(x => x.CantidadReservada > 0 && x.Seleccionado).ToList().ForEach(y =>
                        {
                            desctoCliente += !Instance.EscaleraDescuentosActiva
                            ? y.TotalDescuentoCliente
                            : (y.TotalDescuentoCliente * y.CantidadReservada);
                        });
                    }
                }

                return desctoCliente;
            }
        }

        /// <summary>
        /// Keeps the timer most recently created by IniciarContador, so PararContador can stop it.
        /// </summary>
        System.Timers.Timer contadorTiempo { get; set; }
        #endregion

        #region Metodos
        /// <summary>
        /// Decides whether the gifts alert should show. When AplicaPromocionRegalo is set, it
        /// counts the gifts across all promotions: a total above zero gives true, and zero gifts or
        /// an empty promotion list gives false.
        /// </summary>
        public bool ValidarMostrarAlertaPremiosProgramaStellar(ObtenerPromocionRegalosRespuestaDto promociones)
        {
            try
            {
                if (promociones != null && promociones.AplicaPromocionRegalo)
                {
                    if (promociones.Promociones?.Count > 0)
                    {

                        // Every promotion must have a non-null Regalos list for this count to
                        // succeed; a failure ends in the catch block.
                        int cantidadRegalos = promociones.Promociones.Sum(x => x.Regalos.Count);

                        if (cantidadRegalos > 0)
                        {
                            return true;
                        }

                        return false;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> ValidarMostrarAlertaPremiosProgramaStellar: " + ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Builds a tracking order from the pending alternatives in PagoActual. An order is created
        /// only when none exists. Each pending item is marked selected, given a reserved quantity
        /// equal to Cantidad, and appended to Reservados.
        /// </summary>
        public void CrearPedidoActualDeSeguimiento()
        {
            try
            {
                if (PedidoActual == null)
                {
                    PedidoActual = new PedidoGlobal();
                    PedidoActual.Reservados = new List<ItemProductoPedido>();
                }

                if (PagoActual?.AlternativasPorPagar?.Count > 0)
                {
                    // The call is not idempotent. A second call appends the same items again and
                    // adds their units again to CantidadTotalParaPaqueteria. The items in
                    // PagoActual are themselves modified (Seleccionado, CantidadReservada) before
                    // being added.
                    for (int i = 0; i < PagoActual?.AlternativasPorPagar?.Count; i++)
                    {
                        var item = PagoActual?.AlternativasPorPagar[i];
                        item.Seleccionado = true;
                        item.CantidadReservada = item.Cantidad;
                        // Explicit cast to ItemProductoPedido. If an element cannot be converted,
                        // the cast throws, the catch block logs it, and the items added before it
                        // remain.
                        PedidoActual.Reservados.Add((ItemProductoPedido)item);
                        PedidoActual.CantidadTotalParaPaqueteria += item.CantidadTotalUnidades;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> CrearPedidoActualSeguimiento: " + ex.Message);
            }
        }

        /// <summary>
        /// Makes sure an empty order exists, then returns the NumeroPedido of every pending
        /// alternative in list order. Repeats are kept. Returns null when PagoActual has no pending
        /// alternatives.
        /// </summary>
        public List<string> CrearFoliosSeguimiento()
        {
            try
            {
                if (PedidoActual == null)
                {
                    PedidoActual = new PedidoGlobal();
                    PedidoActual.Reservados = new List<ItemProductoPedido>();
                }

                if (PagoActual?.AlternativasPorPagar?.Count > 0)
                {
                    return PagoActual.AlternativasPorPagar.Select(x => x.NumeroPedido).ToList();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> CrearFoliosSeguimiento: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Sums Cantidad × PrecioVenta. Only when that total is exactly zero does it sum Cantidad ×
        /// PrecioCF instead. For example, two lines of quantity 1 with PrecioVenta 0 and PrecioCF
        /// "99.90" and "10" give 109.90.
        /// </summary>
        public decimal ObtenerPrecioTotalProductos(List<ItemProductoConsultas> productos)
        {
            try
            {
                decimal total = 0;

                productos.ForEach(x =>
                {
                    total += x.Cantidad * x.PrecioVenta;
                });

                if (total == 0)
                {
                    productos.ForEach(x =>
                    {
                        // decimal.Parse follows the current culture. A null or unreadable PrecioCF
                        // throws, and the method returns 0 from its catch block.
                        total += x.Cantidad * decimal.Parse(x.PrecioCF);
                    });
                }

                return total;

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> ObtenerPrecioTotalProductos: " + ex.Message);
            }
            return 0;
        }
        /// <summary>
        /// Builds the antifraud payload. Names, address parts, account, email, amount, expiry and
        /// card number each pass through Rijndael.Encrypt. Country keys, card brand and device type
        /// are sent as they are. There is no try/catch, so a null PagoActual, DireccionEnvio or
        /// OrdenCompra raises an exception to the caller.
        /// </summary>
        public DatosAntifraudePagoDto GenerarDtoAntifraude(string nombre, string apellidos, string email, string anio, string mes, string numeroTarjeta, Enumerados.TipoDispositivo dispositivo)
        {
            // Billing and shipping fields are both filled from
            // PagoActual.DireccionEnvio.DomicilioEntrega, and both person names come from the same
            // nombre and apellidos. FreightAmount is the order's TotalPorPagar written with
            // ToString. ExpirationDate is the year and month joined with no separator, unlike the
            // "mes/anio" format used by ObtenerDatosTarjeta.
            DatosAntifraudePagoDto datosAntifraude = new DatosAntifraudePagoDto()
            {
                BillingPersonFirstName = Utilerias.Rijndael.Encrypt(nombre),
                BillingPersonLastName = Utilerias.Rijndael.Encrypt(apellidos),
                ShippingPersonFirstName = Utilerias.Rijndael.Encrypt(nombre),
                ShippingPersonLastName = Utilerias.Rijndael.Encrypt(apellidos),
                BillingAddressCountry = PagoActual.DireccionEnvio.DomicilioEntrega.ClavePais,
                BllingAddressHouseNumber = Utilerias.Rijndael.Encrypt(PagoActual.DireccionEnvio.DomicilioEntrega.Numero),
                BillingAddressPostalCode = Utilerias.Rijndael.Encrypt(PagoActual.DireccionEnvio.DomicilioEntrega.CodigoPostal),
                BillingAddressStreet = Utilerias.Rijndael.Encrypt(PagoActual.DireccionEnvio.DomicilioEntrega.Calle),
                BillingAddressStateProvince = Utilerias.Rijndael.Encrypt(PagoActual.DireccionEnvio.DomicilioEntrega.Estado),
                BillingAddressCity = Utilerias.Rijndael.Encrypt(PagoActual.DireccionEnvio.DomicilioEntrega.Ciudad),
                ShippingAddressCountry = PagoActual.DireccionEnvio.DomicilioEntrega.ClavePais,
                ShippingAddressHouseNumber = Utilerias.Rijndael.Encrypt(PagoActual.DireccionEnvio.DomicilioEntrega.Numero),
                ShipppingAddressPostalCode = Utilerias.Rijndael.Encrypt(PagoActual.DireccionEnvio.DomicilioEntrega.CodigoPostal),
                ShippingAddressStreet = Utilerias.Rijndael.Encrypt(PagoActual.DireccionEnvio.DomicilioEntrega.Calle),
                ShippingAddressStateProvince = Utilerias.Rijndael.Encrypt(PagoActual.DireccionEnvio.DomicilioEntrega.Estado),
                ShippingAddressCity = Utilerias.Rijndael.Encrypt(PagoActual.DireccionEnvio.DomicilioEntrega.Ciudad),
                AccountID = Utilerias.Rijndael.Encrypt(AdministradorUsuarios.Instance.UsuarioActual?.ClaveCliente ?? string.Empty),
                EmailAddress = Utilerias.Rijndael.Encrypt(email),
                FreightAmount = Utilerias.Rijndael.Encrypt(PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString()),
                TipoTarjeta = TarjetaSeleccionada,
                //Payment/Transaction
                ExpirationDate = Utilerias.Rijndael.Encrypt(anio + mes),
                TipoDeDispositivo = dispositivo,
                NumeroTarjeta = Utilerias.Rijndael.Encrypt(numeroTarjeta)
            };

            return datosAntifraude;
        }

        /// <summary>
        /// Turns a gift into an order line. The reserved quantity equals the requested quantity and
        /// Resultado is OK, so the line is treated like a fully reserved product. ClaveContacto is
        /// fixed to 0, and the gift's Precio becomes PrecioVenta, which TotalRegalo later adds up.
        /// A null gift is logged and gives null.
        /// </summary>
        public ItemProductoPedido ConvertirDtoStellarAModelo(AlternativaRegaloDto regalo, bool seleccionado = true)
        {
            try
            {
                return new ItemProductoPedido
                {
                    EsRegalo = true,
                    CantidadSolicitada = regalo.CantidadSolicitada,
                    CantidadReservada = regalo.CantidadSolicitada,
                    ClaveContacto = 0,
                    ClaveTalla = regalo.ClaveTalla,
                    Seleccionado = seleccionado,
                    ClaveProducto = regalo.ClaveProducto,
                    Code = regalo.Code,
                    DescripcionTalla = regalo.DescripcionTalla,
                    PrecioVenta = regalo.Precio,
                    Resultado = Enumerados.ResultadoReservadoAlternativa.OK,

                };

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> convertirDtoStellarAModelo: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns each confirmation result's Folio as text, or null when PagoActual has no
        /// confirmation results.
        /// </summary>
        public List<string> obtenerFoliosPedido()
        {
            try
            {
                if (PagoActual?.RespuestaConfirmar?.Count > 0)
                {
                    return new List<string>(PagoActual.RespuestaConfirmar.Select(x => x.Folio.ToString()).ToList());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> obtenerFoliosPedido: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Builds the confirmation request from the selected order lines, the queued gift
        /// cancellations and the session key. If something fails, the partly filled object is
        /// returned instead of null.
        /// </summary>
        public ConfirmarPedidoMovilDto CrearDtoConfirmarPedido()
        {
            ConfirmarPedidoMovilDto ConfirmarPedidoDto = new ConfirmarPedidoMovilDto();

            try
            {
                // convertirModeloADtoConfirmar returns null on its own failure, so Alternativas
                // can be null in the request.
                var alternativas = convertirModeloADtoConfirmar();

                ConfirmarPedidoDto.Alternativas = alternativas;
                ConfirmarPedidoDto.AlternativasRegaloCancelar = listaRegalosACancelar;
                ConfirmarPedidoDto.ClaveSesionPedido = SesionPedidoActual;

                return ConfirmarPedidoDto;

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> CrearDtoConfirmarPedido :" + ex.Message);
            }
            finally
            {
                // Runs on success and on failure alike, after the return value has been built. The
                // request keeps its reference to the gift list, while the field is emptied so the
                // same cancellations are not queued for the next confirmation.
                listaRegalosACancelar = null;
            }

            return ConfirmarPedidoDto;
        }

        /// <summary>
        /// Builds a cancellation line for a gift as a promotion of type ProductoReservado with
        /// contact 0. The cancelar flag lets the same shape also express keeping the gift.
        /// </summary>
        public AlternativaCanceladoMovilDto ConvertirRegaloARegaloCancelar(AlternativaRegaloDto regalo, int cantidadReservada, bool cancelar = true)
        {
            try
            {
                return new AlternativaCanceladoMovilDto()
                {
                    Producto = regalo.ClaveProducto != "0" ? regalo.ClaveProducto : regalo.Code,
                    ClaveTalla = regalo.ClaveTalla,
                    DescripcionTalla = regalo.DescripcionTalla,
                    Promocion = true,
                    CantidadReservada = cantidadReservada,
                    Cancelar = cancelar,
                    ClaveContacto = 0,
                    TipoReservado = Enumerados.EnumTipoProducto.ProductoReservado
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> ConvertirRegaloARegaloCancelar: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Builds the cancellation request. Every non-header reserved line is listed, search items
        /// the caller passes are listed with their requested quantity, and every suggested size or
        /// similar model of the search items is added. If anything fails, the request is returned
        /// with whatever was set before the error.
        /// </summary>
        public CancelarReservadoMovilDto CrearDtoCancelarAlternativas(List<ItemProductoPedido> alternativasBusquedaNoSeleccionadas)
        {
            CancelarReservadoMovilDto cancelarReservadoMovilDto = new CancelarReservadoMovilDto();

            try
            {
                List<AlternativaCanceladoMovilDto> alternativas = new List<AlternativaCanceladoMovilDto>();
                List<AlternativaPedidoDto> alternativasBusqueda = new List<AlternativaPedidoDto>();

                if (PedidoActual.Reservados?.Count > 0)
                {
                    foreach (var alternativa in PedidoActual.Reservados)
                    {
                        if (!alternativa.Encabezado)
                        {
                            alternativas.Add(new AlternativaCanceladoMovilDto
                            {
                                CantidadReservada = alternativa.CantidadReservada,
                                ClaveContacto = alternativa.ClaveContacto,
                                Cancelar = !alternativa.Seleccionado,
                                Producto = alternativa.ClaveProducto,
                                ClaveTalla = alternativa.ClaveTalla,
                                DescripcionTalla = alternativa.DescripcionTalla,
                                Promocion = alternativa.Promocion,
                                ReservadoForaneo = alternativa.ReservadoForaneo >= DateTime.Now.AddDays(-1),
                                TipoReservado = Enumerados.EnumTipoProducto.ProductoReservado
                            });
                        }
                    }
                }

                if (alternativasBusquedaNoSeleccionadas?.Count > 0)
                {
                    foreach (var alternativa in alternativasBusquedaNoSeleccionadas)
                    {
                        alternativasBusqueda.Add(new AlternativaPedidoDto
                        {
                            Producto = alternativa.ClaveProducto,
                            ClaveTalla = alternativa.ClaveTalla,
                            DescripcionTalla = alternativa.DescripcionTalla,
                            CantidadSolicitada = alternativa.CantidadSolicitada,
                        });
                    }
                }

                // Similar entries are appended after the reserved lines. Both use the same list
                // type and are told apart by TipoReservado.
                alternativas.AddRange(ObtenerCancelarSimilares());

                cancelarReservadoMovilDto.Alternativas = alternativas;
                cancelarReservadoMovilDto.AlternativasBusqueda = alternativasBusqueda;
                cancelarReservadoMovilDto.ClaveSesionPedido = SesionPedidoActual;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> CrearDtoCancelarAlternativas: " + ex.Message);
            }

            return cancelarReservadoMovilDto;
        }

        /// <summary>
        /// Produces one cancellation line for each suggested size and each similar model of every
        /// search item. A line whose copy is not selected is sent with Cancelar true. Any exception
        /// discards the lines collected so far and returns an empty list.
        /// </summary>
        public List<AlternativaCanceladoMovilDto> ObtenerCancelarSimilares()
        {
            List<AlternativaCanceladoMovilDto> alternativas = new List<AlternativaCanceladoMovilDto>();
            try
            {
                foreach (var producto in PedidoActual.EnBusqueda)
                {
                    if (producto?.TallasSugeridas?.Count > 0)
                    {
                        foreach (var item in producto.TallasSugeridas)
                        {
                            // Size entries are typed ProductoSimilarTalla and model entries
                            // ProductoSimilarModelo, so the service can tell them apart from
                            // reserved lines.
                            var modelo = ConvertirTallaDisponibleAItemProductoPedido(producto, item);

                            alternativas.Add(new AlternativaCanceladoMovilDto
                            {
                                CantidadReservada = modelo.CantidadReservada,
                                ClaveContacto = modelo.ClaveContacto,
                                Cancelar = !modelo.Seleccionado,
                                Producto = modelo.ClaveProducto,
                                ClaveTalla = modelo.ClaveTalla,
                                DescripcionTalla = modelo.DescripcionTalla,
                                Promocion = modelo.Promocion,
                                ReservadoForaneo = modelo.ReservadoForaneo >= DateTime.Now.AddDays(-1),
                                TipoReservado = Enumerados.EnumTipoProducto.ProductoSimilarTalla
                            });
                        }
                    }

                    if (producto?.ProductosSimilares?.Count > 0)
                    {
                        foreach (var item in producto.ProductosSimilares)
                        {
                            // The model conversion returns null when it fails, and such entries
                            // are skipped rather than sent.
                            var modelo = ConvertirSimilarAItemProductoPedido(producto, item);

                            if (modelo != null)
                            {
                                alternativas.Add(new AlternativaCanceladoMovilDto
                                {
                                    CantidadReservada = modelo.CantidadReservada,
                                    ClaveContacto = modelo.ClaveContacto,
                                    Cancelar = !modelo.Seleccionado,
                                    Producto = modelo.ClaveProducto,
                                    ClaveTalla = modelo.ClaveTalla,
                                    DescripcionTalla = modelo.DescripcionTalla,
                                    Promocion = modelo.Promocion,
                                    ReservadoForaneo = modelo.ReservadoForaneo >= DateTime.Now.AddDays(-1),
                                    TipoReservado = Enumerados.EnumTipoProducto.ProductoSimilarModelo
                                });
                            }
                        }
                    }
                }

                return alternativas;

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> CrearDtoCancelarAlternativas: " + ex.Message);
            }

            return new List<AlternativaCanceladoMovilDto>();
        }

        /// <summary>
        /// Starts a one-second System.Timers.Timer whose Elapsed event calls the given handler.
        /// That event fires on a thread-pool thread, so UI work in the handler must be moved to the
        /// UI thread. Each call creates a new timer and only keeps the newest one, so call
        /// PararContador first or an older timer keeps firing.
        /// </summary>
        public void IniciarContador(Action<object, EventArgs> tiempo)
        {
            try
            {

                System.Timers.Timer contador = new System.Timers.Timer();
                // The handler's Invoke method is bound as the Elapsed handler and receives the
                // timer as sender along with its ElapsedEventArgs.
                contador.Elapsed += tiempo.Invoke;
                contador.Interval = 1000;
                contador.Enabled = true;
                contadorTiempo = contador;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> IniciarContador: " + ex.Message);
            }
        }

        /// <summary>
        /// Stops the most recent timer. The reference is kept and the timer is not disposed, so
        /// calling this twice is harmless, and a later IniciarContador simply replaces it.
        /// </summary>
        public void PararContador()
        {
            try
            {
                if (contadorTiempo != null)
                {
                    contadorTiempo.Stop();
                    contadorTiempo.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> PararContador: " + ex.Message);
            }
        }
        #endregion

        #region Acceso Servicios
        /// <summary>
        /// Starts a new server order session for the authenticated user and stores its key and
        /// delivery type. On any failure it returns null. UltimoMensajeError is only set when the
        /// service answers Invalido; an unauthenticated user gets null with no message.
        /// </summary>
        public async Task<InicializarPedidoMovilRespuestaDto> InicializarPedido()
        {
            // Runs before the try block. The previous session, order and queued gift data are
            // cleared even when initialising then fails, leaving SesionPedidoActual at 0.
            LimpiarSesionPedido();

            try
            {
                if (usuarios.Autenticado)
                {
                    var udnCliente = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente;
                    var respuesta = await servicioPedidos.InicializarPedido(usuarios.UsuarioActual.ClaveCliente,
                        udnCliente, usuarios.UsuarioActual.PaisCliente, 1);

                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        SesionPedidoActual = respuesta.ClaveSesionPedido;
                        TipoEntrega = respuesta.TipoEntrega;
                        return respuesta;
                    }
                    else
                    {
                        if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuesta.MensajeProceso;
                        }
                        throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar contactos");
                    }
                }
                throw new Exception("El usuario no estáutenticado.");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> InicializarPedido: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Reserves the requested products and sorts each result into a brand-new order. Lines
        /// fully reserved (OK or ReservadoForaneo) go to Reservados, NegadoBusqueda to EnBusqueda,
        /// YaExiste to YaExistentes, and the rest to NoDisponible. The work runs through Task.Run
        /// on a thread pool thread. Failures give a null result.
        /// </summary>
        public Task<PedidoGlobal> ReservarAlternativas(List<AlternativaPedidoMovilDto> listaAlternativas)
        {
            return Task.Run(async () =>
            {
                try
                {
                    if (!usuarios.Autenticado)
                    {
                        throw new Exception("El usuario no estáutenticado.");
                    }

                    // When the discount ladder is off, client data is refreshed before reserving;
                    // with it on, this step is skipped.
                    if (!instance.EscaleraDescuentosActiva)
                    {
                        await AdministradorUsuarios.Instance.ConsultarDatosCliente();
                    }

                    var respuesta = await servicioPedidos.ReservarAlternativasMovil(SesionPedidoActual,
                        listaAlternativas, 0);

                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        var pedido = new PedidoGlobal();
                        pedido.PorcentajeDescuentoCliente = respuesta.PorcentajeDescuentoCliente;

                        foreach (var alternativa in respuesta.Alternativas)
                        {
                            // Results with an empty ClaveProducto are dropped without being placed
                            // in any list.
                            if (!string.IsNullOrEmpty(alternativa.ClaveProducto))
                            {
                                var producto = CrearItemProducto(alternativa);

                                // A partial reservation is split in two. For example, 5 requested
                                // and 3 reserved gives a reserved line with CantidadSolicitada 3.
                                // A copy with 0 reserved and 2 requested goes to EnBusqueda when
                                // the result is NegadoBusqueda, and to NoDisponible otherwise. A
                                // partial result never reaches YaExistentes.
                                if (alternativa.CantidadReservada != alternativa.CantidadSolicitada && alternativa.CantidadReservada > 0)
                                {
                                    int faltantes = alternativa.CantidadSolicitada - alternativa.CantidadReservada;
                                    producto.CantidadSolicitada = alternativa.CantidadReservada;
                                    pedido.Reservados.Add(producto);
                                    //Se dejó clonado el producto para poder regresar a busqueda los faltantes
                                    var itemCopiaFaltantes = producto.Clone();
                                    itemCopiaFaltantes.CantidadReservada = 0;
                                    itemCopiaFaltantes.CantidadSolicitada = faltantes;

                                    if (alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.NegadoBusqueda)
                                    {
                                        pedido.EnBusqueda.Add(itemCopiaFaltantes);
                                    }
                                    else
                                    {
                                        pedido.NoDisponible.Add(itemCopiaFaltantes);
                                    }
                                    continue;
                                }

                                if (alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.OK
                                    || alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.ReservadoForaneo)
                                {
                                    pedido.Reservados.Add(producto);
                                    continue;
                                }

                                if (alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.NegadoBusqueda)
                                {
                                    pedido.EnBusqueda.Add(producto);
                                    continue;
                                }

                                if (producto.YaExiste)
                                {
                                    pedido.YaExistentes.Add(producto);
                                    continue;
                                }
                                else
                                {
                                    pedido.NoDisponible.Add(producto);
                                }
                            }
                        }

                        // Replaces the whole order, so any earlier Similares or YaExistentes are
                        // discarded. The rounding below only touches reserved lines.
                        PedidoActual = pedido;
                        PedidoActual.Reservados.ForEach(obj =>
                        {
                            // Rounding uses MidpointRounding.AwayFromZero, so 12.345 becomes
                            // 12.35, where the default rounding would give 12.34.
                            obj.Importe = Math.Round(obj.Importe, 2, MidpointRounding.AwayFromZero);
                            obj.PrecioEspecial = Math.Round(obj.PrecioEspecial, 2, MidpointRounding.AwayFromZero);
                            obj.TotalDescuentoCliente = Math.Round(obj.TotalDescuentoCliente, 2, MidpointRounding.AwayFromZero);
                            // The text prices are parsed as double and written back with ToString,
                            // both using the current culture. A null or empty value becomes "0".
                            obj.PrecioCF = Math.Round(double.Parse(string.IsNullOrEmpty(obj?.PrecioCF) ? "0" : obj.PrecioCF), 2, MidpointRounding.AwayFromZero).ToString();
                            obj.PrecioVenta = Math.Round(obj.PrecioVenta, 2, MidpointRounding.AwayFromZero);
                            obj.PrecioEstrella = Math.Round(double.Parse(string.IsNullOrEmpty(obj?.PrecioEstrella) ? "0" : obj.PrecioEstrella), 2, MidpointRounding.AwayFromZero).ToString();
                            obj.Ahorro = Math.Round(obj.Ahorro, 2, MidpointRounding.AwayFromZero);
                        });
                        // Search items are numbered 1, 2, 3… in list order. AgregarASimilares
                        // links similar entries to a search item through this number (IndiceBase
                        // matching IndicePadreBase).
                        int indiceBusqueda = 0;
                        PedidoActual?.EnBusqueda?.ForEach(obj =>
                        {
                            obj.IndicePadreBase = ++indiceBusqueda;
                        });
                        // The returned order is the same object now stored in PedidoActual.
                        return pedido;
                    }
                    else
                    {
                        if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuesta?.MensajeProceso;
                        }
                        throw new Exception(respuesta?.MensajeProceso ?? "Error al procesar la solicitud");
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

                return null;
            });
        }

        public async Task<ConsultarDireccionEnvioClienteRespuestaDto> ConsultarDireccionEnvioCliente()
        {
            try
            {
                var udnCliente = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente;
                var codigoCliente = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;

                if (!string.IsNullOrEmpty(udnCliente) && !string.IsNullOrEmpty(codigoCliente))
                {
                    var respuestaConsulta = await servicioPedidos.ConsultarDireccionEnvioCliente(udnCliente, codigoCliente, "0.0.0.0", 3);

                    if (respuestaConsulta?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        return respuestaConsulta;
                    }

                    if (respuestaConsulta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuestaConsulta.MensajeProceso;
                    }

                    throw new Exception(respuestaConsulta?.MensajeProceso ?? "Error en ConsultarDireccionEnvioCliente");
                }
                throw new Exception("Uno o má valores no son váidos");

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarDireccionEnvioCliente: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Second reservation pass for products already present in another order. The YaExistentes
        /// lines are re-sent with VerificarYaExiste false, and the results are merged into the
        /// current order instead of replacing it. With no such lines, it returns the current order
        /// without calling the service.
        /// </summary>
        public Task<PedidoGlobal> ReservarAlternativasExistentes()
        {
            return Task.Run(async () =>
            {
                try
                {
                    if (!usuarios.Autenticado)
                    {
                        throw new Exception("El usuario no estáutenticado.");
                    }

                    if (PedidoActual == null)
                    {
                        throw new Exception("No existe el pedido actual");
                    }

                    if (PedidoActual.YaExistentes.Count == 0)
                    {
                        System.Console.WriteLine("No hay productos ya existentes en otro pedido.");
                        return PedidoActual;
                    }

                    // Sending false stops the service from reporting these lines as already
                    // existing again.
                    var listaAlternativas = ItemProductosADto(PedidoActual.YaExistentes, false);

                    if (!instance.EscaleraDescuentosActiva)
                    {
                        await AdministradorUsuarios.Instance.ConsultarDatosCliente();
                    }

                    var respuesta = await servicioPedidos.ReservarAlternativasMovil(SesionPedidoActual, listaAlternativas, 1);

                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        // The list is only emptied after a successful reply, so on failure the
                        // lines stay available for another attempt.
                        PedidoActual.YaExistentes.Clear();

                        foreach (var alternativa in respuesta.Alternativas)
                        {
                            if (!string.IsNullOrEmpty(alternativa.ClaveProducto))
                            {
                                var producto = CrearItemProducto(alternativa);

                                // Same split as the first pass: for example, 4 requested and 1
                                // reserved adds a reserved line of 1 and a copy with 3 requested
                                // to EnBusqueda or NoDisponible.
                                if (alternativa.CantidadReservada != alternativa.CantidadSolicitada && alternativa.CantidadReservada > 0)
                                {
                                    int faltantes = alternativa.CantidadSolicitada - alternativa.CantidadReservada;
                                    producto.CantidadSolicitada = alternativa.CantidadReservada;
                                    PedidoActual.Reservados.Add(producto);
                                    //Se dejó clonado el producto para poder regresar a busqueda los faltantes
                                    var itemCopiaFaltantes = producto.Clone();
                                    itemCopiaFaltantes.CantidadReservada = 0;
                                    itemCopiaFaltantes.CantidadSolicitada = faltantes;

                                    if (alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.NegadoBusqueda)
                                    {
                                        PedidoActual.EnBusqueda.Add(itemCopiaFaltantes);
                                    }
                                    else
                                    {
                                        PedidoActual.NoDisponible.Add(itemCopiaFaltantes);
                                    }
                                    continue;
                                }

                                if (alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.OK
                                    || alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.ReservadoForaneo)
                                {
                                    PedidoActual.Reservados.Add(producto);
                                    continue;
                                }

                                if (alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.NegadoBusqueda)
                                {
                                    PedidoActual.EnBusqueda.Add(producto);
                                    continue;
                                }

                                // This pass has no YaExistentes branch; every result other than
                                // reserved or search goes to NoDisponible.
                                PedidoActual.NoDisponible.Add(producto);
                            }
                        }

                        // The rounding runs over every reserved line, including those already
                        // rounded by the first pass; rounding an already rounded value leaves it
                        // unchanged.
                        PedidoActual.Reservados.ForEach(obj =>
                        {
                            obj.Importe = Math.Round(obj.Importe, 2, MidpointRounding.AwayFromZero);
                            obj.PrecioEspecial = Math.Round(obj.PrecioEspecial, 2, MidpointRounding.AwayFromZero);
                            obj.TotalDescuentoCliente = Math.Round(obj.TotalDescuentoCliente, 2, MidpointRounding.AwayFromZero);
                            obj.PrecioCF = Math.Round(double.Parse(string.IsNullOrEmpty(obj?.PrecioCF) ? "0" : obj.PrecioCF), 2, MidpointRounding.AwayFromZero).ToString();
                            obj.PrecioVenta = Math.Round(obj.PrecioVenta, 2, MidpointRounding.AwayFromZero);
                            obj.PrecioEstrella = Math.Round(double.Parse(string.IsNullOrEmpty(obj?.PrecioEstrella) ? "0" : obj.PrecioEstrella), 2, MidpointRounding.AwayFromZero).ToString();
                            obj.Ahorro = Math.Round(obj.Ahorro, 2, MidpointRounding.AwayFromZero);
                        });
                        int indiceBusqueda = 0;
                        // Renumbers the whole search list from 1, including items that were there
                        // before this call, so their IndicePadreBase values can change.
                        PedidoActual?.EnBusqueda?.ForEach(obj =>
                        {
                            obj.IndicePadreBase = ++indiceBusqueda;
                        });
                        return PedidoActual;
                    }
                    else
                    {
                        if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuesta.MensajeProceso;
                        }
                        throw new Exception(respuesta?.MensajeProceso ?? "Error al reservar alternativas");
                    }

                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex);
                }

                return null;
            });
        }

        /// <summary>
        /// Sends the cancellation request built from the current order and the given search items.
        /// On success it returns a new order built from the reply, where kept lines are Reservados
        /// and NegadoBusqueda lines are EnBusqueda, both selected. The stored order changes
        /// differently, as described below.
        /// </summary>
        public Task<PedidoGlobal> CancelarReservado(List<ItemProductoPedido> listaAlternativasReservadas, List<ItemProductoPedido> listaAlternativasBusqueda)
        {
            return Task.Run(async () =>
            {
                try
                {
                    if (!usuarios.Autenticado)
                    {
                        throw new Exception("El usuario no estáutenticado.");
                    }

                    // The request is built before the order is changed, so the similar entries
                    // listed in it come from the search items as they were before this call.
                    var alternativas = CrearDtoCancelarAlternativas(listaAlternativasBusqueda);

                    var respuesta = await servicioPedidos.CancelarAlternativasMovil(alternativas, 1);

                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        var pedido = new PedidoGlobal();
                        pedido.PorcentajeDescuentoCliente = respuesta.PorcentajeDescuentoCliente;

                        if (respuesta?.Alternativas != null)
                        {
                            foreach (var alternativa in respuesta.Alternativas)
                            {
                                // Unlike the reservation methods, results here are not filtered on
                                // an empty ClaveProducto.
                                var producto = CrearItemProducto(alternativa);

                                if (alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.OK
                                    || alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.ReservadoForaneo)
                                {
                                    producto.Seleccionado = true;
                                    pedido.Reservados.Add(producto);
                                    continue;
                                }

                                if (alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.NegadoBusqueda)
                                {
                                    producto.Seleccionado = true;
                                    pedido.EnBusqueda.Add(producto);
                                    continue;
                                }

                                pedido.NoDisponible.Add(producto);
                            }
                        }

						// After cancellation the stored order keeps no similar entries.
						PedidoActual.Similares = new List<ItemProductoPedido>();

                        // Only Reservados is taken from the reply. The stored EnBusqueda is
                        // filtered in place to selected non-header items, while the reply's search
                        // results stay in the returned object only.
                        PedidoActual.Reservados = pedido.Reservados;
                        PedidoActual.EnBusqueda = PedidoActual.EnBusqueda.Where(x => !x.Encabezado && x.Seleccionado)
                            .ToList();

                        return pedido;
                    }
                    else
                    {
                        if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuesta.MensajeProceso;
                        }
                        throw new Exception(respuesta?.MensajeProceso ?? "Error al cancelar alternativas");
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

                return null;
            });
        }

        /// <summary>
        /// Cancels a single search request in the current session. It returns the reply on success,
        /// and null when the user is not authenticated or the service fails.
        /// </summary>
        public async Task<DtoRespuesta> CancelarBusqueda(AlternativaPedidoDto alternativa)
        {
            try
            {
                if (usuarios.Autenticado)
                {
                    var respuesta = await servicioPedidos.CancelarBusqueda(SesionPedidoActual, alternativa, 1);
                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al cancelar productos");
                }
                throw new Exception("El usuario no estáutenticado.");
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }

            return null;
        }

        /// <summary>
        /// Fetches gift promotions for the current session and caches them in
        /// listaPromocionesProgramaStellar on success. A failed call leaves the earlier cached
        /// value in place.
        /// </summary>
        public async Task<ObtenerPromocionRegalosRespuestaDto> ObtenerPromocionRegalos()
        {
            try
            {
                if (usuarios.Autenticado)
                {
                    var respuesta = await servicioPedidos.ObtenerPromocionRegalos(SesionPedidoActual, 0);

                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {

                        listaPromocionesProgramaStellar = respuesta.Promociones;

                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al Obtener Promociones");
                }

                throw new Exception("El usuario no estáutenticado.");

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorPedidos -> ObtenerPromocionRegalos: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Cancels the session whose key is passed, not necessarily SesionPedidoActual. A key of 0
        /// or less returns null without calling the service and without a message. On success
        /// PedidoActual must exist, because its similar entries are cleared.
        /// </summary>
        public async Task<DtoRespuesta> CancelarPedido(long claveSesionPedido)
        {
            try
            {
                if (claveSesionPedido > 0)
                {
                    var respuesta = await servicioPedidos.CancelarPedido(claveSesionPedido, 3);

                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        if (PedidoActual.Similares.Count() > 0)
                            PedidoActual.Similares = new List<ItemProductoPedido>();
                        return respuesta;
                    }

                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al cancelar pedido");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> CancelarPedido: " + ex.Message);
            }

            return null;
        }

        public async Task<GenerarOrdenCompraRespuestaDto> GenerarOrdenCompra()
        {
            try
            {
                // Resets the commission fields to zero before anything else. If PagoActual already
                // holds an order, its TotalPorPagar becomes 0 too. AsignarDatosComisionBancaria
                // must therefore be called again after this method, with the real amounts.
                AsignarDatosComisionBancaria(0, 0, 0);

                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                // The three name parts are joined with single spaces, so an empty second surname
                // leaves a trailing space.
                string nombreClienteCompleto = $"{usuario.Datos.DatosCliente.Nombre} {usuario.Datos.DatosCliente.ApellidoPaterno} {usuario.Datos.DatosCliente.ApellidoMaterno}";
                var udn = usuario.UdnCliente;
                var claveCliente = usuario.ClaveCliente;
                int CodigoPais = AdministradorComun.Instance.PaisActualNumerico;
                // The numeric country goes through text into a byte, so a value above 255 throws,
                // and the method returns null from its catch block.
                byte paisSolicitud = byte.Parse(CodigoPais.ToString());
                Enumerados.FormaPagoOrden formaPago = Enumerados.FormaPagoOrden.TarjetaBancaria;
                var direccionIP = "0.0.0.0";

                if (!string.IsNullOrEmpty(claveCliente) && PagoActual?.Folios?.Count > 0 && !string.IsNullOrEmpty(udn))
                {
                    Console.WriteLine("Entro al metodo de convetirModeloPorPagarAAlternativasPorPagar");
                    // Pending alternatives are converted to service form. The conversion returns
                    // null when there are none or when a value in them cannot be parsed.
                    var alternativasPorPagarModelo = convetirModeloPorPagarAAlternativasPorPagar(PagoActual?.AlternativasPorPagar);

                    Console.WriteLine("Entro al metodo de GenerarOrdenCompra");
                    var generarOrdenCompraRespuesta = await servicioPedidos.GenerarOrdenCompra(
                        claveCliente,
                        formaPago,
                        nombreClienteCompleto,
                        paisSolicitud,
                        PagoActual?.Folios,
                        PagoActual?.PaqueteriaSeleccionada,
                        udn,
                        direccionIP,
                        alternativasPorPagarModelo,
                        EscaleraDescuentosActiva,
                        0);

                    if (generarOrdenCompraRespuesta != null && generarOrdenCompraRespuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        return generarOrdenCompraRespuesta;
                    }
                    else
                    {
                        if (generarOrdenCompraRespuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = generarOrdenCompraRespuesta.MensajeProceso;
                        }
                        throw new Exception(generarOrdenCompraRespuesta?.MensajeProceso ?? "Error al generar orden de compra");
                    }
                }
                throw new Exception("Error al generar orden compra");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> GenerarOrdenCompra: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Confirms an already paid order through the PayPal-style path, with a user key read from
        /// the "claveUsuario" parameter. It needs non-empty client, user, business unit and
        /// authorisation values and a non-null folio list; an empty list passes.
        /// </summary>
        public async Task<RegistroOrdenCompraRespuestaDto> ConfirmarPedidoPagado(string autorizacionPaypal, string direccionIP, List<string> listFolios, Enumerados.FormaPagoOrden formaPago,
            decimal importeImpuestoFlete, bool isFacturaRequerida, bool IsPreventa, string MedioSolicitud, string nombreCompletoCliente, byte paisSolicitud,
            PaqueteriaDto paqueteria, DireccionDto direccionFacturacion, List<ItemProductoConsultas> alternativasPorPagarModelo = null)
        {
            try
            {
                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                var claveCliente = usuario.ClaveCliente;
                var claveUsuario = AdministradorComun.Instance.ObtenerValorDeParametros("claveUsuario");
                var udnCliente = usuario.UdnCliente;

                // Converted before the checks, so an unparseable pending item turns into a null
                // list that is still sent along.
                var alternativasPorPagar = convetirModeloPorPagarAAlternativasPorPagar(alternativasPorPagarModelo);

                if (!string.IsNullOrEmpty(claveCliente) && !string.IsNullOrEmpty(claveUsuario) && !string.IsNullOrEmpty(udnCliente) &&
                    !string.IsNullOrEmpty(autorizacionPaypal) && listFolios != null)
                {
                    var respuesta = await servicioPedidos.ConfirmarPedidoPagado(autorizacionPaypal, claveCliente, claveUsuario, direccionIP, listFolios, formaPago,
                        importeImpuestoFlete, isFacturaRequerida, IsPreventa, MedioSolicitud, paisSolicitud, nombreCompletoCliente, paqueteria, udnCliente,
                        direccionFacturacion, alternativasPorPagar, 1);

                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    else
                    {
                        if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuesta.MensajeProceso;
                        }
                        throw new Exception(respuesta?.MensajeProceso ?? "Error al confirmar pedido");
                    }
                }
                throw new Exception("Uno o má valores no son váidos");
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorPedidos -> ConfirmarPedidoPagado: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Sends the confirmation request. On success it copies the current shipping unit count
        /// into PedidoActual.CantidadTotalParaPaqueteria so the shipping step reads a fixed number.
        /// Building the request clears the queued gift cancellations even when the call then fails.
        /// </summary>
        public async Task<ConfirmarPedidoRespuestaDto> ConfirmarPedidoMovil()
        {
            try
            {

                var pedidoDto = CrearDtoConfirmarPedido();

                if (pedidoDto != null)
                {
                    var respuestaConfirmar = await servicioPedidos.ConfirmarPedidoMovil(pedidoDto, 0);

                    if (respuestaConfirmar != null && respuestaConfirmar.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        if (PedidoActual != null)
                        {
                            PedidoActual.CantidadTotalParaPaqueteria = CantidadTotalParaPaqueteriaPagarAhora;
                        }

                        return respuestaConfirmar;
                    }
                    else
                    {
                        if (respuestaConfirmar?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuestaConfirmar.MensajeProceso;
                        }

                        throw new Exception(respuestaConfirmar?.MensajeProceso ?? "Error al confirmar pedido");
                    }
                }
                throw new Exception("Uno o má valores no son váidos");

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorPedidos -> ConfirmarPedidoMovil: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Keep-alive for the current session. With no session (key 0) it returns null without
        /// calling the service.
        /// </summary>
        public async Task<DtoRespuesta> MantenerActivaSesionPedido()
        {
            try
            {
                var sesionPedido = SesionPedidoActual;

                if (sesionPedido > 0)
                {
                    var respuesta = await servicioPedidos.MantenerActivaSesionPedido(sesionPedido, 0);

                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    else
                    {
                        if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuesta.MensajeProceso;
                        }
                        throw new Exception(respuesta?.MensajeProceso ?? "Error al mantener activa la sesió");
                    }
                }

                throw new Exception("Uno o má valores no son váidos");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> MantenerActivaSesionPedido: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Shipping options for a Mexican delivery. A postcode and the client keys are required;
        /// the flag and the trailing number are fixed.
        /// </summary>
        public async Task<ConsultarPaqueteriaRespuestaDto> ConsultarPaqueteriasMex(decimal importeOrden, int unidades, string zipCodeEnvio)
        {
            try
            {
                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                var udn = usuario.UdnCliente;
                var claveCliente = usuario.ClaveCliente;

                if (!string.IsNullOrEmpty(claveCliente) && !string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(zipCodeEnvio))
                {
                    var respuesta = await servicioPedidos.ConsultarPaqueteriasMex(udn, claveCliente, false,
                        importeOrden, unidades, zipCodeEnvio, 1);

                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    else
                    {
                        if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuesta.MensajeProceso;
                        }
                        throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar paqueterís");
                    }
                }
                throw new Exception("Uno o má valores no son váidos");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> ConsultarPaqueteriasMex: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Shipping options for a US delivery, priced from the folios and pending alternatives in
        /// PagoActual. At least one of them must be non-empty, and PagoActual must be set, or the
        /// method returns null.
        /// </summary>
        public async Task<ConsultarPaqueteriaRespuestaDto> ConsultarPaqueteriasUSA(string zipCodeEnvio, decimal importeOrdenNeto)
        {
            try
            {
                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                var udn = usuario.UdnCliente;
                var claveCliente = usuario.ClaveCliente;
                var sesionPedido = SesionPedidoActual;

                var alternativasPorPagarModelo = convetirModeloPorPagarAAlternativasPorPagar(PagoActual.AlternativasPorPagar);
                var pedidosPorPagar = PagoActual.Folios;

                if (((pedidosPorPagar != null && pedidosPorPagar.Count() > 0) || (alternativasPorPagarModelo != null && alternativasPorPagarModelo.Count() > 0)))
                {
                    if (!string.IsNullOrEmpty(claveCliente) && !string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(zipCodeEnvio))
                    {
                        var respuesta = await servicioPedidos.ConsultarPaqueteriasUSA(udn, claveCliente, sesionPedido,
                            zipCodeEnvio, importeOrdenNeto, pedidosPorPagar, alternativasPorPagarModelo, 1);

                        if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                        {
                            return respuesta;
                        }
                        else
                        {
                            if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                            {
                                UltimoMensajeError = respuesta.MensajeProceso;
                            }
                            throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar paqueterís");
                        }
                    }
                    throw new Exception("Uno o má valores no son váidos");
                }
                throw new Exception("Uno o má valores no son váidos");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> ConsultarPaqueteriasUSA: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Asks the service for a new payment folio for the current client; it needs non-empty
        /// business unit and client keys.
        /// </summary>
        public async Task<ConsultarNuevoFolioPagoRespuestaDto> ConsultarNuevoFolioPago()
        {
            try
            {
                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                var udn = usuario.UdnCliente;
                var claveCliente = usuario.ClaveCliente;

                if (!string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(claveCliente))
                {
                    var respuesta = await servicioPedidos.ConsultarNuevoFolioPago(udn, claveCliente, 3);

                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    else
                    {
                        if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuesta.MensajeProceso;
                        }
                        throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar folio");
                    }
                }

                throw new Exception("Uno o má valores no son váidos");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> ConsultarNuevoFolioPago: " + ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Builds the card data for a charge. For CCN users the instalments and bank key come from
        /// MensualidadActual and BancoActual, both required. Other users get "0" instalments and
        /// bank key 0. 3-D Secure is off and its fields are empty strings.
        /// </summary>
        public TarjetaBancariaDto ObtenerDatosTarjeta(string codigoSeguridad, string anio, string mes, string numeroTarjeta)
        {
            try
            {
                // Reading Instance here clears UltimoMensajeError.
                string mensualidades = AdministradorUsuarios.Instance.EsCCN ? Instance.MensualidadActual.Mensualidad.ToString() : "0";

                TarjetaBancariaDto datosTarjetaBancaria = new TarjetaBancariaDto
                {
                    CAVV = "",
                    ClaveBanco = AdministradorUsuarios.Instance.EsCCN ? Instance.BancoActual.ClaveBanco : 0,
                    CodigoSeguridad = codigoSeguridad,
                    ECI = "",
                    Estatus3DSecure = "",
                    FechaExpiracion = $"{mes}/{anio}",
                    NumeroMensualidades = mensualidades,
                    NumeroTarjeta = numeroTarjeta,
                    TipoTarjeta = Instance.TarjetaSeleccionada == Enumerados.TipoTarjeta.Visa ? "VISA" : Instance.TarjetaSeleccionada == Enumerados.TipoTarjeta.Mastercard ? "MC" : "VISA",
                    Utiliza3Dsecure = false,
                    UtilizaMensualidades = int.Parse(mensualidades) != 0 ? true : false,
                    XID = ""
                };

                return datosTarjetaBancaria;

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> obtenerDatosTarjeta: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Stores the card commission and, when PagoActual already holds an order, overwrites its
        /// TotalPorPagar with montoTotal. For example, montoTotal 1030.00 sets TotalPorPagar to
        /// 1030.00, which ConfirmarPedidoPagadoMovil then charges. PagoActual must not be null, as
        /// there is no try/catch.
        /// </summary>
        public void AsignarDatosComisionBancaria(decimal importeComision, decimal porcentajeComision, decimal montoTotal)
        {
            ImporteComisionTarjeta = importeComision;
            PorcentajeComisionTarjeta = porcentajeComision;

            MontoTotalTarjeta = montoTotal;

            if (PagoActual.OrdenCompra != null)
                PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar = MontoTotalTarjeta;
        }

        /// <summary>
        /// Charges the card and registers the paid order. Before the call it writes the commission,
        /// shipping address, recovery percentage, instalments and pending coupons into the stored
        /// purchase order, changing that order in place. A result whose EstatusCargoTarjeta is not
        /// 1 is treated as a failure even when the process itself reports Correcto.
        /// </summary>
        public async Task<RegistroOrdenCompraRespuestaDto> ConfirmarPedidoPagadoMovil(string codigoAutorizacion, TarjetaBancariaDto datosTarjetaBancaria,
            string nombreCompletoCliente, string tipoTarjeta, bool revisarManual, Enumerados.FormaPagoOrden formaPago, string autorizacionPaypal = null)
        {
            // Records how far the method got. The catch block stores it before the error text, so
            // UltimoMensajeError reads like "Convertir Alternativas Pagar | Msg: …".
            string paso = "Inicio";

            try
            {
                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                var claveCliente = usuario.ClaveCliente;
                var claveUsuario = string.Empty;
                var direccionIP = "0.0.0.0";
                var folioPago = PagoActual?.FolioPedidoPagado?.FolioPago;
                var DatosPersonalesDto = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente;
                var paqueteriaSeleccionada = PagoActual.PaqueteriaSeleccionada;
                var folios = PagoActual.Folios;

                var ordenCompraDto = PagoActual.OrdenCompra.OrdenCompra;
                var alternativasPorPagarModelo = default(List<AlternativaPorPagarDto>);

                paso = "Asignación variables";

                //Agregando así los datos para que los use el web service
                ordenCompraDto.OtrosCargos = ImporteComisionTarjeta;
                ordenCompraDto.DireccionEnvioDetalle = PagoActual.DireccionEnvio.DomicilioEntrega;
                ordenCompraDto.PorcentajeRecuperacionCliente = PorcentajeComisionTarjeta;
                ordenCompraDto.MensualidadBanco = MensualidadActual != null ? (byte)MensualidadActual.Mensualidad : (byte)0;
                // Coupons are appended to the order's own list. A retry after a success would
                // append them again; after a failure the coupon list is emptied at the end of this
                // method.
                if (AdministradorPromociones.Instance.listaPromosFinal != null && AdministradorPromociones.Instance.listaPromosFinal.Count > 0)
                {
                    ordenCompraDto.ListaPromocionesCupones.AddRange(AdministradorPromociones.Instance.listaPromosFinal);
                }

                int CodigoPais = AdministradorComun.Instance.PaisActualNumerico;
                byte paisSolicitud = byte.Parse(CodigoPais.ToString());

                var udnCliente = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente;
                // The amount charged is the order's TotalPorPagar as last set by
                // AsignarDatosComisionBancaria.
                decimal importePorPagar = PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar;

                paso = "Convertir Alternativas Pagar";
                alternativasPorPagarModelo = convetirModeloPorPagarAAlternativasPorPagar(PagoActual.AlternativasPorPagar);

                if (!string.IsNullOrEmpty(claveCliente) && folios != null && !string.IsNullOrEmpty(nombreCompletoCliente)
                    && ordenCompraDto != null && !string.IsNullOrEmpty(udnCliente))
                {
                    paso = "WS Confirmar Pedido Pagado";
                    var respuesta = await servicioPedidos.ConfirmarPedidoPagadoMovil(claveCliente, claveUsuario, codigoAutorizacion, datosTarjetaBancaria, direccionIP, folioPago,
                        folios, formaPago, nombreCompletoCliente, paisSolicitud, paqueteriaSeleccionada, importePorPagar, udnCliente,
                        ordenCompraDto, tipoTarjeta, revisarManual, alternativasPorPagarModelo, autorizacionPaypal, EscaleraDescuentosActiva, 0);

                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                    {
                        if (respuesta.EstatusCargoTarjeta != 1)
                        {
                            throw new Exception(respuesta.MensajeProceso);
                        }

                        return respuesta;
                    }
                    else
                    {
                        // An Invalido reply is thrown rather than stored directly, so its message
                        // reaches UltimoMensajeError only through the stage-prefixed text in the
                        // catch block.
                        if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            throw new Exception(respuesta.MensajeProceso);
                        }
                        throw new Exception(respuesta?.MensajeProceso ?? "Respuesta vácia o nula.");
                    }
                }
                paso = "Validar parámetros";
                throw new Exception("Uno o má valores no son váidos");
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorPedidos -> ConfirmarPedidoPagadoMovil: " + ex.Message);
                AdministradorPedidos.UltimoMensajeError = paso + " | Msg: " + ex.Message;
            }

            // Only reached after a failure, because a successful call returns earlier. The pending
            // coupons are discarded, so the next attempt starts without them unless they are added
            // again.
            AdministradorPromociones.Instance.listaPromosFinal = new List<BeneficioCuponDto>();
            return null;
        }

        #endregion

        #region Metodos Auxliares
        /// <summary>
        /// Forgets the session key, the order and the queued gift and promotion data. PagoActual,
        /// the chosen bank, instalments and commission fields are kept.
        /// </summary>
        public void LimpiarSesionPedido()
        {
            SesionPedidoActual = 0;
            PedidoActual = null;
            listaRegalosACancelar = null;
            listaPromocionesProgramaStellar = null;
        }
        #endregion

        #region Conversiones

        /// <summary>
        /// Turns order lines into reservation requests. The line's Importe is sent as Precio and
        /// Estatus is empty. verificarYaExiste is false only for the second pass, which reserves
        /// lines already found in other orders.
        /// </summary>
        public List<AlternativaPedidoMovilDto> ItemProductosADto(List<ItemProductoPedido> productos, bool verificarYaExiste = true)
        {
            List<AlternativaPedidoMovilDto> productosDto = new List<AlternativaPedidoMovilDto>();

            foreach (var item in productos)
            {
                productosDto.Add(new AlternativaPedidoMovilDto()
                {
                    CantidadSolicitada = item.CantidadSolicitada,
                    ClaveContacto = item.ClaveContacto,
                    ClaveTalla = item.ClaveTalla,
                    DescripcionTalla = item.DescripcionTalla,
                    Precio = item.Importe,
                    Producto = item.ClaveProducto,
                    Estatus = String.Empty,
                    VerificarYaExiste = verificarYaExiste
                });
            }
            return productosDto;
        }

        /// <summary>
        /// Builds one confirmation line for each selected reserved, in-search and similar item, in
        /// that order. Cantidad is the requested quantity, so a partly reserved line sends its
        /// reserved amount and its search copy sends the shortfall. A null list in the order makes
        /// it return null.
        /// </summary>
        private List<AlternativaConfirmarPedidoMovilDto> convertirModeloADtoConfirmar()
        {
            try
            {
                var reservados = PedidoActual.Reservados.Where(x => x.Seleccionado).ToList() ?? new List<ItemProductoPedido>();
                var enbusqueda = PedidoActual.EnBusqueda.Where(x => x.Seleccionado).ToList();
                var similares = PedidoActual.Similares.Where(x => x.Seleccionado).ToList() ?? new List<ItemProductoPedido>();

                var alternativasPorPagar = new List<AlternativaConfirmarPedidoMovilDto>();

                //Lista que sirve como base para la iteracion
                reservados.AddRange(enbusqueda);
                reservados.AddRange(similares);

                foreach (var alternativa in reservados)
                {
                    alternativasPorPagar.Add(new AlternativaConfirmarPedidoMovilDto
                    {
                        Cantidad = alternativa.CantidadSolicitada,
                        ClaveContacto = alternativa.ClaveContacto.GetValueOrDefault(),
                        ClaveProducto = alternativa.ClaveProducto,
                        ClaveTalla = alternativa.ClaveTalla,
                        Estatus = alternativa.Resultado
                    });
                }

                return alternativasPorPagar;

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> convertirModeloADtoCnfirmar: " + ex.Message);
            }
            return null;

        }


        /// <summary>
        /// Builds a display list grouped by contact. Each contact gets a header line carrying
        /// totals, followed by its own lines. The first argument is extended in place with the
        /// search lines and the selected similars, so the caller's list grows.
        /// </summary>
        public List<ItemProductoPedido> obtenerListaProductosConfirmados(List<ItemProductoPedido> ProductosReservadosSeleccionado,
            List<ItemProductoPedido> ProductosBusquedaSeleccionado)
        {
            try
            {
                var items = ProductosReservadosSeleccionado;
                items.AddRange(ProductosBusquedaSeleccionado);
                items.AddRange(PedidoActual.Similares.Where(z => z.Seleccionado).ToList());

                // DistinctBy keeps the first line of each contact. The header copies that line's
                // identity fields before the totals overwrite them.
                var grupoContactos = items.DistinctBy(x => x.ClaveContacto).ToList().Select(y => new ItemProductoPedido
                {
                    Encabezado = true,
                    NombreContacto = y.NombreContacto,
                    ClaveContacto = y.ClaveContacto,
                    CantidadSolicitada = y.CantidadSolicitada,
                    PrecioCF = y.PrecioCF,
                    Imagen = y.Imagen,
                    ClaveProducto = y.ClaveProducto,
                    PrecioEstrella = y.PrecioEstrella,
                    ClaveTalla = y.ClaveTalla,
                    DescripcionTalla = y.DescripcionTalla,
                    Code = y.Code,
                    CodeModelo = y.CodeModelo,
                    Importe = y.Importe


                });

                List<ItemProductoPedido> productos = new List<ItemProductoPedido>();

                foreach (var contacto in grupoContactos.ToList().Select(x =>
                {
                    x.Encabezado = true;
                    return x;
                }))
                {
                    var itemsContacto = items.Where(x => x.ClaveContacto == contacto.ClaveContacto).ToList();
                    contacto.CantidadSolicitada = itemsContacto.Sum(x => x.CantidadSolicitada);
                    // Text prices are parsed as double with the current culture and multiplied by
                    // the reserved quantity. A null or unreadable price sends the method to its
                    // catch block, which returns null.
                    contacto.PrecioCF = itemsContacto.Sum(x => double.Parse(x.PrecioCF) * x.CantidadReservada).ToString();
                    contacto.PrecioEstrella = itemsContacto.Sum(x => double.Parse(x.PrecioEstrella) * x.CantidadReservada).ToString();
                    // For example, a contact with lines (PrecioEspecial 100, quantity 2, Importe
                    // 190) and (50, 1, 50) gets 250 with the discount ladder off and 240 with it
                    // on.
                    contacto.Importe = !Instance.EscaleraDescuentosActiva
                        ? itemsContacto.Sum(x => x.PrecioEspecial * x.CantidadReservada)
                        : itemsContacto.Sum(x => x.Importe);

                    productos.Add(contacto);
                    productos.AddRange(itemsContacto);
                }

                return productos;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentConfirmarpedido -> obtenerListaProductosConfirmados: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Loads the bank list through the "Bancos" document. The result is used without a null
        /// check, so a null document reaches the caller as an exception.
        /// </summary>
        public async Task<List<BancoDto>> ObtenerListaBancos()
        {
            var respuesta = await AdministradorComun.Instance.GuardarDocumentos<DocumentoBancosDto>("Bancos", 1, true);

            return respuesta.Bancos;
        }

        /// <summary>
        /// Same as the bank list, for the "BancosMensualidades" document and its instalment plans.
        /// </summary>
        public async Task<List<MensualidadBancoDto>> ObtenerListaBancosMensualidades()
        {
            var respuesta = await AdministradorComun.Instance.GuardarDocumentos<DocumentoMensualidades>("BancosMensualidades", 1, true);

            return respuesta.Mensualidades;
        }

        /// <summary>
        /// Fetches similar models for one search item. Product packages in the reply are unzipped,
        /// deserialised and stored one by one. The similar lines are completed with product data
        /// and left unselected. The same item is returned with ProductosSimilares filled, or
        /// returned unchanged after a failure rather than as null.
        /// </summary>
        public async Task<ItemProductoPedido> ReservarAlternativasSimilares(ItemProductoPedido itemProductoPedido)
        {

            try
            {
                var respuesta = await servicioPedidos.ReservarAlternativasSimilaresMovil(
                        itemProductoPedido.ClaveProducto,
                        SesionPedidoActual,
                        itemProductoPedido.ClaveTalla,
                        itemProductoPedido.DescripcionTalla,
                        itemProductoPedido.Similares,
                        itemProductoPedido.CantidadSolicitada,
                        1);

                if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                {
                    var similiaresProductos = new List<ItemProductoPedido>();

                    foreach (var alt in respuesta?.AlternativasSimilares)
                    {
                        similiaresProductos.Add(CrearItemProducto(alt));
                    }

                    var productos = new List<Producto>();

                    foreach (var productoWeb in respuesta?.AlternativasLucene)
                    {
                        // Each package is a compressed text. An empty result after decompression
                        // is skipped.
                        string productosLucene = NorvaTor.Core.Utilerias.UtileriaGZip.DescomprimirArchivoCadena(productoWeb.EmpaquetadoProductos);

                        if (!string.IsNullOrEmpty(productosLucene))
                        {
                            productos.AddRange(AdministradorProductos.Instance.DeserializarProducto(productosLucene));


                            if (ConfiguracionLocal.Instance.Configuracion.ImprimirLlamada)
                            {
                                // Prints the package as indented JSON only when local
                                // configuration enables ImprimirLlamada.
                                Console.WriteLine(JsonConvert.SerializeObject(JsonConvert.DeserializeObject(productosLucene), Formatting.Indented));
                            }
                        }
                    }

                    if (productos?.Count > 0)
                    {
                        foreach (var p in productos)
                        {
                            await AdministradorProductos.Instance.ActualizarProductoLucene(p);
                        }
                    }

                    foreach (var r in similiaresProductos)
                    {
                        AdministradorProductos.Instance.CompletarInformacionProductos(r, true);
                        // Similar lines start unselected; AgregarASimilares later adds the one the
                        // user picks.
                        r.Seleccionado = false;
                    }

                    itemProductoPedido.ProductosSimilares = similiaresProductos;

                    return itemProductoPedido;
                }
                else
                {
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta?.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al procesar la solicitud");
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> ReservarAlternativasSimilares: " + ex.Message);
            }

            return itemProductoPedido;
        }
        /// <summary>
        /// Adds the user's replacement for a search item to PedidoActual.Similares. A chosen size
        /// (TallaSeleccionada) wins over a chosen model (UltimoSeleccionado); with neither, nothing
        /// changes. Any earlier entry for the same search item is removed first, so one choice
        /// replaces another. Failures are only logged.
        /// </summary>
        public void AgregarASimilares(ItemProductoPedido itemProductoPedido)
        {
            try
            {
                if (itemProductoPedido?.TallasSugeridas?.Count(z => z.TallaSeleccionada) > 0)
                {
                    ///Si el producto ya está modificado, al momento de seleccionar la caja de texto que busca la talla, se crean registros de mas.
                    ItemProductoPedido similarModifcar = null;
                    // An entry matches when it belongs to the same search item (IndiceBase),
                    // contact and base product, and has the Indice stored on a size or similar. If
                    // several match, only the last one found is removed.
                    PedidoActual.Similares.ForEach(obj =>
                    {
                        if (itemProductoPedido?.TallasSugeridas != null)
                        {
                            foreach (var item in itemProductoPedido?.TallasSugeridas)
                            {
                                if (obj.Indice == item.Indice && item.TallaId == obj.ClaveTalla
                                && obj.IndiceBase == itemProductoPedido.IndicePadreBase)
                                {
                                    if (obj.ClaveContacto == itemProductoPedido.ClaveContacto
                                        && obj.ClaveProductoBase == itemProductoPedido.ClaveProducto)
                                        similarModifcar = obj;
                                }
                            }
                        }

                        if (itemProductoPedido?.ProductosSimilares != null)
                        {
                            foreach (var item in itemProductoPedido?.ProductosSimilares)
                            {
                                if (obj.IndiceBase == itemProductoPedido?.IndicePadreBase)
                                {
                                    if (obj?.ClaveContacto == item?.ClaveContacto && obj.ClaveProducto == item.ClaveProducto
                                        && obj.Indice == item.Indice && obj.ClaveProductoBase == itemProductoPedido.ClaveProducto)
                                    {
                                        similarModifcar = obj;
                                    }
                                }
                            }
                        }
                    });

                    if (similarModifcar != null)
                    {
                        PedidoActual.Similares.Remove(similarModifcar);
                    }

                    // The copy takes identity from the search item and quantity, prices and tax
                    // from the chosen size. Both CantidadSolicitada and CantidadReservada become
                    // its UnidadesReservadas.
                    ItemProductoPedido copiaSimilar = itemProductoPedido.Clone();
                    copiaSimilar.TallasSugeridas = new List<TallasDisponiblesDto>();
                    copiaSimilar.ClaveTalla = (short)itemProductoPedido.TallasSugeridas.FirstOrDefault(x => x.TallaSeleccionada).TallaId;
                    copiaSimilar.DescripcionTalla = itemProductoPedido.TallasSugeridas
                        .FirstOrDefault(x => x.TallaSeleccionada).TallaDescripcion;
                    copiaSimilar.ClaveContacto = itemProductoPedido.ClaveContacto.GetValueOrDefault();
                    copiaSimilar.TipoProducto = Enumerados.EnumTipoProducto.ProductoSimilarTalla;
                    //Clave del producto base por si se desea cambiar algun elemento.
                    copiaSimilar.ClaveProductoBase = itemProductoPedido.ClaveProducto;

                    copiaSimilar.UltimoSeleccionado = true;
                    copiaSimilar.NombreContacto = itemProductoPedido.NombreContacto;
                    copiaSimilar.PrecioCF = itemProductoPedido.PrecioCF;
                    copiaSimilar.PrecioEstrella = itemProductoPedido.PrecioEstrella;
                    copiaSimilar.Imagen = itemProductoPedido.Imagen;
                    copiaSimilar.DetalleProducto = itemProductoPedido.DetalleProducto;
                    copiaSimilar.Color = itemProductoPedido.Color;
                    copiaSimilar.Material = itemProductoPedido.Material;
                    copiaSimilar.CantidadReservada = itemProductoPedido.TallasSugeridas
                        .FirstOrDefault(x => x.TallaSeleccionada).UnidadesReservadas;
                    copiaSimilar.CantidadSolicitada = itemProductoPedido.TallasSugeridas
                        .FirstOrDefault(x => x.TallaSeleccionada).UnidadesReservadas;
                    copiaSimilar.Vistas = itemProductoPedido.Vistas;
                    copiaSimilar.Colapsado = true;
                    copiaSimilar.Seleccionado = true;
                    copiaSimilar.Importe = itemProductoPedido.TallasSugeridas
                        .FirstOrDefault(x => x.TallaSeleccionada).Importe;
                    copiaSimilar.Ahorro = itemProductoPedido.TallasSugeridas
                        .FirstOrDefault(x => x.TallaSeleccionada).Ahorro;
                    copiaSimilar.TotalDescuentoCliente = itemProductoPedido.TallasSugeridas
                        .FirstOrDefault(x => x.TallaSeleccionada).TotalDescuentoCliente;
                    copiaSimilar.PrecioEspecial = itemProductoPedido.TallasSugeridas
                        .FirstOrDefault(x => x.TallaSeleccionada).PrecioEspecial;
                    copiaSimilar.PrecioVenta = itemProductoPedido.TallasSugeridas
                        .FirstOrDefault(x => x.TallaSeleccionada).PrecioVenta;
                    copiaSimilar.Tax = itemProductoPedido.TallasSugeridas
                        .FirstOrDefault(x => x.TallaSeleccionada).Tax;
                    copiaSimilar.NombreContacto = itemProductoPedido.NombreContacto;
                    copiaSimilar = AdministradorProductos.Instance.CompletarInformacionProductos(copiaSimilar, true);
                    copiaSimilar.IndiceBase = itemProductoPedido.IndicePadreBase;
                    // Casting to int? makes Max return null on an empty list instead of throwing.
                    // For example, existing indices 1 and 4 give 5, and an empty list gives 1.
                    copiaSimilar.Indice = (PedidoActual?.Similares?.Max(x => (int?)x.Indice) ?? 0) + 1;
                    // The new index is written back to the chosen size so the next call can find
                    // and replace this entry.
                    itemProductoPedido.TallasSugeridas.FirstOrDefault(x => x.TallaSeleccionada).Indice = copiaSimilar.Indice;
                    PedidoActual.Similares.Add(copiaSimilar);
                }
                else if (itemProductoPedido?.ProductosSimilares?.Count(z => z.UltimoSeleccionado) > 0)
                {
                    ItemProductoPedido similarModifcar = null;
                    PedidoActual.Similares.ForEach(obj =>
                    {
                        if (itemProductoPedido?.TallasSugeridas != null)
                        {
                            foreach (var item in itemProductoPedido?.TallasSugeridas)
                            {
                                if (obj.Indice == item.Indice && item.TallaId == obj.ClaveTalla
                                && obj.IndiceBase == itemProductoPedido.IndicePadreBase)
                                {
                                    if (obj.ClaveContacto == itemProductoPedido.ClaveContacto
                                        && obj.ClaveProductoBase == itemProductoPedido.ClaveProducto)
                                        similarModifcar = obj;
                                }
                            }
                        }

                        if (itemProductoPedido?.ProductosSimilares != null)
                        {
                            foreach (var item in itemProductoPedido?.ProductosSimilares)
                            {
                                if (obj.IndiceBase == itemProductoPedido?.IndicePadreBase)
                                {
                                    if (obj?.ClaveContacto == item?.ClaveContacto && obj.ClaveProducto == item.ClaveProducto
                                        && obj.Indice == item.Indice && obj.ClaveProductoBase == itemProductoPedido.ClaveProducto)
                                    {
                                        similarModifcar = obj;
                                    }

                                }
                            }
                        }
                    });
                    if (similarModifcar != null)
                    {
                        PedidoActual.Similares.Remove(similarModifcar);
                    }

                    // Model branch: the copy starts from the chosen similar line, so its prices
                    // come from that line. Only the contact and the base-product link come from
                    // the search item.
                    ItemProductoPedido itmUltimoSeleccionado = itemProductoPedido.ProductosSimilares
                            .FirstOrDefault(z => z.UltimoSeleccionado);

                    ItemProductoPedido copiaSimilar = itmUltimoSeleccionado.Clone();
                    copiaSimilar.TallasSugeridas = new List<TallasDisponiblesDto>();
                    copiaSimilar.ClaveTalla = (short)itmUltimoSeleccionado.ClaveTalla;
                    copiaSimilar.DescripcionTalla = itmUltimoSeleccionado.DescripcionTalla;
                    copiaSimilar.ClaveContacto = itemProductoPedido.ClaveContacto.GetValueOrDefault();
                    copiaSimilar.TipoProducto = Enumerados.EnumTipoProducto.ProductoSimilarModelo;
                    //Clave del producto base por si se desea cambiar algun elemento.
                    copiaSimilar.ClaveProductoBase = itemProductoPedido.ClaveProducto;
                    copiaSimilar.UltimoSeleccionado = true;
                    copiaSimilar.NombreContacto = itmUltimoSeleccionado.NombreContacto;
                    copiaSimilar.PrecioCF = itmUltimoSeleccionado.PrecioCF;
                    copiaSimilar.PrecioEstrella = itmUltimoSeleccionado.PrecioEstrella;
                    copiaSimilar.Imagen = itmUltimoSeleccionado.Imagen;
                    copiaSimilar.DetalleProducto = itmUltimoSeleccionado.DetalleProducto;
                    copiaSimilar.Color = itmUltimoSeleccionado.Color;
                    copiaSimilar.Material = itmUltimoSeleccionado.Material;
                    copiaSimilar.CantidadReservada = itmUltimoSeleccionado.CantidadReservada;
                    copiaSimilar.Vistas = itmUltimoSeleccionado.Vistas;
                    copiaSimilar.Colapsado = true;
                    copiaSimilar.UltimoSeleccionado = itmUltimoSeleccionado.UltimoSeleccionado;
                    copiaSimilar.Seleccionado = true;
                    copiaSimilar.Importe = itmUltimoSeleccionado.Importe;
                    copiaSimilar.NombreContacto = itemProductoPedido.NombreContacto;
                    // The requested quantity is set to the quantity the similar line reserved.
                    copiaSimilar.CantidadSolicitada = itmUltimoSeleccionado.CantidadReservada;
                    copiaSimilar = AdministradorProductos.Instance.CompletarInformacionProductos(copiaSimilar, true);
                    copiaSimilar.IndiceBase = itemProductoPedido.IndicePadreBase;
                    copiaSimilar.Indice = (PedidoActual?.Similares?.Max(x => (int?)x.Indice) ?? 0) + 1;
                    // The new index is written back to the chosen similar so a later change
                    // replaces this entry.
                    itmUltimoSeleccionado.Indice = copiaSimilar.Indice;
                    copiaSimilar.MensajeProceso = itmUltimoSeleccionado.MensajeProceso;
                    PedidoActual.Similares.Add(copiaSimilar);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ERROR AL AGREGAR SIMILARES: " + e.Message);
            }
        }

        /// <summary>
        /// Copy of a search item for one suggested size. Identity and price stay those of the
        /// search item; size, reserved units and selection come from the size. Clone runs outside
        /// the try block, so a null item raises an exception to the caller, while later failures
        /// return null.
        /// </summary>
        private ItemProductoPedido ConvertirTallaDisponibleAItemProductoPedido(ItemProductoPedido itemProductoPedido, TallasDisponiblesDto talla)
        {
            ItemProductoPedido copiaSimilar = itemProductoPedido.Clone();
            try
            {

                copiaSimilar.TallasSugeridas = new List<TallasDisponiblesDto>();
                copiaSimilar.ClaveTalla = (short)talla.TallaId;
                copiaSimilar.DescripcionTalla = talla.TallaDescripcion;
                copiaSimilar.ClaveContacto = itemProductoPedido.ClaveContacto.GetValueOrDefault();
                copiaSimilar.TipoProducto = Enumerados.EnumTipoProducto.ProductoSimilarTalla;
                copiaSimilar.ClaveProductoBase = itemProductoPedido.ClaveProducto;
                copiaSimilar.UltimoSeleccionado = talla.TallaSeleccionada;
                copiaSimilar.NombreContacto = itemProductoPedido.NombreContacto;
                copiaSimilar.PrecioCF = itemProductoPedido.PrecioCF;
                copiaSimilar.PrecioEstrella = itemProductoPedido.PrecioEstrella;
                copiaSimilar.Imagen = itemProductoPedido.Imagen;
                copiaSimilar.DetalleProducto = itemProductoPedido.DetalleProducto;
                copiaSimilar.Color = itemProductoPedido.Color;
                copiaSimilar.Material = itemProductoPedido.Material;
                copiaSimilar.CantidadReservada = talla.UnidadesReservadas;
                copiaSimilar.Vistas = itemProductoPedido.Vistas;
                copiaSimilar.Colapsado = true;
                copiaSimilar.Importe = itemProductoPedido.Importe;
                copiaSimilar.NombreContacto = itemProductoPedido.NombreContacto;
                copiaSimilar.ClaveProducto = itemProductoPedido.ClaveProducto;
                copiaSimilar = AdministradorProductos.Instance.CompletarInformacionProductos(copiaSimilar, true);
                // Set after the product data is completed, so the selection always mirrors
                // TallaSeleccionada.
                copiaSimilar.Seleccionado = talla.TallaSeleccionada;

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> ConvertirSimilarAItemProductoPedido:  " + ex.Message);
                return null;
            }
            return copiaSimilar;
        }

        /// <summary>
        /// Copy of a search item for one similar model. Product key, size, prices, images and
        /// quantity come from the similar, and the contact and base link from the search item. The
        /// copy is selected only when the similar's Seleccionado is true. Any failure returns null.
        /// </summary>
        private ItemProductoPedido ConvertirSimilarAItemProductoPedido(ItemProductoPedido itemProductoPedidoBase, ItemProductoPedido similar)
        {
            try
            {
                ItemProductoPedido copiaSimilar = itemProductoPedidoBase.Clone();
                copiaSimilar.TallasSugeridas = new List<TallasDisponiblesDto>();
                copiaSimilar.ClaveTalla = similar.ClaveTalla;
                copiaSimilar.DescripcionTalla = similar.DescripcionTalla;
                copiaSimilar.ClaveContacto = itemProductoPedidoBase.ClaveContacto.GetValueOrDefault();
                copiaSimilar.TipoProducto = Enumerados.EnumTipoProducto.ProductoSimilarModelo;
                copiaSimilar.ClaveProductoBase = itemProductoPedidoBase.ClaveProducto;
                copiaSimilar.UltimoSeleccionado = similar?.UltimoSeleccionado == true;
                copiaSimilar.NombreContacto = itemProductoPedidoBase.NombreContacto;
                copiaSimilar.PrecioCF = similar.PrecioCF;
                copiaSimilar.PrecioEstrella = similar.PrecioEstrella;
                copiaSimilar.Imagen = similar.Imagen;
                copiaSimilar.DetalleProducto = similar.DetalleProducto;
                copiaSimilar.Color = similar.Color;
                copiaSimilar.Material = similar.Material;
                copiaSimilar.CantidadReservada = similar.CantidadReservada;
                copiaSimilar.Vistas = similar.Vistas;
                copiaSimilar.Colapsado = true;
                copiaSimilar.Importe = similar.Importe;
                copiaSimilar.NombreContacto = itemProductoPedidoBase.NombreContacto;
                copiaSimilar.ClaveProducto = similar.ClaveProducto;
                copiaSimilar = AdministradorProductos.Instance.CompletarInformacionProductos(copiaSimilar, true);
                copiaSimilar.Seleccionado = similar?.Seleccionado == true;
                return copiaSimilar;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> ConvertirSimilarAItemProductoPedido:  " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Counts suggested sizes plus similar models across all search items. For example, one
        /// item with 3 sizes and another with 2 models gives 5. A missing order ends in the catch
        /// block and returns 0.
        /// </summary>
        public int ContarSimilares()
        {
            try
            {
                int countSimilares = 0;

                // Uses the instance field directly, so unlike the Instance property it does not
                // clear UltimoMensajeError.
                if (instance.PedidoActual.EnBusqueda != null)
                {
                    foreach (ItemProductoPedido itemProductoPedido in instance.PedidoActual.EnBusqueda)
                    {
                        int cantidadSimilares = itemProductoPedido?.TallasSugeridas?.Count ?? 0;
                        int cantidadSimilaresModelo = itemProductoPedido?.ProductosSimilares?.Count ?? 0;

                        if (cantidadSimilares > 0)
                            countSimilares += cantidadSimilares;
                        if (cantidadSimilaresModelo > 0)
                            countSimilares += cantidadSimilaresModelo;
                    }
                }

                return countSimilares;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Looks up branches for the request given. The reply is returned on success, and null
        /// after any failure.
        /// </summary>
        public async Task<ConsultarSucursalesOcurreRespuestaDto> ConsultarSucursalesOcurre(ConsultarSucursalesOcurreSolicitudDto dto)
        {
            try
            {
                var respuesta = await servicioPedidos.ConsultarSucursalesOcurre(dto, 1);

                if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                else
                {
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarSucursalesOcurreRespuestaDto");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> ConsultarConfiguracionPorCliente: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Looks up pick-up branches for a country and city through the user service rather than
        /// the order service.
        /// </summary>
        public async Task<NorvaTor.Core.BL.Usuarios.Dto.SucursalesPorCiudadRespuestaDto> ConsultarSucursalesPickUp(int idPais, int idCiudad)
        {
            try
            {
                var respuesta = await usuarioServicios.ConsultarSucursalesPorCiudad(idPais, idCiudad, 1);

                if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                else
                {
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarSucursalesOcurreRespuestaDto");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> ConsultarSucursalesPickUp: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Turns pending items into the service's folio form. NumeroPedido is parsed as int,
        /// ClavePromocion as short through its text, and FechaCancelacion with DateTime.Parse in
        /// the current culture. One unparseable item makes the whole result null, as does a null or
        /// empty input.
        /// </summary>
        private List<AlternativaPorPagarDto> convetirModeloPorPagarAAlternativasPorPagar(List<ItemProductoConsultas> alternativasProPagarModelo)
        {
            try
            {
                if (alternativasProPagarModelo?.Count > 0)
                {
                    List<AlternativaPorPagarDto> alternativasPorPagar = new List<AlternativaPorPagarDto>();

                    foreach (var alternativa in alternativasProPagarModelo)
                    {
                        AlternativaPorPagarDto alt = new AlternativaPorPagarDto();
                        AlternativaDetalleDto alternativaDetalle = new AlternativaDetalleDto();

                        alt.Folio = int.Parse(alternativa.NumeroPedido);
                        alternativaDetalle.Cantidad = (decimal)alternativa.Cantidad;
                        alternativaDetalle.ClaveProducto = alternativa.ClaveProducto;
                        alternativaDetalle.ClavePromocion = short.Parse(alternativa.ClavePromocion.ToString());
                        alternativaDetalle.ClaveTalla = alternativa.ClaveTalla;
                        alternativaDetalle.Code = alternativa.Code;
                        alternativaDetalle.DescripcionColor = alternativa.Color;
                        alternativaDetalle.DescripcionEstatus = alternativa.Estatus;
                        alternativaDetalle.DescripcionTalla = alternativa.DescripcionTalla;
                        alternativaDetalle.FechaCancelacion = DateTime.Parse(alternativa.FechaCancelacion);
                        alternativaDetalle.PermiteProrroga = alternativa.PermiteProrroga;
                        alternativaDetalle.PrecioVenta = alternativa.PrecioVenta;
                        alternativaDetalle.ProrrogaAplicada = alternativa.Prorroga;
                        alternativaDetalle.SesionPedido = alternativa.SesionPedido;
                        alt.Alternativa = alternativaDetalle;

                        alternativasPorPagar.Add(alt);
                    }
                    return alternativasPorPagar;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> convetirModeloPorPagarAAlternativasPorPagar: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Refreshes the backing list with the selected search items. A failure, such as a missing
        /// order, leaves the previous list as it was.
        /// </summary>
        private void obtenerListaBusqueda()
        {
            try
            {
                productosBusquedaSeleccionado = PedidoActual.EnBusqueda.Where(x => x.Seleccionado).ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentConfirmarpedido -> obtenerListaBusqueda: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the backing list from selected reserved lines as new objects, copying only the
        /// listed fields. Fields not copied, such as TallasSugeridas, Similares and the index
        /// fields, keep their defaults. The Productos list is assigned by reference and so is
        /// shared with the order.
        /// </summary>
        private void obtenerListaReservado()
        {
            try
            {
                productosReservadosSeleccionados = PedidoActual.Reservados.Where(z => z.Seleccionado).Select(x => new ItemProductoPedido
                {
                    Ahorro = x.Ahorro,
                    CantidadCancelada = x.CantidadCancelada,
                    Seleccionado = x.Seleccionado,
                    CantidadReservada = x.CantidadReservada,
                    CantidadSolicitada = x.CantidadSolicitada,
                    ClaveContacto = x.ClaveContacto,
                    ClaveProducto = x.ClaveProducto,
                    ClaveTalla = x.ClaveTalla,
                    Code = x.Code,
                    CodeModelo = x.CodeModelo,
                    Color = x.Color,
                    DescripcionTalla = x.DescripcionTalla,
                    DetalleProducto = x.DetalleProducto,
                    Encabezado = x.Encabezado,
                    EsEstrella = x.EsEstrella,
                    Estatus = x.Estatus,
                    EstatusProceso = x.EstatusProceso,
                    FechaEntrega = x.FechaEntrega,
                    IconoEstrellaVisible = x.IconoEstrellaVisible,
                    Imagen = x.Imagen,
                    Importe = x.Importe,
                    Material = x.Material,
                    MensajeProceso = x.MensajeProceso,
                    NombreContacto = x.NombreContacto,
                    PrecioCF = x.PrecioCF,
                    PrecioEspecial = x.PrecioEspecial,
                    PrecioEstrella = x.PrecioEstrella,
                    PrecioVenta = x.PrecioVenta,
                    Productos = x.Productos,
                    Promocion = x.Promocion,
                    ReservadoForaneo = x.ReservadoForaneo,
                    Resultado = x.Resultado,
                    Talla = x.Talla,
                    Tax = x.Tax,
                    YaExiste = x.YaExiste,
                    EsRegalo = x.EsRegalo,
                    TotalDescuentoCliente = x.TotalDescuentoCliente
                }).ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPedidos -> obtenerListaReservado: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps one service result to an order line. A null ClaveProducto falls back to Code and a
        /// null contact becomes 0. The line starts unselected, is marked YaExiste when the result
        /// says so, and is typed ProductoReservado even when it comes from a similar result.
        /// </summary>
        private ItemProductoPedido CrearItemProducto(AlternativaPedidoMovilRespuestaDto alternativa)
        {
            ItemProductoPedido item = new ItemProductoPedido()
            {
                Productos = alternativa.Productos ?? new List<ProductoPedidoRespuestaDto>(),
                ClaveProducto = alternativa.ClaveProducto ?? alternativa.Code,
                ClaveContacto = alternativa.ClaveContacto ?? 0,
                Code = alternativa.Code,
                ClaveTalla = alternativa.ClaveTalla,
                DescripcionTalla = alternativa.DescripcionTalla,
                Promocion = alternativa.Promocion,
                CantidadSolicitada = alternativa.CantidadSolicitada,
                CantidadReservada = alternativa.CantidadReservada,
                CantidadCancelada = alternativa.CantidadCancelada,
                YaExiste = alternativa.Resultado == Enumerados.ResultadoReservadoAlternativa.YaExiste,
                Seleccionado = false,
                Tax = alternativa.Tax,
                FechaEntrega = alternativa.FechaEntrega,
                Importe = alternativa.Importe,
                PrecioEspecial = alternativa.PrecioEspecial,
                PrecioVenta = alternativa.PrecioVenta,
                ReservadoForaneo = alternativa.ReservadoForaneo,
                Ahorro = alternativa.Ahorro,
                Resultado = alternativa.Resultado,
                TotalDescuentoCliente = alternativa.TotalDescuentoCliente,
                MensajeProceso = alternativa.EstatusProceso == Enumerados.EstatusProceso.Correcto ? alternativa.MensajeProceso : "",
                EstatusProceso = alternativa.EstatusProceso,
                TallasSugeridas = alternativa.TallasSugeridas,
                TipoProducto = Enumerados.EnumTipoProducto.ProductoReservado,
                Similares = alternativa.Similares
            };

            return item;
        }

        /// <summary>
        /// Loads the return reasons. The reply is returned on success, and null after any failure.
        /// </summary>
        public async Task<NorvaTor.Core.BL.ConsultaPedidos.Dto.ConsultarMotivosCambioRespuestaDto> ConsultarMotivosCambio()
        {
            try
            {
                var respuesta = await servicioPedidos.ConsultarMotivosCambio();

                if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                else
                {
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarMotivosCambio");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarMotivosCambio: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Registers a return with the request given, not with RegistrarDevolucionDto. The reply is
        /// returned on success, and null after any failure.
        /// </summary>
        public async Task<RegistrarDevolucionRespuestaDto> RegistrarDevolucion(RegistrarDevolucionSolicitudDto registrarDevolucionSolicitudDto)
        {
            try
            {
                var respuesta = await servicioPedidos.RegistrarDevolucion(registrarDevolucionSolicitudDto);

                if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                else
                {
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error en RegistrarDevolucion");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> RegistrarDevolucion: " + ex.Message);
            }

            return null;
        }
        
        #endregion
    }
}
