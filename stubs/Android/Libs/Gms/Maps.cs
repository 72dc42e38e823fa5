// Stand-in for Google Maps (Android.Gms.Maps): a headless map keeping camera, markers, polylines and info window, shown by its view (MapView) in the dump.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public static class MapsInitializer
    {
        /// <summary>
        /// This stub always returns Success and does nothing else, whereas the real call
        /// initialises the Maps SDK for use before a map exists.
        /// </summary>
        public static int Initialize(Context context) => Android.Gms.Common.ConnectionResult.Success;
    }

    public class GoogleMapOptions : Java.Lang.Object
    {
        public int MapType { get; private set; } = GoogleMap.MapTypeNormal;
        public bool ZoomControlsEnabled { get; private set; } = true;
        public bool CompassEnabled { get; private set; } = true;

        public GoogleMapOptions InvokeMapType(int mapType)
        {
            MapType = mapType;
            return this;
        }

        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled)
        {
            ZoomControlsEnabled = enabled;
            return this;
        }

        public GoogleMapOptions InvokeCompassEnabled(bool enabled)
        {
            CompassEnabled = enabled;
            return this;
        }
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(Func<CameraPosition, CameraPosition> aplicar)
        {
            Aplicar = aplicar;
        }

        internal Func<CameraPosition, CameraPosition> Aplicar { get; }
    }

    public static class CameraUpdateFactory
    {
        // The headless map's viewport, in pixels, used to fit bounds.
        private const int AnchoVista = 1080;
        private const int AltoVista = 1920;

        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate(c => new CameraPosition(latLng, c.Zoom, c.Tilt, c.Bearing));

        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(c => new CameraPosition(latLng, zoom, c.Tilt, c.Bearing));

        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
        {
            return new CameraUpdate(c =>
            {
                // Mercator fit: the largest zoom at which the bounds span fits in the viewport minus padding.
                double Y(double lat) => Math.Log(Math.Tan(Math.PI / 4 + lat * Math.PI / 360));
                double lngSpan = bounds.Northeast.Longitude - bounds.Southwest.Longitude;
                if (lngSpan < 0)
                {
                    lngSpan += 360;
                }
                double ySpan = Math.Abs(Y(bounds.Northeast.Latitude) - Y(bounds.Southwest.Latitude));
                // Both zooms are fitted to the fixed 1080 by 1920 viewport above. The real bounds
                // update instead needs the map view laid out and uses its measured size.
                double zLng = lngSpan <= 0 ? 21 : Math.Log((AnchoVista - 2 * padding) * 360.0 / (256 * lngSpan), 2);
                double zLat = ySpan <= 0 ? 21 : Math.Log((AltoVista - 2 * padding) * 2 * Math.PI / (256 * ySpan), 2);
                float zoom = (float)Math.Max(2, Math.Min(21, Math.Min(zLng, zLat)));
                return new CameraPosition(bounds.Center, zoom, c.Tilt, c.Bearing);
            });
        }
    }

    public class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;

        private readonly List<Marker> marcadores = new List<Marker>();
        private readonly List<Polyline> lineas = new List<Polyline>();
        private IDisposable suscripcionUbicacion;
        private IInfoWindowAdapter adaptador;
        private int siguienteId;

        public interface IInfoWindowAdapter : IJavaObject
        {
            View GetInfoContents(Marker marker);
            View GetInfoWindow(Marker marker);
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(bool handled, Marker marker)
            {
                Handled = handled;
                Marker = marker;
            }

            public bool Handled { get; set; }
            public Marker Marker { get; }
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker)
            {
                Marker = marker;
            }

            public Marker Marker { get; }
        }

        public class MyLocationChangeEventArgs : EventArgs
        {
            public MyLocationChangeEventArgs(Android.Locations.Location location)
            {
                Location = location;
            }

            public Android.Locations.Location Location { get; }
        }

        internal GoogleMap(Context context, GoogleMapOptions options)
        {
            Context = context;
            MapType = options?.MapType ?? MapTypeNormal;
            CameraPosition = new CameraPosition(new LatLng(0, 0), 2, 0, 0);
        }

        internal Context Context { get; }

        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public event EventHandler<MyLocationChangeEventArgs> MyLocationChange;

        public int MapType { get; set; }
        public CameraPosition CameraPosition { get; private set; }
        public IReadOnlyList<Marker> Markers => marcadores.ToArray();
        public Android.Locations.Location MyLocation { get; private set; }

        /// <summary>The info window on screen: its marker and the view the adapter built (null for the default window).</summary>
        public Marker InfoWindowMarker { get; private set; }
        public View InfoWindowView { get; private set; }

        public bool MyLocationEnabled
        {
            get => suscripcionUbicacion != null;
            set
            {
                // This stub subscribes without any permission check, whereas the real map throws a
                // SecurityException when location permission has not been granted.
                if (value && suscripcionUbicacion == null)
                {
                    suscripcionUbicacion = Android.Locations.LocationManager.Subscribe(this, l =>
                    {
                        MyLocation = l;
                        MyLocationChange?.Invoke(this, new MyLocationChangeEventArgs(l));
                    });
                }
                else if (!value && suscripcionUbicacion != null)
                {
                    suscripcionUbicacion.Dispose();
                    suscripcionUbicacion = null;
                    MyLocation = null;
                }
            }
        }

        public Marker AddMarker(MarkerOptions options)
        {
            var m = new Marker(this, "m" + siguienteId++, options);
            marcadores.Add(m);
            return m;
        }

        public Polyline AddPolyline(PolylineOptions options)
        {
            var p = new Polyline("pl" + lineas.Count, options);
            lineas.Add(p);
            return p;
        }

        public void MoveCamera(CameraUpdate update)
        {
            CameraPosition = update.Aplicar(CameraPosition);
        }

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter)
        {
            adaptador = adapter;
        }

        /// <summary>The user taps a marker: the app's MarkerClick handler runs; unless it handles it, the camera centres
        /// on the marker and its info window opens (as the map does).</summary>
        public void PerformMarkerClick(Marker marker)
        {
            var args = new MarkerClickEventArgs(false, marker);
            MarkerClick?.Invoke(this, args);
            if (!args.Handled)
            {
                MoveCamera(CameraUpdateFactory.NewLatLng(marker.Position));
                marker.ShowInfoWindow();
            }
        }

        /// <summary>The user taps the open info window of a marker.</summary>
        public void PerformInfoWindowClick(Marker marker)
        {
            InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));
        }

        internal void MostrarVentana(Marker marker)
        {
            if (string.IsNullOrEmpty(marker.Title) && adaptador == null)
            {
                return;
            }
            InfoWindowMarker = marker;
            InfoWindowView = adaptador?.GetInfoWindow(marker) ?? adaptador?.GetInfoContents(marker);
        }

        private static IEnumerable<string> Textos(View v)
        {
            if (v is TextView tv)
            {
                yield return tv.Text?.Replace("\n", " ").Trim();
            }
            else if (v is ViewGroup g)
            {
                for (int i = 0; i < g.ChildCount; i++)
                {
                    foreach (var t in Textos(g.GetChildAt(i)))
                    {
                        yield return t;
                    }
                }
            }
        }

        /// <summary>Text of what the map shows, for the device's dump.</summary>
        public string Describe()
        {
            var sb = new StringBuilder();
            sb.Append(FormattableString.Invariant($"map camera={CameraPosition.Target} zoom={CameraPosition.Zoom:0.##}"));
            if (MyLocation != null)
            {
                sb.Append(FormattableString.Invariant($" mylocation={MyLocation.Latitude:0.######},{MyLocation.Longitude:0.######}"));
            }
            foreach (var m in marcadores)
            {
                sb.Append("\n  marker ").Append(m.Title).Append(" | ").Append(m.Snippet?.Replace("\n", " ")).Append(" @ ").Append(m.Position).Append(' ').Append(m.Icon);
            }
            foreach (var p in lineas)
            {
                sb.Append("\n  polyline ").Append(p.Points.Count).Append(" points");
            }
            if (InfoWindowMarker != null)
            {
                sb.Append("\n  infowindow ").Append(InfoWindowMarker.Title);
                if (InfoWindowView != null)
                {
                    sb.Append(" [").Append(string.Join(" | ", Textos(InfoWindowView))).Append(']');
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>The map's view: created by the map fragments; the map is ready once the view exists.</summary>
    public class MapView : FrameLayout
    {
        public MapView(Context context, GoogleMapOptions options) : base(context)
        {
            Map = new GoogleMap(context, options);
        }

        public GoogleMap Map { get; }

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            var contexto = SynchronizationContext.Current;
            // When there is no synchronization context, this stub runs the callback on the calling
            // thread before GetMapAsync returns. The real map view always calls it on the main
            // thread.
            if (contexto != null)
            {
                contexto.Post(_ => callback.OnMapReady(Map), null);
            }
            else
            {
                callback.OnMapReady(Map);
            }
        }
    }

    /// <summary>Shared by the two map fragments: callbacks wait until the fragment's view (and so the map) exists.</summary>
    internal sealed class MapaDeFragmento
    {
        private readonly List<IOnMapReadyCallback> pendientes = new List<IOnMapReadyCallback>();

        public GoogleMapOptions Opciones { get; set; }
        public MapView Vista { get; private set; }

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            if (Vista != null)
            {
                Vista.GetMapAsync(callback);
            }
            else
            {
                pendientes.Add(callback);
            }
        }

        public View CrearVista(Context context)
        {
            Vista = new MapView(context, Opciones);
            foreach (var c in pendientes)
            {
                Vista.GetMapAsync(c);
            }
            pendientes.Clear();
            return Vista;
        }
    }

    public class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
        private readonly MapaDeFragmento mapa = new MapaDeFragmento();

        public static SupportMapFragment NewInstance(GoogleMapOptions options)
        {
            var f = new SupportMapFragment();
            f.mapa.Opciones = options;
            return f;
        }

        public void GetMapAsync(IOnMapReadyCallback callback) => mapa.GetMapAsync(callback);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState) => mapa.CrearVista(inflater?.Context ?? Context);
    }

    public class MapFragment : Android.App.Fragment
    {
        private readonly MapaDeFragmento mapa = new MapaDeFragmento();

        public static MapFragment NewInstance(GoogleMapOptions options)
        {
            var f = new MapFragment();
            f.mapa.Opciones = options;
            return f;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState) => mapa.CrearVista(inflater?.Context ?? Activity);
    }
}
