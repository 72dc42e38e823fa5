/*
 * Mutable holder for one payment run, with no logic. The constructor creates the three lists so
 * code can call Add without null checks. Every other reference, including Alternativas, stays null
 * until it is assigned.
 */
using System.Collections.Generic;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Sesión de pago del pedido: folios, orden de compra, dirección, paquetería y respuestas de confirmación.
    /// </summary>
    public class PagoGlobal
    {
        public PagoGlobal()
        {
            Folios = new List<string>();
            AlternativasPorPagar = new List<ItemProductoConsultas>();
            RespuestaConfirmar = new List<FolioRespuestaDto>();
        }

        public List<string> Folios { get; set; }
        public List<ItemProductoConsultas> AlternativasPorPagar { get; set; }
        public List<FolioRespuestaDto> RespuestaConfirmar { get; set; }
        public ConsultarNuevoFolioPagoRespuestaDto FolioPedidoPagado { get; set; }
        public GenerarOrdenCompraRespuestaDto OrdenCompra { get; set; }
        public ConsultarDireccionEnvioClienteRespuestaDto DireccionEnvio { get; set; }
        public ConsultarPaqueteriaRespuestaDto Paqueteria { get; set; }
        public PaqueteriaDto PaqueteriaSeleccionada { get; set; }
        public RegistroOrdenCompraRespuestaDto RespuestaConfirmarPedidoMovil { get; set; }
        public List<ItemProductoPedido> Alternativas { get; set; }
        /// <summary>
        /// A plain int, not the Pais enum.
        /// </summary>
        public int Pais { get; set; }
        /// <summary>
        /// Defaults to 0 until set; nothing here computes it from the alternatives.
        /// </summary>
        public decimal Total { get; set; }
    }
}
