/*
 * Forwards client affiliation requests (register, pre-validate, remove) to servicio, wrapping each
 * call in a Polly policy that retries on WebException with exponential back-off. Each method
 * builds a fresh policy per call, so no retry state is shared between calls. Exceptions other than
 * WebException pass straight through, and once the retries run out the last WebException reaches
 * the caller.
 */
namespace NorvaTor.Core.SL.Afiliaciones
{
  using System;
  using System.Net;
  using System.Threading.Tasks;
  using NorvaTor.Core.Negocio;
    using Polly;
    using NorvaTor.Core.BL.Afiliaciones.Dto;

    public class ServicioAfiliacion: ServicioBase<IServicioAfiliacion>
  {
    /// <summary>
    /// Registra la afiliación a medios digitales del cliente
    /// </summary>
    /// <param name="dto">Datos de afiliación del cliente</param>
    /// <param name="reintentos">Numero de reintentos para la petición</param>
    /// <returns>Objeto con la respuesta de la afiliación</returns>
    public async Task<AfiliacionMediosDigitalesRespuestaDto> RegistrarAfiliacion( ClienteAfiliacionDto dto, int reintentos = 1 )
    {
            System.Console.WriteLine("Entra en el metodo");
            // The call is retried up to reintentos times after the first attempt, waiting 2^n
            // seconds before retry n. With reintentos = 2, a call that keeps failing runs three
            // times, pausing 2 s and then 4 s. With reintentos = 0 it runs once.
            var reintentosPolicy = Policy.Handle<WebException>().WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
      AfiliacionMediosDigitalesRespuestaDto response = default;
      // ExecuteAsync runs the lambda again on each retry, so the same dto is sent again unchanged
      // on every attempt.
      var result = await reintentosPolicy.ExecuteAsync(
                    async () =>
                    {
                      var t = await servicio.RegistrarAfiliacion(dto);
                      return t;
                    } );

      response = result;
            System.Console.WriteLine("Termina de ejecutar la accion");
            return response;
    }
    public async Task<AfiliacionMediosDigitalesRespuestaDto> ValidarPreAfiliacion( ClienteAfiliacionDto dto, int reintentos = 1 )
    {
            System.Console.WriteLine("Entra en el metodo");
            // Uses the same back-off as RegistrarAfiliacion; only the target call differs.
            var reintentosPolicy = Policy.Handle<WebException>().WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
      AfiliacionMediosDigitalesRespuestaDto response = default;
      var result = await reintentosPolicy.ExecuteAsync(
                    async () =>
                    {
                      var t = await servicio.ValidarPreAfiliacion(dto);
                      return t;
                    } );

      response = result;
            System.Console.WriteLine("Termina de ejecutar la accion");
            return response;
    }

        public async Task<DtoRespuesta> EliminarAfiliacion(BajaMediosDigitalesDto dto, int reintentos = 1)
        {
            // Retries the same way as the two methods above but writes no console trace.
            var reintentosPolicy = Policy.Handle<WebException>().WaitAndRetryAsync(reintentos, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
            DtoRespuesta response = default;
            var result = await reintentosPolicy.ExecuteAsync(
                          async () =>
                          {
                              var t = await servicio.EliminarAfiliacion(dto);
                              return t;
                          });

            response = result;
            return response;
        }

    }
}
