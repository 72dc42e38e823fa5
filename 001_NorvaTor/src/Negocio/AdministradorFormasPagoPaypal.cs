/*
 * Singleton that wraps four ServicioFormasPagoPaypal calls: getting a transaction, getting a
 * token, registering a payment and getting a Braintree token. Each method returns the service
 * result only when its EstatusProceso is Correcto. When the status is Invalido, it copies
 * MensajeProceso into the static UltimoMensajeError. Any other outcome throws inside the try, is
 * written to the console, and ends in null. The first three methods return null at once on empty
 * arguments, and the last two on a null dto; this path logs nothing and leaves UltimoMensajeError
 * unchanged.
 */
using System;
using System.Threading.Tasks;
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.Datos;


namespace NorvaTor.Core.Negocio
{
    public class AdministradorFormasPagoPaypal
    {
        /// <summary>
        /// Built on the first Instance read inside the padlock lock, then reused for the life of
        /// the process.
        /// </summary>
        private static AdministradorFormasPagoPaypal instance = null;
        private static readonly object padlock = new object();

        private ServicioFormasPagoPaypal servicioFormarPagoPaypal;
        private CBRepositorio repositorio;

        public static AdministradorFormasPagoPaypal Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new AdministradorFormasPagoPaypal();
                    }
                    return instance;
                }
            }

        }

        /// <summary>
        /// Static and never cleared on success, so it keeps the last Invalido message from any of
        /// the four methods, even after later calls succeed; a failure that is not Invalido leaves
        /// it unchanged.
        /// </summary>
        public static string UltimoMensajeError { get; private set; }


        private AdministradorFormasPagoPaypal()
        {
            this.repositorio = CBRepositorio.Instance;
            this.servicioFormarPagoPaypal = new ServicioFormasPagoPaypal();
        }


        public async Task<DtoTransactionsPaypal> ObtenerTransaccionServicioPaypal(string idPayment, string tokenAcces, string entornoPayPal)
        {
            try
            {
                // If any of the three strings is null or empty, control skips to the final return
                // null without logging.
                if (!string.IsNullOrEmpty(idPayment) && !string.IsNullOrEmpty(tokenAcces) && !string.IsNullOrEmpty(entornoPayPal))
                {
                    var r = await this.servicioFormarPagoPaypal.ObtenerTransaccionServicioPaypal(idPayment,tokenAcces,entornoPayPal, AdministradorPedidos.Instance.IntentosPago);

                    // A result that is non-null but not Correcto falls through, for example
                    // Invalido with message "X" sets UltimoMensajeError to "X", then throws with
                    // "X", and the caller gets null.
                    if (r != null && r.EstatusProceso == EstatusProceso.Correcto)
                    {
                        return r;
                    }

                    if (r?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = r.MensajeProceso;
                    }

                    // The message used here comes from the service when present; a null result
                    // gives the fixed text, and either way it reaches only the console.
                    throw new Exception(r?.MensajeProceso ?? "Error al obtener transaccionde paypal");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorFormasPagoPaypal -> ObtenerTransaccionServicioPaypal: " + e.Message);
            }

            return null;
        }

        public async Task<DtoTokenPayPal> ObtenerTokenPayPal(string entornoPayPal, string clientID, string secretID)
        {
            try
            {
                if (!string.IsNullOrEmpty(entornoPayPal) && !string.IsNullOrEmpty(clientID) && !string.IsNullOrEmpty(secretID))
                {
                    // The token request passes the environment and both credentials straight
                    // through; nothing from it is stored on this instance.
                    var r = await this.servicioFormarPagoPaypal.ObtenerTokenPayPal(entornoPayPal,clientID, secretID, 1);

                    if (r != null && r.EstatusProceso == EstatusProceso.Correcto)
                    {
                        return r;
                    }

                    if (r?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = r.MensajeProceso;
                    }

                    throw new Exception(r?.MensajeProceso ?? "Error al obtener token paypal");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorFormarPagoPaypal -> ObtenerTokenPaypal: " + e.Message);
            }

            return null;
        }

        public async Task<DtoRespuesta> RegistroPagoPayPal(RegistroPagoPaypalDto dto)
        {
            try
            {
                if (dto != null)
                {
                    // The same status handling as the token method applies, and the catch logs
                    // under the ObtenerTokenPaypal label, so console messages do not tell these
                    // two methods apart.
                    var r = await this.servicioFormarPagoPaypal.RegistrarPagoPayPal(dto, 1);

                    if (r != null && r.EstatusProceso == EstatusProceso.Correcto)
                    {
                        return r;
                    }

                    if (r?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = r.MensajeProceso;
                    }

                    throw new Exception(r?.MensajeProceso ?? "Error al obtener token paypal");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorFormarPagoPaypal -> ObtenerTokenPaypal: " + e.Message);
            }

            return null;
        }

        public async Task<DtoRespuesta> ObtenerTokenPayPalBrainTree(RegistroPagoPaypalDto dto)
        {
            try
            {
                if (dto != null)
                {
                    // Takes the same RegistroPagoPaypalDto as RegistroPagoPayPal, so one filled
                    // DTO can serve both calls.
                    var r = await this.servicioFormarPagoPaypal.ObtenerTokenPayPalBrainTree(dto, 1);

                    if (r != null && r.EstatusProceso == EstatusProceso.Correcto)
                    {
                        return r;
                    }

                    if (r?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = r.MensajeProceso;
                    }

                    throw new Exception(r?.MensajeProceso ?? "Error al obtener token paypal");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorFormarPagoPaypal -> ObtenerTokenPaypal: " + e.Message);
            }

            return null;
        }
    }
}
