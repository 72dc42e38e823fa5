namespace CyvoMex
{
    /// <summary>
    /// Aviso al cerrar DialogAgregarBolsa: indica si se debe mostrar el contador de la bolsa.
    /// </summary>
    public delegate void DialogEventHandler(bool mostrarContador);
}
