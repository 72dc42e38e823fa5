using Android.Gms.Maps;

namespace CyvoMex.Sucursales.Utilerias
{
    public partial class MapaSucursales
    {
        /// <summary>
        /// Callback de GetMapAsync: guarda el mapa y agrega las sucursales.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            // Assign _map before AddMarkers, which runs right after.
            _map = googleMap;
            AddMarkers();
        }
    }
}
