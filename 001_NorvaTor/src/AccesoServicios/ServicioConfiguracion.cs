/*
 * Builds requests for the configuration service and sends them through the inherited ConReintentos
 * helper and servicio field. ObtenerTokenAutenticacion fills a DtoToken with the credentials and
 * with device data from the shared AdministradorComun platform, then sends it as a JSON string
 * inside a Dto. ValidarVersion sends its typed dto directly.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;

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
            // Plataforma may be null; the null-conditional reads below then leave nombreEquipo and
            // direccionMAC null instead of throwing.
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
            // The token travels as serialized JSON text in the dto field, so its property names as
            // declared are what the service receives.
            dto.dto = JsonConvert.SerializeObject(token);

            return await ConReintentos(reintentos, () => servicio.ObtenerToken(dto));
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

            return await ConReintentos(reintentos, () => servicio.ValidarVersion(dto));
        }
    }
}
