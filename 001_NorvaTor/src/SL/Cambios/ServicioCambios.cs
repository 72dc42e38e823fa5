namespace NorvaTor.Core.SL.Cambios
{
    using NorvaTor.Core.BL.ConsultaPedidos.Dto;
    using NorvaTor.Core.Negocio;
    using System;
    using System.Threading.Tasks;
    using Polly;
    using System.Net;
    using NorvaTor.Core.BL.Cambios.Dto;

    /// <summary>
    /// Every method builds a new policy per call, so retry state is never shared between calls or
    /// methods.
    /// </summary>
    public class ServicioCambios : ServicioBase<IServicioCambios>
    {
        /// <summary>
        /// Metodo para consultar motivos de cambio
        /// </summary>
        /// <param name="reintentos">Numero de intentos</param>
        /// <returns>DTO de respuesta</returns>
        public async Task<ConsultarMotivosCambioRespuestaDto> ConsultarMotivosCambio(int reintentos = 1)
        {
            Console.WriteLine("Entra al servicio cambios");
            // With reintentos = 3 the call can run four times, waiting 2, 4 and 8 seconds (14 s in
            // all). 0 gives one attempt, and a negative count makes Polly throw.
            var reintentosPolicy = Policy.Handle<WebException>().WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
            ConsultarMotivosCambioRespuestaDto response = default;
            var result = await reintentosPolicy.ExecuteAsync(
                async () =>
                {
                    var t = await servicio.ConsultarMotivosCambio();
                    return t;
                });

            response = result;
            Console.WriteLine("Termina de ejecutar la accion");
            return response;
        }

        /// <summary>
        /// Metodo para registrar solicitudes de devolucion
        /// </summary>
        /// <param name="dto">Dto con datos de registro</param>
        /// <param name="reintentos">Numero de intentos</param>
        /// <returns>DTO de respuesta</returns>
        public async Task<RegistrarDevolucionRespuestaDto> RegistrarDevolucion(RegistrarDevolucionSolicitudDto dto, int reintentos = 1)
        {
            var reintentosPolicy = Policy.Handle<WebException>().WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
            RegistrarDevolucionRespuestaDto response = default;
            var result = await reintentosPolicy.ExecuteAsync(
                async () =>
                {
                    // A retry sends the same dto again. A WebException raised after the server
                    // recorded the return therefore leads to a second registration request.
                    var t = await servicio.RegistrarDevolucion(dto);
                    return t;
                });

            response = result;
            return response;
        }

        /// <summary>
        /// Metodo para consultar listado de devoluciones
        /// </summary>
        /// <param name="udn">UDN cliente</param>
        /// <param name="claveCliente">Clave cliente</param>
        /// <param name="diasAtras">Dias atras a consultar</param>
        /// <param name="reintentos">Numero de intentos</param>
        /// <returns>Dto con respuesta de registro</returns>
        public async Task<DevolucionRespuestaDto> ConsultarDevolucionesListado(string udn, string claveCliente, int diasAtras, int reintentos = 1)
        {
            // Only WebException triggers a retry. Other exceptions reach the caller, and so does
            // the last WebException once retries run out.
            var reintentosPolicy = Policy.Handle<WebException>().WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
            DevolucionRespuestaDto response = default;
            var result = await reintentosPolicy.ExecuteAsync(
                async () =>
                {
                    // The lambda captures udn, claveCliente and diasAtras, so every attempt sends
                    // identical values.
                    var t = await servicio.ConsultarDevolucionesListado(udn, claveCliente, diasAtras);
                    return t;
                });

            response = result;
            return response;
        }
    }
}
