using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Search data contract pairing a matrix key with a three-state EsSMP flag, where null means
    /// unset and is distinct from false.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "MatrizSMPBusquedaDto")]
    public class MatrizSMPBusquedaDto
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MatrizSMPBusquedaDto()
        {
        }

        [DataMember]
        public string Matriz { get; set; }

        [DataMember]
        public bool? EsSMP { get; set; }

    }
}
