/*
 * Wraps ServicioFormaPagoCredito for the credit payment flow behind a lazily created singleton.
 * Each public method calls the service, checks the reply with EsCorrecta and either returns it or
 * logs to the console and returns null. A failed status leaves its text in the static
 * UltimoMensajeError. Every read of Instance clears that message, so callers should read it before
 * touching Instance again. RegistrarPago builds its request from the current user and from
 * CodigoAutorizacion, which must be set first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;

namespace NorvaTor.Core.BL.FormasPago.Credito
{
    /// <summary>
    /// Pago de pedidos con crédito: opciones de pago, registro y consulta por código de autorización.
    /// </summary>
    public sealed class AdministradorPagoCredito
    {
        private static readonly object padlock = new object();
        private static AdministradorPagoCredito instance = null;

        private readonly ServicioFormaPagoCredito servicioCredito;

        public static AdministradorPagoCredito Instance
        {
            get
            {
                // The lock makes sure creation happens only once, even with concurrent callers.
                // The error reset runs on every access, not only the first.
                lock (padlock)
                {
                    // Al momento que es llamado reinicia el campo de error
                    UltimoMensajeError = string.Empty;
                    if (instance == null)
                    {
                        instance = new AdministradorPagoCredito();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// This is static and shared by every caller. It holds the MensajeProceso of the last reply
        /// that EsCorrecta rejected.
        /// </summary>
        public static string UltimoMensajeError { get; private set; }

        /// <summary>
        /// Código de autorización que captura el cliente para pagar con crédito.
        /// </summary>
        public int CodigoAutorizacion { get; set; }

        /// <summary>
        /// Opciones de pago mostradas; la elegida tiene Seleccionado.
        /// </summary>
        public List<OpcionPagoCredito> listaOpcionesPago { get; set; } = new List<OpcionPagoCredito>();

        private AdministradorPagoCredito()
        {
            servicioCredito = new ServicioFormaPagoCredito();
        }

        public async Task<OpcionesPagoCreditoRespuestaDto> ObtenerOpcionesPago(OpcionesPagoCreditoDto solicitud)
        {
            try
            {
                // The queries pass 3 as the retry count, while RegistrarPago passes 1.
                var respuesta = await servicioCredito.OpcionesPago(solicitud, 3);
                if (EsCorrecta(respuesta))
                {
                    return respuesta;
                }
                // Throwing here sends a failed or null reply into the same catch as service
                // exceptions, so the method returns null in every failure case. Exceptions thrown
                // by the service itself do not set UltimoMensajeError.
                throw new Exception(respuesta?.MensajeProceso ?? "Error al obtener opciones de pago");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPagoCredito -> ObtenerOpcionesPago: " + ex.Message);
            }
            return null;
        }

        public async Task<RegistroCreditoRespuestaDto> ConsultarOpcionePago(string codigoAutorizacion)
        {
            try
            {
                var respuesta = await servicioCredito.ConsultarOpcionPago(codigoAutorizacion, 3);
                if (EsCorrecta(respuesta))
                {
                    return respuesta;
                }
                throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar el crédito");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPagoCredito -> ConsultarOpcionePago: " + ex.Message);
            }
            return null;
        }

        public async Task<RegistroCreditoRespuestaDto> RegistrarPago(int numeroPagos, decimal monto, PlataformaMovil plataforma)
        {
            try
            {
                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                // NumeroAfiliacion uses ClaveUnicaCliente and falls back to ClaveCliente when it
                // is null or empty. For example, ClaveUnicaCliente "" and ClaveCliente "A1" give
                // "A1". With no current user, every user field is null.
                var dto = new RegistroCreditoDto
                {
                    NumeroAfiliacion = string.IsNullOrEmpty(usuario?.ClaveUnicaCliente) ? usuario?.ClaveCliente : usuario.ClaveUnicaCliente,
                    ClaveUDN = usuario?.UdnCliente,
                    MedioDePago = (int)plataforma,
                    Usuario = usuario?.ClaveCliente,
                    CreditoASolicitar = monto,
                    NumeroPagos = numeroPagos,
                    CodigoAutorizacion = CodigoAutorizacion
                };

                var respuesta = await servicioCredito.RegistrarPago(dto, 1);
                if (EsCorrecta(respuesta))
                {
                    return respuesta;
                }
                throw new Exception(respuesta?.MensajeProceso ?? "Error al registrar el pago con crédito");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorPagoCredito -> RegistrarPago: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Only a null reply or an Invalido or Error status counts as failure, and any other status
        /// passes. A null reply returns false without touching UltimoMensajeError.
        /// </summary>
        private static bool EsCorrecta(DtoRespuesta respuesta)
        {
            if (respuesta == null)
            {
                return false;
            }
            if (respuesta.EstatusProceso == EstatusProceso.Invalido || respuesta.EstatusProceso == EstatusProceso.Error)
            {
                UltimoMensajeError = respuesta.MensajeProceso;
                return false;
            }
            return true;
        }
    }
}
