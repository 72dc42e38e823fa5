/*
 * Wraps the ServicioCambios calls for exchange reasons, return registration and the return listing
 * behind one lazily created shared instance. Each method awaits the service with a fixed last
 * argument of 1 and returns the response only when EstatusProceso is Valido; in every other case
 * it throws internally, the catch writes the message to the console, and the caller gets null
 * rather than an exception. An Invalido status also stores MensajeProceso in the static
 * UltimoMensajeError. Reading Instance clears that message, so callers must read it after the call
 * and before using Instance again.
 */
using NorvaTor.Core.BL.Cambios.Dto;
using NorvaTor.Core.BL.ConsultaPedidos.Dto;
using NorvaTor.Core.Datos;
using NorvaTor.Core.SL.Cambios;
using System;
using System.Collections.Generic;

namespace NorvaTor.Core.Negocio
{
    public class AdministradorCambios
    {
        #region Atributos

        /// <summary>
        /// Static, so every instance and caller shares one value; a null or non-Invalido failure
        /// leaves it empty after an Instance read.
        /// </summary>
        public static string UltimoMensajeError { get; private set; }

        private ServicioCambios servicioCambios;
        private CBRepositorio repositorio;

        private static AdministradorCambios instance = null;
        private static readonly object padlock = new object();

        #endregion Atributos

        #region Propiedades
        public static AdministradorCambios Instance
        {
            get
            {
                // The lock makes the reset and the one-time creation atomic, so two threads cannot
                // each build an instance.
                lock (padlock)
                {
                    // Runs on every read, so AdministradorCambios.Instance.Metodo() clears the
                    // previous error before the new call starts.
                    UltimoMensajeError = string.Empty;

                    if (instance == null)
                    {
                        instance = new AdministradorCambios();
                    }
                    return instance;
                }
            }
        }
        public bool RefrescarVista { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public AdministradorCambios()
        {
            this.repositorio = CBRepositorio.Instance;
            this.servicioCambios = new ServicioCambios();
        }
        #endregion Constructor

        #region Metodos

        public async System.Threading.Tasks.Task<ConsultarMotivosCambioRespuestaDto> ConsultarMotivosCambio()
        {
            try
            {
                ConsultarMotivosCambioRespuestaDto respuesta = await this.servicioCambios.ConsultarMotivosCambio(1);

                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Valido)
                { return respuesta; }
                else
                {
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    // With a null response, the fixed text is used instead; the catch below
                    // swallows this exception.
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar motivos cambio");
                }

            }
            catch (Exception ex)
            {
                // Exceptions from the service call itself also end here, so every failure looks
                // the same to the caller: null.
                System.Console.WriteLine("Error en AdministradorCambios -> ConsultarMotivosCambio: " + ex.Message);
            }
            return null;
        }

        public async System.Threading.Tasks.Task<RegistrarDevolucionRespuestaDto> RegistrarDevolucion(bool procesarGuia, List<ProductosDevolucionDto> productos, DatosTarjetaDto datosTarjeta = null)
        {
            try
            {
                // The customer comes from the current session user; if UsuarioActual is null, the
                // NullReferenceException is caught and the method returns null.
                Usuario usuarioClienteConsulta = AdministradorUsuarios.Instance.UsuarioActual;
                string udnCliente = usuarioClienteConsulta.UdnCliente;

                RegistrarDevolucionSolicitudDto solicitud = new RegistrarDevolucionSolicitudDto()
                {
                    ClienteId = usuarioClienteConsulta.ClaveCliente,
                    UDN = udnCliente,
                    ProcesarConGuia = procesarGuia,
                    Productos = productos,
                    DatosTarjeta = datosTarjeta
                };

                RegistrarDevolucionRespuestaDto respuesta = await this.servicioCambios.RegistrarDevolucion(solicitud, 1);

                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Valido)
                { return respuesta; }
                else
                {
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al registrar devolucion");
                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorCambios -> RegistrarDevolucion: " + ex.Message);
            }
            return null;
        }

        public async System.Threading.Tasks.Task<DevolucionRespuestaDto> ConsultarDevolucionesListado(int diasAtras)
        {
            try
            {
                Usuario usuarioClienteConsulta = AdministradorUsuarios.Instance.UsuarioActual;
                string udnCliente = usuarioClienteConsulta.UdnCliente;

                // diasAtras is passed through unchanged, together with the session user's UDN and
                // customer key.
                DevolucionRespuestaDto respuesta = await this.servicioCambios.ConsultarDevolucionesListado(udnCliente, usuarioClienteConsulta.ClaveCliente, diasAtras, 1);

                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Valido)
                {
                    return respuesta;
                }
                else
                {
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar devolucion");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorCambios -> ConsultarDevolucionesListado: " + ex.Message);
            }
            return null;
        }

        #endregion
    }
}
