/*
 * Refit contract for credit payments: fetching payment options, registering a payment and looking
 * one up by codigoAutorizacion. It declares no interface-level headers, so each method attaches
 * only RequiereToken.
 */
namespace NorvaTor.Core.AccesoServicios
{
	using NorvaTor.Core.Negocio;
	using System.Net.Http;
	using System.Threading.Tasks;
	using Refit;
	public interface IServicioFormaPagoCredito
	{
		[Post("/FormasPago/Credito/OpcionesPago")]
		[Headers("RequiereToken: true")]
		Task<OpcionesPagoCreditoRespuestaDto> OpcionesPago([Body] OpcionesPagoCreditoDto dto);

		[Post("/FormasPago/Credito/Registrar")]
		[Headers("RequiereToken: true")]
		Task<RegistroCreditoRespuestaDto> RegistrarPago([Body] RegistroCreditoDto dto);

		/// <summary>
		/// Returns the same RegistroCreditoRespuestaDto type as RegistrarPago.
		/// </summary>
		[Get("/FormasPago/Credito/ConsultarUno")]
		[Headers("RequiereToken: true")]
		Task<RegistroCreditoRespuestaDto> ConsultarOpcionPago([AliasAs("codigoAutorizacion")] string codigoAutorizacion);
	}
}
