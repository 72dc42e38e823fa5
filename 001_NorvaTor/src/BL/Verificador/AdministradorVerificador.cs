/*
 * Wraps a remote price-verifier service behind a lazily created singleton and turns its reply into
 * a DtoRespuestaVerificador. VerificadorPrecios calls ServicioVerificador and accepts the reply
 * only when the status is Ok and a message is present. Otherwise it records the service message in
 * UltimoMensajeError. Every failure, including exceptions from the service call, is logged and
 * ends in a null result, so callers check for null and then read UltimoMensajeError.
 */
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using NorvaTor.Core;
using NorvaTor.Core.BD;
using NorvaTor.Core.BD.Modelos;
using NorvaTor.Core.BL.Verificador.Dto;
using NorvaTor.Core.Modelos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.SL.Verificador;
using NorvaTor.Core.SL.Verificador.Dto;

namespace NorvaTor.Core.BL.Verificador
{
    public class AdministradorVerificador
    {
        private static readonly object padlock = new object();
        private static AdministradorVerificador instance = null;

        private ServicioVerificador servicioVerificador;

        /// <summary>
        /// Private, so the only instance comes from Instance; the one ServicioVerificador is
        /// created with it and reused by every call.
        /// </summary>
        private AdministradorVerificador()
        {
            servicioVerificador = new ServicioVerificador();
        }

        /// <summary>
        /// Clears UltimoMensajeError on each read, so the error text from a failed call must be
        /// read before Instance is accessed again.
        /// </summary>
        public static AdministradorVerificador Instance
        {
            get
            {
                lock (padlock)
                {
                    // Al momento que es llamado reinicia el campo de error
                    UltimoMensajeError = string.Empty;
                    if (instance == null)
                    {
                        instance = new AdministradorVerificador();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Only this class can set it, and it holds the service message of the last rejected reply.
        /// </summary>
        public static String UltimoMensajeError { get; private set; }

        /// <summary>
        /// Returns a new DTO with the reply's fields, or null. A null reply gives null and no error
        /// text. Status Ok with message "Listo" returns the DTO. Status Ok with an empty message
        /// fails the first test, sets an empty error text and throws. A non-Ok reply with a null
        /// message gives null and leaves the error text empty.
        /// </summary>
        public async Task<DtoRespuestaVerificador> VerificadorPrecios(string producto, string udn)
        {
            try
            {
                // Llama a VerificadorPrecios en el servicio remoto
                var respuestaVerificador = await servicioVerificador.VerificadorPrecios(producto, udn, 3);

                if (respuestaVerificador != null)
                {
                    if (respuestaVerificador.EstatusProceso == EstatusProceso.Ok &&
                        !string.IsNullOrEmpty(respuestaVerificador.MensajeProceso))
                    {
                        #region Creación del objeto DtoRespuestaVerificador

                        DtoRespuestaVerificador const_dtoRespuestaVerificador = new DtoRespuestaVerificador
                        {
                            EstatusProceso = respuestaVerificador.EstatusProceso,
                            MensajeProceso = respuestaVerificador.MensajeProceso,
                            Clasificacion = respuestaVerificador.Clasificacion,
                            Code = respuestaVerificador.Code,
                            DescuentoConsumidor = respuestaVerificador.DescuentoConsumidor,
                            DescuentoEstrella = respuestaVerificador.DescuentoEstrella,
                            Imagen = respuestaVerificador.Imagen,
                            Modelo = respuestaVerificador.Modelo,
                            Nombre = respuestaVerificador.Nombre,
                            PrecioBase = respuestaVerificador.PrecioBase,
                            PrecioConsumidor = respuestaVerificador.PrecioConsumidor,
                            PrecioEstrella = respuestaVerificador.PrecioEstrella,
                            ProductoId = respuestaVerificador.ProductoId,
                            Promociones = respuestaVerificador.Promociones,
                            Udn = respuestaVerificador.Udn,

                            Descuentos = respuestaVerificador.Descuentos,

                            Tallas = respuestaVerificador.Tallas,

                            Vistas = respuestaVerificador.Vistas,
                        };

                        #endregion

                        #region Se retorna const_dtoRespuestaVerificador

                        return const_dtoRespuestaVerificador;

                        #endregion

                    }
                    else if (respuestaVerificador?.MensajeProceso != null)
                    {
                        UltimoMensajeError = respuestaVerificador.MensajeProceso;
                        // The exception is caught a few lines below in this same method and never
                        // reaches the caller; it only routes control to the log and the null
                        // return.
                        throw new Exception(respuestaVerificador.MensajeProceso ?? "Error al consultar el verificador de precios");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorVerificador -> VerificadorPrecios: " + ex.Message);
            }

            return null;
        }
    }
}
