using System;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using Polly;

namespace NorvaTor.Core.AccesoServicios
{
    public class ServicioConfiguracion : ServicioBase<IServicioConfiguracion>
    {
        /// <summary>
        /// Obtiene el token de autenticacion de la aplicacion
        /// </summary>
        /// <returns></returns>
        public async Task<DtoTokenRespuesta> ObtenerTokenAutenticacion(int idAplicacion, string idCentroNegocioAplicacion, string cuentaUsuario, string claveAcceso, string versionAplicacion, int reintentos = 1)
        {
            var plataforma = AdministradorComun.Instance.Plataforma;
            DtoToken token = new DtoToken();
            token.idAplicacion = idAplicacion;
            token.idCentroNegocioAplicacion = idCentroNegocioAplicacion;
            token.cuentaUsuario = cuentaUsuario;
            token.claveAcceso = claveAcceso;
            token.nombreEquipo = plataforma?.Modelo;
            token.direccionIP = "0.0.0.0";
            token.direccionMAC = plataforma?.DeviceId;
            token.versionAplicacion = versionAplicacion;

            Dto dto = new Dto();
            dto.dto = JsonConvert.SerializeObject(token);

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ObtenerToken(dto);
                    return res;
                });
            return response;
        }

        /// <summary>
        /// Valida si la version de la aplicacion requiere actualizarse
        /// </summary>
        /// <returns></returns>
        public async Task<ValidarVersionRespuestaDto> ValidarVersion(int idAplicacion, PlataformaMovil plataforma, string version, int reintentos = 1)
        {
            ValidarVersionDto dto = new ValidarVersionDto();
            dto.IdAplicacion = idAplicacion;
            dto.Plataforma = plataforma;
            dto.Version = version;

            var response = await Policy.Handle<WebException>()
                .WaitAndRetryAsync(reintentos, retryAttempt =>
                {
                    return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                }).ExecuteAsync(async () =>
                {
                    var res = await servicio.ValidarVersion(dto);
                    return res;
                });
            return response;
        }
    }
}
