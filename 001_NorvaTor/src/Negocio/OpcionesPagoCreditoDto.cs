using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{ 
    /// <summary>
    /// Clase para solicitar las opciones de pago a crédito
    /// </summary>
    public class OpcionesPagoCreditoDto
    {
        /// <summary>
        /// CreditoASolicitar is a non-nullable decimal, so an omitted value arrives as 0 and never
        /// as null.
        /// </summary>
        public OpcionesPagoCreditoDto()
        {

        }
        /// <summary>
        /// Número de la afiliación
        /// </summary>
        [DataMember()]
        public string NumeroAfiliacion { get; set; }

        /// <summary>
        /// Cantidad hasta el cual quieres la opción de pago en caso de null se usa el límite de Crédito disponible del cliente
        /// </summary>
        [DataMember()]
        public decimal CreditoASolicitar { get; set; }
    }
}
