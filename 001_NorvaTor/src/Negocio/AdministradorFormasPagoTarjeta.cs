/*
 * Charges a payment card for the current order through three gateway flows (PagoPaypal,
 * PagoBanorte and PagoStripe), checks a PagoBanorte payment with VerificacionBanorte, and declares
 * the DTOs these flows exchange. Each method reads the order folio, the user's udn and client key,
 * and parameter values from the shared singletons AdministradorPedidos, AdministradorUsuarios and
 * AdministradorComun. It picks a platform-specific sentinel parameter, requires a set of non-empty
 * values, calls the gateway service and reads its status code. Any exception raised inside a
 * method is caught, written to the console and turned into a null result. When the service reports
 * a failure with a message, that message is kept in the static UltimoMensajeError.
 */
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.Datos;
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio.Enumerados;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// One process-wide instance, shared by every caller, holds the two service clients and the
    /// repository. A payment order must already be in progress in AdministradorPedidos before these
    /// methods run; otherwise the lookups throw and the method returns null.
    /// </summary>
    public class AdministradorFormasPagoTarjeta
    {
        /// <summary>
        /// Lazy creation runs inside the lock, so concurrent first reads still build a single
        /// instance. Every read of this property also clears UltimoMensajeError. A caller that
        /// wants the error from a failed call must read it before fetching Instance again.
        /// </summary>
        public static AdministradorFormasPagoTarjeta Instance
        {
            get
            {
                lock (padlock)
                {
                    UltimoMensajeError = string.Empty;
                    if (instance == null)
                    {
                        instance = new AdministradorFormasPagoTarjeta();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to create the object. The repository and both
        /// service clients are built once here and reused by every payment call.
        /// </summary>
        private AdministradorFormasPagoTarjeta()
        {
            repositorio = CBRepositorio.Instance;

            servicioFormarPagoTarjeta = new ServicioFormasPagoTarjeta();
            servicioFormarPagoStripe = new ServicioFormasPagoStripe();
        }

        /// <summary>
        /// Static and shared across all callers and threads. It holds the gateway's message from
        /// the latest failed call that returned one. Validation failures and exceptions do not
        /// write to it.
        /// </summary>
        public static string UltimoMensajeError { get; private set; }

        /// <summary>
        /// Returns the service response only when it carries status 0 and an authorization code. In
        /// every other case it returns null, either through the debug shortcut's counterpart below
        /// or after an exception is caught.
        /// </summary>
        public async Task<RespuestaDto> PagoPaypal(string aExpiracion, string codigoSeguridad, string mesExpiracion, string nombreCliente, string numeroTarjeta, string street, string totalCargo, DatosAntifraudePagoDto datosAntifraude, PlataformaMovil tipoPlataforma, string numeroOrden = "")
        {
            try
            {
                // An empty or null numeroOrden falls back to the folio of the order currently
                // being paid.
                numeroOrden = string.IsNullOrEmpty(numeroOrden) ? AdministradorPedidos.Instance.PagoActual.FolioPedidoPagado.FolioPago : numeroOrden;
                var medioPago = MediosPago.NORVATOR;
                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                var udn = usuario.UdnCliente;
                var clave = usuario.ClaveCliente;
                var listaParametros = repositorio.GetDocument<DocumentoParametrosDto>("Parametros", true).Parametros;

                var pais = AdministradorComun.Instance.ObtenerValorDeParametros("EmpresaUSA");
                var codigoPostal = AdministradorPedidos.Instance.PagoActual.DireccionEnvio.DomicilioEntrega.CodigoPostal;
                // Visa maps to "VISA" and Mastercard to "MC". Any other selection maps to "-1",
                // which is non-empty and therefore still passes the validation below.
                var tipoTarjeta = AdministradorPedidos.Instance.TarjetaSeleccionada == TipoTarjeta.Visa ? "VISA" : AdministradorPedidos.Instance.TarjetaSeleccionada == TipoTarjeta.Mastercard ? "MC" : "-1";
                string centinela;
                // Android uses one sentinel parameter, and every other platform value uses the iOS
                // one.
                if (tipoPlataforma == PlataformaMovil.Android)
                {
                    centinela = AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaCyvoMex");
                }
                else
                {
                    centinela = AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaNorvaTorIOS");
                }

                // Every listed value must be non-empty, and datosAntifraude must be non-null. If
                // any check fails, control skips to the generic exception after this block, and
                // the method returns null.
                if (!string.IsNullOrEmpty(aExpiracion) && !string.IsNullOrEmpty(pais) && !string.IsNullOrEmpty(codigoSeguridad) && !string.IsNullOrEmpty(mesExpiracion) && !string.IsNullOrEmpty(nombreCliente) && !string.IsNullOrEmpty(numeroOrden) && !string.IsNullOrEmpty(numeroTarjeta) && !string.IsNullOrEmpty(street) && datosAntifraude != null && !string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(clave) && !string.IsNullOrEmpty(tipoTarjeta) && !string.IsNullOrEmpty(codigoPostal) && !string.IsNullOrEmpty(totalCargo))
                {
                    // When Debug and PagoTarjetaSimulado are both set, the configured response is
                    // returned without calling the gateway. This only happens after validation has
                    // passed.
                    if (ConfiguracionLocal.Instance.Configuracion.Debug && ConfiguracionLocal.Instance.Configuracion.PagoTarjetaSimulado)
                    {
                        return ConfiguracionLocal.Instance.Configuracion.RespuestaBancoUSA;
                    }
                    var respuesta = await servicioFormarPagoTarjeta.PagoPayPal(aExpiracion, pais, codigoSeguridad, medioPago, mesExpiracion, nombreCliente, numeroOrden, numeroTarjeta, street, tipoTarjeta.ToUpper(), udn, centinela, codigoPostal, datosAntifraude, clave, totalCargo, 0);

                    if (respuesta != null)
                    {
                        // Success needs both conditions. For example, Clave 0 with an empty
                        // authorization code is not treated as approved.
                        if (respuesta.Clave == 0 && !string.IsNullOrEmpty(respuesta.CodigoAutorizacion))
                        {
                            return respuesta;
                        }

                        // A failure that carries a message records it and throws. A null response,
                        // or a failure without a message, falls through to the generic exception
                        // after the validation block.
                        if (respuesta?.Mensaje != null)
                        {
                            UltimoMensajeError = respuesta.Mensaje;
                            throw new Exception(respuesta.Mensaje ?? "Error al realizar el pago");
                        }
                    }
                }
                throw new Exception("Uno o más valores no son válidos");
            }
            catch (Exception ex)
            {
                // The catch only logs ex.Message, so the stack trace is lost. Callers see null and
                // must check UltimoMensajeError for a gateway message.
                Console.WriteLine($"Error en AdministradorFormasPagoTarjeta -> PagoPaypal: {ex.Message}");
            }
            return null;
        }

        /// <summary>
        /// Unlike PagoPaypal, success here is Clave 1. The bank, installment count and folio come
        /// from the current order rather than from the parameters.
        /// </summary>
        public async Task<RespuestaDto> PagoBanorte(string codigoSeguridad, string fechaExpiracion, string importe, string nombreCliente, string numeroTarjeta, DatosAntifraudePagoDto datosAntifraude, PlataformaMovil tipoPlataforma)
        {
            try
            {
                UltimoMensajeError = string.Empty;
                string centinela;
                if (tipoPlataforma == PlataformaMovil.Android)
                {
                    centinela = AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaCyvoMex");
                }
                else
                {
                    centinela = AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaNorvaTorIOS");
                }
                var folio = AdministradorPedidos.Instance.PagoActual.FolioPedidoPagado.FolioPago;
                // BancoActual and MensualidadActual must already be selected. If either is null,
                // the access throws, the exception is caught, and the method returns null.
                var banco = AdministradorPedidos.Instance.BancoActual.ClaveBanco.ToString();
                var mensualidades = AdministradorPedidos.Instance.MensualidadActual.Mensualidad.ToString();
                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                var udn = usuario.UdnCliente;
                var claveCliente = usuario.ClaveCliente;
                var empresa = AdministradorComun.Instance.ObtenerValorDeParametros("EmpresaMex");
                var medioOperacion = MediosPago.NORVATOR;

                if (!string.IsNullOrEmpty(banco) && !string.IsNullOrEmpty(empresa) && !string.IsNullOrEmpty(codigoSeguridad) && !string.IsNullOrEmpty(fechaExpiracion) && !string.IsNullOrEmpty(folio) && !string.IsNullOrEmpty(importe) && !string.IsNullOrEmpty(numeroTarjeta) && !string.IsNullOrEmpty(centinela) && datosAntifraude != null && !string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(claveCliente) && !string.IsNullOrEmpty(empresa))
                {
                    var respuesta = await servicioFormarPagoTarjeta.PagoBanorte(banco, empresa, codigoSeguridad, fechaExpiracion, folio, importe, medioOperacion, mensualidades, nombreCliente, numeroTarjeta, centinela, datosAntifraude, udn, claveCliente, 0);

                    if (respuesta != null)
                    {
                        // Any Clave other than 1 counts as a rejection, and the gateway message is
                        // stored before throwing. A null message is stored as null.
                        if (respuesta.Clave != 1)
                        {
                            UltimoMensajeError = respuesta.Mensaje;
                            throw new Exception(respuesta.Mensaje);
                        }
                        return respuesta;
                    }
                    throw new Exception("Respuesta no válida");
                }
                throw new Exception("Uno o más valores no son válidos");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en AdministradorFormasPagoTarjeta -> PagoBanorte: {ex.Message}");
            }
            return null;
        }

        /// <summary>
        /// Checks the status of the current order's folio with the gateway. The last argument is
        /// passed to the service as the literal 3.
        /// </summary>
        public async Task<RespuestaDto> VerificacionBanorte(PlataformaMovil tipoPlataforma)
        {
            try
            {
                UltimoMensajeError = string.Empty;
                var medioOperacion = MediosPago.NORVATOR;
                var folio = AdministradorPedidos.Instance.PagoActual.FolioPedidoPagado.FolioPago;
                var udn = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente;
                var listaParametros = repositorio.GetDocument<DocumentoParametrosDto>("Parametros", true).Parametros;
                var empresa = AdministradorComun.Instance.ObtenerValorDeParametros("EmpresaMex");

                string centinela;
                if (tipoPlataforma == PlataformaMovil.Android)
                {
                    centinela = AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaCyvoMex");
                }
                else
                {
                    centinela = AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaNorvaTorIOS");
                }

                // Only udn, folio and centinela are required here. empresa is passed to the
                // service exactly as read.
                if (!string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(folio) && !string.IsNullOrEmpty(centinela))
                {
                    var respuesta = await servicioFormarPagoTarjeta.VerificacionBanorte(empresa, folio, medioOperacion, udn, centinela, 3);

                    // Clave 1 returns the response. A null response and a non-1 Clave each throw,
                    // and only the non-1 case records the gateway message.
                    if (respuesta != null && respuesta.Clave == 1)
                    {
                        return respuesta;
                    }
                    else if (respuesta == null)
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                    else if (respuesta.Clave != 1)
                    {
                        UltimoMensajeError = respuesta.Mensaje;
                        throw new Exception(respuesta.Mensaje);
                    }
                }
                throw new Exception("Uno o más valores no son válidos");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en AdministradorFormasPagoTarjeta -> VerificacionBanorte: {ex.Message}");
            }
            return null;
        }

        /// <summary>
        /// Same flow as PagoPaypal, but it calls the Stripe service, takes no anti-fraud data and
        /// uses a different payment medium. The result is rebuilt as a RespuestaDto so callers
        /// receive one type from every path.
        /// </summary>
        public async Task<RespuestaDto> PagoStripe(string aExpiracion, string codigoSeguridad, string mesExpiracion, string nombreCliente, string numeroTarjeta, string street, string totalCargo, PlataformaMovil tipoPlataforma, string numeroOrden = "")
        {
            try
            {
                numeroOrden = string.IsNullOrEmpty(numeroOrden) ? AdministradorPedidos.Instance.PagoActual.FolioPedidoPagado.FolioPago : numeroOrden;
                var medioPago = MediosPago.NORVATOR_CCI_MX;
                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                var udn = usuario.UdnCliente;
                var clave = usuario.ClaveCliente;
                var listaParametros = repositorio.GetDocument<DocumentoParametrosDto>("Parametros", true).Parametros;
                var codigoPostal = AdministradorPedidos.Instance.PagoActual.DireccionEnvio.DomicilioEntrega.CodigoPostal;
                var tipoTarjeta = AdministradorPedidos.Instance.TarjetaSeleccionada == TipoTarjeta.Visa ? "VISA" : AdministradorPedidos.Instance.TarjetaSeleccionada == TipoTarjeta.Mastercard ? "MC" : "-1";
                // The currency is fixed to USD for every charge made through this path.
                string monedad = "USD";
                // If the user has no Datos or DatosCliente, this line throws and the method
                // returns null. The email is not part of the validation that follows.
                var email = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.Email;
                string centinela;
                if (tipoPlataforma == PlataformaMovil.Android)
                {
                    centinela = AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaCyvoMex");
                }
                else
                {
                    centinela = AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaNorvaTorIOS");
                }

                if (!string.IsNullOrEmpty(aExpiracion) && !string.IsNullOrEmpty(codigoSeguridad) && !string.IsNullOrEmpty(mesExpiracion) && !string.IsNullOrEmpty(nombreCliente) && !string.IsNullOrEmpty(numeroOrden) && !string.IsNullOrEmpty(numeroTarjeta) && !string.IsNullOrEmpty(street) && !string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(clave) && !string.IsNullOrEmpty(tipoTarjeta) && !string.IsNullOrEmpty(codigoPostal) && !string.IsNullOrEmpty(totalCargo))
                {
                    if (ConfiguracionLocal.Instance.Configuracion.Debug && ConfiguracionLocal.Instance.Configuracion.PagoTarjetaSimulado)
                    {
                        return ConfiguracionLocal.Instance.Configuracion.RespuestaBancoUSA;
                    }
                    var respuesta = await servicioFormarPagoStripe.PagoStripe(numeroTarjeta, codigoSeguridad, mesExpiracion, aExpiracion, tipoTarjeta.ToUpper(), totalCargo, monedad, numeroOrden, clave, nombreCliente, street, codigoPostal, centinela, udn, email, medioPago, 0);

                    if (respuesta != null)
                    {
                        // Maps EstatusProceso to Clave and MensajeProceso to Mensaje. As a result,
                        // a Stripe approval appears to callers as Clave 0 with an authorization
                        // code, the same as PagoPaypal.
                        var respuestaSalida = new RespuestaDto() { Clave = respuesta.EstatusProceso, Mensaje = respuesta.MensajeProceso, CodigoAutorizacion = respuesta.CodigoAutorizacion };
                        if (respuesta.EstatusProceso == 0 && !string.IsNullOrEmpty(respuesta.CodigoAutorizacion))
                        {
                            return respuestaSalida;
                        }

                        // A null response, or a failure without a process message, skips this
                        // block and ends at the generic exception below.
                        if (respuesta?.MensajeProceso != null)
                        {
                            UltimoMensajeError = respuesta.MensajeProceso;
                            throw new Exception(respuesta.MensajeProceso ?? "Error al realizar el pago");
                        }
                    }
                }
                throw new Exception("Uno o más valores no son válidos");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en AdministradorFormasPagoTarjeta -> PagoStripe: {ex.Message}");
            }
            return null;
        }

        /// <summary>
        /// Set only under padlock inside Instance.
        /// </summary>
        private static AdministradorFormasPagoTarjeta instance = null;
        private static readonly object padlock = new object();
        /// <summary>
        /// Created once in the constructor. PagoPaypal, PagoBanorte and VerificacionBanorte use
        /// this client; PagoStripe uses the next one.
        /// </summary>
        private ServicioFormasPagoTarjeta servicioFormarPagoTarjeta;
        private ServicioFormasPagoStripe servicioFormarPagoStripe;
        private CBRepositorio repositorio;

    }
    /// <summary>
    /// The Name and Namespace in the DataContract fix the serialized contract identity, so renaming
    /// the class in C# does not change what is sent on the wire.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "TarjetaBancariaDto")]
    public class TarjetaBancariaDto
    {
        [DataMember]
        public int ClaveBanco { get; set; }

        [DataMember]
        public string CodigoSeguridad { get; set; }

        [DataMember]
        public string CAVV { get; set; }

        [DataMember]
        public string ECI { get; set; }

        [DataMember]
        public string Estatus3DSecure { get; set; }

        [DataMember]
        public string FechaExpiracion { get; set; }

        [DataMember]
        public string NumeroMensualidades { get; set; }

        [DataMember]
        public string NumeroTarjeta { get; set; }

        [DataMember]
        public string TipoTarjeta { get; set; }

        [DataMember]
        public bool Utiliza3Dsecure { get; set; }

        [DataMember]
        public bool UtilizaMensualidades { get; set; }

        [DataMember]
        public string XID { get; set; }
    }

    /// <summary>
    /// Carries no DataContract attributes. Under the DataContractSerializer, every public
    /// read/write property is therefore serialized under its own name.
    /// </summary>
    public class CargoBanorteMotoDto
    {
        public DatosAntifraudePagoDto DatosAntifraude { get; set; }

        public string NumeroTarjeta { get; set; }

        public string FechaExpiracion { get; set; }

        public string CodigoSeguridad { get; set; }

        public string Importe { get; set; }

        public string ClaveCliente { get; set; }

        public string NombreCliente { get; set; }

        public string FolioPago { get; set; }

        public string UnidadDeNegocio { get; set; }

        public MediosPago MedioDePago { get; set; }

        public string ClaveBancoEmisor { get; set; }

        public string Mensualidades { get; set; }

        public string Usuario { get; set; }

        public string ClaveEmpresa { get; set; }
    }

    /// <summary>
    /// Adds an access token to the fields inherited from DtoRespuesta. The property name is
    /// serialized as it stands, starting with a lowercase letter.
    /// </summary>
    public class RespuestaSolicitudCodigoDto : DtoRespuesta
    {
        public string tokenAccesoSeguro { get; set; }
    }

    /// <summary>
    /// Serialized under the given contract namespace and name, so the C# class name does not matter
    /// on the wire.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.AccesoSeguro.DataContract.Request", Name = "GenerarTokenDto")]
    public class GenerarTokenDto
    {
        [DataMember]
        public string ClaveCliente { get; set; }

        [DataMember]
        public string UDN { get; set; }
        [DataMember]
        public string CorreoElectronico { get; set; }

        [DataMember]
        public string NumTelefono { get; set; }
    }

    /// <summary>
    /// With no Name or Namespace given, the contract name is the class name and the namespace comes
    /// from the CLR namespace. Moving the class to another namespace therefore changes the
    /// serialized contract.
    /// </summary>
    [DataContract]
    public class VerificacionPagoBanorteDto
    {
        [DataMember]
        public string NumeroTarjeta { get; set; }

        [DataMember]
        public string Importe { get; set; }

        [DataMember]
        public string FolioPago { get; set; }

        [DataMember]
        public string Usuario { get; set; }

        [DataMember]
        public string UnidadDeNegocio { get; set; }

        [DataMember]
        public string ClaveEmpresa { get; set; }

        [DataMember]
        public MediosPago MedioDePago { get; set; }

        [DataMember]
        public string FechaExpiracion { get; set; }
    }

    /// <summary>
    /// The meaning of Clave depends on the caller. PagoPaypal and PagoStripe treat 0 plus a
    /// CodigoAutorizacion as approval, while PagoBanorte and VerificacionBanorte treat 1 as
    /// success.
    /// </summary>
    [DataContract]
    public class RespuestaDto
    {
        [DataMember]
        public int Clave { get; set; }
        [DataMember]
        public string Mensaje { get; set; }
        [DataMember]
        public string CodigoAutorizacion { get; set; }
        [DataMember]
        public string TipoTarjeta { get; set; }
        [DataMember]
        public bool RequiereRevisionManual { get; set; }
    }

    /// <summary>
    /// Passed whole to the gateway by PagoPaypal and PagoBanorte, both of which require it to be
    /// non-null. PagoStripe does not take it. The country fields are ints, while the other address
    /// parts are strings.
    /// </summary>
    public class DatosAntifraudePagoDto
    {
        public string BillingPersonFirstName { get; set; }
        public string BillingPersonLastName { get; set; }
        public string ShippingPersonFirstName { get; set; }
        public string ShippingPersonLastName { get; set; }
        public int BillingAddressCountry { get; set; }
        public string BllingAddressHouseNumber { get; set; }
        public string BillingAddressPostalCode { get; set; }
        public string BillingAddressStreet { get; set; }
        public string BillingAddressStateProvince { get; set; }
        public string BillingAddressCity { get; set; }
        public int ShippingAddressCountry { get; set; }
        public string ShippingAddressHouseNumber { get; set; }
        public string ShipppingAddressPostalCode { get; set; }
        public string ShippingAddressStreet { get; set; }
        public string ShippingAddressStateProvince { get; set; }
        public string ShippingAddressCity { get; set; }
        public string AccountID { get; set; }        
        public string EmailAddress { get; set; }
        public string FreightAmount { get; set; }
        public TipoTarjeta TipoTarjeta { get; set; }
        public string ExpirationDate { get; set; }
        public TipoDispositivo TipoDeDispositivo { get; set; }
        public string NumeroTarjeta { get; set; }
    }
}
