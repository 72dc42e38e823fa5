// Stand-in for Java.Net (java.net): addresses, TCP sockets and the URL connection handed to AndroidClientHandler.SetupRequest.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Java.Net
{
    public class InetAddress : Java.Lang.Object
    {
        internal InetAddress(IPAddress direccion)
        {
            Direccion = direccion;
        }

        internal IPAddress Direccion { get; }

        public string HostAddress => Direccion.ToString();

        public bool IsLoopbackAddress => IPAddress.IsLoopback(Direccion);
    }

    public class NetworkInterface : Java.Lang.Object
    {
        readonly System.Net.NetworkInformation.NetworkInterface interfaz;

        NetworkInterface(System.Net.NetworkInformation.NetworkInterface interfaz)
        {
            this.interfaz = interfaz;
        }

        public static Java.Util.IEnumeration NetworkInterfaces =>
            Java.Util.Collections.Enumeration(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Select(n => (Java.Lang.Object)new NetworkInterface(n)).ToList());

        public Java.Util.IEnumeration InetAddresses =>
            Java.Util.Collections.Enumeration(interfaz.GetIPProperties().UnicastAddresses.Select(a => (Java.Lang.Object)new InetAddress(a.Address)).ToList());
    }

    public class SocketAddress : Java.Lang.Object
    {
    }

    public class InetSocketAddress : SocketAddress
    {
        /// <summary>
        /// Stores the name without resolving it, whereas Java's constructor tries to resolve the
        /// host at once.
        /// </summary>
        public InetSocketAddress(string hostname, int port)
        {
            HostName = hostname;
            Port = port;
        }

        public string HostName { get; }

        public int Port { get; }
    }

    public class Socket : Java.Lang.Object
    {
        protected internal readonly TcpClient Cliente;

        public Socket()
            : this(new TcpClient())
        {
        }

        protected Socket(TcpClient cliente)
        {
            Cliente = cliente;
        }

        internal static TcpClient Conectar(string host, IPAddress direccion, int port, InetAddress localAddr = null, int localPort = 0)
        {
            var cliente = localAddr == null ? new TcpClient() : new TcpClient(new IPEndPoint(localAddr.Direccion, localPort));
            if (direccion != null)
                cliente.Connect(direccion, port);
            else
                cliente.Connect(host, port);
            return cliente;
        }

        public void Connect(SocketAddress endpoint, int timeout)
        {
            ConnectAsync(endpoint, timeout).GetAwaiter().GetResult();
        }

        public async Task ConnectAsync(SocketAddress endpoint, int timeout)
        {
            var destino = (InetSocketAddress)endpoint;
            var conexion = Cliente.ConnectAsync(destino.HostName, destino.Port);
            // On a timeout this closes the client and throws TimeoutException, where Java throws
            // SocketTimeoutException. A timeout of zero waits without limit, as in Java.
            if (timeout > 0 && await Task.WhenAny(conexion, Task.Delay(timeout)).ConfigureAwait(false) != conexion)
            {
                Cliente.Close();
                throw new TimeoutException("connect timed out");
            }

            await conexion.ConfigureAwait(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Cliente.Close();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Keeps only the URL; the Java class's request methods and headers are absent.
    /// </summary>
    public class HttpURLConnection : Java.Lang.Object
    {
        public HttpURLConnection(Uri url)
        {
            Url = url;
        }

        public Uri Url { get; }
    }
}
