/*
 * Response contract for a contact registration. It takes status and message from DtoRespuesta and
 * adds the key of the contact involved.
 */
using System;

namespace NorvaTor.Core.Negocio
{
    [System.Runtime.Serialization.DataContract(Namespace = "Zalvazo.Internet.DataContract.Clientes", Name = "ContactoRegistroRespuestaDto")]
    public class ContactoRegistroRespuestaDto : DtoRespuesta
    {
        public ContactoRegistroRespuestaDto() :
            base()
        { }

        public ContactoRegistroRespuestaDto(EstatusProceso estatus, String mensajeEstatus) :
            base(estatus, mensajeEstatus)
        { }

		/// <summary>
		/// Neither constructor sets this, so it reads 0 until assigned.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
        public Int64 ContactoClave
        {
            get;
            set;
        }
    }
}
