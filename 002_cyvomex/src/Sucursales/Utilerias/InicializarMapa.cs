/*
 * Drives a single route map: start adds or reuses a SupportMapFragment in the mapView container
 * and requests the map with this instance as the callback, and OnMapReadyAsync keeps the map,
 * marks the destination and subscribes to location updates. A usable update stores the current
 * position in LocacionInicial as "lat,lng", asks the Directions web service for a route to
 * LocacionDestino, decodes the returned polyline and draws it with start and destination markers.
 * The one-shot flags DibujoMapa and MostroCamara keep the drawing and the first camera move from
 * repeating. The other methods resize and fade layout panels, convert between dp and pixels, and
 * open the route in an external maps app.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Locacion = Android.Locations.Location;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using NorvaTor.Core.Datos.ConstantUtils;
using NorvaTor.Core.Datos.ConstantUtils.CoreUtilerias;
using Java.Lang;

using Newtonsoft.Json;
using System.Net;

namespace CyvoMex.Sucursales.Utilerias
{
    public partial class InicializarMapa : Java.Lang.Object, IOnMapReadyCallback
    {
        private FragmentActivity Fragmento;
        /// <summary>
        /// Current position as "lat,lng", written only by the location-change handlers; it stays
        /// null until one of them runs, and IrGMaps and PersonalizaMapa both read it.
        /// </summary>
        private string LocacionInicial;
        /// <summary>
        /// Destination as "lat,lng"; a value that trims to "," has empty coordinates and is
        /// replaced with LocacionInicial on the first location update.
        /// </summary>
        private string LocacionDestino;
        private GoogleMap GoogleMap;
        private GoogleApiClient apiClient;
        /// <summary>
        /// Toggled by every AnimarAlto call; it starts false, so the first call takes the else
        /// branch.
        /// </summary>
        private bool OpenClose;
        private string TextoDestino;
        private ResizeAnimation Animacion;
        private SupportMapFragment FragmentoMapa;
        /// <summary>
        /// Created for each request in RespuestaHttp and disposed and cleared in its finally block.
        /// </summary>
        private WebClient ClienteWeb;
        /// <summary>
        /// Stays true until a location handler has requested the route and the markers.
        /// </summary>
        private bool DibujoMapa = true;
        /// <summary>
        /// Stays true until the camera has been moved to the destination once.
        /// </summary>
        private bool MostroCamara = true;
        /// <summary>
        /// Fragmento supplies the views, resources and fragment manager; LocacionDestino is
        /// "lat,lng" and TextoDestino is the destination marker title.
        /// </summary>
        public InicializarMapa(FragmentActivity Fragmento, string LocacionDestino, string TextoDestino)
        {
            this.Fragmento = Fragmento;
            this.LocacionDestino = LocacionDestino;
            this.TextoDestino = TextoDestino;
        }

        /// <summary>
        /// Leaves Fragmento null, so any method that reads Fragmento needs the other constructor.
        /// </summary>
        public InicializarMapa() { }

        public void AnimarAlto(Android.Views.View v, float height)
        {
            Animacion = null;
            var expandirHeight = (LinearLayout)((Android.App.Activity)Fragmento).FindViewById<LinearLayout>(Resource.Id.ExpandirHeight);

            // Because OpenClose flips on each call, calls alternate between the two size pairs and
            // fade ExpandirHeight in or out to match.
            if (OpenClose)
            {
              
                // With DensityDpi 320 the factor is 2, so on a 1920 px screen this passes
                // -(1920-200) = -1720 and 1920-180 = 1740; the else branch passes 1740 and 20.
                this.Animacion = new ResizeAnimation(v, -((int)(height - ConvertirDpAPixels(100))), (int)(height - ConvertirDpAPixels(90)));
                FadeInMapa(expandirHeight, 1000);
                OpenClose = false;
            }
            else
            {
                this.Animacion = new ResizeAnimation(v, (int)(height - ConvertirDpAPixels(90)), (int)(ConvertirDpAPixels(10)));
                FadeOutMapa(expandirHeight, 1000);
                OpenClose = true;
            }
            this.Animacion.Duration = 1000;
            v.StartAnimation(this.Animacion);
        }

        public void Crecerlayout()
        {
            try
            {
                var layoutEndless = (LinearLayout)((Android.App.Activity)Fragmento).FindViewById<LinearLayout>(Resource.Id.layoutEndless);
                // The full display height in pixels is the base from which AnimarAlto subtracts
                // its dp margins.
                float deviceHeight = Fragmento.Resources.DisplayMetrics.HeightPixels;
                AnimarAlto(layoutEndless, deviceHeight);
            }
            catch (System.Exception ex)
            {
                Log.Error("Zalvazo Móvil", ex.ToString());
            }
        }

        public float ConvertirPixelsADp(float px)
        {
            var densidadPixeles = Fragmento.Resources.DisplayMetrics;
            // Android's baseline is 160 dpi: at 480 dpi the factor is 3, so 300 px becomes 100 dp.
            // The (int) cast turns the density enum into its dpi number, and 160f keeps the
            // division in floating point.
            var dp = px / ((int)densidadPixeles.DensityDpi / 160f);
            densidadPixeles.Dispose();
            densidadPixeles = null;

            return dp;


        }

        public float ConvertirDpAPixels(float dp)
        {
            var densidadPixeles = Fragmento.Resources.DisplayMetrics;
            // At 240 dpi the factor is 1.5, so 10 dp becomes 15 px.
            var pixel = dp * ((int)densidadPixeles.DensityDpi / 160f);
            densidadPixeles.Dispose();
            densidadPixeles = null;

            return pixel;
        }

        public void IrGMaps()
        {
            Intent navigation = null;
            try
            {
                // C# concatenation turns a null LocacionInicial into an empty saddr, so before any
                // location update only the destination is filled in.
                navigation = new Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse("http://maps.google.com/maps?saddr=" + this.LocacionInicial + "&daddr=" + this.LocacionDestino));
                Fragmento.StartActivity(navigation);
            }
            catch (System.Exception ex)
            {
                Log.Error("TAG", ex.ToString());
            }
        }

        public void FadeInFadeOutMapa(View v)
        {
            // Both calls go to the same view's animator one after the other, each with 500 ms.
            FadeOutMapa(v, 500);
            FadeInMapa(v, 500);
        }

        public void FadeInMapa(View v, int duracion)
        {
            v.Animate().Alpha(1.0f).SetDuration(duracion);
        }

        public void FadeOutMapa(View v, int duracion)
        {
            v.Animate().Alpha(0.0f).SetDuration(duracion);
        }

        //Método que valida si el gps está o no activo cuando está usando el mapa
        private void VerificarGPS()
        {
            try
            {
                // The work goes to the thread pool and then back to the UI thread for the check
                // and the toast. The surrounding try covers only the scheduling, not the queued
                // lambdas.
                Task.Run(() =>
                {
                    Fragmento.RunOnUiThread(() =>
                    {
                        if (!ConnectionUtils.ValidarGPS())
                        {
                            //Si no está prendido
                            ViewsUtils.MostrarMensaje(ZalvazoApp.ActividadActual.Resources.GetString(NorvaTor.Core.Datos.ConstantUtils.CoreUtilerias.Resource.String.GPSActivoMapa), "long");
                        }
                    });
                });
            }
            catch (System.Exception ex)
            {
                Log.Error("NorvaTor", "Error en VerificarGPS: " + ex.Message);
            }
        }

        public void start(SupportMapFragment mapView, FragmentTransaction fragTx)
        {
            try
            {
                //lanza la verificación del GPS
                VerificarGPS();

                var TextoInicial = ZalvazoApp.ActividadActual.GetString(NorvaTor.Core.Datos.ConstantUtils.CoreUtilerias.Resource.String.LocacionActual);

                // An existing map fragment in the container is reused, so repeated calls do not
                // stack fragments.
                AndroidX.Fragment.App.Fragment mapFragment = Fragmento.SupportFragmentManager.FindFragmentById(Resource.Id.mapView);

                if (mapFragment == null)
                {
                    GoogleMapOptions mapOptions = new GoogleMapOptions()
                        .InvokeMapType(GoogleMap.MapTypeNormal)
                        .InvokeZoomControlsEnabled(false)
                        .InvokeCompassEnabled(true);
                    // Reassigning the parameter does not change the caller's reference; the new
                    // fragment is kept in FragmentoMapa.
                    mapView = SupportMapFragment.NewInstance(mapOptions);
                    this.FragmentoMapa = mapView;
                    fragTx.Add(Resource.Id.mapView, mapView);
                    // The caller's transaction is committed here, so it must not be committed
                    // already; when a fragment already exists, fragTx is left untouched.
                    fragTx.Commit();
                }
                else
                {
                    this.FragmentoMapa = (SupportMapFragment)mapFragment;
                }

                // Registers this instance as the IOnMapReadyCallback for the fragment's map.
                FragmentoMapa.GetMapAsync(this);
            }
            catch (System.Exception e)
            {
                Log.Error("NorvaTor", "Error en start: " + e.Message);
            }
        }

        #region Handler de GoogleMaps
        async Task<string> RespuestaHttp(string strUri)
        {
            ClienteWeb = new WebClient();
            try
            {
                string respuesta = await ClienteWeb.DownloadStringTaskAsync(new System.Uri(strUri));
                System.Console.WriteLine(respuesta);
                return respuesta;
            }
            catch
            {
                // Any download failure returns the literal "Exception", which is not JSON, so
                // deserialization in PersonalizaMapa fails and is logged by its catch.
                return "Exception";
            }
            finally
            {
                if (ClienteWeb != null)
                {
                    ClienteWeb.Dispose();
                    ClienteWeb = null;
                }
            }
        }
        public void AgregarMarkadores(string title, LatLng pos, int res)
        {
            // Does nothing until OnMapReadyAsync has stored the map.
            if (GoogleMap != null)
            {
                try
                {
                    MarkerOptions op = new MarkerOptions();
                    op.SetTitle(title);
                    op.SetPosition(pos);
                    // Decodes the drawable resource res into a bitmap and uses it as the marker
                    // icon.
                    op.SetIcon(BitmapDescriptorFactory.FromBitmap(Android.Graphics.BitmapFactory.DecodeResource(Fragmento.Resources, res)));
                    // ShowInfoWindow opens the title bubble at once rather than on tap.
                    GoogleMap.AddMarker(op).ShowInfoWindow();
                }
                catch (System.Exception ex)
                {
                    Log.Error("Zalvazo Móvil", "Error en AgregarMarkadores: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Decodes the encoded polyline format of the Directions response into points. It returns
        /// null for a null or empty string and a possibly partial list otherwise.
        /// </summary>
        private List<Locations> DecodificarPuntos(string PuntosCodificados)
        {
            if (string.IsNullOrEmpty(PuntosCodificados))
            {
                return null;
            }

            var PuntosDecodificados = new List<Locations>();
            var lstChar = PuntosCodificados.ToCharArray();
            var i = 0;
            int LAT = 0;
            int LNG = 0;
            try
            {
                // Each pass reads one latitude delta, then one longitude delta, and adds a point
                // only when both were read.
                while (i < lstChar.Length)
                {
                    int temp;
                    int shift = 0;
                    int result = 0;
                    do
                    {
                        // Subtracting 63 gives the chunk value. Because 32 - 1 is evaluated before
                        // &, the mask is 31, the five payload bits. Chunks come least significant
                        // first (shift 0, 5, 10...), and a value of 0x20 or more means another
                        // chunk follows.
                        temp = lstChar[i++] - 63;
                        result |= (temp & 32 - 1) << shift;
                        shift += 5;
                    } while (temp >= 0x20 && i < lstChar.Length);

                    // If the string ends right after a latitude, the loop stops without adding a
                    // point for it.
                    if (i >= lstChar.Length)
                    {
                        break;
                    }
                    // Zigzag sign: an odd result is negative, so 3 becomes ~1 = -2 and 4 becomes
                    // 2. Deltas add up in LAT across points.
                    LAT += (result & 1) == 1 ? ~(result >> 1) : (result >> 1);

                    shift = 0;
                    result = 0;
                    do
                    {
                        temp = lstChar[i++] - 63;
                        result |= (temp & 32 - 1) << shift;
                        shift += 5;
                    } while (temp >= 32 && i < lstChar.Length);
                    // Stops only when the string ends while the last longitude chunk still asks
                    // for more; a complete final longitude is kept.
                    if (i >= lstChar.Length && temp >= 32)
                    {
                        break;
                    }
                    LNG += (result & 1) == 1 ? ~(result >> 1) : (result >> 1);

                    Locations p = new Locations();
                    // The accumulated integers are degrees times 100000, so LAT 3850000 gives
                    // 38.5.
                    p.lat = Convert.ToDouble(LAT) / 100000.0;
                    p.lng = Convert.ToDouble(LNG) / 100000.0;
                    PuntosDecodificados.Add(p);
                }

            }
            catch (System.Exception ex)
            {
                // After an exception the points decoded so far are still returned.
                Log.Error("Zalvazo Móvil", "Error en DecodificarPuntos: " + ex.Message);
            }
            return PuntosDecodificados;
        }


        /// <summary>
        /// async void: callers get no task to wait on, and every failure ends in this method's own
        /// catch.
        /// </summary>
        public async void PersonalizaMapa()
        {
            try
            {
                string KeyGoogleMaps = "YOUR_GOOGLE_MAPS_API_KEY";

                var Url = "https://maps.googleapis.com/maps/api/directions/json?origin={0}&destination={1}&key=" + KeyGoogleMaps;

                // Origin and destination go into the URL as the raw "lat,lng" strings.
                var request = string.Format(Url, this.LocacionInicial, this.LocacionDestino);
                var respuesta = await RespuestaHttp(request);
                GoogleDirectionClass objeto = JsonConvert.DeserializeObject<GoogleDirectionClass>(respuesta); //Asigno valores mediante Json

                // Only the first route is used; an empty routes array throws into the catch.
                var encodingPoints = objeto.routes[0].overview_polyline.points;
                // DecodificarPuntos returns null for empty points, and pds.Count then throws into
                // the catch.
                List<Locations> pds = DecodificarPuntos(encodingPoints);
                var lstLocations = new LatLng[pds.Count];

                int index = 0;
                foreach (var loc in pds)
                {
                    lstLocations[index++] = new LatLng(loc.lat, loc.lng);
                }
                var directions = new PolylineOptions();
                directions.InvokeColor(Android.Graphics.Color.Red);
                directions.InvokeWidth(7);
                directions.Add(lstLocations);

                var boundsBuilder = new LatLngBounds.Builder();
                // The camera bounds come from the two endpoints parsed out of the "lat,lng"
                // strings, not from the decoded route points.
                boundsBuilder.Include(new LatLng(double.Parse(LocacionInicial.Split(',')[0]), double.Parse(LocacionInicial.Split(',')[1])));
                boundsBuilder.Include(new LatLng(double.Parse(LocacionDestino.Split(',')[0]), double.Parse(LocacionDestino.Split(',')[1])));

                var bounds = boundsBuilder.Build();
                // The 50 is padding in pixels around the bounds.
                var cu = CameraUpdateFactory.NewLatLngBounds(bounds, 50);
                GoogleMap.MoveCamera(cu);

                GoogleMap.AddPolyline(directions);
                GoogleMap.Dispose();
            }
            catch (System.Exception ex)
            {
                Log.Error("Zalvazo Móvil", "Error en personalizarMapa: " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Stores the map and turns on its my-location layer. It subscribes two location-change
        /// handlers that set LocacionInicial and, while DibujoMapa is true, draw the route and
        /// markers, and it places the destination marker and centers the camera on it at zoom 15
        /// when a destination is known.
        /// </summary>
        public void OnMapReadyAsync(GoogleMap mapa)
        {
            //Aqui tengo el mapa querido programador, dele cariño

            string TextoInicial = ZalvazoApp.ActividadActual.GetString(NorvaTor.Core.Datos.ConstantUtils.CoreUtilerias.Resource.String.LocacionActual);

            if (mapa != null)
            {
                this.GoogleMap = mapa;
                this.GoogleMap.MyLocationEnabled = true;
                // First handler: it checks network availability before drawing.
                this.GoogleMap.MyLocationChange += async (a, e) =>
                {
                    double Latitude = 0;
                    double Longitude = 0;
                    // With no location in the event, it falls back to the fused provider's last
                    // location. If Play Services is unavailable, both coordinates stay 0 and
                    // LocacionInicial becomes "0,0".
                    if (e.Location == null)
                    {
                        if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Fragmento) == ConnectionResult.Success)
                        {
                            apiClient = new GoogleApiClient.Builder(Fragmento)
                                     .AddApi(LocationServices.API)
                                     .Build();

                            Locacion ultimaLocacion = null;
                            try
                            {
                                // Failures are swallowed, and a null last location ends the
                                // handler without changing any state.
                                ultimaLocacion = LocationServices.FusedLocationApi.GetLastLocation(apiClient);
                            }
                            catch
                            {
                            }
                            if (ultimaLocacion == null)
                                return;
                            Latitude = ultimaLocacion.Latitude;
                            Longitude = ultimaLocacion.Longitude;
                        }
                    }
                    else
                    {
                        Latitude = e.Location.Latitude;
                        Longitude = e.Location.Longitude;
                    }
                    // For example 19.4 and -99.1 give "19.4,-99.1", which later code splits on the
                    // comma and parses back.
                    this.LocacionInicial = Latitude + "," + Longitude;
                    // A destination with no coordinates becomes the current position, so the route
                    // and both markers sit at one point.
                    if (this.LocacionDestino.Trim() == ",")
                    {
                        this.LocacionDestino = this.LocacionInicial;
                    }

                    // DibujoMapa is read before the network await and cleared only after the
                    // drawing has been requested.
                    if (this.DibujoMapa)
                    {
                        //Si el mapa no se ha personalizado, obtiene las direcciones, de lo contrario las evita 
                        bool isNetworkAvailable = await ConnectionUtils.IsNetworkAvailable(Fragmento);

                        if (isNetworkAvailable)
                        {
                            if (!LocacionInicial.Equals(""))
                            {
                                // Not awaited, so the two markers below are placed before the
                                // route response arrives.
                                PersonalizaMapa();
                                AgregarMarkadores(TextoInicial, new LatLng(double.Parse(this.LocacionInicial.Split(',')[0]), double.Parse(this.LocacionInicial.Split(',')[1])), Resource.Drawable.LocalPerson);
                                AgregarMarkadores(TextoDestino, new LatLng(double.Parse(this.LocacionDestino.Split(',')[0]), double.Parse(this.LocacionDestino.Split(',')[1])), Resource.Drawable.placeholder);
                                this.DibujoMapa = false;
                                // Turns off the my-location layer once the route has been
                                // requested.
                                this.GoogleMap.MyLocationEnabled = false;
                            }
                        }
                    }
                };

                // Marks the destination at once when it is known, without waiting for a location
                // update.
                if (this.LocacionDestino.Trim() != ",")
                    AgregarMarkadores(TextoDestino, new LatLng(double.Parse(this.LocacionDestino.Split(',')[0]), double.Parse(this.LocacionDestino.Split(',')[1])), Resource.Drawable.placeholder);

                // Centers on the destination at zoom 15 only once, guarded by MostroCamara.
                if (this.MostroCamara && this.LocacionDestino.Trim() != ",")
                {
                    this.GoogleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(double.Parse(this.LocacionDestino.Split(',')[0]), double.Parse(this.LocacionDestino.Split(',')[1])), 15));
                    this.MostroCamara = false;
                }

                if (mapa != null)
                {
                    mapa.MyLocationEnabled = true;
                }
                var location = mapa.MyLocation;

                // Second handler: same position logic as the first, but it draws whenever
                // DibujoMapa is set, with no network check.
                mapa.MyLocationChange += (sender, e) =>
                {
                    double Latitude = 0;
                    double Longitude = 0;
                    if (e.Location == null)
                    {
                        if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Fragmento) == ConnectionResult.Success)
                        {
                            apiClient = new GoogleApiClient.Builder(Fragmento)
                                     .AddApi(LocationServices.API)
                                     .Build();

                            Locacion ultimaLocacion = null;
                            try
                            {
                                ultimaLocacion = LocationServices.FusedLocationApi.GetLastLocation(apiClient);
                            }
                            catch
                            {
                            }
                            if (ultimaLocacion == null)
                                return;
                            Latitude = ultimaLocacion.Latitude;
                            Longitude = ultimaLocacion.Longitude;
                        }
                    }
                    else
                    {
                        Latitude = e.Location.Latitude;
                        Longitude = e.Location.Longitude;
                    }
                    this.LocacionInicial = Latitude + "," + Longitude;
                    if (this.LocacionDestino.Trim() == ",")
                    {
                        this.LocacionDestino = this.LocacionInicial;
                    }

                    if (this.DibujoMapa && !LocacionInicial.Equals(""))
                    {
                        //Si el mapa no se ha personalizado, obtiene las direcciones, de lo contrario las evita 
                        PersonalizaMapa();
                        AgregarMarkadores(TextoInicial, new LatLng(double.Parse(this.LocacionInicial.Split(',')[0]), double.Parse(this.LocacionInicial.Split(',')[1])), Resource.Drawable.LocalPerson);
                        AgregarMarkadores(TextoDestino, new LatLng(double.Parse(this.LocacionDestino.Split(',')[0]), double.Parse(this.LocacionDestino.Split(',')[1])), Resource.Drawable.placeholder);
                        this.DibujoMapa = false;
                        this.GoogleMap.MyLocationEnabled = false;
                    }
                };

                if (this.LocacionDestino.Trim() != ",")
                    AgregarMarkadores(TextoDestino, new LatLng(double.Parse(this.LocacionDestino.Split(',')[0]), double.Parse(this.LocacionDestino.Split(',')[1])), Resource.Drawable.placeholder);

                if (this.MostroCamara && this.LocacionDestino.Trim() != ",")
                {
                    this.GoogleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(double.Parse(this.LocacionDestino.Split(',')[0]), double.Parse(this.LocacionDestino.Split(',')[1])), 15));
                    this.MostroCamara = false;
                }
            }
        }
    }
}
