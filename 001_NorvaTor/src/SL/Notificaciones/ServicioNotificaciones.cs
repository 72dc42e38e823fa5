/*
 * Wraps each notification and reminder call of the Refit client in a Polly retry policy, so
 * callers await a plain result while WebException failures are retried. Every method follows the
 * same path: it builds or takes the request object, creates a fresh policy with reintentos retries
 * and waits of 2^n seconds, runs the call through the servicio client inherited from ServicioBase,
 * and returns the response unchanged. Only WebException triggers a retry, so any other exception
 * reaches the caller at once, and when the last retry also fails its WebException is rethrown.
 * Each call builds its own policy, so no retry state is shared between calls.
 */
using NorvaTor.Core.Negocio;
using System;
using System.Net;
using NorvaTor.Core.BL.Notificaciones.Dto;
using System.Threading.Tasks;
using Polly;

namespace NorvaTor.Core.SL.Notificaciones
{
    public class ServicioNotificaciones : ServicioBase<IServicioNotificaciones>
    {
        public async Task<DtoRespuesta> ActualizarEstatus(string notificacionId, string estatusId, int reintentos = 3)
        {
            // The DTO is filled once, outside the retried lambda, so every attempt sends the same
            // notificacionId and estatusId.
            ActmNotificacionDto dto = new ActmNotificacionDto();
            dto.EstatusId = estatusId;
            dto.IdmNotificacion = notificacionId;
            // With the default reintentos of 3, this is a first try plus up to three retries,
            // waiting 2, 4 and 8 seconds, 14 seconds in all, before the final failure is rethrown.
            // A reintentos of 0 means a single try with no wait.
            var respuesta = await Policy
                .Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                .ExecuteAsync(async () =>
                {
                    var respuesta = await servicio.ActualizarEstatus(dto);
                    return respuesta;
                });
            return respuesta;
        }

        /// <summary>
        /// The lambda captures clienteId and idiomaId, so each retry repeats the same query.
        /// </summary>
        public async Task<MNotificacionRespuestaDto> ConsultarNotificaciones(string clienteId, string idiomaId, int reintentos = 3)
        {
            var respuesta = await Policy
                .Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                .ExecuteAsync(async () =>
                {
                    var respuesta = await servicio.ConsultarNotificaciones(clienteId, idiomaId);
                    return respuesta;
                });
            return respuesta;
        }

        public async Task<ConsultarRecordatoriosDto> ConsultarRecordatorios(string clienteId, int reintentos = 3)
        {
            var respuesta = await Policy
                .Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                .ExecuteAsync(async () =>
                {
                    var respuesta = await servicio.ConsultarRecordatorios(clienteId);
                    return respuesta;
                });
            return respuesta;
        }

        /// <summary>
        /// The caller's dto is passed straight through on each attempt. A retry resends the whole
        /// request, so the endpoint receives it again if an earlier attempt reached it before the
        /// WebException.
        /// </summary>
        public async Task<DtoRespuesta> RegistrarRecordatorio(RecordatorioDto dto, int reintentos = 3)
        {
            var respuesta = await Policy
                .Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                .ExecuteAsync(async () =>
                {
                    var respuesta = await servicio.RegistrarRecordatorio(dto);
                    return respuesta;
                });
            return respuesta;
        }

        public async Task<DtoRespuesta> ActualizarRecordatorio(RecordatorioDto dto, int reintentos = 3)
        {
            var respuesta = await Policy
                .Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                .ExecuteAsync(async () =>
                {
                    var respuesta = await servicio.ActualizarRecordatorio(dto);
                    return respuesta;
                });
            return respuesta;
        }

        /// <summary>
        /// Uses the same retry path as the other reminder calls, and the reminder to remove is
        /// identified by the full dto the caller supplies.
        /// </summary>
        public async Task<DtoRespuesta> EliminarRecordatorio(RecordatorioDto dto, int reintentos = 3)
        {
            var respuesta = await Policy
                .Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                .ExecuteAsync(async () =>
                {
                    var respuesta = await servicio.EliminarRecordatorio(dto);
                    return respuesta;
                });
            return respuesta;
        }

        /// <summary>
        /// Packs the five arguments into a RegistrarTokenDto under the same property names before
        /// the policy runs, so retries reuse that one object. Plataforma is the only int among
        /// them.
        /// </summary>
        public async Task<DtoRespuesta> RegistrarToken(string ClaveCliente, int Plataforma, string Token, string DispositivoId, string IdiomaId, int reintentos = 3)
        {
            RegistrarTokenDto dto = new RegistrarTokenDto();
            dto.ClaveCliente = ClaveCliente;
            dto.Plataforma = Plataforma;
            dto.Token = Token;
            dto.DispositivoId = DispositivoId;
            dto.IdiomaId = IdiomaId;
            var respuesta = await Policy
                .Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                .ExecuteAsync(async () =>
                {
                    var respuesta = await servicio.RegistrarToken(dto);
                    return respuesta;
                });
            return respuesta;
        }
    }
}
