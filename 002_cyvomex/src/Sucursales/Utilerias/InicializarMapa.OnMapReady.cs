using Android.Gms.Maps;

namespace CyvoMex.Sucursales.Utilerias
{
    public partial class InicializarMapa
    {
        /// <summary>
        /// Callback de GetMapAsync: dibuja el mapa en OnMapReadyAsync.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            // OnMapReadyAsync returns void and runs synchronously; only the location handlers it
            // registers are async.
            OnMapReadyAsync(googleMap);
        }
    }
}
