// Stand-in for Android.Locations (Location, LocationManager, ILocationListener, Geocoder); the device sets the position with LocationManager.SetDeviceLocation.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;

namespace Android.Locations
{
    public enum Availability
    {
        Available = 2,
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public Location(Location l)
        {
            Provider = l.Provider;
            Latitude = l.Latitude;
            Longitude = l.Longitude;
            Accuracy = l.Accuracy;
            Time = l.Time;
        }

        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Accuracy { get; set; }
        public long Time { get; set; }

        public override string ToString() => FormattableString.Invariant($"Location[{Provider} {Latitude:0.000000},{Longitude:0.000000}]");
    }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Android.OS.Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        private static readonly object cerrojo = new object();
        private static readonly List<Suscripcion> suscripciones = new List<Suscripcion>();

        /// <summary>The device's current position (fed by the device); null until it has one.</summary>
        public static Location DeviceLocation { get; private set; }

        /// <summary>Whether the device's location (GPS) setting is on.</summary>
        public static bool DeviceLocationEnabled { get; set; } = true;

        /// <summary>Sets the device's position and delivers it to every active location request.</summary>
        public static void SetDeviceLocation(double latitude, double longitude)
        {
            var nueva = new Location(GpsProvider)
            {
                Latitude = latitude,
                Longitude = longitude,
                Accuracy = 10,
                Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };
            List<Suscripcion> activas;
            lock (cerrojo)
            {
                DeviceLocation = nueva;
                activas = new List<Suscripcion>(suscripciones);
            }
            foreach (var s in activas)
            {
                s.Entregar(nueva);
            }
        }

        /// <summary>Subscribes a receiver to the device's positions, delivered through the caller's synchronization context.
        /// The current position, when known, comes as the first fix. Dispose the result to stop.</summary>
        internal static IDisposable Subscribe(object owner, Action<Location> receptor)
        {
            var s = new Suscripcion(owner, receptor, SynchronizationContext.Current);
            Location actual;
            lock (cerrojo)
            {
                suscripciones.Add(s);
                actual = DeviceLocation;
            }
            if (actual != null)
            {
                s.Entregar(actual);
            }
            return s;
        }

        internal static void Unsubscribe(object owner)
        {
            lock (cerrojo)
            {
                suscripciones.RemoveAll(s => ReferenceEquals(s.Owner, owner));
            }
        }

        /// <summary>
        /// The provider name is ignored, so every provider reports the single DeviceLocationEnabled
        /// flag, unlike Android, where each provider has its own state.
        /// </summary>
        public bool IsProviderEnabled(string provider) => DeviceLocationEnabled;

        public Location GetLastKnownLocation(string provider)
        {
            var actual = DeviceLocation;
            return actual == null || !DeviceLocationEnabled ? null : new Location(actual) { Provider = provider };
        }

        /// <summary>
        /// minTime and minDistance are ignored, and any position already known is delivered at
        /// once, whereas Android throttles updates by those values and doesn't replay the last fix
        /// on request.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            Subscribe(listener, l => listener.OnLocationChanged(new Location(l) { Provider = provider }));
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            Unsubscribe(listener);
        }

        private sealed class Suscripcion : IDisposable
        {
            private readonly Action<Location> receptor;
            private readonly SynchronizationContext contexto;

            public Suscripcion(object owner, Action<Location> receptor, SynchronizationContext contexto)
            {
                Owner = owner;
                this.receptor = receptor;
                this.contexto = contexto;
            }

            public object Owner { get; }

            public void Entregar(Location l)
            {
                if (contexto != null)
                {
                    contexto.Post(_ => Ejecutar(l), null);
                }
                else
                {
                    Ejecutar(l);
                }
            }

            private void Ejecutar(Location l)
            {
                lock (cerrojo)
                {
                    if (!suscripciones.Contains(this))
                    {
                        return;
                    }
                }
                receptor(new Location(l));
            }

            public void Dispose()
            {
                lock (cerrojo)
                {
                    suscripciones.Remove(this);
                }
            }
        }
    }

    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Android.Content.Context context)
        {
        }
    }
}
