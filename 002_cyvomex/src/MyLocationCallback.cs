using Android.App;
using Android.Gms.Location;

namespace CyvoMex
{
    /*El LocationCallback es necesario para la utilidad de capturar la Ubicacion del dispositivo*/
    public class MyLocationCallback : LocationCallback
    {
        readonly Activity _activity;
        public MyLocationCallback(Activity activity)
        {
            _activity = activity; /*Aqui recibes la referencia del Activity que iniciara la captura de Ubicacion*/
        }

        /*En el resultado obtendras la Ubicacion que capturo FusedLocationProvider*/
        public override void OnLocationResult(LocationResult result)
        {
            base.OnLocationResult(result);

            var locs = result.Locations; /*Lista de Ubicaciones ordenada en tiempo de Captura.*/

            var count = locs.Count;

            // An empty Locations list would make count - 1 equal -1, so indexing happens only when
            // at least one location arrived.
            if (count > 0)
            {
                var last = locs[count - 1];  /*Obtenemos la ultima Ubicacion que contiene el dispositivo.*/
            }


        }
    }
}
