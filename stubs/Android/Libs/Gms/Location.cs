// Stand-in for Google Play services location (Android.Gms.Location, Common.Apis, Tasks, Extensions): the fused provider reports the device's position.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Common.Apis;

namespace Android.Gms.Location
{
    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityBalancedPowerAccuracy = 102;

        public long Interval { get; private set; } = 3600000;
        public long FastestInterval { get; private set; } = 600000;
        public long MaxWaitTime { get; private set; }
        public int Priority { get; private set; } = PriorityBalancedPowerAccuracy;

        public LocationRequest SetInterval(long millis)
        {
            Interval = millis;
            return this;
        }

        public LocationRequest SetFastestInterval(long millis)
        {
            FastestInterval = millis;
            return this;
        }

        public LocationRequest SetMaxWaitTime(long millis)
        {
            MaxWaitTime = millis;
            return this;
        }

        public LocationRequest SetPriority(int priority)
        {
            Priority = priority;
            return this;
        }
    }

    public class LocationResult : Java.Lang.Object
    {
        internal LocationResult(IList<Android.Locations.Location> locations)
        {
            Locations = locations;
        }

        public IList<Android.Locations.Location> Locations { get; }
    }

    public class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationResult(LocationResult result)
        {
        }
    }

    public interface IFusedLocationProviderApi
    {
        Android.Locations.Location GetLastLocation(GoogleApiClient client);
    }

    public class FusedLocationProviderClient : Java.Lang.Object
    {
        internal FusedLocationProviderClient()
        {
        }

        /// <summary>Delivers each new device position to the callback on the caller's thread; the known position comes first.</summary>
        public Android.Gms.Tasks.Task RequestLocationUpdates(LocationRequest request, LocationCallback callback, Android.OS.Looper looper)
        {
            // Unlike the real client, this stub ignores the request's interval, fastest interval,
            // max wait time and priority, and also ignores the looper. It passes each position
            // reported by the location manager straight to the callback, wrapped in a result
            // holding that one location.
            Android.Locations.LocationManager.Subscribe(callback, l =>
            {
                l.Provider = "fused";
                callback.OnLocationResult(new LocationResult(new List<Android.Locations.Location> { l }));
            });
            return Android.Gms.Tasks.Task.Completado;
        }
    }

    public static class LocationServices
    {
        public static readonly Api API = new Api("LocationServices.API");

        public static IFusedLocationProviderApi FusedLocationApi { get; } = new ApiFusionada();

        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient();

        private sealed class ApiFusionada : IFusedLocationProviderApi
        {
            public Android.Locations.Location GetLastLocation(GoogleApiClient client)
            {
                if (client == null || !client.IsConnected)
                {
                    throw new Java.Lang.IllegalStateException("GoogleApiClient is not connected yet.");
                }
                var actual = Android.Locations.LocationManager.DeviceLocation;
                return actual == null ? null : new Android.Locations.Location(actual) { Provider = "fused" };
            }
        }
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
        internal Api(string nombre)
        {
            Name = nombre;
        }

        public string Name { get; }
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        private readonly List<Api> apis;

        private GoogleApiClient(List<Api> apis)
        {
            this.apis = apis;
        }

        public bool IsConnected { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private readonly List<Api> apis = new List<Api>();

            public Builder(Context context)
            {
            }

            public Builder AddApi(Api api)
            {
                apis.Add(api);
                return this;
            }

            public GoogleApiClient Build() => new GoogleApiClient(apis);
        }
    }
}

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
        internal static readonly Task Completado = new Task();

    }
}

