using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;

namespace NorvaTor.Tests.Jobs
{
    /// <summary>Runs the app on the device stand-in in its own process, with a fresh data folder, and drives it with device commands.</summary>
    public static class Telefono
    {
        /// <summary>Runs the commands (one per line) from the launcher on; returns what the device printed.</summary>
        public static string Ejecutar(string ordenes, string carpeta = null)
        {
            carpeta = carpeta ?? Carpeta();
            // Creating an existing folder does nothing, so a caller can pass the same folder again
            // to continue from the state a previous run left.
            Directory.CreateDirectory(carpeta);
            // The path is quoted so a base directory with spaces stays one argument.
            var inicio = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Device.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Both point at the run's folder so runs don't share app data, and Estado can read
            // backend/estado.json from it.
            inicio.EnvironmentVariables["ANDROID_DATA"] = carpeta;
            inicio.EnvironmentVariables["HOME"] = carpeta;
            using (var p = Process.Start(inicio))
            {
                // Carriage returns are stripped so commands written with Windows line endings
                // don't carry a trailing \r; the appended quit makes the device exit after the
                // last command.
                p.StandardInput.WriteLine(ordenes.Replace("\r", "") + "\nquit");
                // Closing input marks the end of the commands, so the device never waits for more.
                p.StandardInput.Close();
                // Read all output before waiting for exit; otherwise the device can block on a
                // full output pipe while this side waits for it to exit.
                var salida = p.StandardOutput.ReadToEnd();
                // 120000 ms is two minutes.
                p.WaitForExit(120000);
                return salida;
            }
        }

        /// <summary>From the launcher (México) to a log-in by e-mail and password.</summary>
        public static string Sesion(string correo, string clave) =>
            "tap tv_aceptar\nmenu home\nitem list_slidermenu 8\ntap BtnLoginCorreo\ntype editTextMail " + correo + "\ntype editTextcontrasena " + clave + "\ntap BtnLoginCorreoAceptar\n";

        /// <summary>Carla (consumer customer) logged in: she accepts the notices of her price zone that the log-in shows.</summary>
        public static readonly string Carla = Sesion("carla@example.com", "Carla2024") + "button positive\nbutton positive\n";

        /// <summary>From a screen with the drawer: the first T-shirt into the bag for the customer (the bag opened from the product), reserved, and the order confirmed.</summary>
        public const string PlayeraConfirmada =
            "menu home\nitem list_slidermenu 0\nitem expandable_list_view_main_categories 0\nitem expandable_list_view_main_categories 1\nwait 500\nitem gridView2 0\n" +
            "tap agregarABolsaButton\nitem lv_clientes_bolsa 0\nselect product_seek 2\ntap btn_aceptar_dialog\nwait 1000\nmenu app_bar_cart\n" +
            "tap buttonaccion\nbutton positive\ntap btnOrderFooter\ntap confirmarpedidobtn\n";

        /// <summary>After PlayeraConfirmada in México: the gift declined, the order paid now: the payment forms are shown.</summary>
        public const string FormasDePago =
            "tap btn_noaplicar_stell\nbutton positive\nbutton positive\ntap btnAceptarTarjeta\n";

        /// <summary>An amount as the app shows it in the USA.</summary>
        public static string Dolares(JToken importe) => "$ " + ((decimal)importe).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "  USD";

        /// <summary>An amount as the app shows it in México.</summary>
        public static string Pesos(decimal importe) => "$ " + importe.ToString("#,0.00", System.Globalization.CultureInfo.InvariantCulture) + "  MXN";

        /// <summary>A fresh data folder for a device run whose backend state the test reads.</summary>
        public static string Carpeta() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "norvator-device-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>The dumps of a run, one screen each.</summary>
        public static string[] Pantallas(string salida) => salida.Split(new[] { "activity: " }, StringSplitOptions.RemoveEmptyEntries);

        /// <summary>What the backend stand-in kept for the run in that data folder (orders, charges, contacts...).</summary>
        public static JObject Estado(string carpeta) => JObject.Parse(File.ReadAllText(Path.Combine(carpeta, "backend", "estado.json")));
    }
}
