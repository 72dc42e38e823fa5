/*
 * A singleton that creates OXXO cash-payment orders and fetches their payment slips through
 * ServicioFormasPagoOxxoPay. CrearOrdenOxxoPay converts the amount to cents, picks a
 * platform-specific parameter, and builds the request from the current user and country. On a
 * valid response it records the reference, expiry and payment form on the current order held by
 * AdministradorPedidos. Both methods catch every failure, write it to the console and return null.
 * The static UltimoMensajeError keeps only the message from an Invalid status.
 */
using System;
using System.Threading.Tasks;
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.Utilerias;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Clase para administrar los metodos que generan una orden de pago en efectivo en Oxxo
    /// </summary>
    public class AdministradorFormasPagoOxxoPay
    {
        #region Singleton

        /// <summary>
        /// Created lazily on the first read of Instance, under padlock.
        /// </summary>
        static AdministradorFormasPagoOxxoPay instance = null;

        static readonly Object padlock = new Object();

        public static AdministradorFormasPagoOxxoPay Instance
        {
            get
            {
                lock (padlock)
                {
                    // Every read of Instance clears the shared error message, so a caller must
                    // read UltimoMensajeError before its next use of Instance.
                    UltimoMensajeError = string.Empty;
                    if (instance == null)
                    {
                        instance = new AdministradorFormasPagoOxxoPay();
                    }
                    return instance;
                }
            }
        }

        #endregion Singleton

        /// <summary>
        /// Ultimo mensaje de error devuelto por el servicio.
        /// </summary>
        public static string UltimoMensajeError { get; private set; }

        /// <summary>
        /// Created once in the private constructor and reused by both methods.
        /// </summary>
        ServicioFormasPagoOxxoPay servicioFormasPagoOxxoPay = null;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        private AdministradorFormasPagoOxxoPay()
        {
            this.servicioFormasPagoOxxoPay = new ServicioFormasPagoOxxoPay();
        }

        /// <summary>
        /// Returns null when importe is zero or negative, when the service fails, or on any
        /// exception, so UltimoMensajeError is the only clue to the cause.
        /// </summary>
        public async Task<CrearOrdenOxxoPayRespuestaDto> CrearOrdenOxxoPay(decimal importe, Enumerados.PlataformaMovil plataforma)
        {
            try
            {
                if (importe > 0)
                {
                    int importeEnCentavos = 0;
                    //Pasar el importe a centavos porque es lo que lo que espera la API
                    importe *= 100;
                    // Anything below a cent is dropped, not rounded: 123.456 becomes 12345.6 and
                    // then 12345. An amount too large for int makes the cast throw
                    // OverflowException, which the catch turns into null.
                    importeEnCentavos = (int)Math.Truncate(importe);
                    var centinela = string.Empty;
                    // Every platform value other than Android reads the iOS parameter.
                    if (plataforma == Enumerados.PlataformaMovil.Android)
                    {
                        centinela = AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaCyvoMex");
                    }
                    else
                    {
                        centinela = AdministradorComun.Instance.ObtenerValorDeParametros("CentinelaNorvaTorIOS");
                    }
                    var oxxoPayDto = new CrearOrdenOxxoPayDto
                    {
                        NumeroAfiliacion = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente,
                        UDNClave = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente,
                        ClavePais = (byte)AdministradorComun.Instance.PaisActualNumerico,
                        ConceptoImporte = string.Empty,
                        ImporteEnCentavos = importeEnCentavos,
                        MedioDePago = 7,
                        Usuario = centinela,
                        FichaEnHtml = true
                    };
                    CrearOrdenOxxoPayRespuestaDto resultado = await this.servicioFormasPagoOxxoPay.CrearOrdenOxxoPay(oxxoPayDto, 1);
                    // Order fields are written only after a valid response. If PagoActual or a
                    // nested order is null, the exception is caught below and the already-created
                    // order's reference is lost to the caller.
                    if (resultado != null && resultado.EstatusProceso == EstatusProceso.Valido)
                    {
                        AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra.Referencia = resultado.Referencia;
                        AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra.FechaUnixExpiracionOxxoPay = resultado.FechaUnixExpiracion;
                        AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra.FormaPago = Enumerados.FormaPagoOrden.PagoOxxo;
                        return resultado;
                    }
                    else
                    {
                        // A null result, or a status other than Invalid, leaves UltimoMensajeError
                        // unchanged.
                        if (resultado?.EstatusProceso == EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = resultado.MensajeProceso;
                        }
                        // Thrown only to reach the local catch, which logs the message and falls
                        // through to return null.
                        throw new Exception(resultado?.MensajeProceso ?? "Error al generar orden OxxoPay");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorFormasPagoOxxoPay -> GenerarOrdenOxxoPay: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Reads the slip for an existing reference without changing order state, and returns null
        /// for a null or empty referencia without calling the service.
        /// </summary>
        public async Task<CrearOrdenOxxoPayRespuestaDto> ObtenerFichaOxxoPay(string referencia, bool fichaEnHtml)
        {
            try
            {
                if (!string.IsNullOrEmpty(referencia))
                {
                    CrearOrdenOxxoPayRespuestaDto resultado = await this.servicioFormasPagoOxxoPay.ObtenerFichaOxxoPay(referencia, fichaEnHtml, 1);
                    if (resultado != null && resultado.EstatusProceso == EstatusProceso.Valido)
                    {
                        return resultado;
                    }
                    else
                    {
                        // Same error capture as CrearOrdenOxxoPay: only an Invalid status stores
                        // the service message.
                        if (resultado?.EstatusProceso == EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = resultado.MensajeProceso;
                        }
                        throw new Exception(resultado?.MensajeProceso ?? "Error al obtener ficha  OxxoPay");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorFormasPagoOxxoPay -> ObtenerFichaOxxoPay: " + ex.Message);
            }
            return null;
        }
    }
}
