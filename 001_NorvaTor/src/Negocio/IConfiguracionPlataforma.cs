using NorvaTor.Core.Negocio.Enumerados;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Datos de la plataforma en la que corre la aplicación (encabezados de los servicios).
    /// </summary>
    public interface IConfiguracionPlataforma
    {
        /// <summary>
        /// Getters only, so callers can read these values but not change them through this
        /// interface.
        /// </summary>
        PlataformaMovil IdPlataforma { get; }
        string Version { get; }
        string VersionSistema { get; }
        string Modelo { get; }
        string DeviceId { get; }
    }
}
