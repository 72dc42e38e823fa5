/*
 * Refit interface for the affiliation endpoints: each call POSTs a JSON body and returns the
 * deserialized response. The Accept header on the interface applies to all three methods, and each
 * method also sends RequiereToken: true, a custom header that Refit sends unchanged.
 */
using Refit;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.BL.Afiliaciones.Dto;

namespace NorvaTor.Core.SL.Afiliaciones
{
    [Headers("Accept: application/json;charset=utf-8")]
    public interface IServicioAfiliacion
    {
        [Post("/Clientes/Afiliacion/Registro")]
        [Headers("RequiereToken: true")]
        Task<AfiliacionMediosDigitalesRespuestaDto> RegistrarAfiliacion([Body] ClienteAfiliacionDto dto);

        [Post("/Clientes/Afiliacion/ValidarPreAfiliacion")]
        [Headers("RequiereToken: true")]
        Task<AfiliacionMediosDigitalesRespuestaDto> ValidarPreAfiliacion([Body] ClienteAfiliacionDto dto);

        /// <summary>
        /// Returns only the base DtoRespuesta, with no specific payload.
        /// </summary>
        [Post("/Clientes/Afiliacion/Baja")]
        [Headers("RequiereToken: true")]
        Task<DtoRespuesta> EliminarAfiliacion([Body] BajaMediosDigitalesDto dto);
    }
}
