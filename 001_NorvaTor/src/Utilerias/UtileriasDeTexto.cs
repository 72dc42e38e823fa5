/*
 * Text helpers for display and search: price and date formatting, name and e-mail checks, picking
 * a title in the current language, cleaning a search phrase and spotting a search by numeric code.
 * Country, language and language code are read from AdministradorComun.Instance, so results depend
 * on that shared state at call time. Most helpers catch exceptions, log to the console and fall
 * back to the input or an empty string. EsNombreValido and EsCorreoValido don't catch, and
 * SanitizarCriterio has no try block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TituloDto = NorvaTor.Core.Datos.EstructuraItem.TituloDto;
using NorvaTor.Core.Negocio;

namespace NorvaTor.Core.Utilerias
{
    public static class UtileriasDeTexto
    {
        public static string FormatoDePrecio(string precio)
        {
            try
            {
                // decimal.Parse uses the thread's current culture, while the output always uses
                // es-MX, and negatives are clamped to zero. For example, 1234.5 with
                // PaisActualNumerico 1 gives "$ 1,234.50  MXN", with two spaces before the
                // currency. Any other country gives USD, and a parse error returns the original
                // text.
                decimal precioDecimal = decimal.Parse(precio);
                if (precioDecimal < 0)
                    precioDecimal = 0;
                String precioFormateado = string.Format(new CultureInfo("es-MX"), "$ {0:N}  {1}", precioDecimal, AdministradorComun.Instance.PaisActualNumerico == 1 ? "MXN" : "USD");
                return precioFormateado;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en UtileriasVisuales -> FormatoDePrecio: " + e.Message);
            }
            return precio;
        }

        public static string FormatoDePrecioNumero(string precio)
        {
            try
            {
                // Only a decimal point is allowed, so "1,000" or a signed value fails to parse and
                // is returned unchanged; "1234.5" gives "1,234.50".
                double precioDecimal = double.Parse(precio, System.Globalization.NumberStyles.AllowDecimalPoint, new CultureInfo("es-MX"));
                if (precioDecimal < 0)
                    precioDecimal = 0;
                String precioFormateado = string.Format(new CultureInfo("es-MX"), "{0:N}", precioDecimal);
                return precioFormateado;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en UtileriasVisuales -> FormatoDePrecio: " + e.Message);
            }
            return precio;
        }

        public static bool EsNombreValido(string nombre)
        {
            // Accepts ASCII letters, the accented range À to ÿ, ñ/Ñ and whitespace. Because of the
            // "*", an empty string also passes, and a null argument throws.
            string regularExpressionNombre = "^[A-Za-zÀ-ÿñÑ\\s]*$";
            var res = new Regex(regularExpressionNombre);
            return res.IsMatch(nombre);
        }

        public static bool EsCorreoValido(String emailString)
        {
            return
                Regex.IsMatch(emailString,
                              @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
                              RegexOptions.IgnoreCase);
        }

        public static string ObtenerTituloIdioma(List<TituloDto> titulos)
        {
            try
            {
                // Keeps titles whose Idioma equals the current language code and returns the first
                // one's Traduccion. When none match, ElementAt(0) throws, which is caught and
                // yields an empty string.
                var itemIdioma = titulos.Where(x => x.Idioma == AdministradorComun.Instance.CodigoLenguajeActual).ToList();

                if (!string.IsNullOrEmpty(itemIdioma.ElementAt(0).Traduccion.ToString()))
                {
                    return itemIdioma.ElementAt(0).Traduccion.ToString();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en UtileriasVisuales -> ObtenerTituloIdioma: " + e.Message);
            }
            return string.Empty;
        }

        public static string SanitizarCriterio(string criterio)
        {

            if (string.IsNullOrEmpty(criterio))
                return string.Empty;

            //Remplazar acentos por letras no acentuadas y eliminar , y -
            criterio = criterio.Trim().ToUpper().Normalize(NormalizationForm.FormD).Replace(",", " ").Replace("-", "");

            //Reemplazar dobles espacios por un solo espacio    
            string resultString = System.Text.RegularExpressions.Regex.Replace(criterio, @"\s{2,}", " ");
            //Eliminar los caracteres especiales
            var sanitizado = new StringBuilder();
            // FormD splits an accented letter into a base letter and a combining mark, and this
            // filter drops the mark along with anything outside ASCII letters, digits and space.
            // Example: "  Café, con-leche " becomes "CAFÉ  CONLECHE" after trimming, upper-casing,
            // turning the comma into a space and removing the hyphen. The double space then
            // collapses, and the filter returns "CAFE CONLECHE".
            foreach (var c in resultString)
            {
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == ' ')
                {
                    sanitizado.Append(c);
                }
            }
            return sanitizado.ToString();
        }

        public static string FormatoFechaEstandar(string fecha)
        {
            try
            {
                if (!string.IsNullOrEmpty(fecha))
                {
                    CultureInfo culturaLocal;
                    if (AdministradorComun.Instance.CurrentLanguage == "es")
                    {
                        culturaLocal = new CultureInfo("es-MX");
                    }
                    else
                    {
                        culturaLocal = new CultureInfo("en-US");
                    }
                    // Dots are removed before parsing. DateTime.Parse then uses the current
                    // culture, not culturaLocal, and the result is reformatted in upper case, so
                    // 27 June 2016 in English becomes "JUN 27, 2016". Text that can't be parsed
                    // gives an empty string.
                    fecha = fecha.Replace(". ", string.Empty);
                    fecha = fecha.Replace(".", string.Empty);
                    DateTime date = System.DateTime.Parse(fecha.ToUpper());
                    date = date.Date;
                    fecha = date.ToString("MMM dd, yyyy", culturaLocal).ToUpper();
                    return fecha;
                }
                return string.Empty;

            }
            catch (Exception e)
            {
                Console.WriteLine("Formato Incorrecto de fecha====>" + e.Message);
                return string.Empty;
            }
        }

        public static string FormatoFechaEstandar(DateTime fecha)
        {
            //Fecha aqui Mon, Jun 27 2016 00:00:00 GMT-0600 (Hora estándar central)
            try
            {
                if (!string.IsNullOrEmpty(fecha.Date.ToString()))
                {
                    CultureInfo culturaLocal;
                    if (AdministradorComun.Instance.CurrentLanguage == "es")
                    {
                        culturaLocal = new CultureInfo("es-MX");
                    }
                    else
                    {
                        culturaLocal = new CultureInfo("en-US");
                    }
                    // The time of day is dropped. The month abbreviation comes from es-MX when the
                    // language is "es", otherwise from en-US.
                    var date = fecha.Date.ToString("MMM dd, yyyy", culturaLocal).ToUpper();
                    return date;
                }
                return string.Empty;

            }
            catch (Exception e)
            {
                Console.WriteLine("Formato Incorrecto de fecha====>" + e.Message);
                return string.Empty;
            }
        }

        public static bool EsBusquedaCodeModelo(string criterio)
        {
            try
            {
                if (criterio.Contains("code="))
                {
                    criterio = ObtenerCodeDeUrl(criterio);
                }
                // Counts as a code search only when all digits and exactly 7 or at most 5 long:
                // "1234567" and "123" pass, "123456" fails. A null criterion throws on Contains
                // and is caught as false.
                bool isAllNumbers = System.Text.RegularExpressions.Regex.IsMatch(criterio.ToString(), @"^[0-9]+$");
                if (isAllNumbers)
                {
                    if (criterio.Length == 7)
                        return true;
                    if (criterio.Length <= 5)
                        return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        public static string ObtenerCodeDeUrl(string url)
        {

            string output = string.Empty;

            try
            {
                if (url.Contains("code="))
                {
                    // Takes the text after the first "code=" up to the next "&", so
                    // "x?code=123&y=1" gives "123". A url ending in "code=" gives an empty string,
                    // and a null url is caught and also gives an empty string.
                    var arrStrings = url.Split(new string[] { "code=" }, StringSplitOptions.None);
                    var p = arrStrings[1].Split('&');
                    output = p[0];
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                output = string.Empty;
            }
            return output;
        }
    }
}
