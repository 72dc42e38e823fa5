// Stand-in for the legacy Apache HTTP classes of Android (org.apache.http.util.EncodingUtils, org.apache.http.client).
using System.Text;

namespace Org.Apache.Http.Util
{
    public static class EncodingUtils
    {
        // As in Apache: an unknown charset (the app passes "BASE64") falls back to the platform's default charset.
        public static byte[] GetBytes(string data, string charset)
        {
            Encoding codificacion;
            try
            {
                codificacion = Encoding.GetEncoding(charset);
            }
            catch (System.ArgumentException)
            {
                codificacion = Encoding.UTF8;
            }
            return codificacion.GetBytes(data ?? "");
        }
    }
}

