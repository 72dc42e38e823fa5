using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Plataforma and Pais are plain int codes with no range check here, and both deserialize as 0
    /// when missing. Audio carries a path string, not audio content. Version holds the operating
    /// system name.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ComentariosClienteDto")]
    public class ComentariosClienteDto
    {
        /// <summary>
        /// Not run on deserialization, so unsent strings stay null.
        /// </summary>
        public ComentariosClienteDto()
        {
        }

        #region Propiedades

        /// <summary>
        /// Clave de la estrella o vendedor
        /// </summary>
        [DataMember]
        public string ClaveEstrella { get; set; }
        /// <summary>
        /// Udn de la estrella o vendedor
        /// </summary>
        [DataMember]
        public string UdnEstrella { get; set; }
        /// <summary>
        /// Comentario
        /// </summary>
        [DataMember]
        public string Comentario { get; set; }
        /// <summary>
        /// Ruta del audio a subir
        /// </summary>
        [DataMember]
        public string Audio { get; set; }
        /// <summary>
        /// Plataforma a la que pertenece el dispositivo celular android o iphone
        /// </summary>
        [DataMember]
        public int Plataforma { get; set; }
        /// <summary>
        /// Nombre del Sistema Operativo
        /// </summary>
        [DataMember]
        public string Version { get; set; }
        /// <summary>
        /// Modelo del dispositivo
        /// </summary>
        [DataMember]
        public string Modelo { get; set; }
        /// <summary>
        /// Clave del país
        /// </summary>
        [DataMember]
        public int Pais { get; set; }
        #endregion
    }
}
