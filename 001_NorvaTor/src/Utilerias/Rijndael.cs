using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace NorvaTor.Core.Utilerias
{
    /// <summary>
    /// Rijndael with a 256-bit block, CBC and PKCS7. Encrypt and Decrypt must share the same key,
    /// IV and settings, or decryption fails.
    /// </summary>
    public static class Rijndael
    {

        /// <summary>
        /// Key and IV are shared static arrays. Each call resizes them in place to 32 bytes before
        /// use, and 44 Base64 characters with one pad give 32 bytes, so the length stays the same.
        /// </summary>
        private static byte[] Key = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=");
        private static byte[] IV = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=");

        /// <summary>
        /// Método de incriptacion
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Encrypt(string value)
        {
            // Validamos que el campo a encriptar no sea nulo.
            if (value == null)
                return null;
            // Ajustamos código de encriptación a 32 bytes.
            Array.Resize<byte>(ref Key, 32);
            // A 256-bit block needs a 32-byte IV; CreateEncryptor rejects an IV whose length
            // differs from the block size.
            Array.Resize<byte>(ref IV, 32);
            //Declaramos la variable de algoritmo de ciptado.
            RijndaelManaged cipher = new RijndaelManaged();
            cipher.BlockSize = 256;
            cipher.Mode = CipherMode.CBC;
            cipher.Padding = PaddingMode.PKCS7;
            //Creamos un MemoryStream que almacenará los valores encriptados.
            MemoryStream memoryStreamIn = new MemoryStream();
            //Utilizamos un CryptoStream para proveer una conexión ciptada.
            CryptoStream cryptoStreamOut = new CryptoStream(memoryStreamIn, cipher.CreateEncryptor(Key, IV), CryptoStreamMode.Write);
            //Codificamos los datos en UTF8
            byte[] encrypted = Encoding.UTF8.GetBytes(value);
            //Encriptamos los datos por medio del objeto cryptoStreamOut
            cryptoStreamOut.Write(encrypted, 0, encrypted.Length);
            // This writes the PKCS7 padding as the final block. Output is a multiple of 32 bytes,
            // e.g. a 5-byte value gives 32 bytes, or 44 Base64 characters.
            cryptoStreamOut.FlushFinalBlock();
            //Asignamos a la variable tempBuffer los datos encriptados.
            byte[] tempBuffer = memoryStreamIn.ToArray();
            memoryStreamIn.Close();
            cryptoStreamOut.Close();
            //Convertimos en una cadena los datos encriptados.
            value = Convert.ToBase64String(tempBuffer);
            return value;
        }
        /// <summary>
        /// Metodo desencriptacion
        /// </summary>
        /// <param name="encValue"></param>
        /// <returns></returns>
        public static string Decrypt(string encValue)
        {
            //Validamos que la cadena con la que vamos a trabajar no sea nula
            if (encValue == null)
                return null;
            //Ajustamos código de encriptación a 32 bytes
            Array.Resize<byte>(ref Key, 32);
            Array.Resize<byte>(ref IV, 32);
            //Convertimos la cadena recibida a arreglos de
            //bytes por medio de una codificacion Base64.
            byte[] encrypted = Convert.FromBase64String(encValue);
            //Creamos un tercer arreglo bytes para almacenar los datos desencriptados.
            byte[] tempBuffer = new byte[encrypted.Length];
            // These settings must match Encrypt exactly. Plaintext is never longer than the
            // ciphertext, so the buffer above is large enough. Invalid Base64 or a wrong key
            // throws instead of returning null.
            RijndaelManaged cipher = new RijndaelManaged();
            cipher.BlockSize = 256;
            cipher.Mode = CipherMode.CBC;
            cipher.Padding = PaddingMode.PKCS7;
            MemoryStream memoryStreamIn = new MemoryStream(encrypted);
            //Utilizamos un CryptoStream para proveer el aceso a la conexion desencriptada.
            CryptoStream cryptoStreamOut = new CryptoStream(memoryStreamIn, cipher.CreateDecryptor(Key, IV), CryptoStreamMode.Read);
            //Asignamos a nuestro arreglo temporal los datos desencriptados.
            int decrypted = cryptoStreamOut.Read(tempBuffer, 0, tempBuffer.Length);
            memoryStreamIn.Close();
            cryptoStreamOut.Close();
            //Y retorramos los datos como un string codificado UTF8.
            return Encoding.UTF8.GetString(tempBuffer, 0, decrypted);
        }
    }
}
