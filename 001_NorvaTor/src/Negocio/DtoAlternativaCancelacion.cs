/*
 * Describes one cancelled order alternative: its product, size, flags and reserved quantity. It is
 * a plain data contract with no checks, and an unset TipoReservado reads as
 * EnumTipoProducto.NoDefinido, the enum's zero value.
 */
using System;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio.Enumerados;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "AlternativaCanceladoDto")]
    public class AlternativaCanceladoDto
    {
        public AlternativaCanceladoDto()
        {
        }

        [DataMember]
        public string Producto { get; set; }

        /// <summary>
        /// Stored as Int16, so size keys above 32,767 cannot be held.
        /// </summary>
        [DataMember]
        public Int16 ClaveTalla { get; set; }

        [DataMember]
        public string DescripcionTalla { get; set; }

        [DataMember]
        public bool Promocion { get; set; }

        [DataMember]
        public bool ReservadoForaneo { get; set; }

        [DataMember]
        public string IdCatalogo { get; set; }

        [DataMember]
        public EnumTipoProducto TipoReservado { get; set; }
        
        [DataMember]
        public Int32 CantidadReservada { get; set; }    
    }
}
