/*
 * Holds a PayPal token response's snake_case fields, plus the process status and message that
 * callers check before using access_token.
 */
namespace NorvaTor.Core.Negocio
{
    public class DtoTokenPayPal
    {
        public string token_type { get; set; }
        public string scope { get; set; }
        public string access_token { get; set; }
        public int expires_in { get; set; }
        public EstatusProceso EstatusProceso { get; set; }
        public string MensajeProceso { get; set; }
        public DtoTokenPayPal()
        {
        }
    }
}
