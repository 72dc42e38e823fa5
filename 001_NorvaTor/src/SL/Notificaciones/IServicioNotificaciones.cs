/*
 * Declares the notification and reminder HTTP endpoints as a Refit interface, and Refit builds the
 * client at run time. Each Body-marked argument is sent as a JSON request body, braced route
 * segments are filled from the same-named arguments, and every call returns a Task of the
 * deserialized reply.
 */
using Refit;
using NorvaTor.Core.BL.Notificaciones.Dto;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.SL.Notificaciones
{
    public interface IServicioNotificaciones
    {
        [Post("/Notificaciones/ActualizarEstatus")]
        Task<DtoRespuesta> ActualizarEstatus([Body(BodySerializationMethod.Json)]ActmNotificacionDto dto);

        /// <summary>
        /// Both ids travel in the URL path rather than in a body, so they are passed as strings.
        /// </summary>
        [Get("/Notificaciones/ConsultarNotificaciones/{clienteId}/{idiomaId}")]
        Task<MNotificacionRespuestaDto> ConsultarNotificaciones(string clienteId, string idiomaId);
        
        [Get("/Notificaciones/ConsultarRecordatorios/{clienteId}")]
        Task<ConsultarRecordatoriosDto> ConsultarRecordatorios(string clienteId);

        [Post("/Notificaciones/RegistrarRecordatorio")]
        Task<DtoRespuesta> RegistrarRecordatorio([Body(BodySerializationMethod.Json)]RecordatorioDto dto);

        [Post("/Notificaciones/ActualizarRecordatorio")]
        Task<DtoRespuesta> ActualizarRecordatorio([Body(BodySerializationMethod.Json)]RecordatorioDto dto);

    /// <summary>
    /// Deletion is a POST that carries the whole reminder object, not a DELETE with an id in the
    /// path.
    /// </summary>
    [Post("/Notificaciones/EliminarRecordatorio")]
        Task<DtoRespuesta> EliminarRecordatorio([Body(BodySerializationMethod.Json)]RecordatorioDto dto);

        [Post("/Notificaciones/RegistrarToken")]
        Task<DtoRespuesta> RegistrarToken([Body(BodySerializationMethod.Json)]RegistrarTokenDto dto);
    }
}
