/*
 * Data contract for one product line of a contact's sale: FolioVenta links it to the sale, the
 * product, size, promotion and code ids identify the item, and Entregado records delivery.
 */
using System.Runtime.Serialization;
namespace NorvaTor.Core.Negocio
{
    [DataContract]
    public class ProductoContactoDto
    {
        #region Constructores
        public ProductoContactoDto() { }
        #endregion

        #region Propiedades

        [DataMember]
        public int FolioVenta { get; set; }

        [DataMember]
        public string ProductoId { get; set; } 
        
        [DataMember]
        public int TallaId { get; set; }

        [DataMember]
        public int PromocionId { get; set; }

        [DataMember]
        public string CodeId { get; set; }

        [DataMember]
        public bool Entregado { get; set; }
        #endregion
    }
}
