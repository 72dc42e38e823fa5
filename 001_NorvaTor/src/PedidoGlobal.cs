/*
 * Sorts an order's items into lists by outcome, adds promotion gifts, and derives the order tax
 * from the selected reserved items.
 */
using NorvaTor.Core.Negocio;
using System.Collections.Generic;
using System.Linq;

namespace NorvaTor.Core
{
    public class PedidoGlobal
    {
        public byte PorcentajeDescuentoCliente;
        /// <summary>
        /// Every list starts empty so callers can add without null checks, though a setter can
        /// still replace one with null.
        /// </summary>
        public PedidoGlobal()
        {
            Reservados = new List<ItemProductoPedido>();
            EnBusqueda = new List<ItemProductoPedido>();
            NoDisponible = new List<ItemProductoPedido>();
            YaExistentes = new List<ItemProductoPedido>();
            Similares = new List<ItemProductoPedido>();
            RegalosPorPromocion = new List<ItemProgramaStellar>();
        }

        public List<ItemProductoPedido> Reservados { get; set; }
        public List<ItemProductoPedido> EnBusqueda { get; set; }
        public List<ItemProductoPedido> NoDisponible { get; set; }
        public List<ItemProductoPedido> YaExistentes { get; set; }
        public List<ItemProductoPedido> Similares { get; set; }
        public List<ItemProgramaStellar> RegalosPorPromocion { get; set; }
        /// <summary>
        /// Tax is recomputed on every read over selected reserved items only, summing Tax times
        /// CantidadReservada. Items of 1.50 × 2 and 0.75 × 4 give 6.00.
        /// </summary>
        public decimal Tax
        {
            get
            {
                return Reservados.Where(x => x.Seleccionado).Sum(y => y.Tax * y.CantidadReservada);
            }
        }
        public int CantidadTotalParaPaqueteria { get; set; }
    }
}
