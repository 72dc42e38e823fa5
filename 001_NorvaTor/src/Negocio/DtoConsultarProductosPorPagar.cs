/*
 * Describes one gift alternative with its product, size, requested quantity, price and flags, and
 * applies no validation and computes no values.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "AlternativaPedidoDto")]
    public class AlternativaRegaloDto
    {
        public AlternativaRegaloDto()
        {

        }

        [DataMember]
        public string ClaveProducto { get; set; }

        /// <summary>
        /// Stored as a short, which limits size keys to 32,767.
        /// </summary>
        [DataMember]
        public short ClaveTalla { get; set; }

        [DataMember]
        public string DescripcionTalla { get; set; }

        [DataMember]
        public int CantidadSolicitada { get; set; }
        
        /// <summary>
        /// The class computes no total from this price and CantidadSolicitada.
        /// </summary>
        [DataMember]
        public decimal Precio { get; set; }
        
        [DataMember]
        public string Code { get; set; }
        
        [DataMember]
        public int RrePCantidad { get; set; }
        
        [DataMember]
        public bool UnicoPrecio { get; set; }

        [DataMember]
        public bool Check { get; set; }
    }
}
