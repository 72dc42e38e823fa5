using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Clase a generar un crédito con los días meses intereses
    /// </summary>
    public class RegistroCreditoDto
    {
        /// <summary>
        /// This class has no DataContract attribute, so every public property is serialized whether
        /// marked or not. Omitted numbers arrive as 0, including NumeroPagos and
        /// CodigoAutorizacion. ClaveUDN is spelled differently from UDNClave in the payment-order
        /// request.
        /// </summary>
        public RegistroCreditoDto()
        {

        }

        /// <summary>
		/// Número de la afiliación
		/// </summary>
        [DataMember()]
        public string NumeroAfiliacion { get; set; }

        /// <summary>
        /// Clave unidad de negocio del sistema de crédito
        /// </summary>
        [DataMember()]
        public string ClaveUDN { set; get; }


        /// <summary>
        /// Medio de pago
        /// </summary>
        [DataMember()]
        public int MedioDePago { get; set; }

        /// <summary>
        /// Usuario que genero el codigo 
        /// </summary>
        [DataMember()]
        public string Usuario { get; set; }

        /// <summary>
        /// Cuanto credito quiere del total del limite
        /// </summary>
        [DataMember()]
        public decimal CreditoASolicitar { get; set; }

        /// <summary>
        /// No. De pagos a generar
        /// </summary>
        [DataMember()]
        public int NumeroPagos { get; set; }

        /// <summary>
        /// Código de autorización
        /// </summary>
        [DataMember()]
        public int CodigoAutorizacion { get; set; }
    }
}
