/*
 * Parses and formats currency amount strings with the es-MX culture, where a comma groups
 * thousands and a period marks decimals.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Android.Text;

namespace CyvoMex
{
    public class Formato
    {
        public static decimal MonedaStringToDecimal(string cantidad)
        {
            return decimal.Parse(cantidad.Trim(),NumberStyles.Number, new CultureInfo("es-MX"));
        }

        public static string MonedaString(string cantidad)
        {
            // Commas become periods before parsing, so "1,5" reads as 1.5 and prints "1.50".
            return string.Format(new CultureInfo("es-MX"), "{0:N2}", decimal.Parse(cantidad.Trim().Replace(",","."), NumberStyles.Number, new CultureInfo("es-MX")));
        }
    }
}
