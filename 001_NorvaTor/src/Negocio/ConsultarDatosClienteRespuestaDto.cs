using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Información del cliente con la cual esta logueado
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ConsultarDatosClienteRespuestaDto")]
    public class ConsultarDatosClienteRespuestaDto : DtoRespuesta
    {
        #region Constructor
        /// <summary>
        /// Base DtoRespuesta members serialize before these. No Order is set, so the members here
        /// go out alphabetically.
        /// </summary>
        public ConsultarDatosClienteRespuestaDto() : base()
        {
        }

        /// <summary>
        /// Sets only status and message. EscaleraDescuentosActiva stays false and TipoCliente keeps
        /// its zero value until assigned.
        /// </summary>
        public ConsultarDatosClienteRespuestaDto(EstatusProceso estatus, string mensajeEstatus) : base( estatus, mensajeEstatus )
        {
        }

        #endregion

        #region Propiedades
        /// <summary>
        /// Clave Unica Cliente
        /// </summary>
        [DataMember]
        public string ClaveUnicaCliente { get; set; }
        /// <summary>
        /// Datos del cliente
        /// </summary>
        [DataMember]
        public DatosPersonalesDto DatosCliente { get; set; }
        /// <summary>
        /// Tipo de cliente E, CF, P
        /// </summary>
        [DataMember]
        public Enumerados.TipoCliente TipoCliente { get; set; }
        /// <summary>
        /// Dirección del cliente
        /// </summary>
        [DataMember]
        public DireccionDto DomicilioCliente { get; set; }
        /// <summary>
        /// Nivel de descuento del cliente
        /// </summary>
        [DataMember]
        public string NivelDescuentoCliente { get; set; }
        /// <summary>
        /// Escalera de descuentos S/N
        /// </summary>
        [DataMember]
        public bool EscaleraDescuentosActiva { get; set; }

        #endregion
    }
}
