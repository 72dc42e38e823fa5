/*
 * Registers, pre-validates and removes client affiliations through a single, lazily created shared
 * instance that passes each request to ServicioAfiliacion. Registration checks the required fields
 * and the email format locally, asks the service to pre-validate, and registers only if that
 * returns Exitoso. Each of the three service operations catches every exception, writes it to the
 * console and returns null instead of throwing. When the service answers with Invalido, its
 * message goes to the static UltimoMensajeError, which every read of Instance clears. IsEnRegistro
 * tracks whether a registration is in progress, and setting it to false discards AfiliacionActual.
 */
using NorvaTor.Core.BL.Afiliaciones.Dto;
using NorvaTor.Core.Datos;
using NorvaTor.Core.SL.Afiliaciones;
using NorvaTor.Core.SL.Productos;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace NorvaTor.Core.Negocio
{
    public sealed class AdministradorAfiliaciones
    {
        // The static creation-lock object.
        private static readonly object padlock = new object();

        // The static reference to the Singleton
        private static AdministradorAfiliaciones instance = null;

        private ServicioAfiliacion servicioAfiliacion;

        private CBRepositorio repositorio;

        public static AdministradorAfiliaciones Instance
        {
            get
            {
                // The lock makes concurrent first reads create exactly one instance, and it also
                // serializes the error reset below.
                lock (padlock)
                {
                    // Any read of Instance, from any caller, wipes the previous error, so read
                    // UltimoMensajeError before going through Instance again.
                    UltimoMensajeError = string.Empty;
                    if (instance == null)
                    {
                        instance = new AdministradorAfiliaciones();
                    }
                    return instance;
                }
            }
        }

        private AdministradorAfiliaciones()
        {
            repositorio = CBRepositorio.Instance;
            servicioAfiliacion = new ServicioAfiliacion();
        }

        public static string UltimoMensajeError { get; private set; }
        public ClienteAfiliacionDto AfiliacionActual { get; set; }

        private bool isEnRegistro { get; set; }

        public bool IsEnRegistro
        {
            get => isEnRegistro;

            set
            {
                // Setting true keeps the current AfiliacionActual, while setting false clears it,
                // so no data survives an ended registration.
                isEnRegistro = value;
                if(!isEnRegistro)
                    AfiliacionActual = null;
            }
        }

        public async Task<AfiliacionMediosDigitalesRespuestaDto> RegistrarAfiliacion(ClienteAfiliacionDto dto)
        {
            AfiliacionMediosDigitalesRespuestaDto respuesta = null;
            try
            {
                // Any failure here is thrown into the catch below, so the caller gets null and
                // UltimoMensajeError stays as it was (empty if Instance was just read). Correo
                // must match the pattern in EsCorreoValido, and both ids must be positive.
                if(string.IsNullOrEmpty(dto.Nombre)||
                    string.IsNullOrEmpty(dto.ApellidoPaterno) ||
                    string.IsNullOrEmpty(dto.FechaNacimiento) ||
                    !EsCorreoValido(dto.Correo) ||                    
                    string.IsNullOrEmpty(dto.Contrasena) ||                    
                    string.IsNullOrEmpty(dto.Calle) ||                    
                    string.IsNullOrEmpty(dto.Numero) ||                    
                    string.IsNullOrEmpty(dto.Telefono) ||                                        
                    dto.PaisId <= 0 ||                    
                    dto.ColoniaId <= 0)
                    throw new Exception("Uno o más valores no son válidos");

                // The registration call runs only after pre-validation returns Exitoso, so the
                // service is never asked to register data it has rejected.
                var validar = await servicioAfiliacion.ValidarPreAfiliacion(dto, 1);
                if (validar != null) 
                { 
                    if (validar?.EstatusProceso == EstatusProceso.Exitoso)
                    {
                        var resp = await servicioAfiliacion.RegistrarAfiliacion(dto, 1);
                        if (resp != null)
                        {
                            if (resp?.EstatusProceso == EstatusProceso.Exitoso)
                                respuesta = resp;
                            else
                            {
                                // Only an Invalido status stores the service message for the
                                // caller, and any other non-successful status is just logged.
                                if (resp?.EstatusProceso == EstatusProceso.Invalido)
                                    UltimoMensajeError = resp.MensajeProceso;
                                throw new Exception(resp?.MensajeProceso ?? "Error al registrar contacto");
                            }
                        }
                        else
                            throw new Exception("Respuesta del servicio no válida");
                    }
                    else                    
                    {
                        if (validar?.EstatusProceso == EstatusProceso.Invalido)
                            UltimoMensajeError = validar.MensajeProceso;
                        throw new Exception(validar?.MensajeProceso ?? "Error al validar contacto");
                    }
                        
                }
                else
                   throw new Exception("Respuesta del servicio no válida"); 
                
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, so a null result is the caller's only sign of
                // failure.
                System.Console.WriteLine($"Error en AdministradorAfiliaciones-> RegistrarAfiliacion: {ex.Message}");
            }

            return respuesta;
        }        

        public async Task<AfiliacionMediosDigitalesRespuestaDto> ValidarAfilicacion(ClienteAfiliacionDto dto)
        {
            AfiliacionMediosDigitalesRespuestaDto respuesta = null;
            try
            {
                // Unlike RegistrarAfiliacion, this method does no local field checks, so the dto
                // goes to the service as given.
                var validar = await servicioAfiliacion.ValidarPreAfiliacion(dto, 1);                
                if (validar != null)
                {
                    if (validar?.EstatusProceso == EstatusProceso.Exitoso)
                        respuesta = validar;
                    else
                    {
                        if (validar?.EstatusProceso == EstatusProceso.Invalido)
                            UltimoMensajeError = validar.MensajeProceso;
                        throw new Exception(validar?.MensajeProceso ?? "Error al validar contacto");
                    }

                }
                else
                    throw new Exception("Uno o más valores no son válidos");
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"Error en AdministradorAfiliaciones-> ValidarAfilicacion: {ex.Message}");
            }

            return respuesta;
        }

        public async Task<DtoRespuesta> EliminarAfiliacion(string udn, string claveCliente)
        {
            DtoRespuesta respuesta = null;
            try
            {
                // udn and claveCliente are passed on without any checks, so empty values are left
                // for the service to reject.
                var baja = new BajaMediosDigitalesDto { Udn = udn, ClaveCliente = claveCliente};
                var validar = await servicioAfiliacion.EliminarAfiliacion(baja, 1);
                if (validar != null)
                {
                    if (validar?.EstatusProceso == EstatusProceso.Exitoso)
                        respuesta = validar;
                    else
                    {
                        if (validar?.EstatusProceso == EstatusProceso.Invalido)
                            UltimoMensajeError = validar.MensajeProceso;
                        throw new Exception(validar?.MensajeProceso ?? "Error al eliminar la afiliacion");
                    }
                }
                else
                    throw new Exception("Respuesta del servicio no válida");
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"Error en AdministradorAfiliaciones-> EliminarAfiliacion: {ex.Message}");
            }

            return respuesta;
        }

        private static bool EsCorreoValido(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            string patronCorreo = @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$";
            Regex expresion = new Regex(patronCorreo);
            return expresion.IsMatch(email);
        }
    }
}
