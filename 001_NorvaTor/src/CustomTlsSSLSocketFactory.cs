/*
 * Wraps the platform default SSLSocketFactory: each CreateSocket overload delegates to it, then
 * limits the new socket to those supported protocols whose names don't begin with SSL.
 * AndroidCustomClientHandler installs it on HTTPS connections below API level 21. Cipher suites
 * pass through exactly as the default factory reports them.
 */
using Javax.Net.Ssl;

namespace NorvaTor.Core
{
    public class CustomTlsSSLSocketFactory : SSLSocketFactory
    {
        private readonly SSLSocketFactory factory = (SSLSocketFactory)SSLSocketFactory.Default;

        /// <summary>
        /// The prefix check ignores case and works on each socket's own supported list, so
        /// supported {SSLv3, TLSv1, TLSv1.2} leaves {TLSv1, TLSv1.2} enabled.
        /// </summary>
        private static string[] SecureProtocols(SSLSocket sslSocket)
        {
            return System.Array.FindAll(sslSocket.GetSupportedProtocols(), p => !p.StartsWith("SSL", System.StringComparison.OrdinalIgnoreCase));
        }

        public override string[] GetDefaultCipherSuites()
        {
            return factory.GetDefaultCipherSuites();
        }

        public override string[] GetSupportedCipherSuites()
        {
            return factory.GetSupportedCipherSuites();
        }

        public override Java.Net.Socket CreateSocket(Java.Net.InetAddress address, int port, Java.Net.InetAddress localAddress, int localPort)
        {
            SSLSocket sslSocket = (SSLSocket)factory.CreateSocket(address, port, localAddress, localPort);
            sslSocket.SetEnabledProtocols(SecureProtocols(sslSocket));
            return sslSocket;
        }

        public override Java.Net.Socket CreateSocket(Java.Net.InetAddress host, int port)
        {
            SSLSocket sslSocket = (SSLSocket)factory.CreateSocket(host, port);
            sslSocket.SetEnabledProtocols(SecureProtocols(sslSocket));
            return sslSocket;
        }

        public override Java.Net.Socket CreateSocket(string host, int port, Java.Net.InetAddress localHost, int localPort)
        {
            SSLSocket sslSocket = (SSLSocket)factory.CreateSocket(host, port, localHost, localPort);
            sslSocket.SetEnabledProtocols(SecureProtocols(sslSocket));
            return sslSocket;
        }

        public override Java.Net.Socket CreateSocket(string host, int port)
        {
            SSLSocket sslSocket = (SSLSocket)factory.CreateSocket(host, port);
            sslSocket.SetEnabledProtocols(SecureProtocols(sslSocket));
            return sslSocket;
        }

        /// <summary>
        /// Layers TLS over the already connected socket s; autoClose decides whether closing the
        /// TLS socket also closes s.
        /// </summary>
        public override Java.Net.Socket CreateSocket(Java.Net.Socket s, string host, int port, bool autoClose)
        {
            SSLSocket sslSocket = (SSLSocket)factory.CreateSocket(s, host, port, autoClose);
            sslSocket.SetEnabledProtocols(SecureProtocols(sslSocket));
            return sslSocket;
        }

        /// <summary>
        /// Disposes the managed reference to the default factory before the base disposes this
        /// wrapper.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            factory.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Even an unconnected socket is restricted now, so a later connect already uses only the
        /// filtered protocols.
        /// </summary>
        public override Java.Net.Socket CreateSocket()
        {
            SSLSocket sslSocket = (SSLSocket)factory.CreateSocket();
            sslSocket.SetEnabledProtocols(SecureProtocols(sslSocket));
            return sslSocket;
        }
    }
}
