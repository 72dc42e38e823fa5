using System.Collections.Generic;

namespace CyvoMex.Sucursales.Utilerias
{
    /// <summary>
    /// Respuesta JSON de Google Directions: rutas con su trazo codificado.
    /// </summary>
    public class GoogleDirectionClass
    {
        /// <summary>
        /// Names mirror the JSON keys of the Directions response.
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// Empty when no route is found; PersonalizaMapa reads only the first one.
        /// </summary>
        public List<Route> routes { get; set; }

        public class Route
        {
            public OverviewPolyline overview_polyline { get; set; }
        }

        public class OverviewPolyline
        {
            /// <summary>
            /// Encoded polyline text, decoded by DecodificarPuntos.
            /// </summary>
            public string points { get; set; }
        }
    }
}
