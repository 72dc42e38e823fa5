namespace CyvoMex
{
    /// <summary>
    /// Estado compartido del menu lateral.
    /// </summary>
    public static class TerminalUtilerias
    {
        /// <summary>
        /// Indica si el ultimo toque del menu expandio una seccion.
        /// </summary>
        public static bool entradoExpandible;
    }
}
