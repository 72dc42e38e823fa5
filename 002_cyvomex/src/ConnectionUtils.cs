/*
 * Static helpers for checking connectivity, network type, the local IP address, GPS state and
 * Google Play Services. IsConnected asks the ConnectivityManager for the active network.
 * IsNetworkAvailable and IsPortReachable call it first, return false straight away when there is
 * no network, and otherwise try a real connection inside Task.Run, so the blocking socket work
 * stays off the calling thread. ValidarGPS needs ZalvazoApp.ActividadActual to hold a live
 * activity. ConnectionTest is a private helper that downloads a URI under separate request and
 * download time limits.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Gms.Common;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.Util;

namespace CyvoMex
{
    public static class ConnectionUtils
    {
        /// <summary>
        /// Returns true only when an active network exists and reports itself connected. It does
        /// not show that the internet can actually be reached.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                var cm = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);

                var networkInfo = cm.ActiveNetworkInfo;
                if (networkInfo != null && networkInfo.IsConnected)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Looks only at the mobile network type. A device with no mobile network entry returns
        /// false even when Wi-Fi is connected.
        /// </summary>
        public static bool Is3G
        {
            get
            {
                ConnectivityManager cm = (ConnectivityManager)(Android.App.Application.Context
                    .GetSystemService(Android.Content.Context.ConnectivityService));
                NetworkInfo mobile = cm.GetNetworkInfo(ConnectivityType.Mobile);
                if (mobile == null)
                {
                    return false;
                }
                else
                {
                    NetworkInfo.State mobileState = mobile.GetState();
                    return mobileState == NetworkInfo.State.Connected;
                }
            }
        }

        /// <summary>
        /// Walks every interface and every address in enumeration order, overwriting the result
        /// each time, so it returns the last non-loopback address found. That address may be IPv4
        /// or IPv6. The result is an empty string when only loopback addresses exist.
        /// </summary>
        public static string Ip
        {
            get
            {
                string myAddress = "";

                Java.Util.IEnumeration enumeration = Java.Net.NetworkInterface.NetworkInterfaces;

                while (enumeration.HasMoreElements)
                {
                    Java.Net.NetworkInterface networkInterface = enumeration.NextElement() as Java.Net.NetworkInterface;
                    Java.Util.IEnumeration ee = networkInterface.InetAddresses;
                    while (ee.HasMoreElements)
                    {
                        Java.Net.InetAddress ip = (Java.Net.InetAddress)ee.NextElement();
                        if (!ip.IsLoopbackAddress)
                        {
                            myAddress = ip.HostAddress;
                        }
                    }
                }

                return myAddress;

            }
        }

        public static async Task<bool> IsNetworkAvailable(Activity activity, bool testigo = false, bool ventana = false)
        {
            if (!ConnectionUtils.IsConnected)
                return false;

            // The probe runs on the thread pool. It first tries a raw TCP connect to port 80 with
            // an 800 ms limit. If that throws for any reason, it falls back to a full HTTP read.
            // The result is true if either attempt succeeds.
            bool validarConexion = await Task.Run(() =>
            {
                bool resultado = false;
                try
                {
                    Java.Net.SocketAddress address = new Java.Net.InetSocketAddress("www.google.com", 80);
                    Java.Net.Socket sock = new Java.Net.Socket();
                    int timeoutMS = 800;
                    // Connect throws when the 800 ms limit passes or the connection is refused,
                    // which sends control to the WebClient fallback.
                    sock.Connect(address, timeoutMS);
					resultado = true;
                }
                catch (Exception)
				{
					try 
					{
						// Intentar por otro metodo
						using (WebClient client = new WebClient())
						using (var stream = client.OpenRead("http://www.google.com"))
						{
							resultado = true;
						}
					} 
					catch 
					{
						// Both attempts failed, so the network is treated as unavailable even
						// though IsConnected was true.
						resultado = false;
					}
				}

                return resultado;
            });
            return validarConexion;
        }

        /// <summary>
        /// Reads the response in 16 KB chunks until the stream ends or downloadTimeout milliseconds
        /// have passed. For example, with downloadTimeout 2000 the loop stops about 2 s after the
        /// response arrives. isTimeout is set either by that deadline or by a WebException with
        /// Timeout status.
        /// </summary>
        private static byte[] ConnectionTest(string uri, int requestTimeout, int downloadTimeout,
                                     out bool isTimeout, out int bytesDownloaded)
        {
            var req = WebRequest.Create(uri) as HttpWebRequest;
            req.Timeout = requestTimeout;

            HttpWebResponse rsp = null;
            Stream strm = null;
            MemoryStream ms = null;
            byte[] retData = null;
            bytesDownloaded = 0;
            isTimeout = false;
            try
            {
                rsp = req.GetResponse() as HttpWebResponse;
                byte[] buf = new byte[16384];
                ms = new MemoryStream();
                DateTime stopTime = DateTime.Now.Add(new TimeSpan(0, 0, 0, 0, downloadTimeout));
                strm = rsp.GetResponseStream();
                int bytesRead = 0;
                DateTime lastRead = DateTime.Now;
                // Read runs before the time check. A chunk read after the deadline ends the loop
                // and is not written to the buffer.
                while ((bytesRead = strm.Read(buf, 0, buf.Length)) > 0 && DateTime.Now < stopTime)
                {
                    ms.Write(buf, 0, bytesRead);
                    lastRead = DateTime.Now;
                    bytesDownloaded += bytesRead;
                }
                if (DateTime.Now >= stopTime)
                    isTimeout = true;
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                    isTimeout = true;
            }
            finally
            {
                if (strm != null)
                    strm.Close();
            }

            if (ms != null)
            {
                // GetBuffer returns the stream's whole internal array, which can be longer than
                // the data, so only the first bytesDownloaded bytes are valid. If GetResponse
                // threw, ms was never created and the method returns null.
                retData = ms.GetBuffer();
                ms.Close();
            }
            return retData;
        }

        /// <summary>
        /// Checks whether a port is reachable
        /// </summary>
        /// <param name="host">A string containing the host (domain or IP address) of the machine to look up. 
        /// If null, Google.com is used.</param>
        /// <param name="port">The port number to look up</param>
        /// <param name="msTimeout">Timeout in milliseconds</param>
        /// <returns>true, if the connection is successful, false otherwise</returns>
        /// <remarks>The actual timeout may be longer than msTimeout if a domain name is queried because it
        /// takes some time to resolve the domain name. </remarks>
        /// <example>
        /// <code>
        /// ConnectionUtils.IsPortReachable() --> attempts to connect to google.com on port 80 (HTTP)
        /// ConnectionUtils.IsPortReachable("localhost", 9080) --> attempts to connect to port 9080 on the local machine
        /// </code></example>
        public static async Task<bool> IsPortReachable(String host = null, int port = 80, int msTimeout = 0)
        {
            if (!ConnectionUtils.IsConnected)
                return false;
            bool Isport = await Task.Run(async () =>
            {
                // A null or empty host is replaced with the default host before the address is
                // built.
                if (string.IsNullOrEmpty(host))
                {
                    host = "www.google.com";
                }

                Java.Net.InetSocketAddress host_addr = new Java.Net.InetSocketAddress(host, port);
                using (Java.Net.Socket sock = new Java.Net.Socket())
                {
                    try
                    {
                        // msTimeout is passed straight to the Java socket connect, where 0 means
                        // wait with no time limit. Any connect failure is turned into false.
                        await sock.ConnectAsync(host_addr, msTimeout);
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            });
            return Isport;
        }

        /// <summary>
        /// Valida si el GPS esta prendido
        /// </summary>
        /// <returns></returns>
        public static bool ValidarGPS()
        {
            try
            {
                // On SDK 19 and below, the GPS provider is actually checked. On newer versions the
                // method returns true without checking anything.
                if ((int)Android.OS.Build.VERSION.SdkInt <= 19)
                {
                    // Uses the current activity's location service. Any exception here, including
                    // one caused by a missing activity, is logged and turns into false.
                    LocationManager locationManager = (LocationManager)ZalvazoApp.ActividadActual.GetSystemService(Android.Content.Context.LocationService);

                    if (!locationManager.IsProviderEnabled(LocationManager.GpsProvider))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }

                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en ValidarGPS: " + ex.Message);
                return false;
            }
        }

        public static bool IsGooglePlayServicesInstalled(Android.Content.Context context)
        {
            // Returns true only for Success. Every other result, whether the user can recover from
            // it or not, returns false.
            int queryResult = GooglePlayServicesUtil.IsGooglePlayServicesAvailable(context);
            if (queryResult == ConnectionResult.Success)
            {
                return true;
            }

            if (GooglePlayServicesUtil.IsUserRecoverableError(queryResult))
            {
                string errorString = GooglePlayServicesUtil.GetErrorString(queryResult);
            }
            return false;
        }
    }
}
