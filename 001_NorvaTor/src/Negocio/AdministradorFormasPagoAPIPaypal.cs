/*
 * Lazily created singleton that gets a PayPal access token and then a payment's transaction
 * details through ServicioFormasPagoAPIPaypal. Callers first set clientID and secretID, then call
 * ObtenerTokenAPIPayPal, which keeps the returned access_token in tokenAccess.
 * ObtenerTransaccionAPIPaypal refuses to call the service until tokenAccess is non-empty, so the
 * calls must run in that order. Both methods catch every exception, write it to the console and
 * return null, so null is the only failure signal callers get.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.Datos;


namespace NorvaTor.Core.Negocio
{
    public class AdministradorFormasPagoAPIPaypal
    {
        /// <summary>
        /// Created on the first read of Instance; the lock on padlock keeps concurrent first reads
        /// from building two instances.
        /// </summary>
        private static AdministradorFormasPagoAPIPaypal instance = null;
        private static readonly object padlock = new object();

        private ServicioFormasPagoAPIPaypal servicioFormarPagoAPIPaypal;
        private CBRepositorio repositorio;

        public string clientID { get; set; }
        public string secretID { get; set; }

        /// <summary>
        /// Filled only by a successful ObtenerTokenAPIPayPal and shared by every caller of the
        /// singleton, so a later token call replaces it for all of them.
        /// </summary>
        public string tokenAccess { get; set; }

        public static AdministradorFormasPagoAPIPaypal Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new AdministradorFormasPagoAPIPaypal();
                    }
                    return instance;
                }
            }

        }


        private AdministradorFormasPagoAPIPaypal()
        {
            this.repositorio = CBRepositorio.Instance;
            this.servicioFormarPagoAPIPaypal = new ServicioFormasPagoAPIPaypal();


            // These ServicePointManager settings are process-wide, so the first read of Instance
            // turns off Expect: 100-continue and forces TLS 1.2 for every connection created
            // afterwards.
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        public async Task<DtoTokenPayPal> ObtenerTokenAPIPayPal()
        {
            try
            {
                // Both credentials only gate the call here; an empty one makes the method throw,
                // log the message and return null.
                if (!string.IsNullOrEmpty(this.clientID) && !string.IsNullOrEmpty(this.secretID))
                {
                    var r = await this.servicioFormarPagoAPIPaypal.ObtenerTokenAPIPayPal(2);

                    if (r != null)
                    {
                        this.tokenAccess = r.access_token;
                        return r;
                    }

                    throw new Exception("Error en respuesta de Paypal");
                }

                throw new Exception("clientID y secretID no pueden estar vacios");
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorFormasPagoAPIPaypal -> ObtenerToken: " + e.Message);
            }

            return null;
        }

        public async Task<DtoTransactionsPaypal> ObtenerTransaccionAPIPaypal(string idPayment)
        {
            try
            {
                if (!string.IsNullOrEmpty(idPayment) && !string.IsNullOrEmpty(this.tokenAccess))
                {
                    // The retry count comes from the shared AdministradorPedidos singleton, not
                    // from this class.
                    var r = await this.servicioFormarPagoAPIPaypal.ObtenerTransaccionAPIPaypal(idPayment,AdministradorPedidos.Instance.IntentosPago);

                    if (r != null)
                    {
                        return r;
                    }

                    throw new Exception("Error en respuesta de Paypal");
                }

                throw new Exception("idPayment y tokenAccess no pueden estar vacios");
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorFormasPagoAPIPaypal -> ObtenerToken: " + e.Message);
            }

            return null;
        }
    }
}
