using NorvaTor.Core.BL.Premia.Dto;
using Refit;
using System.Threading.Tasks;

namespace NorvaTor.Core.SL.Premia
{
    /// <summary>
    /// Método de acceso que hace refrenecia al servicio Premia
    /// </summary>
    public interface IServicioPremia
    {
        /// <summary>
        /// Método de accesso que hace referencia al método de ObtenerProgreso de Premia
        /// </summary>
        /// <param name="cvecliente">validador en esta llamada es el cliente id</param>
        /// <returns>Información del estatus del cliente: datos personales, historial de progreso</returns>
        [Get("/Premia/ObtenerProgreso/{cvecliente}")]
        Task<DtoRespuestaPremia> ObtenerProgreso(string cvecliente);
    }
}
