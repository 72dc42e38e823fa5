/*
 * Keeps the signed-in customer's session for the app and forwards customer, address, configuration
 * and catalog requests to a remote user service. One shared instance, reached through Instance,
 * holds the current Usuario, and that Usuario is read from and written to the local repository
 * document "Usuario". The Autenticar methods build that Usuario, ConsultarDatosCliente refreshes
 * it, and CerrarSesion swaps it for an empty one. Every async method follows one pattern: call the
 * service, return the response when its status is Correcto, put the service message in the static
 * UltimoMensajeError when the status is Invalido, and otherwise throw. Each such exception is
 * caught, written to the console and turned into a null result. Role checks such as EsEstrella,
 * EsCallCenter and LoginType work out their answer from the cached Usuario and from parameters
 * read through AdministradorComun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.BL.Usuarios.Dto;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Enumerados;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Sealed, with a private constructor, so Instance is the only way to get an object and every
    /// caller shares the same session state.
    /// </summary>
    public sealed class AdministradorUsuarios
    {
        #region Variables Locales        
        /// <summary>
        /// Created lazily inside the lock on the first read of Instance. It is never reset, so the
        /// cached user and Configuracion last for the whole process.
        /// </summary>
        private static AdministradorUsuarios instance = null;
        /// <summary>
        /// Guards both the creation of instance and the reset of UltimoMensajeError done on each
        /// read of Instance.
        /// </summary>
        private static readonly object padlock = new object();
        private ServicioUsuarios servicioUsuarios;
        private CBRepositorio repositorio;
        /// <summary>
        /// Backing field for UsuarioActual. A null value makes the next read reload the user from
        /// the repository, which CerrarSesion relies on.
        /// </summary>
        private Usuario usuario;
        #endregion

        #region Contructores
        /// <summary>
        /// Each read takes the lock and clears UltimoMensajeError, including reads made inside this
        /// class (for example ConsultarDatosCliente, ActualizarInformacionEstrella,
        /// RegistrarComentario and EsEntregaDomicilio). Read the error message before doing
        /// anything else that touches Instance.
        /// </summary>
        public static AdministradorUsuarios Instance //singleton
        {
            get
            {
                lock (padlock)
                {
                    UltimoMensajeError = string.Empty;
                    if (instance == null)
                    {
                        instance = new AdministradorUsuarios();
                    }
                    return instance;
                }
            }
}

        /// <summary>
        /// Takes the shared repository and builds one ServicioUsuarios that every service method of
        /// this object reuses.
        /// </summary>
        private AdministradorUsuarios()
        {
            repositorio = CBRepositorio.Instance;
            servicioUsuarios = new ServicioUsuarios();
        }
        #endregion

        #region Otros
        #region Public

        /// <summary>
        /// Static, so it is shared across the app. It is set only when a response arrives with
        /// status Invalido, so after a null result caused by a network or null error it holds an
        /// empty string or an older message.
        /// </summary>
        public static string UltimoMensajeError { get; set; }

        /// <summary>
        /// 0 when nobody is authenticated, 1 for an authenticated customer whose TipoCliente is
        /// Consumidor, and 2 for any other authenticated customer. Autenticado is checked first
        /// because EsEstrella reports true when there is no user data.
        /// </summary>
        public int LoginType
        {
            get
            {
                if (!Autenticado)
                {
                    return 0;
                }

                if (!EsEstrella)
                {
                    return 1;
                }

                return 2;
            }
        }

        /// <summary>
        /// Joins street, number, neighbourhood, postal code, city and state with single spaces. A
        /// null part becomes an empty string, so { "Reforma", "10", null, "06600", ... } produces
        /// "Reforma 10  06600 ...". It throws if the user, its Datos or DomicilioCliente is null,
        /// because no null checks are made.
        /// </summary>
        public string ObtenerDireccionEstrella
        {
            get
            {
                DireccionDto direccion = UsuarioActual.Datos.DomicilioCliente;
                return direccion.Calle + " " + direccion.Numero + " " + direccion.Colonia + " " + direccion.CodigoPostal + " " + direccion.Ciudad + " " + direccion.Estado;
            }            
        }

        /// <summary>
        /// The getter loads the "Usuario" document the first time it is needed and then serves it
        /// from the field. The private setter stores the value and persists it, so each assignment
        /// also writes to the repository.
        /// </summary>
        public Usuario UsuarioActual
        {
            get
            {
                if (usuario == null)
                {
                    usuario = repositorio.GetDocument<Usuario>("Usuario", true);
                }
                return usuario;
            }
            private set
            {
                // The password is encrypted only when a different Usuario object is assigned.
                // ConsultarDatosCliente assigns back the same object it read, so a password that
                // was already encrypted is not encrypted a second time.
                bool mismoUsuario = ReferenceEquals(usuario, value);
                usuario = value;
                if (!mismoUsuario && usuario != null && usuario.Datos != null)
                {
                    // Replaces the password from the server response with its Rijndael-encrypted
                    // form before the document is saved, so the stored Usuario holds the encrypted
                    // value.
                    usuario.Datos.DatosCliente.Password = Rijndael.Encrypt(usuario.Datos.DatosCliente.Password);
                }
                // Runs even when the value is null or unchanged, so every assignment rewrites the
                // stored document.
                repositorio.SetDocument<Usuario>(usuario);
            }
        }
        public bool EsProcesoAfiliacion { get; set; }
        /// <summary>
        /// True only when a Usuario exists and its Datos (the authentication response) is set. The
        /// empty Usuario that CerrarSesion creates has Datos null and so counts as signed out.
        /// </summary>
        public bool Autenticado => UsuarioActual?.Datos != null;

        /// <summary>
        /// Filled by ConsultarConfiguracionPorCliente and reset to an empty ClienteId and parameter
        /// list by CerrarSesion.
        /// </summary>
        public ConfiguracionDto Configuracion { get; set; }

        #endregion

        #endregion

        #region Datos usuario

        #region Propiedades
        /// <summary>
        /// Returns true when there is no user, and also when Datos is null, because the
        /// null-propagated TipoCliente is then compared with Consumidor as null, which is not
        /// equal. Only an authenticated Consumidor gives false.
        /// </summary>
        public bool EsEstrella
        {
            get
            {
                Usuario cliente = UsuarioActual;
                if (cliente == null)
                {
                    return true;
                }
                return cliente.Datos?.TipoCliente != TipoCliente.Consumidor;
            }
        }

        /// <summary>
        /// When the parameter is set, the result is true only if the user's UDN equals it. When the
        /// parameter is empty, the result is false if PaisActualNumerico is 2 and true otherwise.
        /// UsuarioActual is read without a null check in the first branch.
        /// </summary>
        public bool EsCCN
        {
            get
            {
                if (!string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional")))
                {
                    return UsuarioActual.UdnCliente == AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional");
                }
                else
                {
                    if (AdministradorComun.Instance.PaisActualNumerico == 2)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Uses the configured parameter values when they are non-empty and the built-in defaults
        /// otherwise, then matches the user's UDN against either key. Unlike EsCallCenter it does
        /// not check Autenticado first.
        /// </summary>
        public bool EsCCI
        {
            get
            {
                string claveCCI = !string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional")) ? AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional") : "0375";
                string claveCanMex = !string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCCIMX")) ? AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCCIMX") : "2413";
                return (UsuarioActual.UdnCliente == claveCCI || UsuarioActual.UdnCliente == claveCanMex );
            }
        }

        /// <summary>
        /// Throws instead of returning false when nobody is authenticated, so callers such as
        /// EsEntregaDomicilio must run only after sign-in. The result is true if the UDN matches
        /// any of the three keys, each key falling back to its default when its parameter is empty.
        /// </summary>
        public bool EsCallCenter
        {
            get
            {
                if (!Autenticado)
                {
                    throw new Exception("El usuario no se ha autenticado");
                }
                string claveCCN = !string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional")) ? AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional") : "0413";
                string claveCCI = !string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional")) ? AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional") : "0375";
                string claveCanMex = !string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCCIMX"))? AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCCIMX"): "2413";
                return (UsuarioActual.UdnCliente == claveCCN || UsuarioActual.UdnCliente == claveCCI || UsuarioActual.UdnCliente == claveCanMex);
            }
        }

        /// <summary>
        /// True only for a call-center user whose delivery type is Domicilio or EncargoEspecial.
        /// Any other user gets false whatever the type. For example, tipo =
        /// (int)TipoEntrega.Domicilio gives true only when EsCallCenter is true.
        /// </summary>
        public static bool EsEntregaDomicilio(int tipo)
        {
            if (Instance.EsCallCenter)
            {
                return tipo == (int)TipoEntrega.Domicilio || tipo == (int)TipoEntrega.EncargoEspecial;
            }

            return false;
        }

        #endregion

        #region Fotos Estrella

        /// <summary>
        /// Stored as one repository document with the fixed Id and Type "FotosEstrellas". When
        /// nothing is stored, the getter returns a new empty dictionary without saving it.
        /// </summary>
        public Dictionary<string, string> FotosEstrella
        {
            get
            {
                FotosUsuarios document = repositorio.GetDocument<FotosUsuarios>("FotosEstrellas", true);
                return document?.Fotos ?? new Dictionary<string, string>();
            }
            // Replaces the whole stored dictionary each time. To add a photo, read the dictionary,
            // change it and assign it back.
            set
            {
                FotosUsuarios myData = new FotosUsuarios
                {
                    Id = "FotosEstrellas",
                    Type = "FotosEstrellas",
                    Fotos = value
                };

                repositorio.SetDocument<FotosUsuarios>(myData);
            }
        }

        #endregion

        #region Metodos
        #region Actualizar

        /// <summary>
        /// Every argument except noInt must be non-empty (colonia non-null) before the service is
        /// called. If any is missing, an Exception with the default message is thrown and caught
        /// here, so the caller gets null without any change to UltimoMensajeError.
        /// </summary>
        public async Task<DtoRespuesta> ActualizarAgregarDireccion(string claveEstado, string claveCiudad, string codigoPostal, string nombreCalle, string noExt, string noInt, string estado, string ciudad, CiudadBaseDto colonia)
        {
            try
            {
                if (!string.IsNullOrEmpty(codigoPostal) && !string.IsNullOrEmpty(nombreCalle) && !string.IsNullOrEmpty(noExt) && !string.IsNullOrEmpty(estado) && !string.IsNullOrEmpty(ciudad) && colonia != null && !string.IsNullOrEmpty(claveEstado) && !string.IsNullOrEmpty(claveCiudad))
                {
                    // The service receives claveCiudad before claveEstado, the reverse of this
                    // method's parameter order. The UDN and customer key come from the cached
                    // user.
                    DtoRespuesta respuesta = await servicioUsuarios.ActualizarAgregarDireccion(claveCiudad, claveEstado, UsuarioActual.UdnCliente, UsuarioActual.ClaveCliente, codigoPostal, nombreCalle, noExt, noInt, estado, ciudad, colonia, AdministradorComun.Instance.PaisActualNumerico).ConfigureAwait(true);
                    if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }

                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ActualizarAgregarDireccion");

                }
                else
                {
                    throw new Exception();
                }
            }
            catch (Exception e)
            {
                // Catching here turns every failure, including a failed validation, a network
                // fault or a null user, into a null result. Callers must check for null.
                Console.WriteLine("Error en AdministradorUsuarios -> ActualizarAgregarDireccion: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// An empty or null postal code never reaches the service and gives null. The country sent
        /// to the service is whatever AdministradorComun holds at the moment of the call.
        /// </summary>
        public async Task<CondadosPorEstadoRespuestaDto> ConsultarDireccionPorCodigoPostal(string codigoPostal)
        {
            try
            {
                if (!string.IsNullOrEmpty(codigoPostal))
                {
                    CondadosPorEstadoRespuestaDto respuesta = await servicioUsuarios.ConsultarDireccionPorCodigoPostal(codigoPostal, AdministradorComun.Instance.PaisActualNumerico).ConfigureAwait(true);
                    if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }

                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarDireccionPorCodigoPostal");

                }
                throw new Exception("Código Postal no válido");
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarDireccionPorCodigoPostal: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Requires a UDN and customer key on the cached user, at least one phone and a non-null
        /// address. A null telefonos list or missing user Datos throws NullReferenceException,
        /// which the catch turns into null.
        /// </summary>
        public async Task<DtoRespuesta> ActualizarInformacionCF(List<TelefonoDto> telefonos, DireccionDto direccion)
        {
            try
            {
                Usuario cliente = UsuarioActual;
                string udn = cliente.UdnCliente;
                string claveUnicaCliente = cliente.ClaveCliente;
                // The email comes from the cached authentication response rather than from the
                // arguments, so it stays the address known at login.
                string email = cliente.Datos.DatosCliente.Email;
                if (!string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(claveUnicaCliente) && telefonos.Count > 0 && direccion != null)
                {

                    DtoRespuesta respuesta = await servicioUsuarios.ActualizarInformacionCF(udn, claveUnicaCliente, email, telefonos, direccion, AdministradorComun.Instance.PaisActualNumerico).ConfigureAwait(true);
                    if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }

                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ActualizarInformacionCF");
                }
                else
                {
                    throw new Exception("Uno o más valores del usuario no son válidos");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ActualizarInformacionCF: " + e);
            }
            return null;
        }

        /// <summary>
        /// Same checks as ActualizarInformacionCF without the address. Reading Instance here also
        /// clears UltimoMensajeError before the call.
        /// </summary>
        public async Task<DtoRespuesta> ActualizarInformacionEstrella(List<TelefonoDto> telefonos)
        {
            try
            {
                Usuario cliente = AdministradorUsuarios.Instance.UsuarioActual;
                string udn = cliente.UdnCliente;
                string claveUnicaCliente = cliente.ClaveCliente;
                string email = cliente.Datos.DatosCliente.Email;

                if (!string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(claveUnicaCliente) && telefonos.Count > 0)
                {

                    DtoRespuesta respuesta = await servicioUsuarios.ActualizarInformacionEstrella(udn, claveUnicaCliente, email, telefonos, AdministradorComun.Instance.PaisActualNumerico).ConfigureAwait(true);
                    if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }

                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ActualizarInformacionEstrella");
                }
                else
                {
                    throw new Exception("Uno o más valores de la estrella no son válidos");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ActualizarInformacionEstrella: " + e);
            }
            return null;
        }


        /// <summary>
        /// Refreshes the cached user from the server. On success it copies the discount-ladder
        /// state and unique key into the Usuario, mirrors the ladder flag into
        /// AdministradorPedidos, reloads the UDN list when authenticated, and saves the user again
        /// through the setter.
        /// </summary>
        public async Task<ConsultarDatosClienteRespuestaDto> ConsultarDatosCliente()
        {
            try
            {
                Usuario cliente = Instance.UsuarioActual;
                string udn = cliente.UdnCliente;
                string claveUnicaCliente = cliente.ClaveCliente;
                if (!string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(claveUnicaCliente))
                {

                    // Uses the encrypting variant of the service with fixed address and numeric
                    // arguments instead of the current country.
                    ConsultarDatosClienteRespuestaDto respuesta = await servicioUsuarios.ConsultarDatosClienteEncrypt(udn, claveUnicaCliente, "0.0.0.0", 3).ConfigureAwait(true);
                    if (respuesta?.EstatusProceso == EstatusProceso.Correcto)
                    {
                        cliente.EstatusEscaleraDescuento = respuesta.EscaleraDescuentosActiva;
                        cliente.ClaveUnicaCliente = respuesta.ClaveUnicaCliente;
                        AdministradorPedidos.Instance.EscaleraDescuentosActiva = cliente.EstatusEscaleraDescuento;

                        if (Autenticado)
                        {
                            // Queried with the customer key, and the display name is taken from
                            // the entry whose UDN matches the user's UDN. If there is no match, or
                            // the list is null, NombreUdnCliente becomes null.
                            List<ClaveClientePorUDNDto> udnsCliente = await ObtenerUdnsPorCliente(UsuarioActual.ClaveCliente);
                            cliente.ListaUdns = udnsCliente;
                            cliente.NombreUdnCliente = udnsCliente?.FirstOrDefault(x => x.UDN == udn)?.NombreUDN;
                        }
                        // Assigning the same object saves the updated fields without encrypting
                        // the password again (see the setter).
                        UsuarioActual = cliente;

                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }

                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarDatosCliente");

                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarDatosCliente: " + e);
            }
            return null;
        }

        /// <summary>
        /// On success it also changes the app-wide country as a side effect: ClavePais 2 sets
        /// PaisActual to "US", and any other value sets it to "MX". Later calls that read
        /// PaisActualNumerico are affected.
        /// </summary>
        public async Task<ConsultarZonaPreciosRespuestaDto> ConsultarZonaPreciosPorCodigoPostal(string codigoPostal)
        {
            try
            {
                if (!string.IsNullOrEmpty(codigoPostal))
                {
                    ConsultarZonaPreciosRespuestaDto respuesta = await servicioUsuarios.ConsultarZonaPreciosPorCodigoPostal(codigoPostal, AdministradorComun.Instance.PaisActualNumerico).ConfigureAwait(true);
                    if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                    {
                        AdministradorComun.Instance.PaisActual = respuesta?.ClavePais == 2 ? "US" : "MX";
                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }

                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarZonaPreciosPorCodigoPostal");

                }
                else
                {
                    throw new Exception("El código postal viene vacío.");
                }
            }
            catch (Exception e)
            {
                // Logs the whole exception rather than only its message, then falls through to the
                // null result.
                Console.WriteLine(e);
            }
            return null;
        }

        /// <summary>
        /// Clears the cached product catalogs before anything else, so a failed login also discards
        /// them. The password is encrypted before sending, and an empty password is sent as an
        /// empty string.
        /// </summary>
        public async Task<AutenticarClienteRespuestaDto> Autenticar(string numeroAfiliacion, string password, string udn)
        {
            AdministradorProductos.Instance.ListaCatalogosConsultados = null;
            try
            {
                string passwordenc = string.Empty;
                if (!string.IsNullOrEmpty(password))
                {
                    passwordenc = Rijndael.Encrypt(password);
                }
                AutenticarClienteRespuestaDto respuesta = await servicioUsuarios
                    .Autenticar(numeroAfiliacion, passwordenc, udn, 1).ConfigureAwait(true);
                // Fetched with the membership number before the response status is checked, so
                // this lookup runs even when the login fails. A lookup failure gives null here and
                // does not stop the login.
                List<ClaveClientePorUDNDto> udns = await ObtenerUdnsPorCliente(numeroAfiliacion);

                if (respuesta?.EstatusProceso == EstatusProceso.Correcto)
                {
                    // A Correcto status without DatosCliente is treated as a failure and reaches
                    // the throw below.
                    if (respuesta?.DatosCliente != null)
                    {
                        // The setter encrypts DatosCliente.Password and saves the document,
                        // because a new Usuario is never the same reference. PaisCliente falls
                        // back to Mexico when the response has no home address.
                        UsuarioActual = new Usuario
                        {
                            Datos = respuesta,
                            ClaveCliente = numeroAfiliacion,
                            Id = "Usuario",
                            Type = "Usuario",
                            UdnCliente = udn,
                            PaisCliente = respuesta.DomicilioCliente?.ClavePais ?? (int)Pais.Mexico,
                            ListaUdns = udns,
                            NombreUdnCliente = udns?.FirstOrDefault(x => x.UDN == udn)?.NombreUDN
                        };
                        return respuesta;
                    }
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en Autenticar");

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return null;
        }

        /// <summary>
        /// Same flow as Autenticar, but it calls the service's AutenticarEncrypt operation. Its
        /// failure message also reads "Error en Autenticar".
        /// </summary>
        public async Task<AutenticarClienteRespuestaDto> AutenticarEncrypt(string numeroAfiliacion, string password, string udn)
        {
            AdministradorProductos.Instance.ListaCatalogosConsultados = null;
            try
            {
                string passwordenc = string.Empty;
                if (!string.IsNullOrEmpty(password))
                {
                    passwordenc = Rijndael.Encrypt(password);
                }

                AutenticarClienteRespuestaDto respuesta = await servicioUsuarios
                    .AutenticarEncrypt(numeroAfiliacion, passwordenc, udn, 1).ConfigureAwait(true);
                List<ClaveClientePorUDNDto> udns = await ObtenerUdnsPorCliente(numeroAfiliacion);

                if (respuesta?.EstatusProceso == EstatusProceso.Correcto)
                {
                    if (respuesta?.DatosCliente != null)
                    {
                        UsuarioActual = new Usuario
                        {
                            Datos = respuesta,
                            ClaveCliente = numeroAfiliacion,
                            Id = "Usuario",
                            Type = "Usuario",
                            UdnCliente = udn,
                            PaisCliente = respuesta.DomicilioCliente?.ClavePais ?? (int)Pais.Mexico,
                            ListaUdns = udns,
                            NombreUdnCliente = udns?.FirstOrDefault(x => x.UDN == udn)?.NombreUDN
                        };
                        return respuesta;
                    }
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en Autenticar");

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return null;
        }

        /// <summary>
        /// Runs on the thread pool, so callers should await it before reading the user. The field
        /// is cleared first so the setter sees a new reference, and the replacement has Datos null,
        /// so Autenticado becomes false and no password is encrypted.
        /// </summary>
        public Task CerrarSesion()
        {
            return Task.Run(() =>
            {
                usuario = null;
                AdministradorProductos.Instance.ListaCatalogosConsultados = null;
                // Clears the order session as well, so any pending order state is dropped at
                // sign-out.
                AdministradorPedidos.Instance.LimpiarSesionPedido();
                UsuarioActual = new Usuario
                {
                    Datos = null,
                    ClaveCliente = "",
                    Id = "Usuario",
                    Type = "Usuario",
                    UdnCliente = "",
                    PaisCliente = (int)Pais.Mexico
                };
                Configuracion = new ConfiguracionDto()
                {
                    ClienteId = "",
                    Parametros = new List<BL.Comun.Dto.ParametrosDto>()
                };

            });
        }

        /// <summary>
        /// Returns a new list of copies of each entry (key, UDN, coordinates and name). A
        /// successful response with no entries is thrown and ends as null, not as an empty list, so
        /// callers cannot tell "no UDNs" from a failure.
        /// </summary>
        public async Task<List<ClaveClientePorUDNDto>> ObtenerUdnsPorCliente(string emailOClave)
        {
            try
            {
                // ConfigureAwait(false) here, unlike the other calls, so the rest of this method
                // may run off the caller's context. It touches no UI state.
                UnidadesNegocioRespuestaDto respuesta = await servicioUsuarios.ObtenerUdnsPorUsuario(emailOClave, AdministradorComun.Instance.PaisActualNumerico).ConfigureAwait(false);

                if (respuesta?.EstatusProceso == EstatusProceso.Correcto && respuesta != null)
                {
                    if(respuesta.ClavesClientesPorUDN?.Count > 0)
                    {
                        List<ClaveClientePorUDNDto> list = new List<ClaveClientePorUDNDto>();
                        foreach (ClaveClientePorUDNDto item in respuesta.ClavesClientesPorUDN)
                        {
                            list.Add(new ClaveClientePorUDNDto
                            {
                                ClaveCliente = item.ClaveCliente,
                                UDN = item.UDN,
                                Latitud = item.Latitud,
                                Longitud = item.Longitud,
                                NombreUDN = item.NombreUDN,
                            });
                        }
                        return list;
                    }
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en ObtenerUDnsPorCliente");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error al procesar la solicitud. " + e);
            }
            return null;
        }

        /// <summary>
        /// Same query and null rules as ObtenerUdnsPorCliente, but it returns the service's own
        /// list object without copying it.
        /// </summary>
        public async Task<List<ClaveClientePorUDNDto>> ObtenerListaUdns(string emailOClave)
        {
            try
            {
                UnidadesNegocioRespuestaDto respuesta = await servicioUsuarios.ObtenerUdnsPorUsuario(emailOClave, AdministradorComun.Instance.PaisActualNumerico).ConfigureAwait(false);

                if (respuesta?.EstatusProceso == EstatusProceso.Correcto && respuesta != null)
                {
                    if (respuesta.ClavesClientesPorUDN?.Count > 0)
                    {
                        return respuesta.ClavesClientesPorUDN;
                    }
                }

                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en ObtenerUDnsPorCliente");
            }
            catch (Exception e)
            {
                Console.WriteLine("Error al procesar la solicitud. " + e);
            }
            return null;
        }

        /// <summary>
        /// Needs both the UDN and the customer key of the cached user, and passes a fixed address
        /// string and the current country to the service.
        /// </summary>
        public async Task<ConsultarDireccionEnvioClienteRespuestaDto> ConsultarDireccionEnvioCliente()
        {
            try
            {
                string udn = UsuarioActual.UdnCliente;
                string clave = UsuarioActual.ClaveCliente;
                if (!string.IsNullOrEmpty(udn) && !string.IsNullOrEmpty(clave))
                {

                    ConsultarDireccionEnvioClienteRespuestaDto respuesta = await servicioUsuarios.ConsultarDireccionEnvioCliente(UsuarioActual.UdnCliente,UsuarioActual.ClaveCliente, "0.0.0.0", AdministradorComun.Instance.PaisActualNumerico).ConfigureAwait(true);
                    if (respuesta?.EstatusProceso == EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }

                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarDireccionEnvioCliente");
                }
                else
                {
                    throw new Exception("Uno o más valores no son válidos");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarDireccionEnvioCliente: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// In C# &amp;&amp; binds tighter than ||, so the call goes ahead when correo is non-empty,
        /// or when both claveCliente and udn are non-empty. For example, correo "a@b" with empty
        /// udn still calls the service.
        /// </summary>
        public async Task<ConsultarZonaPreciosRespuestaDto> ConsultarZonaPreciosPorUdn(string udn, string claveCliente, string correo)
        {
            try
            {
                if (!string.IsNullOrEmpty(correo) || !string.IsNullOrEmpty(claveCliente) && !string.IsNullOrEmpty(udn))
                {
                    ConsultarZonaPreciosRespuestaDto respuesta = await servicioUsuarios.ConsultarZonaPreciosPorUdn(udn, claveCliente, correo, AdministradorComun.Instance.PaisActualNumerico).ConfigureAwait(true);
                    if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                    {
                        // A ClavePais of 0 leaves PaisActual unchanged. Any other value is stored
                        // as its number in text form, for example 2 becomes "2".
                        if (respuesta.ClavePais != 0)
                        {
                            AdministradorComun.Instance.PaisActual = respuesta.ClavePais.ToString();
                        }

                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }

                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarZonaPreciosPorUdn");

                }
                else
                {
                    throw new Exception("Error al procesar la solicitud");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarZonaPreciosPorUdn: " + e);
            }
            return null;
        }

        /// <summary>
        /// Either text or audio is enough. The UDN and key come from the cached user, read through
        /// Instance, which clears UltimoMensajeError first.
        /// </summary>
        public async Task<DtoRespuesta> RegistrarComentario(string comentario, string audio,PlataformaMovil plataformaMovil, string version, string modelo)
        {

            try
            {
                Usuario cliente = AdministradorUsuarios.Instance.UsuarioActual;
                string udn = cliente.UdnCliente;
                string claveUnicaCliente = cliente.ClaveCliente;
                int pais = AdministradorComun.Instance.PaisActualNumerico;

                if (!string.IsNullOrEmpty(comentario) || !string.IsNullOrEmpty(audio))
                {
                    // The current country is passed twice: once as the pais argument and once as
                    // the final country argument.
                    DtoRespuesta respuesta = await servicioUsuarios.RegistrarComentario(claveUnicaCliente, udn, comentario, audio, plataformaMovil, version,
                        pais, modelo, AdministradorComun.Instance.PaisActualNumerico).ConfigureAwait(true);
                    if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }

                    throw new Exception(respuesta?.MensajeProceso ?? "Error en RegistrarComentario");

                }
                else
                {
                    throw new Exception("Uno o más valores del comentario no son válidos");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> RegistrarComentario: " + e);
            }
            return null;
        }

        /// <summary>
        /// No input check is made here: idPais goes straight to the service and the usual status
        /// pattern decides the result.
        /// </summary>
        public async Task<EstadosPorPaisRespuestaDto> ConsultarEstadosPorPais(int idPais)
        {
            try
            { 
                    EstadosPorPaisRespuestaDto respuesta = await servicioUsuarios.ConsultarEstadosPorPais(idPais).ConfigureAwait(true);
                    if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                    {
                        return respuesta;
                    }
                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    {
                        UltimoMensajeError = respuesta.MensajeProceso;
                    }

                    throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarEstadosPorPais");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarEstadosPorPais: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Like the other lookups, a response that is missing or not Correcto ends as null after
        /// logging.
        /// </summary>
        public async Task<CiudadesPorEstadoRespuestaDto> ConsultarCiudadesPorEstado(int idEstado)
        {
            try
            {
                CiudadesPorEstadoRespuestaDto respuesta = await servicioUsuarios.ConsultarCiudadesPorEstado(idEstado).ConfigureAwait(true);
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarCiudadesPorEstado");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarCiudadesPorEstado: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns the neighbourhoods for a city id. It is the last step after
        /// ConsultarEstadosPorPais and ConsultarCiudadesPorEstado when the user picks an address by
        /// hand.
        /// </summary>
        public async Task<ColoniasPorCiudadRespuestaDto> ConsultarColoniasPorCiudad(int idCiudad)
        {
            try
            {
                ColoniasPorCiudadRespuestaDto respuesta = await servicioUsuarios.ConsultarColoniasPorCiudad(idCiudad).ConfigureAwait(true);
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarColoniasPorCiudad");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarColoniasPorCiudad: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Looks up branches by country and state. It has no local validation and follows the
        /// shared status pattern.
        /// </summary>
        public async Task<SucursalesPorEstadoRespuestaDto> ConsultarSucursalesPorEstado(int idPais, int idEstado)
        {
            try
            {
                SucursalesPorEstadoRespuestaDto respuesta = await servicioUsuarios.ConsultarSucursalesPorEstado(idPais, idEstado).ConfigureAwait(true);
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarSucursalesPorEstado");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarSucursalesPorEstado: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Sends the configuration object as given. The cached Configuracion is not updated, so
        /// call ConsultarConfiguracionPorCliente afterwards if a fresh copy is needed.
        /// </summary>
        public async Task<DtoRespuesta> RegistrarConfiguracion(ClienteConfiguracionDto dto)
        {
            try
            {
                DtoRespuesta respuesta = await servicioUsuarios.RegistrarConfiguracion(dto).ConfigureAwait(true);
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en RegistrarConfiguracion");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> RegistrarConfiguracion: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Like RegistrarConfiguracion, it leaves the cached Configuracion untouched after a
        /// successful update.
        /// </summary>
        public async Task<DtoRespuesta> ActualizarConfiguracion(ClienteConfiguracionDto dto)
        {
            try
            {
                DtoRespuesta respuesta = await servicioUsuarios.ActualizarConfiguracion(dto).ConfigureAwait(true);
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en ActualizarConfiguracion");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ActualizarConfiguracion: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// On success the response becomes the cached Configuracion and its ClienteId is
        /// overwritten with the requested id, so the cache always carries the id it was fetched
        /// for.
        /// </summary>
        public async Task<ConfiguracionDto> ConsultarConfiguracionPorCliente(string clienteId)
        {
            try
            {
                ConfiguracionDto respuesta = await servicioUsuarios.ConsultarConfiguracionPorCliente(clienteId).ConfigureAwait(true);
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                {
                    Configuracion = respuesta;
                    Configuracion.ClienteId = clienteId;
                    return respuesta;
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarConfiguracionPorCliente");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarConfiguracionPorCliente: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns the configuration filtered by one parameter without caching it in Configuracion.
        /// </summary>
        public async Task<ConfiguracionDto> ConsultarConfiguracionPorParametro(string clienteId, string parametro)
        {
            try
            {
                ConfiguracionDto respuesta = await servicioUsuarios.ConsultarConfiguracionPorParametro(clienteId, parametro).ConfigureAwait(true);
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarConfiguracionPorCliente");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarConfiguracionPorCliente: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Looks up branches by country and city, with the same null-on-failure contract as
        /// ConsultarSucursalesPorEstado.
        /// </summary>
        public async Task<SucursalesPorCiudadRespuestaDto> ConsultarSucursalesPorCiudad(int idPais, int idCiudad)
        {
            try
            {
                SucursalesPorCiudadRespuestaDto respuesta = await servicioUsuarios.ConsultarSucursalesPorCiudad(idPais, idCiudad).ConfigureAwait(true);
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarSucursalesPorCiudad");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarSucursalesPorCiudad: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Limits the states to those that have a branch. The result type is the same as
        /// ConsultarEstadosPorPais, so both can feed the same picker.
        /// </summary>
        public async Task<EstadosPorPaisRespuestaDto> ConsultarEstadosConSucursal(int idPais)
        {
            try
            {
                EstadosPorPaisRespuestaDto respuesta = await servicioUsuarios.ConsultarEstadosConSucursal(idPais).ConfigureAwait(true);
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarEstadosConSucursal");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarEstadosConSucursal: " + e.Message);
            }
            return null;
        }
        /// <summary>
        /// Limits the cities of a state to those with a branch, and returns null after logging when
        /// the response is missing or not Correcto.
        /// </summary>
        public async Task<CiudadesPorEstadoRespuestaDto> ConsultarCiudadesConSucursal(int idEstado)
        {
            try
            {
                CiudadesPorEstadoRespuestaDto respuesta = await servicioUsuarios.ConsultarCiudadesConSucursal(idEstado).ConfigureAwait(true);
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Correcto)
                {
                    return respuesta;
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                {
                    UltimoMensajeError = respuesta.MensajeProceso;
                }

                throw new Exception(respuesta?.MensajeProceso ?? "Error en ConsultarCiudadesConSucursal");

            }
            catch (Exception e)
            {
                Console.WriteLine("Error en AdministradorUsuarios -> ConsultarCiudadesConSucursal: " + e.Message);
            }
            return null;
        }

        #endregion

        #endregion

        #endregion

    }
}
