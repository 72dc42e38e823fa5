/*
 * Request payload for updating a final customer's data: all serialized members of
 * ActualizarDatosEstrellaDto plus the customer's address.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ActualizarDatosCFDto")]
    public class ActualizarDatosCFDto : ActualizarDatosEstrellaDto
    {
        /// <summary>
        /// Direccion is left null here, so callers must set it themselves.
        /// </summary>
        public ActualizarDatosCFDto()
        {
            
        }


        #region Propiedades
        /// <summary>
        /// Informacion de la direccion del cliente final
        /// </summary>
        [DataMember]
        public DireccionDto Direccion { get; set; }
        #endregion
    }
}
