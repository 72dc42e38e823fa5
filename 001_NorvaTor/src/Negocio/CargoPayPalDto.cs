/*
 * Plain property bag for a card charge: card number, security code, expiry, card type, amount and
 * order number, customer and billing street and zip, user, business unit, company, antifraud data
 * and payment medium.
 */
namespace NorvaTor.Core.Negocio
{
    public class CargoPayPalDto
    {
        public CargoPayPalDto()
        {
        }

        public DatosAntifraudePagoDto DatosAntifraude { get; set; }

        public string NumeroTarjeta { get; set; }

        public string CodigoDeSeguridad { get; set; }

        public string MesExpiracion { get; set; }

        public string AñoExpiracion { get; set; }

        public string TipoTarjeta { get; set; }

        /// <summary>
        /// The amount is text, and nothing here checks its format.
        /// </summary>
        public string TotalCargo { get; set; }

        public string NumeroOrden { get; set; }

        public string ClaveCliente { get; set; }

        public string NombreCliente { get; set; }

        public string Street { get; set; }

        public string ZipCode { get; set; }

        public string Usuario { get; set; }

        public string UnidadDeNegocio { get; set; }

        public string ClaveEmpresa { get; set; }

        public Enumerados.MediosPago MedioDePago { get; set; }
    }
}
