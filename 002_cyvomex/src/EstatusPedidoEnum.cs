/*
 * Maps the app's order statuses onto EnumEstatusPedidos, taking each value from that enum so that
 * a status cast to int equals the core code.
 */
using NorvaTor.Core.Negocio.Enumerados;

namespace CyvoMex
{
    /// <summary>
    /// Estatus del resumen de pedidos (ClaveEstatusPedido), con la numeracion de EnumEstatusPedidos.
    /// </summary>
    public enum EstatusPedidoEnum
    {
        EnBúsqueda = (int)EnumEstatusPedidos.EnBusqueda,
        EnCamino = (int)EnumEstatusPedidos.EnCamino,
        Reservado = (int)EnumEstatusPedidos.Reservada,
        PendientePago = (int)EnumEstatusPedidos.PendientePago,
        Pagado = (int)EnumEstatusPedidos.Pagada,
        /// <summary>
        /// Names here differ from the core members; for example, Open2 carries the value of
        /// Embarcado. Comparisons go by number, not by name.
        /// </summary>
        Open2 = (int)EnumEstatusPedidos.Embarcado,
        PorComprar = (int)EnumEstatusPedidos.PreciosMayoreo,
        EnPedidoDigital = (int)EnumEstatusPedidos.PedidoEnCapturaCC,
        NumeroGuiaAsignado = (int)EnumEstatusPedidos.GuiaGenerada
    }
}
