/*
 * Reports the platform as Android, and on each access reads the version, system version, model and
 * device id from ZalvazoApp's static fields; RegistroError is a settable slot.
 */
using System;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;

namespace CyvoMex
{
    public class ConfiguracionPlataforma : IConfiguracionPlataforma, IImplemetancionRegistroError
    {
        public PlataformaMovil IdPlataforma => PlataformaMovil.ANDROID;
        public string Version => ZalvazoApp.version;
        public string VersionSistema => ZalvazoApp.versionSistema;
        public string Modelo => ZalvazoApp.modelo;
        public string DeviceId => ZalvazoApp.deviceId;
        public IRegistroError RegistroError { get; set; }
    }
}
