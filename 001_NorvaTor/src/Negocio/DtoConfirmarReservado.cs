/*
 * Groups the gift alternatives offered under one promotion key as a passive data contract; Regalos
 * is null until assigned and ClavePromocion is 0.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "RegistrarReservadoMovilRespuestaDto")]
    public class RegalosPorPromocionDto
    {
        public RegalosPorPromocionDto()
        {

        }

        public RegalosPorPromocionDto(EstatusProceso estatus, string mensajeEstatus)
        {

        }

        [DataMember]
        public int ClavePromocion { get; set; }

        [DataMember]
        public List<AlternativaRegaloDto> Regalos { get; set; }
    }
}
