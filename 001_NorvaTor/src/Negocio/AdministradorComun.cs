/*
 * Keeps the app's shared session state in one lazily created singleton. Country, language and
 * price zone are read from the AppSettings document in the CBRepositorio store and written back to
 * it, while most other values come from the Parametros document through ObtenerValorDeParametros.
 * GuardarDocumentos is the central download path: ValidarMD5 fetches a remote checksum,
 * GuardarDocumentos compares it with the stored copy, downloads and decompresses the file when
 * needed, stores the selected JSON section and hands product lists to AdministradorProductos for
 * Lucene indexing. ParametrosGenerales calls GuardarDocumentos itself when the parameters are
 * missing, so the first parameter lookup can block on a download. DibujarMenu and RecorrerMenu
 * filter the side menu by user type and login state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Threading.Tasks;
using NorvaTor.Core.Datos;
using Newtonsoft.Json;
using NorvaTor.Core.Utilerias;
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.Negocio;
using System.Security.Cryptography;

namespace NorvaTor.Core.Negocio
{

    public class AdministradorComun
    {
        /// <summary>
        /// Created on first access to Instance under padlock, so concurrent first callers share one
        /// object.
        /// </summary>
        private static AdministradorComun instance = null;
        private static readonly object padlock = new object();
        public bool PagoEnProceso { get; set; }
        /// <summary>
        /// Invoked by the PaisActual setter with the new country id, and only when the stored
        /// country actually changes.
        /// </summary>
        public Action<string> CambioPais;
        /// <summary>
        /// Created lazily on first use by ObtenerToken or ValidarVersion, then reused.
        /// </summary>
        ServicioConfiguracion servicioConfiguracion;
        CBRepositorio repositorio;
        ServicioDescargaDocumentos servicioDescargaDocumentos;
        /// <summary>
        /// Invoked by GuardarDocumentos only after a new Parametros document has been stored.
        /// </summary>
        public Action BorrarCahe;
        public PagoGlobal pagoActual { get; set; }

        public static AdministradorComun Instance
        {
            get
            {
                lock (padlock)
                {
                    // Every access to Instance clears the last error, including internal ones such
                    // as MenuLateralZalvazo. A message set by ValidarVersion must therefore be
                    // read from the static property before anything touches Instance again.
                    UltimoMensajeError = string.Empty;
                    if (instance == null)
                    {
                        instance = new AdministradorComun();
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// Derived from PaisActualNumerico: 2 (country "US") gives "USA", and any other country
        /// falls back to the Mexico name.
        /// </summary>
        public string NombrePaisActual
        {
            get
            {
                if (PaisActualNumerico == 2)
                {
                    return "USA";
                }

                return "MÉXICO";
            }
        }

        /// <summary>
        /// In the debug configuration the documents base comes from local configuration; otherwise
        /// a fixed production base is used. It is evaluated once, when the singleton is built.
        /// </summary>
        public string UrlDocumentos = ConfiguracionLocal.Instance.Configuracion.Debug
                ? ConfiguracionLocal.Instance.Configuracion.UrlDocumentos
                : "http://cdn-imgmoviles.example/Produccion/DOCUMENTOS/";

        /// <summary>
        /// Url logo splash y loguin
        /// </summary>
        public static string imgCouchURL = ConfiguracionLocal.Instance.Configuracion.Debug
                ? ConfiguracionLocal.Instance.Configuracion.UrlImagenes
                : "http://cdn-imgmoviles.example/Produccion/";

        /// <summary>
        /// The instance URLs below are built from the static imgCouchURL, which is initialized
        /// before any instance exists. Each one is the debug or production image base plus a
        /// folder.
        /// </summary>
        public string urlLogin = imgCouchURL + "LOGIN/";

        public string urlImagenMEDIUM = imgCouchURL + "IMAGENES/MEDIUM/";

        public string urlBanners = imgCouchURL + "BANNERS/";

        public string urlImagenSMALL = imgCouchURL + "IMAGENES/SMALL/";

        /// <summary>
        /// The trailing L is part of the prefix, so an appended file name follows a literal L.
        /// </summary>
        public string urlImagenLARGE = imgCouchURL + "IMAGENES/LARGE/L";

        /// <summary>
        /// Chosen the same way as UrlDocumentos, but from its own configured key in debug.
        /// </summary>
        public string ImagenesPromo = ConfiguracionLocal.Instance.Configuracion.Debug
                ? ConfiguracionLocal.Instance.Configuracion.UrlImagenesPromociones
                : "http://cdn-img.example/ProduccionMovil/Promociones/";


        /// <summary>
        /// Backing list for ListaNotificaciones; the getter replaces a null value with a fresh
        /// empty list.
        /// </summary>
        List<NotificacionModel> listaNotificaciones = new List<NotificacionModel>();

        /// <summary>
        /// Private, so Instance is the only way to obtain the object. The configuration service is
        /// not created here but lazily by ObtenerToken or ValidarVersion.
        /// </summary>
        AdministradorComun()
        {
            repositorio = CBRepositorio.Instance;
            servicioDescargaDocumentos = new ServicioDescargaDocumentos();
        }


        /// <summary>
        /// Setting null is allowed; the next read stores and returns a new empty list, so readers
        /// never see null.
        /// </summary>
        public List<NotificacionModel> ListaNotificaciones
        {
            get
            {
                if (listaNotificaciones == null)
                {
                    return listaNotificaciones = new List<NotificacionModel>();
                }

                return listaNotificaciones;
            }
            set
            {
                listaNotificaciones = value;
            }
        }


        /// <summary>
        /// Plataforma en donde se ejecuta la aplicacion IPhone o Droid
        /// </summary>
        public IConfiguracionPlataforma Plataforma { get; set; }

        /// <summary>
        /// Each read goes to the repository for the "Token" document instead of caching it. The
        /// setter silently ignores null tokens and tokens without Valor, so the stored token cannot
        /// be cleared through this property.
        /// </summary>
        public Token TokenActual
        {
            get
            {
                return repositorio.GetDocument<Token>("Token", true);
            }
            set
            {
                var tokenGdl = value;
                if (tokenGdl != null && tokenGdl.Valor != null)
                {
                    repositorio.SetDocument(tokenGdl);
                }
            }
        }

        /// <summary>
        /// Propiedad que obtiene siempre el último mensaje de error, esta propiedad se limpia constantemente
        /// </summary>
        public static String UltimoMensajeError { get; private set; }

        /// <summary>
        /// Obtiene los paises de Zalvazo
        /// </summary>
        public DocumentoPaisesDto PaisesZalvazo
        {
            get
            {
                // Read straight from the repository on each access, with no download fallback,
                // unlike ParametrosGenerales.
                return CBRepositorio.Instance.GetDocument<DocumentoPaisesDto>("Paises", true);
            }
        }

        /// <summary>
        /// Obtiene el Menu Lateral
        /// </summary>
        public DocumentoMenuLateral MenuLateralZalvazo
        {
            get
            {
                // The document id is built by formatting TiposDocumentos.MenuLateral with "2" for
                // country "US" and "1" otherwise, matching PaisActualNumerico.
                string tipoArchivoPais = String.Format(TiposDocumentos.MenuLateral, Instance.PaisActual == "US" ? "2" : "1");

                var menu = CBRepositorio.Instance.GetDocument<DocumentoMenuLateral>(tipoArchivoPais, true);
                return menu;
            }
        }

        /// <summary>
        /// Returns a new item on every access. Its titles are keyed by "1" and "2", the same codes
        /// CodigoLenguajeActual returns, and idMenu equals Seccion followed by ItemId.
        /// </summary>
        public EstructuraItem ItemRecordatorio
        {
            get
            {
                return new EstructuraItem()
                {
                    Id = null,
                    Type = null,
                    Seccion = "recordatorios",
                    Titulo = new List<EstructuraItem.TituloDto>()
                    {
                        new EstructuraItem.TituloDto(){Idioma="1",Traduccion="RECORDATORIOS" },
                        new EstructuraItem.TituloDto(){Idioma="2",Traduccion="REMINDERS" }
                    },
                    Collapsed = true,
                    ItemId = "recordatorios",
                    TipoAutenticacion = 0,
                    Nivel = 0,
                    Imagen = null,
                    Visible = true,
                    Md5 = null,
                    Selected = false,
                    TerminoIndexar = false,
                    Productos = null,
                    idMenu = "recordatoriosrecordatorios",
                    DetalleCarrusel = null,
                    DetalleSeccion = null,
                    Items = null,
                    Parent = null
                };
            }
        }

        public string TokenNotificaciones { get; set; }

        public DocumentoParametrosDto ParametrosGenerales
        {
            get
            {
                // When the stored document is missing or has no Parametros list, GuardarDocumentos
                // is started for "Parametros" and Result blocks the caller until that task ends; a
                // failed task gives null. ObtenerValorDeParametros reads this property on every
                // call, so the first lookup on an empty store pays for the download.
                var parametros = repositorio.GetDocument<DocumentoParametrosDto>("Parametros", true);
                if (parametros?.Parametros == null)
                {
                    var respuesta = GuardarDocumentos<DocumentoParametrosDto>("Parametros", 1, true);
                    return respuesta.Result;
                }

                return parametros;
            }
        }

        /// <summary>
        /// Backed by the "AppSettings" document and fetched from the repository on every read.
        /// CurrentLanguage, PaisActual and ZonaPreciosActual do a read-modify-write through it. The
        /// setter ignores null values.
        /// </summary>
        public AppSettings AppSettings
        {
            get
            {
                AppSettings currentAppSettings = repositorio.GetDocument<AppSettings>("AppSettings", true);
                return currentAppSettings;
            }
            set
            {
                if (value != null)
                {
                    repositorio.SetDocument(value);
                }
            }
        }

        /// <summary>
        /// Gives "1" only for Spanish ("es", which is also the default when no language is stored);
        /// any other language code gives "2".
        /// </summary>
        public string CodigoLenguajeActual
        {
            get
            {
                if (CurrentLanguage != "es")
                {
                    return "2";
                }
                else
                {
                    return "1";
                }
            }
        }

        public Task<DocumentoIdiomasDto> ListaDeIdiomas
        {
            get
            {
                // Each access starts a new GuardarDocumentos task for "Idiomas", with checksum
                // validation.
                return GuardarDocumentos<DocumentoIdiomasDto>("Idiomas", 1, true);
            }
        }
        public string CurrentLanguage
        {
            get
            {
                // Falls back to "es" when there are no settings or no stored language.
                AppSettings currentAppSettings = AppSettings;
                if (currentAppSettings == null || currentAppSettings.lenguaje == null)
                    return "es";
                else
                    return currentAppSettings == null ? null : currentAppSettings.lenguaje;
            }
            set
            {
                // In Mexico (PaisActualNumerico 1) the stored language is forced to "es" whatever
                // value is given; only outside Mexico is the value itself saved. AppSettings must
                // already exist, since its field is written directly.
                AppSettings appSettings = AppSettings;
                appSettings.lenguaje = PaisActualNumerico == 1 ? "es" : value;
                AppSettings = appSettings;
            }
        }

        public string PaisActual
        {
            get
            {
                AppSettings currentAppSettings = AppSettings;
                // Defaults to "MX" when no settings or no country are stored.
                return currentAppSettings?.countryId ?? "MX";
            }
            set
            {
                // Accepts numeric codes as well as country ids: "2" becomes "US", "1" becomes
                // "MX", and anything else is stored as given.
                value = value == "1" || value == "2" ? value == "2" ? "US" : "MX" : value;
                AppSettings currentAppSettings = AppSettings;
                // Only an actual change is saved and announced through CambioPais, so setting the
                // same country twice raises no event.
                if (currentAppSettings?.countryId != value)
                {
                    currentAppSettings.countryId = value;
                    AppSettings = currentAppSettings;

                    if (CambioPais != null)
                    {
                        CambioPais(value);
                    }
                }

                // The price zone is adjusted even when the country did not change. Switching to
                // "US" always forces the USA default matrix. In Mexico, only a zone still equal to
                // the USA default is replaced with the Mexico default, so a custom Mexican zone is
                // kept.
                if (currentAppSettings.countryId == "US")
                {
                    ZonaPreciosActual = ObtenerValorDeParametros("MatrizPreciosDefaultUSA");
                }
                else
                {
                    if (ZonaPreciosActual == ObtenerValorDeParametros("MatrizPreciosDefaultUSA"))
                    {
                        ZonaPreciosActual = ObtenerValorDeParametros("MatrizPreciosDefaultMX");
                    }
                }
            }
        }

        /// <summary>
        /// Gives 2 for "US" and 1 for every other country, including the "MX" default.
        /// </summary>
        public int PaisActualNumerico
        {
            get
            {

                if (PaisActual == "US")
                {
                    return 2;
                }
                else { return 1; }
            }

        }

        /// <summary>
        /// Both values are read from Parametros and are empty strings when the parameter is
        /// missing.
        /// </summary>
        public string ClaveCallCenterNacional => ObtenerValorDeParametros("ClaveCallCenterNacional");
        public string ClaveCallCenterInternacional => ObtenerValorDeParametros("ClaveCallCenterInternacional");
        // TipoEnvioId que CatalogoActivity registra por omisión, como FragmentLogin: "1" a las UDN de call center, "2" a las demás
        public string TipoEnvioEntregaDomicilio => "2";
        public string TipoEnvioEnTienda => "1";
        /// <summary>
        /// Null when no user is signed in.
        /// </summary>
        public string UdnPredeterminada => AdministradorUsuarios.Instance.UsuarioActual?.NombreUdnCliente;

        public string ZonaPreciosActual
        {
            get
            {
                AppSettings currentAppSettings = AppSettings;

                // In Mexico, a stored zone equal to the USA default is rewritten to the Mexico
                // default before reading, so this getter can write AppSettings as a side effect.
                if (currentAppSettings?.zonaPrecios != null && PaisActualNumerico == 1)
                {
                    if (currentAppSettings?.zonaPrecios == ObtenerValorDeParametros("MatrizPreciosDefaultUSA"))
                        ZonaPreciosActual = ObtenerValorDeParametros("MatrizPreciosDefaultMX");
                }

                string zonaPre = AppSettings?.zonaPrecios;

                // With no stored zone, the country's default matrix is returned without being
                // saved.
                if (zonaPre == null)
                {
                    zonaPre = PaisActualNumerico == 1 ? ObtenerValorDeParametros("MatrizPreciosDefaultMX") : ObtenerValorDeParametros("MatrizPreciosDefaultUSA");
                }
                return zonaPre;
            }
            set
            {
                AppSettings appSettings = AppSettings;
                appSettings.zonaPrecios = value;
                AppSettings = appSettings;
            }
        }

        /// <summary>
        /// Only meaningful in Mexico: "1" for the default Mexico matrix and "2" for any other zone.
        /// Outside Mexico the result is an empty string.
        /// </summary>
        public string ZonaPreciosNumerico
        {
            get
            {
                if (PaisActualNumerico == 1)
                {
                    if (ZonaPreciosActual == ObtenerValorDeParametros("MatrizPreciosDefaultMX"))
                    {
                        return "1";
                    }
                    return "2";
                }

                return "";
            }
        }

        /// <summary>
        /// Signed-out users see only general promotions. Signed-in users also see non-general
        /// promotions when one of their ClavesUDN equals the user's UdnCliente. Any exception, such
        /// as a null list or null ClavesUDN, is logged and null is returned instead of a list.
        /// </summary>
        public List<PromocionalDto> ObtenerPromocionesFiltradas(List<PromocionalDto> listPromocion)
        {
            try
            {
                if (!AdministradorUsuarios.Instance.Autenticado)
                {
                    listPromocion = listPromocion.Where(z => z.EsGeneral).ToList();
                }
                else
                {
                    listPromocion = listPromocion.Where(z => z.ClavesUDN.Count(c => c == Negocio.AdministradorUsuarios.Instance.UsuarioActual.UdnCliente) > 0 || z.EsGeneral).ToList();
                }

                return listPromocion;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Reads the application id, business center and the two platform credentials from
        /// Parametros; iOS uses the NorvaTorIOS parameters and any other platform uses the CyvoMex
        /// ones. On success the token is saved through TokenActual under id "Token". Failures are
        /// logged, not thrown: the service response is returned even when it held no token, and
        /// null comes back only if the call itself failed. A missing application parameter yields
        /// an empty string, which makes int.Parse throw and ends in that null result.
        /// </summary>
        public async Task<DtoTokenRespuesta> ObtenerToken(Enumerados.PlataformaMovil plataforma, string version)
        {
            DtoTokenRespuesta respuesta = null;

            try
            {
                servicioConfiguracion = servicioConfiguracion ?? new ServicioConfiguracion();
                respuesta = await servicioConfiguracion.ObtenerTokenAutenticacion(int.Parse(ObtenerValorDeParametros("CentinelaAplicacionNorvaTor")),
                                                                                    ObtenerValorDeParametros("IdCentroNegocioAplicacion"),
                                                                                    ObtenerValorDeParametros(plataforma == Enumerados.PlataformaMovil.iOS
                                                                                    ? "CentinelaNorvaTorIOS"
                                                                                    : "CentinelaCyvoMex"),
                                                                                    ObtenerValorDeParametros(plataforma == Enumerados.PlataformaMovil.iOS
                                                                                    ? "CentinelaCifradoNorvaTorIOS"
                                                                                    : "CentinelaCifradoCyvoMex"),
                                                                                    version);

                if (respuesta?.ObtenerTokenAutenticacionResult?.TokenAutenticacion != null)
                {
                    TokenActual = new Token { Valor = respuesta.ObtenerTokenAutenticacionResult.TokenAutenticacion, Id = "Token", Type = "Token" };

                    return respuesta;
                }
                else
                {
                    throw new Exception("Error al procesar la solicitud");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return respuesta;
        }

        public delegate void DelegateMostrarMensaje(string tipoArchivo, IDocBase tipo, int numeroArchivo = 1, bool necesitaValidar = true);
        /// <summary>
        /// Raised by ValidarDescargaGZ when no copy can be fetched or found; the document argument
        /// is then null and the remaining arguments take their defaults.
        /// </summary>
        public event DelegateMostrarMensaje DelegateEventMostrarMensaje1;

        /// <summary>
        /// Unsubscribes every handler in the invocation list one by one, leaving the event empty.
        /// </summary>
        public void removerDelegados()
        {
            if (DelegateEventMostrarMensaje1 != null)
            {
                foreach (var del in DelegateEventMostrarMensaje1?.GetInvocationList())
                {
                    DelegateEventMostrarMensaje1 -= del as DelegateMostrarMensaje;
                }
            }
        }
        /// <summary>
        /// When ValidateConexionInternet.internet is set, the whole GuardarDocumentos path runs
        /// inside this task and is waited on through Result. Otherwise the stored copy is returned
        /// if there is one. If there is none, DelegateEventMostrarMensaje1 subscribers are notified
        /// and null is returned.
        /// </summary>
        public Task<T> ValidarDescargaGZ<T>(string tipoArchivo,int numeroArchivo = 1, bool necesitaValidar = true) where T : class, IDocBase, IDocumentosMd5, new()
        {
            return Task.Run(() => 
            {
                if (ValidateConexionInternet.internet)
                {
                    var result = GuardarDocumentos<T>(tipoArchivo, numeroArchivo, necesitaValidar);
                    return result.Result;
                }
                else
                {
                    var documento = CBRepositorio.Instance.GetDocument<T>(tipoArchivo, true);
                    if (documento != null)
                        return documento;
                    DelegateEventMostrarMensaje1?.Invoke(tipoArchivo, documento);
                    return default(T);
                }
                    
            });
        }

        /// <summary>
        /// Any failure, including a missing Parametros document or an unknown id (FirstOrDefault
        /// gives null), is logged and turned into an empty string. Callers must therefore treat ""
        /// as an absent parameter.
        /// </summary>
        public string ObtenerValorDeParametros(string idParametro)
        {
            try
            {
                var parametro = ParametrosGenerales.Parametros.FirstOrDefault(x => x.IdParametro == idParametro);
                return parametro.Valor;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorComun: " + ex.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// The user type comes from LoginType, and a null menu gives an empty list. RecorrerMenu
        /// assigns icons and filters items for that type. Then the login entry is dropped for
        /// signed-in users and the logout entry for signed-out ones. Only the first matching
        /// top-level item is removed; nested items are not searched.
        /// </summary>
        public List<EstructuraItem> DibujarMenu(DocumentoMenuLateral menu)
        {
            Enumerados.TipoUsuario tipoUsuario = (Enumerados.TipoUsuario)Negocio.AdministradorUsuarios.Instance.LoginType;
            List<EstructuraItem> _listaMenu = new List<EstructuraItem>();

            _listaMenu = menu?.Estructura ?? _listaMenu;

            if (menu != null)
            {
                if (AdministradorUsuarios.Instance.Autenticado)
                {
                    _listaMenu = RecorrerMenu(_listaMenu, tipoUsuario);

                    if (_listaMenu.Count > 0)
                    {
                        if (_listaMenu.Exists(x => x.ItemId == "iniciar_sesion"))
                        {
                            _listaMenu.RemoveAt(_listaMenu.FindIndex(x => x.ItemId == "iniciar_sesion"));
                        }
                    }
                }
                else
                {
                    _listaMenu = RecorrerMenu(_listaMenu, tipoUsuario);
                    if (_listaMenu.Count > 0)
                    {
                        if (_listaMenu.Exists(x => x.ItemId == "cerrar_sesion"))
                        {
                            _listaMenu.RemoveAt(_listaMenu.FindIndex(x => x.ItemId == "cerrar_sesion"));
                        }
                    }
                }
            }

            return _listaMenu;
        }

        /// <summary>
        /// Compares a day, month and year against the signed-in user's birth date. The birth day
        /// and month are zero-padded to two digits; the inputs are padded only when both are
        /// non-empty. Example: a birth date of 5 March 1990 gives "05" and "03", so inputs "5",
        /// "3", "1990" are padded and match. The year is compared as plain number text. Requires a
        /// current user with client data.
        /// </summary>
        public bool ChecarFecha(string dia, string mes, string anio)
        {
            var x = AdministradorUsuarios.Instance.UsuarioActual;

            int DiaNAci = x.Datos.DatosCliente.FechaNacimiento.Day;
            int MesNAci = x.Datos.DatosCliente.FechaNacimiento.Month;
            int AnioNaci = x.Datos.DatosCliente.FechaNacimiento.Year;
            var MesNAciCompara = MesNAci < 10 ? "0" + MesNAci : MesNAci.ToString();
            var DiaNaciCompara = DiaNAci < 10 ? "0" + DiaNAci : DiaNAci.ToString();

            if (dia != "" && mes != "")
            {
                dia = dia.Length < 2 ? "0" + dia : dia;
                mes = mes.Length < 2 ? "0" + mes : mes;
            }

            if ((DiaNaciCompara == dia) && (MesNAciCompara == mes) && (AnioNaci.ToString() == anio))
                return true;

            return false;
        }

        /// <summary>
        /// Works on the given items in place. The icon switch runs for every item in the list,
        /// visible or not, and "promos" is forced visible before filtering. Items are then kept by
        /// TipoAutenticacion: Estrella keeps any value of 0 or more, OtroAutenticado keeps 0 or 1,
        /// and SinAutenticar keeps only 0. Each kept item must also be Visible. Any other user type
        /// gets an empty list.
        /// </summary>
        List<EstructuraItem> RecorrerMenu(List<EstructuraItem> list, Enumerados.TipoUsuario tipoUsuario)
        {
            List<EstructuraItem> menu = new List<EstructuraItem>();

            foreach (EstructuraItem component in list)
            {
                Console.WriteLine(component.ItemId);
                switch (component.ItemId)
                {
                    case "inicio":
                        component.Imagen = "ic_home.png";
                        break;
                    case "productos":
                        component.Imagen = "baseline_grade_black_24.png";
                        break;
                    case "estilovida":
                        component.Imagen = "ic_book.png";
                        break;
                    case "bolsacpras":
                        component.Imagen = "ic_bolsaBlack.png";
                        break;
                    case "datos_pers":
                        component.Imagen = "ic_account_circle.png";
                        break;
                    case "consultas":
                        component.Imagen = "ic_assignment.png";
                        break;
                    case "listadeseos":
                        component.Imagen = "ic_favorite.png";
                        break;
                    case "mis_clientes":
                        component.Imagen = "ic_perm_contact_calendar.png";
                        break;
                    case "sucursales":
                        component.Imagen = "ic_store_black.png";
                        break;
                    case "ayuda":
                        component.Imagen = "ic_help.png";
                        break;
                    case "cerrar_sesion":
                        component.Imagen = "ic_exit_to_app.png";
                        break;
                    case "iniciar_sesion":
                        component.Imagen = "ic_exit_to_app.png";
                        break;
                    case "promos":
                        component.Imagen = "ic_promo.png";
                        component.Visible = true;
                        break;
                    case "recordatorios":
                        component.Imagen = "ic_perm_contact_calendar.png";
                        break;
                    case "precios":
                        component.Imagen = "ic_precios.png";
                        break;
                    case "premia":
                        component.Imagen = "ic_premia.png";
                        break;
                    case "membresia":
                        component.Imagen = "ic_membresia.png";
                        break;
                }
            }

            // Children of a kept item are filtered by the same rules recursively, which also sets
            // their icons. The filtered list replaces Items on the original object, so the source
            // menu document changes too.
            if (tipoUsuario == Enumerados.TipoUsuario.Estrella)
            {
                foreach (EstructuraItem component in list)
                {
                    if (component.Items?.Count > 0 && component.TipoAutenticacion >= 0 && component.Visible)
                    {
                        component.Items = RecorrerMenu(component.Items, Enumerados.TipoUsuario.Estrella);
                        menu.Add(component);
                    }
                    else if (component.TipoAutenticacion >= 0 && component.Visible)
                    {
                        menu.Add(component);
                    }
                }
            }
            else if (tipoUsuario == Enumerados.TipoUsuario.OtroAutenticado)
            {
                foreach (EstructuraItem component in list)
                {
                    if (component.Items?.Count > 0)
                    {
                        if (component.TipoAutenticacion == 0 || component.TipoAutenticacion == 1)
                        {
                            if (component.Visible)
                            {
                                // A qualifying parent with children is added here and skipped by
                                // continue; without continue, the check below would add it a
                                // second time.
                                component.Items = RecorrerMenu(component.Items, Enumerados.TipoUsuario.OtroAutenticado);
                                menu.Add(component);
                                continue;
                            }
                        }
                    }
                    if (component.TipoAutenticacion == 0 || component.TipoAutenticacion == 1)
                    {
                        if (component.Visible)
                        {
                            menu.Add(component);
                        }
                    }
                }
            }
            else if (tipoUsuario == Enumerados.TipoUsuario.SinAutenticar)
            {
                foreach (EstructuraItem component in list)
                {
                    if (component.Items?.Count > 0 && component.TipoAutenticacion == 0 && component.Visible)
                    {
                        component.Items = RecorrerMenu(component.Items, Enumerados.TipoUsuario.SinAutenticar);
                        menu.Add(component);
                    }
                    else if (component.TipoAutenticacion == 0 && component.Visible)
                    {
                        menu.Add(component);
                    }
                }
            }

            return menu;
        }

        /// <summary>
        /// Reads the four payment switches from country-specific parameters, with an "MX" or "USA"
        /// suffix. A missing or non-boolean value makes TryParse give false, so a method is off
        /// unless its parameter parses as true. The result always has the same four keys.
        /// </summary>
        public Dictionary<string, bool> ValidarFormasPagoActivasPais()
        {
            bool boolActivoPPal = false;
            bool boolActivoTarjeta = false;
            bool boolActivoOxxoPay = false;
            bool boolActivoVolana = false;
            Dictionary<string, bool> lstResultado = new Dictionary<string, bool>();

            if (PaisActualNumerico == 1)
            {
                bool.TryParse(this.ObtenerValorDeParametros("ActivoPagoPPalMX"), out boolActivoPPal);
                bool.TryParse(this.ObtenerValorDeParametros("ActivoPagoTarjetaMX"), out boolActivoTarjeta);
                bool.TryParse(this.ObtenerValorDeParametros("ActivoPagoOxxoPayMX"), out boolActivoOxxoPay);
                bool.TryParse(this.ObtenerValorDeParametros("ActivoPagoVolanaMX"), out boolActivoVolana);
            }
            else
            {
                bool.TryParse(this.ObtenerValorDeParametros("ActivoPagoPPalUSA"), out boolActivoPPal);
                bool.TryParse(this.ObtenerValorDeParametros("ActivoPagoTarjetaUSA"), out boolActivoTarjeta);
                bool.TryParse(this.ObtenerValorDeParametros("ActivoPagoOxxoPayUSA"), out boolActivoOxxoPay);
                bool.TryParse(this.ObtenerValorDeParametros("ActivoPagoVolanaUSA"), out boolActivoVolana);
            }

            lstResultado.Add("boolActivoPayPal", boolActivoPPal);
            lstResultado.Add("boolActivoTarjeta", boolActivoTarjeta);
            lstResultado.Add("boolActivoVolana", boolActivoVolana);
            lstResultado.Add("boolActivoOxxoPay", boolActivoOxxoPay);

            return lstResultado;
        }

        /// <summary>
        /// Fetches the document's checksum text with ObtenerArchivo (flag true) and trims it.
        /// Returns an empty string when it equals the stored Md5, and the new checksum when it
        /// differs or no copy is stored. Returns null when nothing came back or an error occurred.
        /// GuardarDocumentos relies on these three outcomes: null skips the download, empty means
        /// up to date, and anything else is the checksum to expect.
        /// </summary>
        public async Task<string> ValidarMD5<T>(string idDocumento) where T : class, IDocBase, IDocumentosMd5, new()
        {
            try
            {
                var doc = repositorio.GetDocument<T>(idDocumento, true);

                var response = await servicioDescargaDocumentos.ObtenerArchivo(idDocumento, true, 3);

                if (response != null)
                {
                    string documentoMd5 = Encoding.UTF8.GetString(response, 0, response.Length).Trim();

                    if (doc != null)
                    {
                        if (documentoMd5 == doc.Md5)
                            return string.Empty;
                        return documentoMd5;
                    }

                    return documentoMd5;
                }


            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error en AdministradorComun --> ValidarMD5: " + ex.Message);

            }

            return null;
        }
        /// <summary>
        /// Runs on a worker thread; failures are logged and give null rather than a faulted task.
        /// With validation, a null checksum result skips straight to the stored copy. A download
        /// happens when the checksum changed, when a "Cate_" document has not finished indexing, or
        /// when "Parametros" has no list. Without validation, validarMD5 stays empty and documento
        /// stays null, so only the "Parametros" rule can start a download and other ids just return
        /// the stored copy.
        /// </summary>
        public Task<T> GuardarDocumentos<T>(string tipoArchivo, int numeroArchivo = 1, bool necesitaValidar = true) where T : class, IDocBase, IDocumentosMd5, new()
        {
            return Task.Run<T>(async () =>
            {
                try
                {
                    var obtenerDocumento = default(T);

                    var validarMD5 = string.Empty;
                    if (necesitaValidar)
                    {

                        validarMD5 = await ValidarMD5<T>(tipoArchivo);
                    }

                    if (!necesitaValidar || validarMD5 != null)
                    {
                        // A blank id skips all downloads and returns the repository lookup for it;
                        // a null id throws and ends in the null result.
                        if (!string.IsNullOrEmpty(tipoArchivo.Trim()))
                        {
                            T documento = default(T);
                            if (necesitaValidar)
                                documento = repositorio.GetDocument<T>(tipoArchivo, true);

                            DocumentoParametrosDto documentoParametrosDto = null;

                            // For "Parametros" with an unchanged or unvalidated checksum, the
                            // stored document is checked for an empty parameter list, which forces
                            // a fresh download.
                            if (tipoArchivo == "Parametros" && string.IsNullOrEmpty(validarMD5))
                            {
                                documentoParametrosDto = repositorio.GetDocument<DocumentoParametrosDto>(tipoArchivo, true);
                            }

                            if (!string.IsNullOrEmpty(validarMD5) || (documento?.TerminoIndexar == false & tipoArchivo?.Contains("Cate_") == true)
                                                                        || (tipoArchivo == "Parametros" && documentoParametrosDto?.Parametros == null))
                            {
                                var stopwatch = new Stopwatch();

                                stopwatch.Start();
                                var response = await servicioDescargaDocumentos.ObtenerArchivo(tipoArchivo, false, 3);
                                stopwatch.Stop();
                                // Whole seconds by integer division, so 2500 ms logs "2:2500".
                                var totalSegundos = stopwatch.ElapsedMilliseconds / 1000;
                                System.Console.WriteLine("TIEMPO TOTAL: " + totalSegundos.ToString() + ":" + stopwatch.ElapsedMilliseconds.ToString());


                                if (response != null)
                                {
                                    string md5Completo = null;

                                    if (necesitaValidar)
                                    {
                                        md5Completo = obtenerMd5DeArchivo(response);
                                    }

                                    // The download is kept when not validating, when nothing was
                                    // stored, when its hash equals the expected checksum, or when
                                    // indexing was not finished. Otherwise the bytes are dropped
                                    // and the stored copy is returned. The comparison is exact, so
                                    // the checksum text must have the lowercase hex form that
                                    // obtenerMd5DeArchivo produces.
                                    if (!necesitaValidar || documento == null || md5Completo == validarMD5 || documento.TerminoIndexar == false)
                                    {
                                        var archivoDesdeJson = UtileriaGZip.BytesAJSon(response);
                                        response = null;

                                        if (!string.IsNullOrEmpty(archivoDesdeJson.Trim()) && numeroArchivo > 0)
                                        {
                                            // The decompressed text holds JSON sections separated
                                            // by this marker. numeroArchivo picks the document
                                            // section, 1-based and guarded by numeroArchivo > 0
                                            // above (numeroArchivo 1 reads index 0). Carrusel_ and
                                            // Cate_ files carry their product list in the last
                                            // section.
                                            var archivoJsonCadenas = System.Text.RegularExpressions.Regex.Split(archivoDesdeJson, "------------->");
                                            archivoDesdeJson = null;

                                            if (tipoArchivo.Contains("menu_") && documento != null)
                                            {
                                                // For a "menu_" document that already had a stored
                                                // copy, a new cancellation source is placed on
                                                // AdministradorProductos, and the first section is
                                                // checked in the background for deleted categories.
                                                // This method does not wait for that check.
                                                AdministradorProductos.Instance.TokenCancelacionBorrarSubCategorias = new CancellationTokenSource();
                                                Task.Run(() =>
                                                {
                                                    AdministradorProductos.Instance.ValidarProductosCategoriasBorradas(tipoArchivo, archivoJsonCadenas.FirstOrDefault());
                                                }, AdministradorProductos.Instance.TokenCancelacionBorrarSubCategorias.Token);
                                            }

                                            if (!tipoArchivo.Contains("Cate_"))
                                            {
                                                // Non-"Cate_" documents are stored only when the
                                                // checksum changed or for "Parametros". The stored
                                                // Md5 becomes the expected checksum, which is empty
                                                // when not validating. A missing Id or Type is
                                                // filled with the document id that later reads use.
                                                if (validarMD5 != string.Empty || tipoArchivo == "Parametros")
                                                {                                                
                                                    var archivoCategoria = JsonConvert.DeserializeObject<T>(archivoJsonCadenas[numeroArchivo - 1]);
                                                    if (archivoCategoria != null)
                                                    {
                                                        archivoCategoria.Md5 = validarMD5;
                                                        if (string.IsNullOrEmpty(archivoCategoria.Id)|| string.IsNullOrEmpty(archivoCategoria.Type))
                                                        {
                                                            archivoCategoria.Id = tipoArchivo;
                                                            archivoCategoria.Type = tipoArchivo;
                                                        }
                                                        repositorio.SetDocument(archivoCategoria);
                                                        obtenerDocumento = repositorio.GetDocument<T>(tipoArchivo, true);

                                                        if(tipoArchivo == "Parametros")
                                                        {
                                                            BorrarCahe?.Invoke();
                                                        }

                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // For "Cate_" only a stub with Id, Type and Md5 is
                                                // stored, and only when the checksum changed; its
                                                // products go to the Lucene index below.
                                                if (validarMD5 != string.Empty)
                                                {
                                                    var archivoBase = new T { Id = tipoArchivo, Type = tipoArchivo, Md5 = validarMD5 };
                                                    repositorio.SetDocument(archivoBase);
                                                    obtenerDocumento = repositorio.GetDocument<T>(tipoArchivo, true);
                                                }
                                            }

                                            if (tipoArchivo.Contains("Carrusel_") || tipoArchivo.Contains("Cate_"))
                                            {
                                                if (archivoJsonCadenas.Length != 0)
                                                {
                                                    var productosNuevosCarrusel = AdministradorProductos.Instance;
                                                    // The last section is read as the product list and
                                                    // kept on the shared AdministradorProductos with its
                                                    // count and a new cancellation source. A later call
                                                    // therefore replaces the list and token that earlier
                                                    // background work refers to.
                                                    productosNuevosCarrusel.ProductosAnteriores = JsonConvert.DeserializeObject<List<Producto>>(archivoJsonCadenas[archivoJsonCadenas.Length - 1]);

                                                    productosNuevosCarrusel.ContadorProductos = productosNuevosCarrusel.ProductosAnteriores.Count;
                                                    productosNuevosCarrusel.TokenCancelacion = new CancellationTokenSource();

                                                    // The index build runs in the background, with the
                                                    // third argument true only when the checksum
                                                    // changed. On completion its callback saves the
                                                    // document through LuceneRepositorio. This method
                                                    // returns without waiting.
                                                    if (!string.IsNullOrEmpty(validarMD5))
                                                    {
                                                        Task.Run(() =>
                                                        {
                                                            productosNuevosCarrusel.ConstruirLuceneProductos(productosNuevosCarrusel.ProductosAnteriores, productosNuevosCarrusel.TokenCancelacion.Token, true, tipoArchivo, () =>
                                                            {
                                                                LuceneRepositorio.Instance.GuardarDocumentoCouch<T>(tipoArchivo);
                                                            });
                                                        }, productosNuevosCarrusel.TokenCancelacion.Token);
                                                    }
                                                    else
                                                    {
                                                        Task.Run(() =>
                                                        {
                                                            productosNuevosCarrusel.ConstruirLuceneProductos(productosNuevosCarrusel.ProductosAnteriores, productosNuevosCarrusel.TokenCancelacion.Token, false, tipoArchivo, () =>
                                                            {
                                                                LuceneRepositorio.Instance.GuardarDocumentoCouch<T>(tipoArchivo);
                                                            });
                                                        }, productosNuevosCarrusel.TokenCancelacion.Token);
                                                    }
                                                }
                                            }
                                            archivoJsonCadenas = null;

                                            // A freshly stored document is returned; otherwise
                                            // execution falls through to a plain repository read.
                                            if (obtenerDocumento != null)
                                                return obtenerDocumento;
                                        }
                                    }
                                }
                            }

                            return repositorio.GetDocument<T>(tipoArchivo, true);
                        }

                    }

                    return repositorio.GetDocument<T>(tipoArchivo, true);

                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en AdministradorComun --> GuardarDocumentos: " + ex.Message);

                }

                return null;
            });
        }

        /// <summary>
        /// An empty version gives null without calling the service, and a null response also gives
        /// null. A Valid response is returned. An Invalid one stores its message in
        /// UltimoMensajeError; it and any other status or failure end as null after logging.
        /// </summary>
        public async Task<ValidarVersionRespuestaDto> ValidarVersion(int idAplicacion, Enumerados.PlataformaMovil plataforma, string version)
        {
            try
            {
                if (!string.IsNullOrEmpty(version))
                {
                    servicioConfiguracion = servicioConfiguracion ?? new ServicioConfiguracion();
                    var respuesta = await servicioConfiguracion.ValidarVersion(idAplicacion, plataforma, version);

                    if (respuesta != null)
                    {
                        if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Valido)
                            return respuesta;

                        if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                        {
                            UltimoMensajeError = respuesta.MensajeProceso;
                        }

                        throw new Exception(respuesta?.MensajeProceso ?? "Error al validar versión");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorComun -> ValidarVersion: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Returns the MD5 of the bytes as lowercase hex without separators, 32 characters for the
        /// 16-byte digest, or null if hashing fails.
        /// </summary>
        string obtenerMd5DeArchivo(byte[] bytesMd5)
        {
            try
            {
                using (MD5 md5 = MD5.Create())
                {
                    var resulMD5 = BitConverter.ToString(md5.ComputeHash(bytesMd5)).Replace("-", "").Replace(Environment.NewLine, "").ToLower();
                    return resulMD5;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorComun -> obtenerMd5DeArchivo: " + ex.Message);
            }

            return null;
        }

    }
}
