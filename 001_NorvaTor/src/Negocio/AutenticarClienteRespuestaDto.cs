using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Datos de respuesta del cliente
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "AutenticarClienteRespuestaDto")]
    public class AutenticarClienteRespuestaDto : DtoRespuesta
    {
        #region Constructores

        /// <summary>
        /// Base DtoRespuesta members come first on the wire. DatosCliente and DomicilioCliente stay
        /// null and TipoCliente keeps its zero value until assigned.
        /// </summary>
        public AutenticarClienteRespuestaDto() : base()
        {
            
        }

        /// <summary>
        /// Sets only the inherited status and message. The zone and discount strings below stay
        /// null.
        /// </summary>
        public AutenticarClienteRespuestaDto(EstatusProceso estatus, string mensajeEstatus) : base( estatus, mensajeEstatus )
        {
            
        }
        #endregion

        #region Propiedades


        
        /// <summary>
        /// Datos del cliente
        /// </summary>
        [DataMember]
        public DatosPersonalesDto DatosCliente { get; set; }
        /// <summary>
        /// Tipo de cliente, E, F, P
        /// </summary>
        [DataMember]
        public Enumerados.TipoCliente TipoCliente { get; set; }
        /// <summary>
        /// Domicilio del cliente
        /// </summary>
        [DataMember]
        public DireccionDto DomicilioCliente { get; set; }
        /// <summary>
        /// Zona de precios del clente
        /// </summary>
        [DataMember]
        public string ZonaPrecios { get; set; }
        /// <summary>
        /// Zona de catalogos del cliente
        /// </summary>
        [DataMember]
        public string ZonaCatalogos { get; set; }
        /// <summary>
        /// Nivel de descuenro del cliente
        /// </summary>
        [DataMember]
        public string NivelDescuentoCliente { get; set; }
        #endregion
    }
}
