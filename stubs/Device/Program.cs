// Stand-in for the phone: what Android does for the app (start it from the launcher, run its looper, deliver input,
// pushes, links and location), driven by commands from a script or stdin; `dump` prints the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Device
{
    /// <summary>
    /// Runs the app on a simulated phone and drives it with one command per line, read from a
    /// script file named by the first argument or from stdin; blank lines and lines starting with #
    /// are skipped, and quit stops early. If SpecialFolder.Personal is not yet the data folder, it
    /// starts itself again under mono with HOME and ANDROID_DATA set to that folder and returns the
    /// child's exit code. Otherwise the app's own console output goes to app.log, while salida
    /// keeps the real stdout for dump output and for errors, which are printed as "! command:
    /// message". The local backend serves as the HTTP proxy, and the device runs until idle after
    /// start-up and after every command. The exit code is 0 only if no crash was recorded.
    /// </summary>
    public static class Program
    {
        static TextWriter salida;
        static string archivoRed;

        public static int Main(string[] args)
        {
            salida = Console.Out;
            var datos = Environment.GetEnvironmentVariable("ANDROID_DATA");
            if (string.IsNullOrEmpty(datos))
            {
                datos = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
                Environment.SetEnvironmentVariable("ANDROID_DATA", datos);
            }
            datos = Path.GetFullPath(datos);
            Directory.CreateDirectory(datos);
            if (Environment.GetFolderPath(Environment.SpecialFolder.Personal) != datos)
            {
                // The app's home (SpecialFolder.Personal, read once by Mono) is its data folder, as on the phone.
                var inicio = new System.Diagnostics.ProcessStartInfo("mono", string.Join(" ", new[] { typeof(Program).Assembly.Location }.Concat(args).Select(a => "\"" + a + "\"")))
                {
                    UseShellExecute = false
                };
                inicio.EnvironmentVariables["HOME"] = datos;
                inicio.EnvironmentVariables["ANDROID_DATA"] = datos;
                var hijo = System.Diagnostics.Process.Start(inicio);
                hijo.WaitForExit();
                return hijo.ExitCode;
            }
            var log = new StreamWriter(Path.Combine(datos, "app.log"), true) { AutoFlush = true };
            Console.SetOut(log);
            Console.SetError(log);

            var puerto = Backend.Servidor.Iniciar(0, null, Path.Combine(datos, "backend"));
            var proxy = "http://127.0.0.1:" + puerto;
            Environment.SetEnvironmentVariable("http_proxy", proxy);
            Environment.SetEnvironmentVariable("https_proxy", proxy);
            WebRequest.DefaultWebProxy = new WebProxy(proxy);
            archivoRed = Path.Combine(datos, "network");
            Red();
            DeviceState.RequestsBusy = () => Backend.Servidor.Atendiendo;

            DeviceState.StartApplication();
            DeviceState.LaunchMain();
            DeviceState.RunUntilIdle();

            var entrada = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string linea;
            while ((linea = entrada.ReadLine()) != null)
            {
                linea = linea.Trim();
                if (linea.Length == 0 || linea.StartsWith("#"))
                    continue;
                if (linea == "quit")
                    break;
                try
                {
                    Ejecutar(linea);
                }
                catch (Exception ex)
                {
                    salida.WriteLine("! " + linea + ": " + ex.Message);
                }
                DeviceState.RunUntilIdle();
            }
            salida.Flush();
            Backend.Servidor.Detener();
            return DeviceState.Crashes.Count == 0 ? 0 : 1;
        }

        static void Ejecutar(string linea)
        {
            var partes = linea.Split(new[] { ' ' }, 3);
            string Arg(int i) => partes.Length > i ? partes[i] : throw new ArgumentException("falta un argumento");
            switch (partes[0])
            {
                case "dump":
                    Dump();
                    break;
                case "tap":
                    DeviceState.Click(Vista(Arg(1)));
                    break;
                case "type":
                    var campo = Vista(Arg(1));
                    if (!campo.Enabled)
                        throw new InvalidOperationException("la vista está desactivada");
                    DeviceState.Type(campo, partes.Length > 2 ? partes[2] : "");
                    break;
                case "select":
                    DeviceState.SelectItem(Vista(Arg(1)), int.Parse(Arg(2)));
                    break;
                case "item":
                    Item(Vista(Arg(1)), Arg(2));
                    break;
                case "menu":
                    if (!DeviceState.MenuItem(Id(Arg(1))))
                        throw new InvalidOperationException("no hay ese elemento de menú");
                    break;
                case "button":
                    var cual = Arg(1) == "positive" ? (int)DialogButtonType.Positive : Arg(1) == "negative" ? (int)DialogButtonType.Negative : (int)DialogButtonType.Neutral;
                    if (!DeviceState.DialogButton(cual))
                        throw new InvalidOperationException("no hay ese botón");
                    break;
                case "home":
                    DeviceState.Home();
                    break;
                case "swipe":
                    var lista = (AndroidX.RecyclerView.Widget.RecyclerView)Vista(Arg(1));
                    var p = Arg(2).Split(' ');
                    var direccion = p.Length > 1 && p[1] == "right" ? AndroidX.RecyclerView.Widget.ItemTouchHelper.Right : AndroidX.RecyclerView.Widget.ItemTouchHelper.Left;
                    DeviceState.Run(() => AndroidX.RecyclerView.Widget.ItemTouchHelper.Swipe(lista, int.Parse(p[0]), direccion));
                    break;
                case "notification":
                    DeviceState.OpenNotification(NotificationManager.Active[int.Parse(Arg(1))]);
                    break;
                case "marker":
                    var titulo = linea.Substring(7);
                    var conMarca = Mapa(x => x.Markers.Any(m => m.Title == titulo));
                    DeviceState.Run(() => conMarca.PerformMarkerClick(conMarca.Markers.Last(m => m.Title == titulo)));
                    break;
                case "infowindow":
                    var conVentana = Mapa(x => x.InfoWindowMarker != null);
                    DeviceState.Run(() => conVentana.PerformInfoWindowClick(conVentana.InfoWindowMarker));
                    break;
                case "back":
                    DeviceState.Back();
                    break;
                case "wait":
                    DeviceState.RunFor(int.Parse(Arg(1)));
                    break;
                case "push":
                    Firebase.Messaging.FirebaseMessagingService.Deliver(linea.Substring(5));
                    break;
                case "open":
                    Abrir(Arg(1));
                    break;
                case "press":
                    DeviceState.Press(Vista(Arg(1)), int.Parse(Arg(2)));
                    break;
                case "picture":
                    Android.Provider.MediaStore.DevicePicture = partes.Length > 1 ? Path.GetFullPath(linea.Substring(8)) : null;
                    break;
                case "web":
                    ((Android.Webkit.WebView)Vista(Arg(1))).SubmitForm(Arg(2));
                    break;
                case "network":
                    if (Arg(1) != "on" && Arg(1) != "off")
                        throw new ArgumentException("network on|off");
                    File.WriteAllText(archivoRed, Arg(1));
                    Red();
                    break;
                case "location":
                    Android.Locations.LocationManager.SetDeviceLocation(double.Parse(Arg(1), System.Globalization.CultureInfo.InvariantCulture), double.Parse(Arg(2), System.Globalization.CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new ArgumentException("orden desconocida");
            }
        }

        /// <summary>The phone's network (the file network in its data folder, kept as a phone keeps it): off, it reports none and no request gets through.</summary>
        static void Red()
        {
            var encendida = !File.Exists(archivoRed) || File.ReadAllText(archivoRed).Trim() != "off";
            Android.Net.ConnectivityManager.DeviceNetwork = encendida;
            Backend.Servidor.Conectado = encendida;
        }

        static int Id(string nombre)
        {
            var v = DeviceState.FindView(nombre);
            if (v != null)
                return v.Id;
            var id = Android.Content.Res.ResourceTable.IdOf("Id", nombre, false);
            return id != 0 ? id : Android.Resource.IdOf("id", nombre);
        }

        static View Vista(string nombre) => DeviceState.FindView(nombre) ?? throw new InvalidOperationException("no hay vista " + nombre);

        /// <summary>The map shown that a touch reaches and that matches.</summary>
        static Android.Gms.Maps.GoogleMap Mapa(Func<Android.Gms.Maps.GoogleMap, bool> buscado) =>
            (DeviceState.FindView(v => v is Android.Gms.Maps.MapView m && buscado(m.Map)) as Android.Gms.Maps.MapView)?.Map ?? throw new InvalidOperationException("no hay ese mapa");

        // item LISTID N [ID]: taps item N of a list; with ID, taps that view inside the item.
        static void Item(View lista, string resto)
        {
            var p = resto.Split(' ');
            var n = int.Parse(p[0]);
            var fila = ((ViewGroup)lista).GetChildAt(n);
            var vista = p.Length > 1 ? fila?.FindViewById(Id(p[1])) : fila;
            if (vista == null || !vista.IsShown)
                throw new InvalidOperationException("no hay elemento " + resto);
            if (lista is AdapterView av && p.Length == 1)
                DeviceState.SelectItem(av, n);
            else
                DeviceState.Click(vista);
        }

        static void Abrir(string uri)
        {
            // Android would resolve an ACTION_VIEW intent through intent filters; this helper
            // instead always sends it, as a new task, to the main launcher activity.
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri));
            intent.SetClass(Application.Context, DeviceState.MainLauncher);
            intent.AddFlags(ActivityFlags.NewTask);
            DeviceState.StartActivity(intent);
        }

        static void Dump()
        {
            var sb = new StringBuilder();
            var a = DeviceState.CurrentActivity;
            sb.AppendLine("activity: " + (a == null ? "(none)" : a.GetType().Name) + (DeviceState.InBackground ? " (background)" : ""));
            if (a is AndroidX.Fragment.App.FragmentActivity fa)
                sb.AppendLine("fragments: " + string.Join(", ", fa.SupportFragmentManager.Fragments.Where(f => f.IsVisible).Select(f => f.GetType().Name)));
            if (a != null)
                Vistas(sb, a.Window.DecorView, 1);
            foreach (var d in DeviceState.Dialogs)
            {
                sb.AppendLine("dialog: " + d.GetType().Name + (d.Title != null ? " \"" + d.Title + "\"" : "") + (d.Message != null ? " message=\"" + d.Message + "\"" : ""));
                Vistas(sb, d.Window.DecorView, 1);
            }
            foreach (var t in DeviceState.TakeToasts())
                sb.AppendLine("toast: " + t);
            foreach (var i in DeviceState.TakeExternalIntents())
                sb.AppendLine("intent: " + i);
            foreach (var n in DeviceState.TakeNotifications())
                sb.AppendLine("notification: " + n);
            foreach (var e in DeviceState.TakeCrashes())
                sb.AppendLine("crash: " + e.GetType().Name + ": " + e.Message);
            salida.Write(sb.ToString());
            salida.Flush();
        }

        static void Vistas(StringBuilder sb, View v, int nivel)
        {
            if (v == null || v.Visibility != ViewStates.Visible)
                return;
            var id = DeviceState.IdName(v);
            var detalle = new StringBuilder();
            if (v is TextView tv)
            {
                if (!string.IsNullOrEmpty(tv.Text))
                    detalle.Append(" \"" + tv.Text.Replace("\n", "\\n") + "\"");
                if (!string.IsNullOrEmpty(tv.Hint))
                    detalle.Append(" hint=\"" + tv.Hint + "\"");
                if (!string.IsNullOrEmpty(tv.Error))
                    detalle.Append(" error=\"" + tv.Error + "\"");
                if (v is CompoundButton cb)
                    detalle.Append(cb.Checked ? " checked" : " unchecked");
            }
            if (v is Android.Webkit.WebView wv && wv.Url != null)
                detalle.Append(" url=" + wv.Url);
            if (v is Android.Gms.Maps.MapView mv)
                detalle.Append(" " + mv.Map.Describe().Replace("\n", "\n" + new string(' ', nivel * 2 + 2)));
            if (v is ImageView iv && iv.ImageSource != null)
                detalle.Append(" image=" + iv.ImageSource);
            if (!v.Enabled)
                detalle.Append(" disabled");
            var grupo = v as ViewGroup;
            var esLista = v is AdapterView || v is AndroidX.RecyclerView.Widget.RecyclerView;
            if (id != null || detalle.Length > 0 || esLista)
            {
                sb.Append(new string(' ', nivel * 2)).Append(id ?? "-").Append(' ').Append(v.GetType().Name).Append(detalle);
                if (esLista)
                    sb.Append(" items=" + grupo.ChildCount);
                sb.AppendLine();
                nivel++;
            }
            if (grupo == null)
                return;
            for (int i = 0; i < grupo.ChildCount; i++)
            {
                if (esLista)
                    sb.Append(new string(' ', nivel * 2)).AppendLine("[" + i + "]");
                Vistas(sb, grupo.GetChildAt(i), esLista ? nivel + 1 : nivel);
            }
        }
    }
}
