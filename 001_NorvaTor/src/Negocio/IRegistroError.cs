using System;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Reporta errores de la aplicación al servicio de reportes de la plataforma.
    /// </summary>
    public interface IRegistroError
    {
        /// <summary>
        /// Receives the caller's message alongside the exception, so both reach the report.
        /// </summary>
        void Reportar(string mensaje, Exception ex);
    }
}
