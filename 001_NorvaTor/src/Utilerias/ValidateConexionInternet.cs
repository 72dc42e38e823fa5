/*
 * Tracks internet access in shared static state and re-checks it in the background. Reading
 * internet while it is false counts the failed reads, and the third such read starts Validar on
 * the thread pool if no check is running. Validar stores its outcome through the setter, which
 * raises conectChanged on every assignment, even when the value is unchanged.
 */
using System;
using System.Net;
using NorvaTor.Core.Negocio;
using System.Threading.Tasks;

namespace NorvaTor.Core.Utilerias
{
    public class ValidateConexionInternet
    {
        private static readonly object padlock = new object();
        private static bool _internet;
        public static bool Validando;
        public static event EventHandler conectChanged;
        private static int ContadorSinInternet;
        public static bool internet
        {
            get
            {
                // Example: with _internet false, reads one and two raise the counter to 1 and 2.
                // Read three makes it 3, resets it to 0 and starts a check.
                if (!_internet)
                {
                    ContadorSinInternet++;
                    if (ContadorSinInternet > 2)
                    {
                        if (!Validando)
                        {
                            ContadorSinInternet = 0;
                            Task.Run(() => { Validar(); });
                        }
                    }
                }
                return _internet;
            }
            set
            {
                _internet = value;
                Onchaged();
            }
        }
        public static bool Validar()
        {
            lock (padlock)
            {
                // Uses the "HostValidacionInternet" parameter when set, else a fixed public host.
                // The lock lets only one check run at a time.
                string url = string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("HostValidacionInternet")) ? "http://www.google.com" : AdministradorComun.Instance.ObtenerValorDeParametros("HostValidacionInternet");
                try
                {
                    Console.WriteLine("ValidandoInternet");
                    Validando = true;
                    // A HEAD request with a 6-second timeout and no redirects. Any response counts
                    // as online and a WebException as offline. Other exceptions reach the caller,
                    // and the finally block still clears Validando.
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.Timeout = 6000;
                    request.AllowAutoRedirect = false;
                    request.Method = "HEAD";
                    using (var response = request.GetResponse())
                    {
                        internet = true;
                        return internet;
                    }
                }
                catch (WebException e)
                {
                    Console.WriteLine(e.Message);
                    internet = false;
                    return internet;
                }
                finally { Validando = false; }
            }
        }

        protected static void Onchaged()
        {
            EventHandler handler = conectChanged;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }
}
