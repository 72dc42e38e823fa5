/*
 * Response contract for a contact query. It takes its status and message from DtoRespuesta through
 * either constructor and adds the contact list under the shared clients namespace.
 */
using System;
using System.Collections.Generic;

namespace NorvaTor.Core.Negocio
{
    [System.Runtime.Serialization.DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ConsultarContactosRespuestaDto")]
    public class ConsultarContactosRespuestaDto : DtoRespuesta
    {
        public ConsultarContactosRespuestaDto() :
            base()
        { }

        public ConsultarContactosRespuestaDto(EstatusProceso estatus, String mensajeEstatus) :
            base(estatus, mensajeEstatus)
        { }

        /// <summary>
        /// Neither constructor sets this, so it stays null until assigned.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<ContactoDto> Contactos
        {
            get;
            set;
        }
    }
}
