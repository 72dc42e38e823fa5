/*
 * Requests and checks a secure-access PIN through the remote service inherited from ServicioBase.
 * GenerarToken and ValidarToken each pack their arguments into a DTO and call the matching
 * servicio method under the same Polly policy, which retries only on WebException with waits of
 * 2^n seconds.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using NorvaTor.Core.Negocio;
using Polly;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioPagoSeguro : ServicioBase<IServicioPagoSeguro>
    {
        /// <summary>
        /// Genera el PIN a partir de la clave y el correo
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> GenerarToken(string claveCliente, string correo, string telefono, string udn, int reintentos = 1)
        {
            // Arguments are copied as given, with no checks or encryption, so null values pass
            // straight into the DTO.
            GenerarTokenDto dto = new GenerarTokenDto();
            dto.ClaveCliente = claveCliente;
            dto.CorreoElectronico = correo;
            dto.NumTelefono = telefono;
            dto.UDN = udn;

            // With reintentos at 1 the request is tried at most twice, with a 2-second wait before
            // the second try.
            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.GenerarToken(dto);
                    return res;
                });
            return response;
        }
        /// <summary>
        /// Valida el PIN a partir de la clave y el token
        /// </summary>
        /// <returns></returns>
        public async Task<DtoRespuesta> ValidarToken(string claveCliente, string token, int reintentos = 1)
        {
            // Only the client key and the token are sent. The outcome of the check is whatever
            // DtoRespuesta the service returns, and this method does not inspect it.
            ValidarTokenDto dto = new ValidarTokenDto();
            dto.ClaveCliente = claveCliente;
            dto.TokenAccesoSeguro = token;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ValidarToken(dto);
                    return res;
                });
            return response;
        }
    }
}
