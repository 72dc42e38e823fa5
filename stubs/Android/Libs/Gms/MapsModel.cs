// Stand-in for Android.Gms.Maps.Model: positions, bounds, camera, markers, polylines and marker icons.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps;

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = Math.Max(-90, Math.Min(90, latitude));
            Longitude = longitude >= -180 && longitude < 180 ? longitude : ((longitude - 180) % 360 + 360) % 360 - 180;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public override string ToString() => FormattableString.Invariant($"{Latitude:0.######},{Longitude:0.######}");
    }

    public class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast)
        {
            // This stub accepts any pair of corners, whereas the real constructor throws
            // IllegalArgumentException when the southern latitude is above the northern one.
            Southwest = southwest;
            Northeast = northeast;
        }

        public LatLng Southwest { get; }
        public LatLng Northeast { get; }

        public LatLng Center
        {
            get
            {
                double lng = Southwest.Longitude <= Northeast.Longitude
                    ? (Southwest.Longitude + Northeast.Longitude) / 2
                    : (Southwest.Longitude + Northeast.Longitude + 360) / 2;
                return new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, lng);
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly List<LatLng> puntos = new List<LatLng>();

            public Builder Include(LatLng point)
            {
                puntos.Add(point);
                return this;
            }

            public LatLngBounds Build()
            {
                if (puntos.Count == 0)
                {
                    throw new Java.Lang.IllegalStateException("no included points");
                }
                // This stub takes the plain minimum and maximum longitude. The real builder picks
                // the shorter way round, so points on both sides of the antimeridian give a much
                // wider box here than on the real map.
                return new LatLngBounds(
                    new LatLng(puntos.Min(p => p.Latitude), puntos.Min(p => p.Longitude)),
                    new LatLng(puntos.Max(p => p.Latitude), puntos.Max(p => p.Longitude)));
            }
        }
    }

    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
        {
            Target = target;
            Zoom = zoom;
            Tilt = tilt;
            Bearing = bearing;
        }

        public LatLng Target { get; }
        public float Zoom { get; }
        public float Tilt { get; }
        public float Bearing { get; }
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(string origen)
        {
            Source = origen;
        }

        /// <summary>What the icon is: "drawable/name", "mipmap/name" or "bitmap".</summary>
        public string Source { get; }

        public override string ToString() => Source;
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId)
        {
            var nombre = Android.Content.Res.ResourceTable.NameOf(resourceId, out var tipo);
            if (nombre == null)
            {
                throw new Java.Lang.IllegalArgumentException("Resource not found: " + resourceId);
            }
            return new BitmapDescriptor(tipo.ToLowerInvariant() + "/" + nombre);
        }

        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }
            return new BitmapDescriptor("bitmap");
        }

        public static BitmapDescriptor DefaultMarker() => new BitmapDescriptor("default");
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng position)
        {
            Position = position;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public MarkerOptions SetSnippet(string snippet)
        {
            Snippet = snippet;
            return this;
        }

        public MarkerOptions SetIcon(BitmapDescriptor icon)
        {
            Icon = icon;
            return this;
        }

        public MarkerOptions InvokeIcon(BitmapDescriptor icon) => SetIcon(icon);
    }

    public class Marker : Java.Lang.Object
    {
        private readonly GoogleMap mapa;

        internal Marker(GoogleMap mapa, string id, MarkerOptions options)
        {
            if (options.Position == null)
            {
                throw new Java.Lang.IllegalArgumentException("Position must be specified");
            }
            this.mapa = mapa;
            Id = id;
            Position = options.Position;
            Title = options.Title;
            Snippet = options.Snippet;
            Icon = options.Icon ?? BitmapDescriptorFactory.DefaultMarker();
        }

        public string Id { get; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        /// <summary>
        /// This stub's Icon is read-only, whereas the real Marker can change its icon after it is
        /// added.
        /// </summary>
        public BitmapDescriptor Icon { get; }

        public void ShowInfoWindow()
        {
            mapa.MostrarVentana(this);
        }
    }

    public class PolylineOptions : Java.Lang.Object
    {
        private readonly List<LatLng> puntos = new List<LatLng>();

        public IList<LatLng> Points => puntos;
        public int Color { get; private set; } = unchecked((int)0xFF000000);
        public float Width { get; private set; } = 10;

        public PolylineOptions Add(params LatLng[] points)
        {
            puntos.AddRange(points);
            return this;
        }

        public PolylineOptions InvokeColor(int color)
        {
            Color = color;
            return this;
        }

        public PolylineOptions InvokeWidth(float width)
        {
            Width = width;
            return this;
        }
    }

    public class Polyline : Java.Lang.Object
    {
        internal Polyline(string id, PolylineOptions options)
        {
            Id = id;
            Points = options.Points.ToList();
            Color = options.Color;
            Width = options.Width;
        }

        public string Id { get; }
        public IList<LatLng> Points { get; set; }
        public int Color { get; set; }
        public float Width { get; set; }
    }
}
