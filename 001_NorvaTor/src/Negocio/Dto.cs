/*
 * Plain classes with no serialization attributes carry balance and order-status rows inside the
 * business layer. ItemEstatusPedido groups ItemProductoConsultas rows under a status key, together
 * with product count and amount totals. The order item keeps its dates and cancellation hour as
 * strings, unlike the DateTime fields on the wire contract ProductoPorEstatusDto.
 */
using NorvaTor.Core.BL.Pedidos.Dto;
using System.Collections.Generic;

namespace NorvaTor.Core.Negocio
{
    #region RESPUESTAS
    //SALDOS
    public class ItemProductoSaldos : SaldoDto
    {
        /// <summary>
        /// Grupo and Encabezado are added to the inherited SaldoDto fields, so a flat list of
        /// balance rows can carry a grouping number and a header flag per row.
        /// </summary>
        public int Grupo { get; set; }
        public bool Encabezado { get; set; }
    }

    #region PEDIDOS-DATOSGENERALES
    public class ItemProductoConsultas : ItemProductoPedido
    {
        public ItemProductoConsultas() { }

        public string DescuentoCliente { get; set; }
        public string FechaPedido { get; set; }
        public string FechaCancelacion { get; set; }
        public string FechaCompromiso { get; set; }
        public int Cantidad { get; set; }
        public string NumeroPedido { get; set; }
        public bool PermiteProrroga { get; set; }
        public bool Prorroga { get; set; }
        public bool SeCancela { get; set; }
        public bool ProximoCancelar { get; set; }

        public long SesionPedido { get; set; }

        public int ClavePromocion { get; set; }

        public int CantidadTotalUnidades { get; set; }

        public string HoraCancelacion { get; set; }

        public List<string> GuiasEmbarque { get; set; }
    }

    public class ItemEstatusPedido
    {
        public ItemEstatusPedido() { }
        public int ClaveEstatusPedido { get; set; }
        public int CantidadTotalProductos { get; set; }
        public decimal ImporteTotalProductos { get; set; }
        public List<ItemProductoConsultas> DetallePedido { get; set; }
    }

    #endregion
    #endregion
}
