namespace CyvoMex
{
    /// <summary>
    /// Paises por su clave numerica (AdministradorComun.PaisActualNumerico).
    /// </summary>
    public enum PaisesPorcentajes
    {
        /// <summary>
        /// Values are the numeric country keys, so renumbering changes which country matches.
        /// </summary>
        Mexico = 1,
        Estados_Unidos = 2
    }
}
