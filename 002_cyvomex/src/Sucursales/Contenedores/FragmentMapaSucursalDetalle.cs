/*
 * Shows one branch's details and a map of it. The branch arrives as JSON in the fragment
 * arguments. InitViews fills the text views, wires the enlarge and open-in-Maps buttons to an
 * InicializarMapa helper, and swaps in a new SupportMapFragment whose ready callback is this
 * class. OnMapReady marks the branch and, when a device location is found, the user as well.
 * PersonalizaMapa then fetches a route from the Google Directions service, decodes it with
 * DecodificarPuntos and draws it. Positions pass between methods as "lat,lng" strings, and
 * OnMapReady depends on the destination, title and activity that InitViews stores.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Locations;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;

using Newtonsoft.Json;

using static NorvaTor.Core.Datos.DocumentoSucursalDto;
using CyvoMex.Sucursales.Contenedores;
using CyvoMex.Sucursales.Utilerias;
using CyvoMex.Utilerias.Clases;

namespace CyvoMex.Sucursales.Contenedores
{
    /// <summary>
    /// Implements IOnMapReadyCallback so that GetMapAsync(this) in InitViews leads to OnMapReady
    /// once the map has loaded.
    /// </summary>
    public class FragmentMapaSucursalDetalle : AndroidX.Fragment.App.Fragment, IOnMapReadyCallback
    {
        /// <summary>
        /// Branch being shown, deserialized in OnCreateView; when it is null, InitViews skips
        /// filling the texts and storing the destination.
        /// </summary>
        SucursalDto sucursal;
        View vista;
        SupportMapFragment mapView;
        GoogleMap googleMap;
        /// <summary>
        /// Origin as "lat,lng" text formatted with the es-MX culture. It is set only once a device
        /// position is read, and is used for the route request and the camera bounds.
        /// </summary>
        String LocacionInicial;
        /// <summary>
        /// Destination as "lat,lng" built from the branch coordinates; a value of just "," means
        /// the branch had no coordinates.
        /// </summary>
        String LocacionDestino;
        /// <summary>
        /// True until the origin and destination markers have been drawn; both the location-change
        /// handler and OnMapReady check it so that the pair is added once.
        /// </summary>
        Boolean DibujoMapa = true;
        /// <summary>
        /// True until the camera has first been centred on the destination at zoom 15.
        /// </summary>
        Boolean MostroCamara = true;
        GoogleApiClient apiClient;
        Boolean OpenClose;
        String TextoDestino;
        String TextoInicial;
        String Latitud;
        String Longitud;
        String NombreSucursal;
        public WebClient ClienteWeb;
        /// <summary>
        /// Current CatalogoActivity, captured in InitViews; used to check Play services, build the
        /// location client and post marker work to its UI thread.
        /// </summary>
        private FragmentActivity Fragmento;
        InicializarMapa inicializarMapa;
        private ChecarPermisos verificadorPermiso;
        private String NombreSucursalTitulo;

        public FragmentMapaSucursalDetalle()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;

            verificadorPermiso = new ChecarPermisos();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Initializes the Maps SDK before map helpers such as BitmapDescriptorFactory and
            // CameraUpdateFactory are used.
            MapsInitializer.Initialize(Context);
            vista = inflater.Inflate(Resource.Layout.DetalleSucursalMapa, null);

            // The caller must put the branch as JSON under the "Sucursales" key; without an
            // arguments bundle this line throws before any view is returned.
            string Sucursal = Arguments.GetString("Sucursales");
            sucursal = JsonConvert.DeserializeObject<SucursalDto>(Sucursal);            
            InitViews();

            return vista;
            
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected void InitViews()
        {
            try
            {
                // Signals the navigation listener once and clears it, so a later rebuild of this
                // view does not fire it again.
                if (NavigationBridge.FinishedNavigating != null)
                {
                    NavigationBridge.FinishedNavigating(this);
                    NavigationBridge.FinishedNavigating = null;
                }

                if (sucursal != null)
                {
                    TextView txvNombre = vista.FindViewById<TextView>(Resource.Id.txvNombre);
                    TextView txvDireccion = vista.FindViewById<TextView>(Resource.Id.txvDireccion);
                    TextView txvColonia = vista.FindViewById<TextView>(Resource.Id.txvColonia);
                    TextView txvTexto1 = vista.FindViewById<TextView>(Resource.Id.txvTexto1);
                    TextView txvTelefonos = vista.FindViewById<TextView>(Resource.Id.txvTelefonos);
                    TextView txvTelefonosSAT = vista.FindViewById<TextView>(Resource.Id.txvTelefonosSAT);
                    ImageButton ibtnCrecer = vista.FindViewById<ImageButton>(Resource.Id.ibtnCrecerMapa);
                    ImageButton ibtnMaps = vista.FindViewById<ImageButton>(Resource.Id.ibtnMapsApp);

                    // The helper receives the activity, the "lat,lng" destination and the branch
                    // name; both button handlers below reuse this same instance.
                    InicializarMapa IniciaMapa = new InicializarMapa((FragmentActivity)(ZalvazoApp.ActividadActual as CatalogoActivity),
                                                                     sucursal.Latitude + "," + sucursal.Longitude,
                                                                     sucursal.NombreSucursal);
                    inicializarMapa = IniciaMapa;

                    // With empty Latitude and Longitude this yields ",", the case OnMapReady tests
                    // with Trim() == ",".
                    LocacionDestino = sucursal.Latitude + "," + sucursal.Longitude;
                    Latitud = sucursal.Latitude;
                    Longitud = sucursal.Longitude;
                    TextoDestino = sucursal.NombreSucursal;

                    ibtnCrecer.Click += (a, b) => 
                    {
                        IniciaMapa.Crecerlayout();
                    };
                    ibtnMaps.Click += (a, b) => 
                    {
                        IniciaMapa.IrGMaps();
                    };
                       
                    txvNombre.Text = sucursal.NombreSucursal;
                    txvDireccion.Text = sucursal.Direccion;
                    txvColonia.Text = sucursal.Colonia + ", C.P: " + sucursal.CodigoPostal + "\n" + sucursal.Ciudad + ", " + sucursal.Estado;

                    // Each entry ends with a newline, so ["A", "B"] gives "A\nB\n". An empty list
                    // leaves the view blank, and a null list throws into the catch below.
                    var lines = "";
                    foreach (string s in sucursal.Horarios)
                    {
                        lines = lines + s + "\n";
                    }
                    txvTexto1.Text = lines;

                    var telefonos = "";
                    foreach (string s in sucursal.NumerosTelefono)
                    {
                        telefonos = telefonos + s + "\n";
                    }
                    var telefonosSat = "";
                    foreach (string s in sucursal.TelefonosSat)
                    {
                        telefonosSat = telefonosSat + s + "\n";
                    }
                    txvTelefonos.Text = telefonos;
                    txvTelefonosSAT.Text = telefonosSat;

                    // Kept for OnResume, which puts it in the action bar title.
                    NombreSucursalTitulo = sucursal.NombreSucursal;
                }

                // The map fragment is rebuilt on every view creation, so the condition below
                // always holds.
                mapView = null;

                if (mapView == null)
                {
                    GoogleMapOptions mapOptions = new GoogleMapOptions()
                            .InvokeMapType(GoogleMap.MapTypeNormal)
                            .InvokeZoomControlsEnabled(false)
                            .InvokeCompassEnabled(true);

                    // Uses this fragment's FragmentManager to replace whatever sits in the mapView
                    // container with the new map fragment.
                    FragmentTransaction fragTransaction = this.FragmentManager.BeginTransaction();
                    mapView = SupportMapFragment.NewInstance(mapOptions);
                    fragTransaction.Replace(Resource.Id.mapView, mapView).Commit();

                    Fragmento = ZalvazoApp.ActividadActual as CatalogoActivity;
                }

                // Map loading is asynchronous; OnMapReady runs later with the loaded map.
                mapView.GetMapAsync(this);
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
            catch(Exception ex)
            {
                // Any failure, including a failed cast of the current activity, is logged here,
                // and the remaining steps are skipped, such as hiding the progress indicator.
                Log.Error("Zalvazo Móvil", "Error en InitViews" + ex.ToString());
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // The as-cast yields null under any other host, and then the title is left unchanged.
            CatalogoActivity catalogoActivity = Activity as CatalogoActivity;

            if(catalogoActivity!=null)
            {
                catalogoActivity.SetActionBarTitle(NombreSucursalTitulo);
                catalogoActivity.toolbar.Subtitle = "";
            }
        } 

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var itemId = item.ItemId;

            // Returning false lets other handlers of the activity process the selection.
            return false;
        }

        //contruye el mapa        
        public async void OnMapReady(GoogleMap mapa)
        {
            TextoInicial = ZalvazoApp.ActividadActual.GetString(Resource.String.MiUbicacionDetalleSucursal);
            googleMap = mapa;
            string inicial = string.Empty;
            string destino = string.Empty;

            //Muestra la ruta del respectivo trayecto y cambia la locación e inicio
            mapa.MyLocationChange += async (sender, e) =>
            {
                // Runs on each my-location update. When the event carries no location, it falls
                // back to the fused provider's last location. When Play services are missing, both
                // values stay 0, giving an origin of "0,0".
                double nLatitud = 0;
                double nLongitud = 0;

                if (e.Location == null)
                {
                    if (((GoogleApiAvailabilityLight)GoogleApiAvailability.Instance).IsGooglePlayServicesAvailable(Fragmento) == ConnectionResult.Success)
                    {
                        apiClient = new GoogleApiClient.Builder(Fragmento)
                           .AddApi(LocationServices.API)
                           .Build();

                        Location coordenadas = LocationServices.FusedLocationApi.GetLastLocation(apiClient);
                        nLatitud = coordenadas.Latitude;
                        nLongitud = coordenadas.Longitude;
                    }
                }
                else
                {
                    nLatitud = e.Location.Latitude;
                    nLongitud = e.Location.Longitude;
                }

                // Both numbers use the es-MX culture, the same one used to parse them back. The
                // comma between them is the separator later split on, so the formatted numbers
                // themselves must not contain a comma.
                LocacionInicial = nLatitud.ToString(System.Globalization.CultureInfo.GetCultureInfo("es-MX")) + "," + nLongitud.ToString(System.Globalization.CultureInfo.GetCultureInfo("es-MX"));
                inicial = LocacionInicial;

                // A branch without coordinates takes the user's position as its destination, so
                // both markers coincide and the route request has equal ends.
                if (LocacionDestino.Trim() == ",")
                {
                    LocacionDestino = LocacionInicial;
                }

                // Draws only on the first usable update. DibujoMapa is then cleared and
                // my-location turned off, so later updates add nothing.
                if (DibujoMapa && !LocacionInicial.Equals(""))
                {
                    // Route drawing starts first and continues in the background while the markers
                    // are added.
                    PersonalizaMapa();
                    AgregarMarkadores(TextoInicial, new LatLng(double.Parse(inicial.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(inicial.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))), Resource.Mipmap.marker);
                    AgregarMarkadores(TextoDestino, new LatLng(double.Parse(LocacionDestino.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionDestino.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))), Resource.Mipmap.MarkerSuc);
                    DibujoMapa = false;
                    mapa.MyLocationEnabled = false;
                }
            };

            // Initial drawing that does not wait for a location event. When Play services, the
            // location permission or a last known position is missing, the else-if branches show
            // only the branch marker centred at zoom 15, and only if the destination has
            // coordinates.
            if (DibujoMapa)
            {
                if (((GoogleApiAvailabilityLight)GoogleApiAvailability.Instance).IsGooglePlayServicesAvailable(Fragmento) == ConnectionResult.Success)
                {
                    // Awaits the location permission result from ChecarPermisos; meanwhile this
                    // async void callback has already returned to its caller.
                    bool permiso = await new ChecarPermisos().VerificarPermiso(Plugin.Permissions.Abstractions.Permission.Location);
                    if (permiso)
                    {
                        apiClient = new GoogleApiClient.Builder(Fragmento)
                            .AddApi(LocationServices.API)
                            .Build();

                        LocationManager locationManager = (LocationManager)Activity.GetSystemService(Context.LocationService);
                        // Reads the last position known to the network provider; it can be null,
                        // which leads to the branch-only path below.
                        Location coordenadas = locationManager.GetLastKnownLocation(LocationManager.NetworkProvider);

                        if (coordenadas != null)
                        {

                            double nLatitud = coordenadas.Latitude;
                            double nLongitud = coordenadas.Longitude;

                            LocacionInicial = nLatitud.ToString(System.Globalization.CultureInfo.GetCultureInfo("es-MX")) + "," + nLongitud.ToString(System.Globalization.CultureInfo.GetCultureInfo("es-MX"));

                            AgregarMarkadores(TextoInicial, new LatLng(double.Parse(LocacionInicial.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionInicial.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))), Resource.Mipmap.marker);
                            AgregarMarkadores(TextoDestino, new LatLng(double.Parse(LocacionDestino.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionDestino.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))), Resource.Mipmap.MarkerSuc);
                            DibujoMapa = false;
                            mapa.MyLocationEnabled = false;

                            // PersonalizaMapa runs until its HTTP await and then returns. The
                            // zoom-15 move below therefore happens first, and the fit-to-route
                            // move replaces it when the directions response arrives.
                            PersonalizaMapa();

                            if (MostroCamara)
                            {
                                mapa.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(double.Parse(LocacionDestino.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionDestino.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))), 15));
                                MostroCamara = false;
                            }
                        }
                        else if (LocacionDestino.Trim() != ",")
                        {
                            AgregarMarkadores(TextoDestino, new LatLng(double.Parse(LocacionDestino.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionDestino.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))), Resource.Mipmap.MarkerSuc);
                            if (MostroCamara)
                            {
                                mapa.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(double.Parse(LocacionDestino.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionDestino.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))), 15));
                                MostroCamara = false;
                            }
                        }
                    }
                    else if (LocacionDestino.Trim() != ",")
                    {
                        AgregarMarkadores(TextoDestino, new LatLng(double.Parse(LocacionDestino.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionDestino.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))), Resource.Mipmap.MarkerSuc);
                        if (MostroCamara)
                        {
                            mapa.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(double.Parse(LocacionDestino.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionDestino.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))), 15));
                            MostroCamara = false;
                        }
                    }
                }
                else if (LocacionDestino.Trim() != ",")
                {
                    AgregarMarkadores(TextoDestino, new LatLng(double.Parse(LocacionDestino.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionDestino.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))), Resource.Mipmap.MarkerSuc);
                    if (MostroCamara)
                    {
                        mapa.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(double.Parse(LocacionDestino.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionDestino.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))), 15));
                        MostroCamara = false;
                    }
                }
            }
        }
                           
        //Markador inicial y destino
        public void AgregarMarkadores(string title, LatLng pos, int res)
        {
            // Does nothing until OnMapReady has stored the map. The marker is built on the UI
            // thread of the activity captured in InitViews, whatever thread the caller is on.
            if (googleMap != null)
            {
                Fragmento.RunOnUiThread(() =>
                {
                    try
                    {
                        MarkerOptions options = new MarkerOptions();
                        options.SetTitle(title);
                        options.SetPosition(pos);
                        // The icon is decoded from the given resource id on each call:
                        // Resource.Mipmap.marker for the user and Resource.Mipmap.MarkerSuc for
                        // the branch.
                        options.SetIcon(BitmapDescriptorFactory.FromBitmap(BitmapFactory.DecodeResource(Fragmento.Resources, res)));
                        // ShowInfoWindow opens the title bubble at once; the map shows one info
                        // window at a time, so the last marker added keeps it open.
                        googleMap.AddMarker(options).ShowInfoWindow();
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Zalvazo Móvil", "Error en AgregarMarkadores: " + ex.Message);
                    }
                });
            }
        }

        //Respuesta Http
        async Task<string> RespuestaHttp(string strUri)
        {
            // Returns the response body, or the text "Exception" on any failure. The client is
            // disposed in finally, and the public field is reset to null either way.
            ClienteWeb = new WebClient();
            string resultado;
            try
            {
                resultado = await ClienteWeb.DownloadStringTaskAsync(new Uri(strUri));
                Console.WriteLine(resultado);
            }
            catch (Exception)
            {
                // This text is not JSON, so deserialization in PersonalizaMapa fails and its catch
                // logs the error.
                resultado = "Exception";
            }
            finally
            {
                if (ClienteWeb != null)
                {
                    ClienteWeb.Dispose();
                    ClienteWeb = null;
                }
            }

            return resultado;
        }

        //Decodifica Puntos
        List<Locations> DecodificarPuntos(string PuntosCodificados)
        {
            // Decodes the encoded polyline format. Each character minus 63 is a 6-bit chunk whose
            // 32 bit means more chunks follow. The low 5-bit groups are joined least significant
            // first, and the low bit of the result marks a negative value. Each value is a delta
            // added to the running latitude or longitude, in units of 1e-5 degrees. Null or empty
            // input returns null.
            if (string.IsNullOrEmpty(PuntosCodificados))
                return null;

            var poly = new List<Locations>();
            char[] polylinechars = PuntosCodificados.ToCharArray();
            int index = 0;

            int currentLat = 0;
            int currentLng = 0;
            int next5bits;
            try
            { 
            // Example "A@": 'A' is 65, minus 63 gives 2 with no continuation, so the even sum 2
            // gives a latitude delta of 1. '@' gives 1, which is odd, so the delta is ~(0), or -1.
            // The single point is (0.00001, -0.00001).
            while (index < polylinechars.Length)
            {
                // calculate next latitude
                int sum = 0;
                int shifter = 0;
                do
                {
                    next5bits = (int)polylinechars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                } while (next5bits >= 32 && index < polylinechars.Length);

                // If the latitude used up the last character, no longitude remains, and the loop
                // ends without adding a point.
                if (index >= polylinechars.Length)
                    break;

                currentLat += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                //calculate next longitude
                sum = 0;
                shifter = 0;
                do
                {
                    next5bits = (int)polylinechars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                } while (next5bits >= 32 && index < polylinechars.Length);

                // Here the loop stops only when the input ends in the middle of a value, so a
                // complete final longitude is still added.
                if (index >= polylinechars.Length && next5bits >= 32)
                    break;

                currentLng += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                Locations p = new Locations();
                // Divides the accumulated integer by 100000 to get degrees with five decimals.
                p.lat = Double.Parse(currentLat.ToString(), System.Globalization.CultureInfo.GetCultureInfo("es-MX")) / 100000.0;
                p.lng = Double.Parse(currentLng.ToString(), System.Globalization.CultureInfo.GetCultureInfo("es-MX")) / 100000.0;
                poly.Add(p);
                }
            }
            catch(Exception ex)
            {
                // On an error, the points decoded so far are still returned.
                Log.Error("Zalvazo Móvil", "Error en DecodificarPuntos: " + ex.Message);
            }
            return poly;
        }

        //Personaliza el mapa, trayecto y cambia el origen y destino
        private async void PersonalizaMapa()
        {
            try
            {
                string strUriServicesMaps = "YOUR_GOOGLE_MAPS_API_KEY";
                string strUri = "https://maps.googleapis.com/maps/api/directions/json?origin={0}&destination={1}&key=" + strUriServicesMaps;
                // Fills in the origin and destination "lat,lng" strings as they are, without URL
                // encoding.
                string StrUriRoutes = string.Format(strUri, LocacionInicial, LocacionDestino);
                var obj = await RespuestaHttp(StrUriRoutes);

                //Dibuja el trayecto de origen a destino
                var objTra = JsonConvert.DeserializeObject<GoogleDirectionClass>(obj);
                // Takes the overview polyline of the first route; a response with no routes throws
                // here and ends in the catch.
                var Trayectos = objTra.routes[0].overview_polyline.points;

                List<Locations> puntos = DecodificarPuntos(Trayectos);
                // The array size matches the decoded point count; a null result from
                // DecodificarPuntos throws here.
                LatLng[] ArrPuntos = new LatLng[puntos.Count];
                var i = 0;

                foreach (var punto in puntos)
                {
                    ArrPuntos[i++] = new LatLng(punto.lat, punto.lng);
                }

                var optns = new PolylineOptions();
                optns.InvokeColor((int)Color.Red);
                optns.InvokeWidth(7);
                optns.Add(ArrPuntos);

                // The bounds cover only the origin and the destination, not every route point, and
                // the camera fits them with 50 pixels of padding.
                LatLngBounds.Builder builder = new LatLngBounds.Builder();
                    builder.Include(new LatLng(double.Parse(LocacionInicial.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionInicial.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))));
                    builder.Include(new LatLng(double.Parse(LocacionDestino.Split(',')[0], System.Globalization.CultureInfo.GetCultureInfo("es-MX")), double.Parse(LocacionDestino.Split(',')[1], System.Globalization.CultureInfo.GetCultureInfo("es-MX"))));
                LatLngBounds bounds = builder.Build();

                CameraUpdate cu = CameraUpdateFactory.NewLatLngBounds(bounds, 50);
                googleMap.MoveCamera(cu);
                googleMap.AddPolyline(optns);
                googleMap.Dispose();
            }
            catch(Exception ex)
            {
                Log.Error("Zalvazo Móvil", "Error en personalizarMapa: " + ex.Message);             
            }
        }
    }
}
