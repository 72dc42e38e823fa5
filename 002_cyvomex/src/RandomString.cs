/*
 * Builds random strings of a fixed length from the 62 letters and digits in Caracteres. A single
 * Random is shared by all instances, and each string is built under a lock on it because Random is
 * not thread-safe.
 */
using System;
using System.Text;

namespace CyvoMex
{
    /// <summary>
    /// Cadena aleatoria de letras y numeros (id de las notificaciones guardadas).
    /// </summary>
    public class RandomString
    {
        private const string Caracteres = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        private static readonly Random aleatorio = new Random();

        private readonly int longitud;

        public RandomString(int longitud)
        {
            this.longitud = longitud;
        }

        public string GetRandomString()
        {
            // A length of 0 gives an empty string; a negative length makes the StringBuilder
            // constructor throw.
            var resultado = new StringBuilder(longitud);
            lock (aleatorio)
            {
                for (int i = 0; i < longitud; i++)
                {
                    resultado.Append(Caracteres[aleatorio.Next(Caracteres.Length)]);
                }
            }
            return resultado.ToString();
        }
    }
}
