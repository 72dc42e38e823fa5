/*
 * Response to an iPaper product lookup, with the process status from DtoRespuesta. Because the
 * DataMember attributes set no Name, the lower-case property names are also the serialized member
 * names, so renaming a property changes the contract.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto de respuesta del proceso de la consulta de un producto iPaper
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "ConsultarIPaperProductoDto")]
    public class IPaperProductoDto : DtoRespuesta
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IPaperProductoDto()
        {

        }

        [DataMember]
        public string title { get; set; }

        [DataMember]
        public string description { get; set; }

        [DataMember]
        public string productId { get; set; }

        /// <summary>
        /// Decimal, unlike the string prices used by the carousel items.
        /// </summary>
        [DataMember]
        public decimal price { get; set; }

        [DataMember]
        public int originPage { get; set; }

        [DataMember]
        public int quantity { get; set; }

        [DataMember]
        public int packageSize { get; set; }
    }
}
