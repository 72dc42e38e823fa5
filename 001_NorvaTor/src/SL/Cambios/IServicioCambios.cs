/*
 * Refit interface for return and exchange calls. GET methods turn their parameters into query
 * values named by AliasAs, POST methods send JSON bodies, and every method sends RequiereToken:
 * true.
 */
using Refit;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.BL.Cambios.Dto;
using NorvaTor.Core.BL.ConsultaPedidos.Dto;

namespace NorvaTor.Core.SL.Cambios
{
    [Headers("Accept: application/json;charset=utf-8")]
    public interface IServicioCambios
    {
        /// <summary>
        /// Takes no parameters, so the request goes to the bare route.
        /// </summary>
        [Get("/Cambios/Consultas/MotivosCambio")]
        [Headers("RequiereToken: true")]
        Task<ConsultarMotivosCambioRespuestaDto> ConsultarMotivosCambio();

        [Post("/Cambios/Devoluciones/Registro")]
        [Headers("RequiereToken: true")]
        Task<RegistrarDevolucionRespuestaDto> RegistrarDevolucion([Body] RegistrarDevolucionSolicitudDto dto);

        /// <summary>
        /// Returns only the base DtoRespuesta, so success has to be read from its common fields.
        /// </summary>
        [Post("/Cambios/Actualizacion/CodigoTransferencia")]
        [Headers("RequiereToken: true")]
        Task<DtoRespuesta> ActualizarCodigoTransferencia([Body] ActualizacionCodigoTransferenciaDto dto);

        /// <summary>
        /// The route has no placeholders, so Refit adds both parameters to the query string: udn
        /// "X" and claveCliente "7" give ?udn=X&amp;claveCliente=7.
        /// </summary>
        [Get("/Cambios/Consultas/CodigoTransferencia")]
        [Headers("RequiereToken: true")]
        Task<CodigoTransferenciaRespuestaDto> ConsultarCodigoTransferencia([AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente);

        /// <summary>
        /// diasAtras goes into the query as an int next to udn and claveCliente.
        /// </summary>
        [Get("/Cambios/Consultas/Devoluciones")]
        [Headers("RequiereToken: true")]
        Task<DevolucionRespuestaDto> ConsultarDevolucionesListado([AliasAs("udn")] string udn, [AliasAs("claveCliente")] string claveCliente, [AliasAs("diasAtras")] int diasAtras);
    }
}
