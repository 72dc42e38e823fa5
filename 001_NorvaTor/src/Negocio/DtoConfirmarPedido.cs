/*
 * Describes one alternative to confirm in a mobile order, with a status property whose setter
 * admits only three outcomes.
 */
using System;
using System.Runtime.Serialization;
using NorvaTor.Core.Negocio.Enumerados;

namespace NorvaTor.Core.Negocio
{
    [DataContract(Namespace = "Zalvazo.Internet.DataContract.Pedidos", Name = "AlternativaConfirmarPedidoMovilDto")]
    public class AlternativaConfirmarPedidoMovilDto
    {

        /// <summary>
        /// Holds the value behind Estatus. Because it is a data member of its own, the serializer
        /// reads and writes it directly, without passing through the setter's check. A new instance
        /// starts at OK, the enum's zero value.
        /// </summary>
        [DataMember]
        private ResultadoReservadoAlternativa estatus;

        [DataMember]
        public int Cantidad { get; set; }

        [DataMember]
        public long ClaveContacto { get; set; }

        [DataMember]
        public string ClaveProducto { get; set; }

        [DataMember]
        public Int16 ClaveTalla { get; set; }

        [DataMember]
        public ResultadoReservadoAlternativa Estatus
        {
            get
            {
                return estatus;
            }

            set
            {
                // Accepts only OK, ReservadoForaneo and NegadoBusqueda. Assigning EnBusqueda or
                // ErrorExcepcion, for example, throws ArgumentException and keeps the previous
                // value.
                if (value == ResultadoReservadoAlternativa.OK || value == ResultadoReservadoAlternativa.ReservadoForaneo || value == ResultadoReservadoAlternativa.NegadoBusqueda)
                {
                    this.estatus = value;
                }
                else
                {
                    throw new ArgumentException("La propiedad solo se puede asignar con valores Reservada o EnBusqueda");
                }

            }
        }

    }
}
