// Stand-in for Firebase (FirebaseApp, Analytics, Messaging, Instance ID) and Crashlytics; FirebaseMessagingService.Deliver(json) is the device's push.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Newtonsoft.Json.Linq;

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        private static FirebaseApp instancia;

        private FirebaseApp()
        {
        }

        /// <summary>
        /// Nothing in this stub ever sets instancia, so Instance always throws, whereas Firebase
        /// initializes the default app at startup.
        /// </summary>
        public static FirebaseApp Instance => instancia ?? throw new InvalidOperationException("Default FirebaseApp is not initialized in this process.");

        /// <summary>The device's data folder (ANDROID_DATA), where Firebase keeps its state.</summary>
        internal static string CarpetaDatos => Context.DataFolder;
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        private static readonly FirebaseAnalytics instancia = new FirebaseAnalytics();
        private static readonly List<string> eventos = new List<string>();
        private static readonly Dictionary<string, string> propiedades = new Dictionary<string, string>();

        public static class Param
        {
            public const string ContentType = "content_type";
            public const string ItemCategory = "item_category";
            public const string ItemId = "item_id";
            public const string ItemName = "item_name";
        }

        public static FirebaseAnalytics GetInstance(Context context) => instancia;

        /// <summary>
        /// Events are only kept in a list in memory and never sent; names over 40 characters are
        /// dropped, as Firebase Analytics does, but reserved names and prefixes are not checked.
        /// </summary>
        public void LogEvent(string name, Bundle parameters)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 40)
            {
                return;
            }
            lock (eventos)
            {
                eventos.Add(name + " " + parameters);
            }
        }

        /// <summary>
        /// This stub does not check lengths, whereas Firebase Analytics limits user property names
        /// to 24 characters and values to 36.
        /// </summary>
        public void SetUserProperty(string name, string value)
        {
            lock (eventos)
            {
                if (value == null)
                {
                    propiedades.Remove(name);
                }
                else
                {
                    propiedades[name] = value;
                }
            }
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        private static readonly FirebaseInstanceId instancia = new FirebaseInstanceId();
        private string token;

        public static FirebaseInstanceId Instance => instancia;

        /// <summary>The app instance's registration token, made once and kept in the data folder.</summary>
        public string Token
        {
            get
            {
                lock (this)
                {
                    if (token == null)
                    {
                        var archivo = Path.Combine(Firebase.FirebaseApp.CarpetaDatos, "firebase", "token");
                        if (File.Exists(archivo))
                        {
                            token = File.ReadAllText(archivo).Trim();
                        }
                        else
                        {
                            // The token is generated locally rather than issued by Firebase's
                            // servers, so it is never null and never changes, and nothing here
                            // calls OnTokenRefresh.
                            token = Guid.NewGuid().ToString("N").Substring(0, 11) + ":APA91b" + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
                            Directory.CreateDirectory(Path.GetDirectoryName(archivo));
                            File.WriteAllText(archivo, token);
                        }
                    }
                    return token;
                }
            }
        }
    }

    public class FirebaseInstanceIdService : Android.App.Service
    {
        public virtual void OnTokenRefresh()
        {
        }

        public override IBinder OnBind(Intent intent) => null;
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        private readonly Notification notificacion;

        public RemoteMessage(string from, IDictionary<string, string> data, Notification notification)
        {
            From = from;
            Data = data ?? new Dictionary<string, string>();
            notificacion = notification;
            MessageId = "0:" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "%" + Guid.NewGuid().ToString("N").Substring(0, 16);
        }

        public string From { get; }
        public string MessageId { get; }
        public IDictionary<string, string> Data { get; }

        public Notification GetNotification() => notificacion;

        public class Notification : Java.Lang.Object
        {
            public Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }
            public string Body { get; }

            public override string ToString() => Body;
        }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public override IBinder OnBind(Intent intent) => null;

        /// <summary>The device receives a push: JSON {"from":..., "data":{...}, "notification":{"title","body"}} or a flat object of
        /// data strings. The app's MESSAGING_EVENT service is created and handles it on the calling thread (FCM's worker).</summary>
        public static void Deliver(string json)
        {
            var raiz = JObject.Parse(json);
            var datos = raiz["data"] as JObject ?? new JObject(raiz.Properties().Where(p => p.Value.Type != JTokenType.Object));
            var nota = raiz["notification"] as JObject;
            var mensaje = new RemoteMessage(
                (string)raiz["from"] ?? "/topics/all",
                datos.Properties().ToDictionary(p => p.Name, p => p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Newtonsoft.Json.Formatting.None)),
                nota == null ? null : new RemoteMessage.Notification((string)nota["title"], (string)nota["body"]));
            // Unlike Android, which delivers only to a service whose intent filter has
            // MESSAGING_EVENT, this stub prefers such a service but falls back to any concrete
            // FirebaseMessagingService subclass.
            var tipo = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a != typeof(FirebaseMessagingService).Assembly && a.GetReferencedAssemblies().Any(r => r.Name == typeof(FirebaseMessagingService).Assembly.GetName().Name))
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null);
                    }
                })
                .Where(t => !t.IsAbstract && typeof(FirebaseMessagingService).IsAssignableFrom(t))
                .OrderByDescending(t => t.GetCustomAttributes(typeof(Android.App.IntentFilterAttribute), false)
                    .Cast<Android.App.IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")))
                .FirstOrDefault();
            if (tipo == null)
            {
                throw new InvalidOperationException("The app has no FirebaseMessagingService.");
            }
            var servicio = (FirebaseMessagingService)Activator.CreateInstance(tipo);
            servicio.OnCreate();
            servicio.OnMessageReceived(mensaje);
        }
    }
}

namespace Com.Crashlytics.Android
{
    public static class Crashlytics
    {
        private static readonly List<string> registro = new List<string>();

        public static string UserIdentifier { get; private set; }
        public static string UserName { get; private set; }

        public static void SetUserIdentifier(string identifier)
        {
            UserIdentifier = identifier;
        }

        public static void SetUserName(string name)
        {
            UserName = name;
        }

        public static void Log(int priority, string tag, string msg)
        {
            lock (registro)
            {
                registro.Add(priority + " " + tag + ": " + msg);
            }
        }

        public static void LogException(Exception throwable)
        {
            lock (registro)
            {
                registro.Add("exception: " + throwable);
            }
        }
    }
}
