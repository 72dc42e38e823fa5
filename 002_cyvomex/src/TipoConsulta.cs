namespace CyvoMex
{
    /// <summary>
    /// Consultas del cliente que abre el menu lateral (seccion "consultas") y las notificaciones.
    /// </summary>
    public enum TipoConsulta
    {
        /// <summary>
        /// Values follow declaration order, 0 to 4; reordering changes them.
        /// </summary>
        DatosPersonales,
        Seguimientos,
        Cargos,
        Compras,
        Saldos
    }
}
