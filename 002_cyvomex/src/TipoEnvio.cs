namespace CyvoMex
{
    /// <summary>
    /// Tipo de envio de la orden de compra (OrdenCompraDto.TipoEnvioId).
    /// </summary>
    public enum TipoEnvio
    {
        /// <summary>
        /// This is an explicit value standing for TipoEnvioId 1, not an ordinal.
        /// </summary>
        EnvioDomicilio = 1
    }
}
