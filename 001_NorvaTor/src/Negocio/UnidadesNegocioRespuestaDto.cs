/*
 * Response listing the customer's keys for each business unit. Its process status and message are
 * handed to DtoRespuesta through the second constructor.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Datos de respuesta del cliente
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "UnidadesNegocioRespuestaDto")]
    public class UnidadesNegocioRespuestaDto : DtoRespuesta
    {
        #region Constructores

        public UnidadesNegocioRespuestaDto() : base()
        {
        }

        /// <summary>
        /// Lets an error response be built from just a status and a message. ClavesClientesPorUDN
        /// then stays null.
        /// </summary>
        public UnidadesNegocioRespuestaDto(EstatusProceso estatus, string mensajeEstatus) : base( estatus, mensajeEstatus )
        {
        }

        #endregion

        #region Propiedades
        /// <summary>
        /// Lista de claves por UDN
        /// </summary>
        [DataMember]
        public List<ClaveClientePorUDNDto> ClavesClientesPorUDN { get; set; }
        #endregion
    }
}
