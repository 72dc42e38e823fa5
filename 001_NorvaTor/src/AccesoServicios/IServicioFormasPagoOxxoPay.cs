/*
 * Refit contract to create an OXXO Pay order and to fetch its payment slip. Both calls return
 * CrearOrdenOxxoPayRespuestaDto.
 */
namespace NorvaTor.Core.AccesoServicios
{
	using NorvaTor.Core.Negocio;
	using System.Threading.Tasks;
	using Refit;

	public interface IServicioFormasPagoOxxoPay
	{
		[Post("/FormasPago/OxxoPay/CrearOrden")]
		[Headers("RequiereToken: true")]
		Task<CrearOrdenOxxoPayRespuestaDto> CrearOrdenOxxoPay([Body] CrearOrdenOxxoPayDto dto);

		/// <summary>
		/// These parameters have no AliasAs, so referencia and fichaEnHtml go out as query
		/// parameters under their C# names.
		/// </summary>
		[Get("/FormasPago/OxxoPay/ConsultarOrden")]
		[Headers("RequiereToken: true")]
		Task<CrearOrdenOxxoPayRespuestaDto> ObtenerFichaOxxoPay(string referencia, bool fichaEnHtml);
	}
}
