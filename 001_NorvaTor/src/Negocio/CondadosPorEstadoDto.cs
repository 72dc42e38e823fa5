using System.Runtime.Serialization;
using System.Collections.Generic;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// DTO de entidad Condado por estado
    /// </summary>
    [DataContract]
    public class CondadosPorEstadoDto
    {
        /// <summary>
        /// Top of the tree: each state lists its counties and each county lists its cities.
        /// EstadoAlias matches the DireccionDto field of the same name.
        /// </summary>
        public CondadosPorEstadoDto()
        {
        }
        #region Propiedades

        
        /// <summary>
        /// Clave Estado
        /// </summary>
        [DataMember]
        public int ClaveEstado { get; set; }
        /// <summary>
        /// Nombre del Estado
        /// </summary>
        [DataMember]
        public string NombreEstado { get; set; }
        /// <summary>
        /// Alias personaliado
        /// </summary>
        [DataMember]
        public string EstadoAlias { get; set; }
        /// <summary>
        /// Colección de condado del estado
        /// </summary>
        [DataMember]
        public List<CiudadesPorCondadoDto> Condados { get; set; }
        #endregion
    }
}
