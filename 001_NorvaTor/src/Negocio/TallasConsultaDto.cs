using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Objeto con la respuesta del proceso de obtener las tallas disponibles de un producto
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Almacen", Name = "ConsultarTallasDisponiblesRespuestaDto")]
    public class TallasConsultaDto : DtoRespuesta
    {
        #region Propiedades
        /// <summary>
        /// Needed by serialization, which builds the object before filling members.
        /// </summary>
        public TallasConsultaDto()
        {
            
        }

        /// <summary>
        /// Sets only the size fields. The inherited status fields are left as the base type
        /// initializes them.
        /// </summary>
        public TallasConsultaDto(int tallaId, string tallaDescripcion)
        {
            TallaId = tallaId;
            TallaDescripcion = tallaDescripcion;
        }
        /// <summary>
        /// Clave de la talla
        /// </summary>
        [DataMember]
        public int TallaId { get; set; }

        /// <summary>
        /// Text shown for TallaId.
        /// </summary>
        [DataMember]
        public string TallaDescripcion { get; set; }
        #endregion
    }
}
