/*
 * Data contract for one detail line of an order: product, size, color, status, decimal quantity
 * and price, a cancellation date and extension flags. Namespace and Name must match the other side
 * for DataContractSerializer to map it.
 */
using System;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "AlternativaDetalleDto")]
    public class AlternativaDetalleDto
    {
        [DataMember]
        public long SesionPedido { get; set; }

        [DataMember]
        public string ClaveProducto { get; set; }

        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// A short, so size keys above 32767 do not fit.
        /// </summary>
        [DataMember]
        public short ClaveTalla { get; set; }

        [DataMember]
        public string DescripcionTalla { get; set; }

        [DataMember]
        public string DescripcionColor { get; set; }

        [DataMember]
        public string DescripcionEstatus { get; set; }

        [DataMember]
        public decimal Cantidad { get; set; }

        [DataMember]
        public decimal PrecioVenta { get; set; }

        [DataMember]
        public short ClavePromocion { get; set; }

        /// <summary>
        /// Not nullable, so a value absent from the message stays default(DateTime), which is
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime FechaCancelacion { get; set; }

        [DataMember]
        public bool PermiteProrroga { get; set; }

        [DataMember]
        public bool ProrrogaAplicada { get; set; }
    }
}
