/*
 * Global alias, so any file in the project can name EstatusProceso without its own using.
 */
global using EstatusProceso = NorvaTor.Core.Negocio.Enumerados.EstatusProceso;

namespace NorvaTor.Core.Negocio.Enumerados
{
    public enum EstatusProceso
    {
        Invalido = 0,
        Correcto = 1,
        Valido = 2,
        Exitoso = 3,
        Ok = 4,
        Exito = 5,
        Error = 6,
        PasoSatisfactorio = 7
    }
}
