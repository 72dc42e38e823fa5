/*
 * Request body for IServicioFormasPagoStripe.PagoStripe. It holds card data, charge amount and
 * currency, payment folio, customer name and address, user, business unit, email and payment
 * medium.
 */
namespace NorvaTor.Core.Negocio
{
	using NorvaTor.Core.BL.FormasPago.Negocio;

	/// <summary>
	/// The class has no [DataContract], so serializers include every public property.
	/// </summary>
	public class CargoStripeDto
	{
		public string NumeroTarjeta { get; set; }
		public string CodigoDeSeguridad { get; set; }
		public string MesExpiracion { get; set; }
		public string AñoExpiracion { get; set; }
		public string TipoTarjeta { get; set; }

		/// <summary>
		/// The amount travels as a string, so the caller decides how it is formatted.
		/// </summary>
		public string TotalCargo { get; set; }

		public string Moneda { get; set; }

		public string FolioPago { get; set; }

		public string ClaveCliente { get; set; }

		public string NombreCliente { get; set; }

		public string Calle { get; set; }

		public string CodigoPostal { get; set; }

		public string Usuario { get; set; }

		public string UnidadDeNegocio { get; set; }

		public string Correo { get; set; }

		/// <summary>
		/// The payment medium is typed by the Enumerados.MediosPago enum and not stored as a
		/// string.
		/// </summary>
		public Enumerados.MediosPago MedioDePago { get; set; }

	}

}
