// Stand-in for the company's side of the app's Rijndael (256-bit block, CBC, PKCS7) used on passwords, card data and encrypted payloads.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Backend
{
    public static class Cifrado
    {
        static readonly byte[] Llave = new byte[32], Vector = new byte[32];

        static RijndaelManaged Algoritmo() => new RijndaelManaged { BlockSize = 256, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 };

        public static string Cifrar(string valor)
        {
            if (valor == null) return null;
            var b = Encoding.UTF8.GetBytes(valor);
            using (var c = Algoritmo().CreateEncryptor(Llave, Vector))
                return Convert.ToBase64String(c.TransformFinalBlock(b, 0, b.Length));
        }

        public static string Descifrar(string valor)
        {
            var b = Convert.FromBase64String(valor);
            using (var c = Algoritmo().CreateDecryptor(Llave, Vector))
                return Encoding.UTF8.GetString(c.TransformFinalBlock(b, 0, b.Length));
        }

        /// <summary>The plain text of a value that may arrive encrypted (the app encrypts some fields, not others).</summary>
        public static string Claro(string valor)
        {
            if (string.IsNullOrEmpty(valor) || valor.Length % 4 != 0 || valor.Length < 44)
                return valor;
            try { return Descifrar(valor); }
            catch { return valor; }
        }
    }
}
