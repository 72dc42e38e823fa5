/*
 * Builds a card charge request and sends it to the remote service inherited from ServicioBase,
 * retrying on network failure. PagoStripe passes every caller string through Rijndael.Encrypt into
 * a CargoStripeDto. It then hands that DTO to the inherited servicio inside a Polly policy that
 * reacts only to WebException.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using Polly;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioFormasPagoStripe : ServicioBase<IServicioFormasPagoStripe>
    {
        /// <summary>
        /// Pago con Stripe
        /// </summary>
        /// <returns></returns>
        public async Task<RespuestaStripeDto> PagoStripe(string numeroTarjeta
            , string codigoSeguridad
            , string mesExpiracion
            , string aExpiracion
            , string tipoTarjeta
            , string totalCargo
            , string moneda
            , string folioPago
            , string claveCliente
            , string nombreCliente
            , string street
            , string zip
            , string usuario
            , string udn
            , string correo,MediosPago medioPago, int reintentos = 1)
        {
            // The DTO is filled once, before the policy runs, so each retry resends the same
            // encrypted object and encryption is not repeated.
            CargoStripeDto datosCargoStripe = new CargoStripeDto();
            datosCargoStripe.NumeroTarjeta = Rijndael.Encrypt(numeroTarjeta);
            datosCargoStripe.CodigoDeSeguridad = Rijndael.Encrypt(codigoSeguridad);
            datosCargoStripe.MesExpiracion = Rijndael.Encrypt(mesExpiracion);
            datosCargoStripe.AñoExpiracion = Rijndael.Encrypt(aExpiracion);
            datosCargoStripe.TipoTarjeta = Rijndael.Encrypt(tipoTarjeta);
            datosCargoStripe.TotalCargo = Rijndael.Encrypt(totalCargo);
            datosCargoStripe.Moneda = Rijndael.Encrypt(moneda);
            datosCargoStripe.FolioPago = Rijndael.Encrypt(folioPago);
            datosCargoStripe.ClaveCliente = Rijndael.Encrypt(claveCliente);
            datosCargoStripe.NombreCliente = Rijndael.Encrypt(nombreCliente);
            datosCargoStripe.Calle = Rijndael.Encrypt(street);
            datosCargoStripe.CodigoPostal = Rijndael.Encrypt(zip);
            datosCargoStripe.Usuario = Rijndael.Encrypt(usuario);
            datosCargoStripe.UnidadDeNegocio = Rijndael.Encrypt(udn);
            datosCargoStripe.Correo = Rijndael.Encrypt(correo);
            // The payment medium is an enum and is sent without encryption, unlike the string
            // fields above.
            datosCargoStripe.MedioDePago = medioPago;
            // A new policy is built on each call. With the default reintentos of 1 there are at
            // most two calls. Any other exception, or a WebException on the last try, reaches the
            // caller.
            var response = await Policy.Handle<WebException>()
               .WaitAndRetryAsync(reintentos, retryAttempt =>
               {
                   // The wait is 2 raised to the retry number: the first retry comes after 2
                   // seconds, the second after 4.
                   return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
               }).ExecuteAsync(async () =>
               {
                   var res = await servicio.PagoStripe(datosCargoStripe);
                   return res;
               });
            return response;
        }
    }
}
