namespace CyvoMex
{
    /// <summary>
    /// Vista de las compras mensuales que abre CatalogoActivity.MostrarComprasMensuales.
    /// </summary>
    public enum CompraMensual
    {
        /// <summary>
        /// No values are assigned, so Lista is 0, Grafica 1, Devolucion 2.
        /// </summary>
        Lista,
        Grafica,
        Devolucion
    }
}
