using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Información de la zona de precios del cliente
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ConsultarZonaPreciosRespuestaDto")]
    public class ConsultarZonaPreciosRespuestaDto: DtoRespuesta
    {
        #region Constructor
        /// <summary>
        /// ZonaPrecios and ZonaCatalogos also appear on AutenticarClienteRespuestaDto. ClavePais is
        /// 0 until set.
        /// </summary>
        public ConsultarZonaPreciosRespuestaDto() : base()
        {
            
        }

        /// <summary>
        /// Carries only status and message, and both zone strings stay null.
        /// </summary>
        public ConsultarZonaPreciosRespuestaDto(EstatusProceso estatus, string mensajeEstatus) : base(estatus, mensajeEstatus)
        {
            
        }
        #endregion

        #region Propiedades

        /// <summary>
        /// Zona de Precios
        /// </summary>
        [DataMember]
        public string ZonaPrecios { get; set; }
        /// <summary>
        /// Zona de Catalogos
        /// </summary>
        [DataMember]
        public string ZonaCatalogos { get; set; }
        /// <summary>
        /// Clave del País
        /// </summary>
        [DataMember]
        public int ClavePais { get; set; }

        #endregion
    }
}
