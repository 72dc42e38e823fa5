/*
 * Carries mobile requests keyed by an order-session number. RegistrarReservadoMovilDto submits a
 * list of alternatives to reserve, and ReservarSimilaresMovilDto asks for units of one size along
 * with a string of similar products. Both are passive data contracts with no validation, so a list
 * may arrive null or empty and counts may be zero or negative.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilidades;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "RegistrarReservadoMovilDto")]
    public class RegistrarReservadoMovilDto
    {
        public RegistrarReservadoMovilDto()
        {
        }

        [DataMember]
        public long ClaveSesionPedido { get; set; }

        [DataMember]
        public bool EscaleraDescuentosActiva { get; set; }

        [DataMember]
        public List<AlternativaPedidoMovilDto> Alternativas { get; set; }
    }

    /// <summary>
    /// Its contract name is ReservarSimilares, not the class name, so renaming the class leaves the
    /// serialized form unchanged.
    /// </summary>
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "ReservarSimilares")]
    public class ReservarSimilaresMovilDto
    {
        public ReservarSimilaresMovilDto()
        {
        }

        [DataMember]
        public long ClaveSesionPedido { get; set; }

        [DataMember]
        public string Similares { get; set; }

        [DataMember]
        public int ClaveTalla { get; set; }

        [DataMember]
        public string DescripcionTalla { get; set; }

        [DataMember]
        public int UnidadesASolicitar { get; set; }

        [DataMember]
        public string ClaveAlternativa { get; set; }

        [DataMember]
        public bool EscaleraActiva { get; set; }
    }
}
