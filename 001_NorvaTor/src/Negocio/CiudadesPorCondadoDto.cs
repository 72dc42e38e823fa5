using System.Runtime.Serialization;
using System.Collections.Generic;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// DTO de entidad Ciudad por Condado
    /// </summary>
    [DataContract]
    public class CiudadesPorCondadoDto
    {
        /// <summary>
        /// Middle level between CondadosPorEstadoDto and CiudadBaseDto. Ciudades is null when
        /// omitted. CiudadBaseDto.ClaveCiudad is long but DireccionDto.ClaveCiudad is int, so
        /// copying between them needs an explicit conversion.
        /// </summary>
        public CiudadesPorCondadoDto()
        {
        }
        #region Propiedades

        
        /// <summary>
        /// Clave de condado
        /// </summary>
        [DataMember]
        public int ClaveCondado { get; set; }
        /// <summary>
        /// Nombre del condado
        /// </summary>
        [DataMember]
        public string NombreCondado { get; set; }
        /// <summary>
        /// Colección de ciudades del condado
        /// </summary>
        [DataMember]
        public List<CiudadBaseDto> Ciudades { get; set; }
        #endregion
    }
}
