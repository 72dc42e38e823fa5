/*
 * Search data contract pairing a matrix key with an optional promotional-medium number; a null
 * MedioPromocion leaves that value unset rather than zero.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "MatrizMedPromoBusquedaDto")]
    public class MatrizMedPromoBusquedaDto
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MatrizMedPromoBusquedaDto()
        {
        }

        [DataMember]
        public string Matriz { get; set; }

        [DataMember]
        public int? MedioPromocion { get; set; }

    }
}
