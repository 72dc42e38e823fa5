namespace CyvoMex
{
    /// <summary>
    /// Detalles de consulta que abre FragmentsConsultas.DetalleConsulta.
    /// </summary>
    public enum TipoDetalleConsulta
    {
        /// <summary>
        /// Values follow declaration order, 0 and 1; reordering changes them.
        /// </summary>
        Pedidos,
        Saldos
    }
}
