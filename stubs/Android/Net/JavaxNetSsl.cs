// Stand-in for Javax.Net / Javax.Net.Ssl / Java.Security (javax.net.ssl, java.security): socket factories and TLS sockets over System.Net.Security.
using System;
using System.Linq;
using System.Net.Security;
using System.Security.Authentication;
using Java.Net;

namespace Javax.Net
{
    public abstract class SocketFactory : Java.Lang.Object
    {
        public virtual Socket CreateSocket()
        {
            throw new NotSupportedException("Unconnected sockets are not implemented");
        }

        public abstract Socket CreateSocket(string host, int port);

        public abstract Socket CreateSocket(string host, int port, InetAddress localHost, int localPort);

        public abstract Socket CreateSocket(InetAddress host, int port);

        public abstract Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort);
    }
}

namespace Javax.Net.Ssl
{
    public abstract class SSLSocketFactory : SocketFactory
    {
        public static SocketFactory Default { get; } = new SSLSocketFactoryPredeterminada();

        public abstract string[] GetDefaultCipherSuites();

        public abstract string[] GetSupportedCipherSuites();

        public abstract Socket CreateSocket(Socket s, string host, int port, bool autoClose);
    }

    public class SSLSocket : Socket
    {
        static readonly string[] protocolos = { "TLSv1", "TLSv1.1", "TLSv1.2" };
        string[] protocolosActivos = protocolos;
        readonly string servidor;
        SslStream flujo;

        /// <summary>
        /// Wraps the TCP client without starting TLS: no SslStream is ever opened, so the enabled
        /// protocols are only recorded. Java's socket handshakes using them.
        /// </summary>
        internal SSLSocket(System.Net.Sockets.TcpClient cliente, string servidor)
            : base(cliente)
        {
            this.servidor = servidor;
        }

        public string[] GetSupportedProtocols()
        {
            return (string[])protocolos.Clone();
        }

        public void SetEnabledProtocols(string[] protocols)
        {
            if (protocols == null || protocols.Any(p => !protocolos.Contains(p)))
                throw new ArgumentException("Unsupported protocol");
            protocolosActivos = protocols;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                flujo?.Dispose();
            base.Dispose(disposing);
        }
    }

    class SSLSocketFactoryPredeterminada : SSLSocketFactory
    {
        static readonly string[] suites =
        {
            "TLS_ECDHE_RSA_WITH_AES_128_GCM_SHA256",
            "TLS_ECDHE_RSA_WITH_AES_256_GCM_SHA384",
            "TLS_RSA_WITH_AES_128_CBC_SHA",
            "TLS_RSA_WITH_AES_256_CBC_SHA"
        };

        public override string[] GetDefaultCipherSuites()
        {
            return (string[])suites.Clone();
        }

        public override string[] GetSupportedCipherSuites()
        {
            return (string[])suites.Clone();
        }

        public override Socket CreateSocket(string host, int port)
        {
            return new SSLSocket(Socket.Conectar(host, null, port), host);
        }

        public override Socket CreateSocket(string host, int port, InetAddress localHost, int localPort)
        {
            return new SSLSocket(Socket.Conectar(host, null, port, localHost, localPort), host);
        }

        public override Socket CreateSocket(InetAddress host, int port)
        {
            return new SSLSocket(Socket.Conectar(null, host.Direccion, port), host.HostAddress);
        }

        public override Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort)
        {
            return new SSLSocket(Socket.Conectar(null, address.Direccion, port, localAddress, localPort), address.HostAddress);
        }

        /// <summary>
        /// autoClose and port are ignored, and disposing the new socket closes the shared client in
        /// every case; Java closes the underlying socket only when autoClose is true.
        /// </summary>
        public override Socket CreateSocket(Socket s, string host, int port, bool autoClose)
        {
            return new SSLSocket(s.Cliente, host);
        }
    }

    public class HttpsURLConnection : HttpURLConnection
    {
        public HttpsURLConnection(Uri url)
            : base(url)
        {
        }

        public SSLSocketFactory SSLSocketFactory { get; set; }
    }

    public class TrustManagerFactory : Java.Lang.Object
    {
    }

    public class KeyManagerFactory : Java.Lang.Object
    {
    }
}

namespace Java.Security
{
    public class KeyStore : Java.Lang.Object
    {
    }
}
