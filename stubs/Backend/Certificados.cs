// Stand-in for the company's TLS certificates: a self-signed RSA certificate made at run time (DER written by hand, as Mono lacks CertificateRequest).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Backend
{
    static class Certificados
    {
        /// <summary>A certificate with its private key. Mono's TLS (btls) refuses about one RSA key in a hundred (the certificate then
        /// has no private key and every handshake fails): another key is made.</summary>
        public static X509Certificate2 CrearAutofirmado(string sujeto)
        {
            while (true)
            {
                var rsa = new RSACryptoServiceProvider(2048);
                var c = new X509Certificate2(Der(rsa, sujeto)).CopyWithPrivateKey(rsa);
                if (c.HasPrivateKey)
                    return c;
            }
        }

        /// <summary>DNS names the certificate covers: the https hosts the app calls.</summary>
        public static readonly string[] Hosts = { "membresia.example", "premia.example", "paypal.example", "servicios.example", "pagos.example", "cdn-images.example",
            "www.pedidos-catalogo.example", "mx.catalogo.example", "us.catalogo.example", "maps.googleapis.com", "push.eservice.emarsys.net", "localhost" };

        /// <summary>The certificate kept in a file (made once), added to the user's Root store so that every client of the process
        /// (HttpWebRequest and Mono's HttpClient, which ignores ServicePointManager's callback) trusts it.</summary>
        public static X509Certificate2 Confiable()
        {
            var archivo = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NorvaTorBackend", "certificado-" + Hosts.Length + ".pfx");
            X509Certificate2 cert;
            if (File.Exists(archivo))
                cert = new X509Certificate2(File.ReadAllBytes(archivo), "backend", X509KeyStorageFlags.Exportable);
            else
            {
                cert = CrearAutofirmado("CN=Backend " + Guid.NewGuid().ToString("N").Substring(0, 8));
                Directory.CreateDirectory(Path.GetDirectoryName(archivo));
                File.WriteAllBytes(archivo, cert.Export(X509ContentType.Pfx, "backend"));
            }
            var almacen = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            almacen.Open(OpenFlags.ReadWrite);
            if (almacen.Certificates.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false).Count == 0)
                almacen.Add(new X509Certificate2(cert.RawData));
            almacen.Close();
            if (Type.GetType("Mono.Runtime") != null)
            {
                // Mono's TLS (btls) reads its own hashed store ~/.config/.mono/new-certs/Trust, filled through Mono.Security.
                var asm = System.Reflection.Assembly.Load("Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
                var stores = asm.GetType("Mono.Security.X509.X509StoreManager").GetProperty("NewCurrentUser").GetValue(null);
                var raiz = stores.GetType().GetProperty("TrustedRoot").GetValue(stores);
                var mono = Activator.CreateInstance(asm.GetType("Mono.Security.X509.X509Certificate"), cert.RawData);
                try { raiz.GetType().GetMethod("Import", new[] { mono.GetType() }).Invoke(raiz, new[] { mono }); }
                catch (System.Reflection.TargetInvocationException) { }
            }
            return cert;
        }

        public static byte[] Der(RSACryptoServiceProvider rsa, string sujeto)
        {
            var p = rsa.ExportParameters(false);
            var algoritmo = Seq(Oid("1.2.840.113549.1.1.11"), new byte[] { 5, 0 });
            var nombre = Seq(Tlv(0x31, Seq(Oid("2.5.4.3"), Tlv(0x0C, Encoding.UTF8.GetBytes(sujeto.Replace("CN=", ""))))));
            var llave = Seq(Seq(Oid("1.2.840.113549.1.1.1"), new byte[] { 5, 0 }), BitString(Seq(Entero(p.Modulus), Entero(p.Exponent))));
            var tbs = Seq(Tlv(0xA0, Entero(new byte[] { 2 })), Entero(new byte[] { 1 }.Concat(Guid.NewGuid().ToByteArray().Take(8)).ToArray()), algoritmo, nombre,
                Seq(Fecha(DateTime.UtcNow.AddDays(-1)), Fecha(DateTime.UtcNow.AddYears(20))), nombre, llave,
                Tlv(0xA3, Seq(Seq(Oid("2.5.29.17"), Tlv(0x04, Seq(Hosts.Select(h => Tlv(0x82, Encoding.ASCII.GetBytes(h))).ToArray()))))));
            return Seq(tbs, algoritmo, BitString(rsa.SignData(tbs, new SHA256CryptoServiceProvider())));
        }

        static byte[] Fecha(DateTime d) => Tlv(0x17, Encoding.ASCII.GetBytes(d.ToString("yyMMddHHmmss") + "Z"));
        static byte[] BitString(byte[] b) => Tlv(0x03, new byte[] { 0 }.Concat(b).ToArray());
        static byte[] Entero(byte[] b) => Tlv(0x02, (b[0] & 0x80) != 0 ? new byte[] { 0 }.Concat(b).ToArray() : b);
        static byte[] Seq(params byte[][] partes) => Tlv(0x30, partes.SelectMany(x => x).ToArray());

        static byte[] Oid(string oid)
        {
            var n = oid.Split('.').Select(long.Parse).ToArray();
            var m = new MemoryStream();
            m.WriteByte((byte)(n[0] * 40 + n[1]));
            foreach (var v in n.Skip(2))
            {
                var grupos = new System.Collections.Generic.List<byte>();
                var x = v;
                do { grupos.Insert(0, (byte)(x & 0x7F)); x >>= 7; } while (x > 0);
                for (int i = 0; i < grupos.Count - 1; i++) grupos[i] |= 0x80;
                m.Write(grupos.ToArray(), 0, grupos.Count);
            }
            return Tlv(0x06, m.ToArray());
        }

        static byte[] Tlv(byte tag, byte[] valor)
        {
            var m = new MemoryStream();
            m.WriteByte(tag);
            int l = valor.Length;
            if (l < 0x80) m.WriteByte((byte)l);
            else if (l < 0x100) { m.WriteByte(0x81); m.WriteByte((byte)l); }
            else { m.WriteByte(0x82); m.WriteByte((byte)(l >> 8)); m.WriteByte((byte)l); }
            m.Write(valor, 0, l);
            return m.ToArray();
        }
    }
}
