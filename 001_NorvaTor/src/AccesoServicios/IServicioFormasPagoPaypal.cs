/*
 * Refit contract for the backend's PayPal routes: transaction information, tokens and registering
 * a payment. IServicioFormasPagoAPIPaypal, by contrast, calls PayPal's own paths. The interface
 * declares no headers of its own, so each method sends RequiereToken.
 */
namespace NorvaTor.Core.AccesoServicios
{
	using NorvaTor.Core.Negocio;
	using System.Threading.Tasks;
	using Refit;
	public interface IServicioFormasPagoPaypal
	{
		[Post("/Movil/PayPal/InformacionTransacion")]
		[Headers("RequiereToken: true")]
		Task<DtoTransactionsPaypal> ObtenerTransaccionServicioPaypal([Body] DtoDatosPayPal dto);

		[Post("/Movil/PayPal/ObtenerToken")]
		[Headers("RequiereToken: true")]
		Task<DtoTokenPayPal> ObtenerTokenPayPal([Body] DtoDatosPayPal dto);

		[Post("/FormasPago/PayPal/RealizarTransaccion")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> RegistroPagoPayPal([Body] RegistroPagoPaypalDto dto);

		/// <summary>
		/// Takes the same RegistroPagoPaypalDto as RegistroPagoPayPal but posts to the FormasPago
		/// token route and returns a plain DtoRespuesta.
		/// </summary>
		[Post("/FormasPago/PayPal/ObtenerToken")]
		[Headers("RequiereToken: true")]
		Task<DtoRespuesta> ObtenerTokenPayPalBrainTree([Body] RegistroPagoPaypalDto dto);
	}
}
