/*
 * Groups the PayPal client credentials, environment URL, payment id and access token as plain
 * settable strings.
 */
namespace NorvaTor.Core.Negocio
{
    public class DtoDatosPayPal
    {

        public DtoDatosPayPal()
        {
        }

        public string ClientID { get; set; }
        public string SecretID { get; set; }
        public string UrlEntornoPaypal { get; set; }
        public string IdPayment { get; set; }
        public string AccesToken { get; set; }
    }
}
