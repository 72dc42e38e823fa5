using NorvaTor.Core.BL.Verificador.Dto;
using Refit;
using System.Threading.Tasks;

namespace NorvaTor.Core.SL.Verificador
{
    /// <summary>
    /// Método de acceso que hace refrenecia al servicio VerificadorPrecios
    /// </summary>
    public interface IServicioVerificador
    {
        /// <summary>
        /// Método de accesso que hace referencia al método de VerificadorPrecios
        /// </summary>
        /// <param name="dto">Modelo para consultar</param>
        /// <returns>Modelo para el resultado de la consulta</returns>
        [Post("/Verificador/VerificadorPrecios")]
        Task<DtoRespuestaVerificador> VerificadorPrecios([Body(BodySerializationMethod.Json)]VerificadorPreciosDto dto);
    }
}
