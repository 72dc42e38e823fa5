namespace CyvoMex.Sucursales.Utilerias
{
    /// <summary>
    /// Punto decodificado del trazo de una ruta.
    /// </summary>
    public class Locations
    {
        /// <summary>
        /// Degrees, from the encoded integer divided by 100000.
        /// </summary>
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
