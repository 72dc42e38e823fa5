/*
 * Coordinates two sources: server calls through ServicioNotificaciones for notifications and
 * reminders, and a notifications document stored locally in CBRepositorio. The local list is read,
 * edited and written back as a whole, under the same lock that guards singleton creation. The
 * consultation methods return null on any failure. The reminder operations always return a
 * DtoRespuesta, turning a null reply or an exception into an Error response. Failure text goes to
 * the static UltimoMensajeError, which each read of Instance resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorvaTor.Core.BL.Notificaciones.Dto;
using NorvaTor.Core.Datos;
using NorvaTor.Core.DL.Entidades.Notificaciones;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.SL.Notificaciones;

namespace NorvaTor.Core.BL.Notificaciones
{
    /// <summary>
    /// Notificaciones del cliente (servidor), recordatorios y las notificaciones push guardadas en el dispositivo.
    /// </summary>
    public sealed class AdministradorNotificaciones
    {
        private static readonly object padlock = new object();
        private static AdministradorNotificaciones instance = null;

        private readonly ServicioNotificaciones servicioNotificaciones;
        private readonly CBRepositorio repositorio;

        public static AdministradorNotificaciones Instance
        {
            get
            {
                // Every access to Instance clears UltimoMensajeError, so the message must be read
                // before Instance is used again.
                lock (padlock)
                {
                    // Al momento que es llamado reinicia el campo de error
                    UltimoMensajeError = string.Empty;
                    if (instance == null)
                    {
                        instance = new AdministradorNotificaciones();
                    }
                    return instance;
                }
            }
        }

        public static string UltimoMensajeError { get; private set; }

        private AdministradorNotificaciones()
        {
            servicioNotificaciones = new ServicioNotificaciones();
            repositorio = CBRepositorio.Instance;
        }

        #region Notificaciones guardadas
        /// <summary>
        /// Notificaciones push recibidas con la aplicación en segundo plano (copia; se guarda con Agregar/Eliminar).
        /// </summary>
        public List<NotificacionModel> ListaNotificacionesGuardadas
        {
            get
            {
                // This is the same padlock that Instance uses. C# locks are reentrant, so Agregar
                // and Eliminar can call this getter while they already hold the lock.
                lock (padlock)
                {
                    // The document key is TiposDocumentos.Notificaciones, the same Id that
                    // GuardarNotificaciones writes. A missing document or list yields a fresh
                    // empty list, never null.
                    var documento = repositorio.GetDocument<ListaNotificaciones>(TiposDocumentos.Notificaciones, true);
                    return documento?.Notifications ?? new List<NotificacionModel>();
                }
            }
        }

        public void AgregarNotificacion(NotificacionModel notificacion)
        {
            if (notificacion == null)
            {
                return;
            }
            // Holding the lock across the read, the change and the save stops two concurrent
            // callers from overwriting each other's edits.
            lock (padlock)
            {
                var lista = ListaNotificacionesGuardadas;
                // Removing by IdNotificacion first replaces a duplicate instead of adding a second
                // copy. For example, saved [B, C] plus a new B gives [C, B'], which moves B to the
                // end.
                lista.RemoveAll(x => x.IdNotificacion == notificacion.IdNotificacion);
                lista.Add(notificacion);
                GuardarNotificaciones(lista);
            }
        }

        public void EliminarNotificacion(string idNotificacion)
        {
            lock (padlock)
            {
                var lista = ListaNotificacionesGuardadas;
                // Storage is written only when RemoveAll found a match, so an unknown id leaves it
                // untouched.
                if (lista.RemoveAll(x => x.IdNotificacion == idNotificacion) > 0)
                {
                    GuardarNotificaciones(lista);
                }
            }
        }

        /// <summary>
        /// Replaces the whole stored document with the given list. Callers hold padlock while they
        /// call this.
        /// </summary>
        private void GuardarNotificaciones(List<NotificacionModel> lista)
        {
            repositorio.SetDocument(new ListaNotificaciones
            {
                Id = TiposDocumentos.Notificaciones,
                Type = TiposDocumentos.Notificaciones,
                Notifications = lista
            });
        }
        #endregion

        #region Notificaciones del cliente
        public async Task<MNotificacionRespuestaDto> ConsultarNotificaciones(string clienteId, string idiomaId)
        {
            try
            {
                // A failed status, a null reply and a thrown exception all end in the catch and
                // return null. Only a failed status sets UltimoMensajeError.
                var respuesta = await servicioNotificaciones.ConsultarNotificaciones(clienteId, idiomaId);
                if (EsCorrecta(respuesta))
                {
                    return respuesta;
                }
                throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar notificaciones");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorNotificaciones -> ConsultarNotificaciones: " + ex.Message);
            }
            return null;
        }

        public async Task<DtoRespuesta> ActualizarEstatus(string notificacionId, string estatusId)
        {
            try
            {
                var respuesta = await servicioNotificaciones.ActualizarEstatus(notificacionId, estatusId);
                if (EsCorrecta(respuesta))
                {
                    return respuesta;
                }
                throw new Exception(respuesta?.MensajeProceso ?? "Error al actualizar estatus de notificación");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorNotificaciones -> ActualizarEstatus: " + ex.Message);
            }
            return null;
        }
        #endregion

        #region Recordatorios
        public async Task<ConsultarRecordatoriosDto> ConsultarRecordatorios(string clienteId)
        {
            try
            {
                var respuesta = await servicioNotificaciones.ConsultarRecordatorios(clienteId);
                if (EsCorrecta(respuesta))
                {
                    return respuesta;
                }
                throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar recordatorios");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorNotificaciones -> ConsultarRecordatorios: " + ex.Message);
            }
            return null;
        }

        public Task<DtoRespuesta> RegistrarRecordatorio(string fechaRecordatorio, string titulo, string contenido)
        {
            // ClienteId comes from the current user and is null when nobody is signed in, but the
            // request is still sent.
            var dto = new RecordatorioDto
            {
                ClienteId = AdministradorUsuarios.Instance.UsuarioActual?.ClaveCliente,
                FechaRecordatorio = fechaRecordatorio,
                Titulo = titulo,
                Contenido = contenido
            };
            // Passing the service method as a delegate lets all three reminder operations share
            // one error path. The nombre argument only labels the console log.
            return EjecutarRecordatorio(servicioNotificaciones.RegistrarRecordatorio, dto, "RegistrarRecordatorio");
        }

        public Task<DtoRespuesta> ActualizarRecordatorio(RecordatorioDto dto)
        {
            return EjecutarRecordatorio(servicioNotificaciones.ActualizarRecordatorio, dto, "ActualizarRecordatorio");
        }

        public Task<DtoRespuesta> EliminarRecordatorio(RecordatorioDto dto)
        {
            return EjecutarRecordatorio(servicioNotificaciones.EliminarRecordatorio, dto, "EliminarRecordatorio");
        }

        /// <summary>
        /// Las pantallas revisan EstatusProceso/MensajeProceso de la respuesta; un fallo de red se devuelve como Error.
        /// </summary>
        private async Task<DtoRespuesta> EjecutarRecordatorio(Func<RecordatorioDto, int, Task<DtoRespuesta>> operacion, RecordatorioDto dto, string nombre)
        {
            try
            {
                // Every reminder operation passes 3 for the service method's int argument.
                var respuesta = await operacion(dto, 3);
                if (respuesta == null)
                {
                    throw new Exception("Respuesta del servicio no válida");
                }
                // A rejected reply is still returned so the screen can show its status. EsCorrecta
                // has already stored its message.
                if (!EsCorrecta(respuesta))
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }
                return respuesta;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorNotificaciones -> " + nombre + ": " + ex.Message);
                UltimoMensajeError = ex.Message;
                // A network failure or a null reply becomes a new Error response that carries the
                // exception text, so callers never receive null.
                return new DtoRespuesta(EstatusProceso.Error, ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// This follows the same rule as the credit manager: only null, Invalido or Error fail.
        /// Only a non-null failing reply records its message.
        /// </summary>
        private static bool EsCorrecta(DtoRespuesta respuesta)
        {
            if (respuesta == null)
            {
                return false;
            }
            if (respuesta.EstatusProceso == EstatusProceso.Invalido || respuesta.EstatusProceso == EstatusProceso.Error)
            {
                UltimoMensajeError = respuesta.MensajeProceso;
                return false;
            }
            return true;
        }
    }
}
