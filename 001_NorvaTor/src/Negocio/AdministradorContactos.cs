/*
 * Manages the current client's contacts and their sales records. One lazily created instance reads
 * and replaces the contact list in a local Lucene index. It also stores a map of contact photos as
 * a single document in the CB repository, and forwards contact and sales operations to
 * ServicioContactos. Every remote call follows the same pattern: a response counts only when its
 * status is Exitoso; otherwise an Invalido status copies the server's message into the static
 * UltimoMensajeError, and an exception is thrown, caught in the same method, written to the
 * console and turned into a null result. Callers therefore test for null and then read
 * UltimoMensajeError, which is cleared on every read of Instance.
 */
using System;
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.Datos;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NorvaTor.Core.Negocio
{
    public sealed class AdministradorContactos
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards; padlock serialises that
        /// first creation so two threads cannot each build one.
        /// </summary>
        private static AdministradorContactos instance = null;
        private static readonly object padlock = new object();

        private ServicioContactos servicioContactos;

        private CBRepositorio repositorio;
        private LuceneRepositorio luceneRepositorio;

        /// <summary>
        /// Each read clears UltimoMensajeError before taking the lock, even when the instance
        /// already exists. A caller should read the message right after the failing call, before
        /// fetching Instance again.
        /// </summary>
        public static AdministradorContactos Instance
        {
            get
            {
                // This assignment sits outside the lock, so a read of Instance on one thread can
                // wipe a message that another thread's call has just set.
                UltimoMensajeError = string.Empty;

                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new AdministradorContactos();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Private, so the only way to build the object is through Instance. It picks up the
        /// existing repository instances and creates its own service client.
        /// </summary>
        private AdministradorContactos()
        {
            this.repositorio = CBRepositorio.Instance;
            this.luceneRepositorio = LuceneRepositorio.Instance;
            servicioContactos = new ServicioContactos();
        }


        /// <summary>
        /// The getter queries the index on every read, so each read reflects the index at that
        /// moment and yields null if the query fails. The setter empties the index and then builds
        /// it from the given list. The setter ignores the result of BorrarContactos, so the build
        /// still runs when the deletion failed or threw.
        /// </summary>
        public List<ContactoDto> ListaContactos
        {
            get
            {
                return ObtenerContactos();
            }
            set
            {
                BorrarContactos();
                ConstruirLuceneContactos(value);
            }
        }

        /// <summary>
        /// Set only when a response comes back with status Invalido. Null responses, other statuses
        /// and local validation errors leave it as it was, which is usually the empty string after
        /// the Instance reset.
        /// </summary>
        public static string UltimoMensajeError { get; private set; }

        /// <summary>
        /// Kept as one repository document with the fixed id "FotosContactos". The getter returns a
        /// fresh empty dictionary when that document is absent. The setter rebuilds the document
        /// from the whole dictionary and writes it back, so to persist a change, assign the full
        /// map.
        /// </summary>
        public Dictionary<string, string> FotosContactos
        {
            get
            {
                FotosUsuarios fotosContactos = this.repositorio.GetDocument<FotosUsuarios>("FotosContactos", true);
                if (fotosContactos == null)
                {
                    return new Dictionary<string, string>();
                }

                return fotosContactos.Fotos;
            }
            set
            {
                // Id and Type both carry the same fixed name, which is the one the getter asks
                // for, so a write here is what a later read finds.
                FotosUsuarios fotosContactos = new FotosUsuarios
                {
                    Id = "FotosContactos",
                    Type = "FotosContactos",
                    Fotos = value
                };

                this.repositorio.SetDocument(fotosContactos);
            }
        }

        /// <summary>
        /// A plain holder: no method in this class reads or fills it.
        /// </summary>
        public List<RegistroVentasContactoDto> RegistroVentas { get; set; }

        /// <summary>
        /// Any exception from the index is only printed to the console. The caller gets no result
        /// and cannot tell a failed build from a successful one.
        /// </summary>
        public void ConstruirLuceneContactos(List<ContactoDto> contactos)
        {
            try
            {
                luceneRepositorio.ConstruirLuceneContactos(contactos);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> ConstruirLuceneContactos: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns whatever list the index produces. On an exception it logs and returns null, so
        /// null here means the read failed, not that there are no contacts.
        /// </summary>
        public List<ContactoDto> ObtenerContactos()
        {
            try
            {
                List<ContactoDto> listaLC = luceneRepositorio.ObtenerTodosContactos();

                return listaLC;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> AdministradorContactos: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Passes through the index's own true/false. An exception also yields false, so false does
        /// not distinguish "nothing deleted" from "error".
        /// </summary>
        public bool BorrarContactos()
        {
            try
            {
                bool eliminaTodos = luceneRepositorio.BorrarContactos();
                return eliminaTodos;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> BorrarContactos: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Three outcomes besides a hit. A null or empty key throws, is logged, and returns null.
        /// The key "0" skips the lookup entirely and returns null with no log. A key with no match
        /// in the index is logged and returns null. Example: "0" gives null silently, while ""
        /// gives null plus a console line.
        /// </summary>
        public ContactoDto ObtenerContacto(string claveContacto)
        {

            try
            {
                if (!string.IsNullOrEmpty(claveContacto))
                {
                    if (claveContacto != "0")
                    {
                        ContactoDto cto = luceneRepositorio.ObtenerContacto(claveContacto);

                        if (cto != null)
                        {
                            return cto;
                        }
                        // Reached only when the index returned nothing for a non-empty key other
                        // than "0"; the throw routes the miss to the shared log and null return.
                        throw new Exception("No existe en contacto en Lucene");
                    }
                }
                else
                {
                    throw new Exception("La clave de contacto no puede ser nula");
                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> ObtenerContacto: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Reads the user from the "Usuario" repository document, not from AdministradorUsuarios.
        /// When that document is missing, the method falls through and returns null without any log
        /// line. Consumidor clients are rejected before any remote call.
        /// </summary>
        public async Task<ConsultarContactosRespuestaDto> ConsultarContactosPorEstrella()
        {
            try
            {
                Usuario usuario = repositorio.GetDocument<Usuario>("Usuario", true);
                if (usuario != null)
                {
                    if (usuario.Datos.TipoCliente == Enumerados.TipoCliente.Consumidor)
                    {
                        throw new Exception("Uno o más valores no son válidos");
                    }

                    // The trailing numeric argument is passed as is; its meaning lies in
                    // ServicioContactos.
                    ConsultarContactosRespuestaDto respuesta = await this.servicioContactos.ConsultarContactosPorEstrella(usuario.ClaveCliente, 1);

                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Exitoso)
                    {
                        // On success the local index is replaced through the ListaContactos setter
                        // before returning. The index therefore mirrors the most recent successful
                        // query, and a failed query leaves the previous contents untouched.
                        ListaContactos = respuesta.Contactos;
                        return respuesta;
                    }
                    else
                    {
                        // Only an Invalido status exposes the server's message through
                        // UltimoMensajeError. Any other non-success status still uses that message
                        // for the logged exception, or a fixed text when the response is null.
                        if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuesta.MensajeProceso;
                        }
                        throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar contactos");
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> ConsultarContactosPorEstrella: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Keys of zero or below are rejected locally. The contact is removed only on the server
        /// side: nothing here deletes it from the Lucene index, so it stays in ListaContactos until
        /// ConsultarContactosPorEstrella runs again.
        /// </summary>
        public async Task<DtoRespuesta> EliminarContacto(long claveContacto)
        {
            try
            {
                if (claveContacto <= 0)
                {
                    throw new Exception("Uno o más valores no son válidos");
                }

                DtoRespuesta respuesta = await this.servicioContactos.EliminarContacto(claveContacto, 3);

                if (respuesta != null)
                {
                    if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Exitoso)
                    {
                        return respuesta;
                    }
                    else
                    {
                        if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuesta.MensajeProceso;
                        }
                        throw new Exception(respuesta?.MensajeProceso ?? "Error al eliminar contacto");
                    }
                }
                else
                {
                    throw new Exception("Respuesta del servicio no válida");
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> EliminarContacto: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// The client key comes from AdministradorUsuarios' current user. Requires a non-empty
        /// client key, a positive contact key and a non-empty name. Email, phone and address are
        /// forwarded without checks. If there is no current user, the resulting exception is caught
        /// like any other and the method returns null.
        /// </summary>
        public async Task<DtoRespuesta> ActualizarContacto(long claveContacto, string nombre, string email, string telefono, bool envioDomicilio = false, DireccionDto direccion = null)
        {
            try
            {
                var claveCliente = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
                if (!string.IsNullOrEmpty(claveCliente) && claveContacto > 0 && !string.IsNullOrEmpty(nombre))
                {
                    // The fifth argument is always true here. Like deletion, a successful update
                    // does not refresh the local index.
                    DtoRespuesta respuesta = await this.servicioContactos.ActualizarContacto(claveContacto, nombre, email, telefono, true, claveCliente, envioDomicilio, direccion, 3);

                    if (respuesta != null)
                    {
                        if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Exitoso)
                        {
                            return respuesta;
                        }
                        else
                        {
                            if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                            {
                                UltimoMensajeError = respuesta.MensajeProceso;
                            }
                            throw new Exception(respuesta?.MensajeProceso ?? "Error al actualizar contacto");
                        }
                    }
                    else
                    {
                        throw new Exception("Respuesta del servicio no válida");
                    }
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> ActualizarContacto: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Only users for whom AdministradorUsuarios reports EsEstrella may register; anyone else
        /// gets null plus a logged message.
        /// </summary>
        public async Task<ContactoRegistroRespuestaDto> RegistrarContacto(string nombre, string email, string telefono, bool envioDomicilio = false, DireccionDto direccion = null)
        {
            try
            {
                if (AdministradorUsuarios.Instance.EsEstrella)
                {
                    // A new contact is sent with key 0. The key the server assigns is expected in
                    // the returned response, not in this variable.
                    long claveContacto = 0;
                    bool estrella = true;
                    var claveCliente = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
                    // Same local check as in ActualizarContacto: a client key and a name are
                    // required; email and phone may be empty.
                    if (!string.IsNullOrEmpty(claveCliente) && !string.IsNullOrEmpty(nombre))
                    {
                        ContactoRegistroRespuestaDto respuesta = await this.servicioContactos.RegistrarContacto(claveContacto, nombre, email, telefono, estrella, claveCliente, envioDomicilio, direccion, 3);

                        if (respuesta != null)
                        {
                            if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Exitoso)
                            {
                                return respuesta;
                            }
                            else
                            {
                                if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                                {
                                    UltimoMensajeError = respuesta.MensajeProceso;
                                }
                                throw new Exception(respuesta?.MensajeProceso ?? "Error al registrar contacto");
                            }
                        }
                        else
                        {
                            throw new Exception("Respuesta del servicio no válida");
                        }
                    }
                    else
                    {
                        throw new Exception("Uno o más valores no son válidos");
                    }
                }
                else
                {
                    throw new Exception("Sólo las estrellas pueden administrar contactos");
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> RegistrarContacto: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Sends both UdnCliente and ClaveCliente of the current user along with the contact id.
        /// contactoId itself is not validated before the call.
        /// </summary>
        public async Task<ConsultaVentasPorContactoRespuestaDto> ConsultarVentasPorContacto(string contactoId)
        {
            try
            {
                Usuario usuario = AdministradorUsuarios.Instance.UsuarioActual;

                ConsultaVentasPorContactoRespuestaDto respuesta = await this.servicioContactos.ConsultarVentasPorContacto(usuario.UdnCliente, usuario.ClaveCliente, contactoId, 1);

                if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Exitoso)
                {
                    return respuesta;
                }
                else
                {
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar ventas por contacto");
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> ConsultarVentasPorContacto: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Forwards the product list as given, with no check for null or empty lists; whatever the
        /// service does with them decides the outcome.
        /// </summary>
        public async Task<DtoRespuesta> ActualizarProductoEntregado(string contactoId, List<ProductoContactoDto> productos)
        {
            try
            {
                Usuario usuario = AdministradorUsuarios.Instance.UsuarioActual;

               DtoRespuesta respuesta = await this.servicioContactos.ActualizarProductoEntregado(usuario.UdnCliente, usuario.ClaveCliente, contactoId, productos, 1);

                if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Exitoso)
                {
                    return respuesta;
                }
                else
                {
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al actualizar el producto entregado");
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> ActualizarProductoEntregado: " + ex.Message);
            }
            return null;
        }


        /// <summary>
        /// Identifies the sales record only by registroId; no client data is sent. observaciones
        /// defaults to an empty string rather than null.
        /// </summary>
        public async Task<DtoRespuesta> RegistrarVentaContacto(int registroId, DateTime fecha, decimal importe, string observaciones = "")
        {
            try
            {
                DtoRespuesta respuesta = await this.servicioContactos.RegistrarVentaContacto(registroId, fecha, importe, observaciones, 1);

                if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Exitoso)
                {
                    return respuesta;
                }
                else
                {
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al registar la venta del contacto");
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> RegistrarVentaContacto: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Same call shape as RegistrarVentaContacto, but sent to the service's edit operation for
        /// an existing record.
        /// </summary>
        public async Task<DtoRespuesta> EditarVentaContacto(int registroId, DateTime fecha, decimal importe, string observaciones = "")
        {
            try
            {
                DtoRespuesta respuesta = await this.servicioContactos.EditarVentaContacto(registroId, fecha, importe, observaciones, 1);

                if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Exitoso)
                {
                    return respuesta;
                }
                else
                {
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al editar la venta del contacto");
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> EditarVentaContacto: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Takes the contact id as an int, whereas ConsultarVentasPorContacto takes a string. The
        /// result is returned only and is not stored in RegistroVentas.
        /// </summary>
        public async Task<RegistroVentasPorContactoRespuestaDto> ConsultarRegistroVentasPorContacto(int contactoId)
        {
            try
            {
                RegistroVentasPorContactoRespuestaDto respuesta = await this.servicioContactos.ConsultarRegistroVentasPorContacto(contactoId, 1);

                if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Exitoso)
                {
                    return respuesta;
                }
                else
                {
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al consultar el registro de ventas por contacto");
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> ConsultarRegistroVentasPorContacto: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Removes a single sales record by its own id, not by contact. As elsewhere, null means
        /// failure, and UltimoMensajeError holds the server's reason only when the status was
        /// Invalido.
        /// </summary>
        public async Task<DtoRespuesta> EliminarRegistroVentaContacto(int id)
        {
            try
            {
                DtoRespuesta respuesta = await this.servicioContactos.EliminarRegistroVentaContacto(id, 1);

                if (respuesta != null && respuesta.EstatusProceso == Enumerados.EstatusProceso.Exitoso)
                {
                    return respuesta;
                }
                else
                {
                    if (respuesta?.EstatusProceso == Enumerados.EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }
                    throw new Exception(respuesta?.MensajeProceso ?? "Error al eliminar el registro de ventas por contacto");
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorContactos -> EliminarRegistroVentaContacto: " + ex.Message);
            }
            return null;
        }
    }
}
