// Stand-in for the company's servers: one listener on 127.0.0.1 that is also the app's HTTP proxy (absolute-form requests, CONNECT ended with TLS).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Backend
{
    public class Solicitud
    {
        public string Metodo, Host, Ruta, Cuerpo = "";
        public bool Tls;
        public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Encabezados = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Q(string nombre) => Query.TryGetValue(nombre, out var v) ? Cifrado.Claro(v) : null;
        public string E(string nombre) => Encabezados.TryGetValue(nombre, out var v) ? v : null;
    }

    public class Respuesta
    {
        public int Estatus = 200;
        public string Tipo = "application/json; charset=utf-8";
        public byte[] Datos = new byte[0];
        public Respuesta() { }
        public Respuesta(int estatus, string texto, string tipo = "application/json; charset=utf-8")
        {
            Estatus = estatus; Tipo = tipo; Datos = Encoding.UTF8.GetBytes(texto ?? "");
        }
    }

    public static class Servidor
    {
        static TcpListener escucha;
        static X509Certificate2 certificado;
        static volatile bool activo;
        static int enCurso;

        /// <summary>Requests read and not yet answered, or bytes between the app and the servers that their receiver has not read yet (a
        /// connection to accept, a request, an answer; Linux lists them in /proc/net/tcp): the phone waits for them before it counts as idle.</summary>
        public static bool Atendiendo => Volatile.Read(ref enCurso) > 0 || File.Exists("/proc/net/tcp") && File.ReadLines("/proc/net/tcp").Skip(1)
            .Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            .Any(c => (c[1] == "0100007F:" + Puerto.ToString("X4") || c[2] == "0100007F:" + Puerto.ToString("X4")) && !c[4].EndsWith(":00000000"));
        /// <summary>False while the phone has no network: no request gets through (its connection is closed unanswered).</summary>
        public static volatile bool Conectado = true;

        public static int Puerto { get; private set; }
        public static string Proxy => "http://127.0.0.1:" + Puerto + "/";
        public static Datos Datos { get; private set; }
        /// <summary>Every request seen, "METHOD http(s)://host/path" (newest last).</summary>
        public static readonly List<string> Bitacora = new List<string>();

        /// <summary>Starts the servers. port 0 picks a free one. carpetaDatos defaults to BackendData next to the assembly;
        /// carpetaEstado (optional) receives orders, charges, contacts... as JSON after each change.</summary>
        public static int Iniciar(int port = 0, string carpetaDatos = null, string carpetaEstado = null)
        {
            if (activo)
                return Puerto;
            Datos = new Datos(carpetaDatos ?? BuscarCarpetaDatos(), carpetaEstado);
            escucha = new TcpListener(IPAddress.Loopback, port);
            escucha.Start();
            Puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            activo = true;
            Documentos.Limpiar();
            try { Certificado(); }
            catch (Exception ex) { Console.WriteLine("Backend: sin TLS: " + ex.Message); }
            new Thread(Aceptar) { IsBackground = true, Name = "Backend" }.Start();
            return Puerto;
        }

        public static void Detener()
        {
            activo = false;
            try { escucha?.Stop(); } catch { }
            escucha = null;
        }

        static string BuscarCarpetaDatos()
        {
            var baseDir = Path.GetDirectoryName(typeof(Servidor).Assembly.Location);
            foreach (var c in new[] { Path.Combine(baseDir, "BackendData"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackendData"), Path.Combine(baseDir, "data") })
                if (Directory.Exists(c))
                    return c;
            return Path.Combine(baseDir, "BackendData");
        }

        static void Aceptar()
        {
            while (activo)
            {
                TcpClient cliente;
                try { cliente = escucha.AcceptTcpClient(); }
                catch { if (!activo) return; continue; }
                // An offline phone's connection would never reach a real server, but here the
                // listener accepts it and closes it at once. The app therefore sees the connection
                // end with no bytes instead of failing to connect.
                if (!Conectado)
                    cliente.Close();
                else
                    Task.Run(() => Atender(cliente));
            }
        }

        static void Atender(TcpClient cliente)
        {
            using (cliente)
            {
                try { Conversar(cliente.GetStream(), null); }
                catch (Exception ex) { if (!(ex is IOException || ex is ObjectDisposedException)) Console.WriteLine("Backend: " + ex.Message); }
            }
        }

        static void Conversar(Stream flujo, string hostTls)
        {
            while (activo)
            {
                var linea = LeerLinea(flujo);
                if (string.IsNullOrEmpty(linea) || !Conectado)
                    return;
                var partes = linea.Split(' ');
                if (partes.Length < 3)
                    return;
                var sol = new Solicitud { Metodo = partes[0].ToUpperInvariant(), Tls = hostTls != null };
                string h;
                while (!string.IsNullOrEmpty(h = LeerLinea(flujo)))
                {
                    int i = h.IndexOf(':');
                    if (i > 0)
                        sol.Encabezados[h.Substring(0, i).Trim()] = h.Substring(i + 1).Trim();
                }
                if (sol.Metodo == "CONNECT")
                {
                    Escribir(flujo, "HTTP/1.1 200 Connection Established\r\n\r\n");
                    var ssl = new SslStream(flujo, false);
                    ssl.AuthenticateAsServer(Certificado(), false, System.Security.Authentication.SslProtocols.Tls12 | System.Security.Authentication.SslProtocols.Tls11 | System.Security.Authentication.SslProtocols.Tls, false);
                    // A real proxy would relay the bytes after CONNECT to the named host, but this
                    // one decrypts them with its own certificate and answers them itself. The
                    // CONNECT target, with its port dropped, becomes the Host of every request on
                    // that tunnel.
                    Conversar(ssl, partes[1].Split(':')[0]);
                    return;
                }
                Interlocked.Increment(ref enCurso);
                try
                {
                    sol.Cuerpo = LeerCuerpo(flujo, sol);
                    var destino = partes[1];
                    if (destino.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || destino.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    {
                        var uri = new Uri(destino);
                        sol.Host = uri.Host;
                        destino = uri.PathAndQuery;
                    }
                    else
                        sol.Host = hostTls ?? (sol.E("Host") ?? "localhost").Split(':')[0];
                    int q = destino.IndexOf('?');
                    sol.Ruta = Uri.UnescapeDataString(q < 0 ? destino : destino.Substring(0, q));
                    if (q >= 0)
                        foreach (var par in destino.Substring(q + 1).Split('&').Where(x => x.Length > 0))
                        {
                            int e = par.IndexOf('=');
                            // HTML form decoding turns '+' into a space in both names and values,
                            // but here only values get that replacement; a key sent as a+b stays
                            // a+b.
                            sol.Query[Uri.UnescapeDataString(e < 0 ? par : par.Substring(0, e))] = e < 0 ? "" : Uri.UnescapeDataString(par.Substring(e + 1).Replace('+', ' '));
                        }
                    lock (Bitacora)
                        Bitacora.Add(sol.Metodo + " " + (sol.Tls ? "https://" : "http://") + sol.Host + destino);
                    Respuesta r;
                    try { r = Rutas.Atender(sol); }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Backend error " + sol.Ruta + ": " + ex);
                        r = new Respuesta(500, "{\"EstatusProceso\":\"Invalido\",\"MensajeProceso\":\"" + ex.Message.Replace("\"", "'") + "\"}");
                    }
                    // The reason phrase is the HttpStatusCode enum name, so 404 gives NotFound and
                    // 500 gives InternalServerError instead of the standard Not Found. A status
                    // missing from the enum repeats its number. Every answer also says keep-alive,
                    // even when the request asked to close and the connection is closed right
                    // after.
                    var cab = "HTTP/1.1 " + r.Estatus + " " + ((HttpStatusCode)r.Estatus) + "\r\nContent-Type: " + r.Tipo + "\r\nContent-Length: " + r.Datos.Length + "\r\nConnection: keep-alive\r\n\r\n";
                    Escribir(flujo, cab);
                    if (sol.Metodo != "HEAD")
                        flujo.Write(r.Datos, 0, r.Datos.Length);
                    flujo.Flush();
                }
                finally { Interlocked.Decrement(ref enCurso); }
                if (string.Equals(sol.E("Connection") ?? sol.E("Proxy-Connection"), "close", StringComparison.OrdinalIgnoreCase))
                    return;
            }
        }

        static string LeerCuerpo(Stream flujo, Solicitud sol)
        {
            var datos = new MemoryStream();
            if ((sol.E("Expect") ?? "").IndexOf("100-continue", StringComparison.OrdinalIgnoreCase) >= 0)
                Escribir(flujo, "HTTP/1.1 100 Continue\r\n\r\n");
            if (int.TryParse(sol.E("Content-Length"), out int largo))
                Leer(flujo, datos, largo);
            else if ((sol.E("Transfer-Encoding") ?? "").IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                int n;
                while ((n = Convert.ToInt32(LeerLinea(flujo).Split(';')[0].Trim(), 16)) > 0)
                {
                    Leer(flujo, datos, n);
                    LeerLinea(flujo);
                }
                while (!string.IsNullOrEmpty(LeerLinea(flujo))) { }
            }
            return Encoding.UTF8.GetString(datos.ToArray());
        }

        static void Leer(Stream flujo, MemoryStream destino, int largo)
        {
            var buf = new byte[8192];
            while (largo > 0)
            {
                int n = flujo.Read(buf, 0, Math.Min(buf.Length, largo));
                if (n <= 0) throw new IOException("fin");
                destino.Write(buf, 0, n);
                largo -= n;
            }
        }

        static string LeerLinea(Stream flujo)
        {
            var sb = new StringBuilder();
            int b;
            while ((b = flujo.ReadByte()) >= 0)
            {
                if (b == '\n')
                    return sb.ToString().TrimEnd('\r');
                sb.Append((char)b);
            }
            return sb.Length == 0 ? null : sb.ToString();
        }

        static void Escribir(Stream flujo, string texto)
        {
            var b = Encoding.ASCII.GetBytes(texto);
            flujo.Write(b, 0, b.Length);
        }

        static X509Certificate2 Certificado()
        {
            lock (Bitacora)
                return certificado ?? (certificado = Certificados.Confiable());
        }
    }
}
