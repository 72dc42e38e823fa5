/*
 * Process-wide product manager that sits between the UI layer, the remote product service and the
 * local Lucene product index. Service calls through servicioProductos mostly follow one pattern: a
 * Valido response is returned, an Invalido one stores its message in the static
 * UltimoMensajeError, and any failure is logged to the console and turned into null. Index lookups
 * prefix ids with "prod_" and go through CrearBusquedaProductos, while indexing, updating and
 * deleting are handed to LuceneRepositorio. Search results arrive gzip-compressed, are expanded to
 * JSON and mapped into Producto objects by the Deserializar helpers. Prices are taken from the
 * product zone that matches the current price zone.
 */
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.BL.Productos.Dto;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Utilerias;
using Lucene.Net.Search.Highlight;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace NorvaTor.Core.Negocio
{
    /// <summary>
    /// Singleton: the constructor is private and Instance creates the single object lazily under a
    /// lock. Besides behaviour it holds shared search and navigation state (pages, flags, last item
    /// consulted, cancellation sources) that callers read and write directly, with no
    /// synchronization beyond the Instance getter.
    /// </summary>
    public sealed class AdministradorProductos
    {
        #region Variables
        /// <summary>
        /// Created lazily in Instance; null until the first access.
        /// </summary>
        private static AdministradorProductos instance = null;
        /// <summary>
        /// Lock object for Instance; it guards creation and also serializes every Instance read,
        /// including the reset of UltimoMensajeError.
        /// </summary>
        private static readonly object padlock = new object();
        /// <summary>
        /// Client for the remote product endpoints; created once by the constructor.
        /// </summary>
        private ServicioProductos servicioProductos;
        /// <summary>
        /// Local document store used to read the saved side menu, the wish list and the shopping
        /// bag.
        /// </summary>
        private CBRepositorio repositorio;
        #endregion
        #region Propiedades

        public int ContadorProductos { get; set; }
        public Action<List<Producto>> PublicarProductos;

        public bool UltimoAgregarPila { get; set; } = false;

        public CancellationTokenSource TokenCancelacion;

        public CancellationTokenSource TokenCancelacionBorrarSubCategorias;

        public CancellationTokenSource TokenCancelacionRespaldoBolsa;

        public Action CancelarProductos;

        private List<Producto> temmProductos;

        public EstructuraItem UltimoEstructuraItemConsultado { get; set; }
        /// <summary>
        /// Every read of Instance clears UltimoMensajeError before returning, so an error message
        /// set by a failed call survives only until the next Instance access; read it straight
        /// after the failing call.
        /// </summary>
        public static AdministradorProductos Instance
        {
            get
            {
                lock (padlock)
                {
                    UltimoMensajeError = string.Empty;
                    // Both the null check and the assignment run while padlock is held, so two
                    // threads cannot create two instances.
                    if (instance == null)
                    {
                        instance = new AdministradorProductos();

                    }
                    return instance;
                }
            }
        }
        #endregion

        public Enumerados.TipoListaMostrar ListaMostrar { get; set; }

        /// <summary>
        /// Private so only Instance can construct it; binds the shared CBRepositorio singleton
        /// instead of creating a store of its own.
        /// </summary>
        private AdministradorProductos()
        {
            servicioProductos = new ServicioProductos();
            repositorio = CBRepositorio.Instance;
        }

        /// <summary>
        /// Enviamos la lista de productos hasta el momento Buscados en la Busqueda Principal o secundaria dependiendo de IsSegundaBusquedaDetalle y 
        /// codigo que busco
        /// </summary>

        public List<Producto> ProductosAnteriores { get; set; }

        public Producto UltimoProductoConsultado { get; set; }

        public string UltimaBusqueda { get; set; }

        /// <summary>
        /// Page numbers kept by callers for paging; BusquedaProductos takes its page as a parameter
        /// and sends zero or negative values as page 1.
        /// </summary>
        public int PaginaActualBusquedaPrincipal { get; set; }

        public int PaginaActualBusquedaSecundaria { get; set; }

        public bool EsBusquedaPrincipal { get; set; }

        public bool EsBusquedaSecundaria { get; set; }

        public bool EsBusquedaDetalle { get; set; }

        public bool SegundaBusquedaDetalle { get; set; }

        /// <summary>
        /// Filled by ObtenerCatalogosPorCategoria with the last successful catalog list; left
        /// unchanged when that call fails.
        /// </summary>
        public List<ItemCatalogo> ListaCatalogosConsultados { get; set; }

        public int ProductosPorPagina { get; } = 50;

        public List<Producto> ProductosBusquedaSecundaria { get; set; }

        /// <summary>
        /// Static with a private setter: written when a service response comes back with
        /// EstatusProceso.Invalido, and reset to empty by every Instance access.
        /// </summary>
        public static string UltimoMensajeError { get; private set; }

        /// <summary>
        /// Asks AdministradorComun to obtain the carousel document identified by the subcategory's
        /// carousel id and deserialize it as CarruselDto; a null subcategory or missing
        /// DetalleCarrusel passes a null id through. Exceptions are logged and yield null.
        /// </summary>
        public async Task<CarruselDto> LlenarCarrusel(EstructuraItem itemSubcategoria)
        {
            try
            {
                return await AdministradorComun.Instance.ValidarDescargaGZ<CarruselDto>(itemSubcategoria?.DetalleCarrusel?.CarruselId,
                    1, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> LlenarCarrusel: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns the products to show in a carousel. If ProductosAnteriores is already set it is
        /// used as is and the carousel's own ListaProductos is ignored; otherwise every listed id
        /// is looked up in the local index. A null carousel, an empty result or an error all give
        /// null, never an empty list.
        /// </summary>
        public async Task<List<Producto>> ObtenerProductosCarrusel(CarruselDto carrusel)
        {
            try
            {
                if (carrusel != null)
                {
                    var productos = Instance.ProductosAnteriores ?? await Instance.ObtenerProductosLuceneLista(carrusel.ListaProductos);
                    if (productos != null && productos.Count > 0)
                    {
                        return productos;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> ObtenerProductosCarrusel: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Builds carousel view models by copying the product fields one by one and attaching the
        /// prices from ObtenerPreciosPorZona as strings. Products whose base, star and consumer
        /// prices are all zero are dropped, and because ObtenerPreciosPorZona returns an all-zero
        /// zone when nothing matches, products without a usable zone are dropped too. A null list
        /// throws inside the try and yields null.
        /// </summary>
        public List<ItemProductoCarrusel> ConvertirProductosAModelo(List<Producto> listaProductos)
        {
            try
            {
                List<ItemProductoCarrusel> productosCarruselCompleto = new List<ItemProductoCarrusel>();
                foreach (var producto in listaProductos)
                {
                    var precios = ObtenerPreciosPorZona(producto);
                    // Example: a product with no zone for the current price zone and no country
                    // fallback zone gets 0/0/0 and is skipped, so the output can be shorter than
                    // the input.
                    if (precios?.PrecioBase == 0 && precios?.PrecioEsctrella == 0 && precios?.PrecioConsumidor == 0)
                    {
                        continue;
                    }
                    productosCarruselCompleto.Add(new ItemProductoCarrusel
                    {
                        AlturaTacon = producto.AlturaTacon,
                        CatalogoProductos = producto.CatalogoProductos,
                        Categoria = producto.Categoria,
                        channels = producto.channels,
                        Code = producto.Code,
                        Color = producto.Color,
                        Departamento = producto.Departamento,
                        descargado = producto.descargado,
                        esPaquete = producto.esPaquete,
                        esSMP = producto.esSMP,
                        Filtros = producto.Filtros,
                        Id = producto.Id,
                        Imagen = producto.Imagen,
                        indexado = producto.indexado,
                        Material = producto.Material,
                        Md5 = producto.Md5,
                        Modelo = producto.Modelo,
                        Nombre = producto.Nombre,
                        Pais = producto.Pais,
                        seleccionado = producto.seleccionado,
                        Subcategoria = producto.Subcategoria,
                        Tallas = producto.Tallas,
                        Type = producto.Type,
                        Vistas = producto.Vistas,
                        Zonas = producto.Zonas,
                        PrecioBasePorUdn = precios?.PrecioBase.ToString(),
                        PrecioConsumidorPorUdn = precios?.PrecioConsumidor.ToString(),
                        PrecioEstrellaPorUdn = precios?.PrecioEsctrella.ToString(),
                    });
                }
                return productosCarruselCompleto;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en SubCategoriaFragment -> convertirProductosAModelo: " + ex.Message);
            }
            return null;
        }

        #region Tallas y precios
        /// <summary>
        /// Produces the display text for a product's description in the current language, running
        /// on the thread pool. A stored description that has both text and gender is used directly;
        /// otherwise, when online, it is fetched from the service, merged into the indexed copy of
        /// the product and reindexed. Returns an empty string when offline without a stored
        /// description, and null when an exception occurs, including the ExcepcionLocal raised for
        /// a service error message.
        /// </summary>
        public Task<string> ObtenerDescripcionProductoLlamada(Producto producto, string abreviaturaDepto)
        {
            return Task.Run(async () =>
            {
                // The language id comes from CodigoLenguajeActual and must parse as an integer;
                // this parse runs before the try, so a non-numeric code faults the returned task
                // instead of producing null.
                var idioma = int.Parse(AdministradorComun.Instance.CodigoLenguajeActual);
                var descProducto = "";
                try
                {
                    var descripcionLista = producto.descripcionProducto?.Where(x => x.IdiomaId == idioma).FirstOrDefault();
                    // The stored entry counts only if it exists and both Descripcion and Genero
                    // are non-empty; a half-filled entry triggers a fetch.
                    if (!(descripcionLista != null && !string.IsNullOrEmpty(descripcionLista?.Descripcion) && !string.IsNullOrEmpty(descripcionLista?.Genero)))
                    {
                        // Offline with no complete stored entry, nothing is fetched and
                        // descProducto stays empty.
                        if (ValidateConexionInternet.internet)
                        {
                            // ObtenerDescripcionProducto returns null on any failure; when the
                            // service answered Invalido it has also set UltimoMensajeError, which
                            // the else branch below turns into an ExcepcionLocal so the method
                            // returns null instead of an empty string.
                            DescripcionProductoRespuestaDto dto = await ObtenerDescripcionProducto(producto.Code, idioma);
                            if (dto != null)
                            {
                                // Re-reads the product from the index so the merge lands on the
                                // stored copy and not only on the caller's object; from here
                                // producto may be a different instance than the argument.
                                var productoAnterior = ObtenerProductoLucene(producto.Id);
                                if (productoAnterior != null)
                                {
                                    producto = productoAnterior;
                                    if (producto?.descripcionProducto?.Count >= 1)
                                    {
                                        var descripcionProductoAnterior = producto?.descripcionProducto
                                        .Where(x => x.IdiomaId == idioma)?.FirstOrDefault();
                                        if (descripcionProductoAnterior != null)
                                        {
                                            // The existing entry is filled only when one of its
                                            // fields is empty, so a complete stored description is
                                            // never overwritten by the fetched one.
                                            if (string.IsNullOrEmpty(descripcionProductoAnterior?.Descripcion) || string.IsNullOrEmpty(descripcionProductoAnterior?.Genero))
                                            {
                                                producto.descripcionProducto.Where(x => x.IdiomaId == idioma).FirstOrDefault().Descripcion = dto.DescripcionProducto;
                                                producto.descripcionProducto.Where(x => x.IdiomaId == idioma).FirstOrDefault().Genero = dto.Genero;
                                            }
                                        }
                                        else
                                            producto.descripcionProducto.Add(new Producto.DescripcionProductoDto()
                                            {
                                                IdiomaId = idioma,
                                                Descripcion = dto?.DescripcionProducto,
                                                Genero = dto?.Genero
                                            });
                                    }
                                    else
                                    {
                                        // The indexed product has no descriptions at all, so a new
                                        // list holding only the current language entry is created.
                                        producto.descripcionProducto = new List<Producto.DescripcionProductoDto>();
                                        producto.descripcionProducto.Add(new Producto.DescripcionProductoDto()
                                        {
                                            IdiomaId = idioma,
                                            Descripcion = dto?.DescripcionProducto,
                                            Genero = dto?.Genero
                                        });
                                    }
                                }
                                else
                                {
                                    // Product not in the index: the caller's object gets a fresh
                                    // list holding only the fetched entry, replacing entries in
                                    // any other language, and it is not reindexed below.
                                    producto.descripcionProducto = new List<Producto.DescripcionProductoDto>();
                                    producto.descripcionProducto.Add(new Producto.DescripcionProductoDto()
                                    {
                                        IdiomaId = idioma,
                                        Descripcion = dto?.DescripcionProducto,
                                        Genero = dto?.Genero
                                    });
                                }

                                // Formatting example: abbreviation "D", gender "G" and description
                                // "Text" give "\nD: G \n\nText"; with an empty gender the text
                                // starts with " \n\n".
                                string genderValue = !string.IsNullOrEmpty(dto.Genero) ? "\n" + abreviaturaDepto + ": " + dto.Genero : string.Empty;
                                descProducto = genderValue + " \n\n" + dto.DescripcionProducto;
                                // Only products that were already in the index are written back to
                                // Lucene.
                                if (productoAnterior != null)
                                    ConstruirLuceneProductos(new List<Producto>() { producto });
                            }
                            else if (!string.IsNullOrEmpty(UltimoMensajeError))
                                throw new ExcepcionLocal(UltimoMensajeError);
                        }
                    }
                    else
                    {
                        // Stored entry found: same formatting as the fetched path, using the
                        // stored gender and description.
                        string genderValue = !string.IsNullOrEmpty(descripcionLista.Genero) ? "\n" + abreviaturaDepto + ": " + descripcionLista.Genero : string.Empty;
                        descProducto = genderValue + " \n\n" + descripcionLista.Descripcion;
                    }
                    return descProducto;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en AdministardorProductos -> descripcionProducto: " + ex.Message);
                }
                return null;
            });
        }

        /// <summary>
        /// Calls the description endpoint for a product code and language and returns the response
        /// only when its status is Valido. An empty code skips the call; Invalido responses record
        /// their message in UltimoMensajeError; every failure path ends as null after being logged.
        /// </summary>
        public async Task<DescripcionProductoRespuestaDto> ObtenerDescripcionProducto(string code, int idioma)
        {
            try
            {
                if (!string.IsNullOrEmpty(code))
                {
                    var respDescripcionProducto = await servicioProductos.ObtenerDescripcionProducto(code, idioma, 1);
                    if (respDescripcionProducto != null && respDescripcionProducto.EstatusProceso == EstatusProceso.Valido)
                    {
                        return respDescripcionProducto;
                    }

                    if (respDescripcionProducto?.EstatusProceso == EstatusProceso.Invalido)
                        UltimoMensajeError = respDescripcionProducto.MensajeProceso;

                    // Throwing here sends both invalid and missing responses to the shared catch,
                    // logging the service message or a default text.
                    throw new Exception((respDescripcionProducto?.MensajeProceso ?? "Error al obtener descripcion"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> ObtenerDescripcionProducto: " + ex.Message);
            }
            return null;
        }

        #endregion

        #region lucene
        /// <summary>
        /// Downloads the catalogs grouped by category for the current country and the user's
        /// UdnCliente (empty when no user is set) and flattens them into one ItemCatalogo per
        /// catalog. Names are chosen for the current language, falling back to the category's first
        /// name and then to an empty string. The flattened list is also stored in
        /// ListaCatalogosConsultados. An invalid response, a valid one with no categories, or any
        /// exception ends as null.
        /// </summary>
        public async Task<List<ItemCatalogo>> ObtenerCatalogosPorCategoria()
        {
            try
            {
                CatalogosCategoriaRespuestaDto respuesta = await
                    servicioProductos.ObtenerCatalogosPorCategoria(AdministradorComun.Instance.PaisActualNumerico,
                    AdministradorUsuarios.Instance.UsuarioActual?.UdnCliente ?? string.Empty, 2);
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Valido)
                {
                    if (respuesta?.Categorias?.Count > 0)
                    {
                        List<ItemCatalogo> itemsCatalogos = new List<ItemCatalogo>();
                        foreach (CategoriaDto categoriaCatalogos in respuesta.Categorias)
                        {
                            var titulosCategoria = categoriaCatalogos?.Nombre ?? new List<TituloDto>();
                            // CodigoLenguajeActual is parsed inside each lambda below, so a
                            // non-numeric code throws there and the catch returns null.
                            string idioma = AdministradorComun.Instance.CodigoLenguajeActual;
                            foreach (CatalogoDto datoCatalogo in categoriaCatalogos.CatalogosCategoria)
                            {
                                // iPaper catalogs get a query string appended to their digital
                                // route; this edits the response object itself, so RutaCatalogo
                                // carries the suffix.
                                if (datoCatalogo.EsIpaper)
                                    datoCatalogo.RutaCatalogoDigital = $"{datoCatalogo.RutaCatalogoDigital}/?ExternalJsonShopLinks=True";
                                // Example: with language "1", a category named in languages 1 and
                                // 2 takes the language-1 name; if only language 2 exists it falls
                                // back to that first entry. Titulo also falls back to the
                                // category's first name, not the catalog's.
                                itemsCatalogos.Add(new ItemCatalogo
                                {
                                    Categoria = titulosCategoria?.Where(x => x.IdiomaId == int.Parse(idioma)).Select(x => x.Nombre).FirstOrDefault() ??
                                                        titulosCategoria?.FirstOrDefault()?.Nombre ?? string.Empty,
                                    Id = (categoriaCatalogos?.Id ?? 0).ToString(),
                                    Titulo = datoCatalogo?.Nombre?.Where(x => x.IdiomaId == int.Parse(idioma)).Select(x => x.Nombre).FirstOrDefault() ??
                                                        titulosCategoria?.FirstOrDefault()?.Nombre ?? string.Empty,
                                    Imagen = datoCatalogo?.RutaImagenPortada,
                                    RutaCatalogo = datoCatalogo?.RutaCatalogoDigital ?? string.Empty,
                                    IdCatalogo = (datoCatalogo.Id).ToString(),
                                    EsIPaper = datoCatalogo.EsIpaper
                                });
                            }
                        }

                        ListaCatalogosConsultados = itemsCatalogos;
                        return itemsCatalogos;
                    }
                }

                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    UltimoMensajeError = respuesta.MensajeProceso;

                throw new Exception((respuesta?.MensajeProceso ?? "Error al obtener los catálogos"));
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> ObtenerDescripcionProducto: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns the indexed version of a product, indexing it first when needed. The id comes
        /// from idProducto or, when that is null, from productoValidar.Id; an empty id gives null.
        /// With productoValidar present, an index hit is returned, otherwise productoValidar is
        /// indexed and read back, giving null if it still cannot be found. Without productoValidar
        /// the index hit or null is returned.
        /// </summary>
        public Producto ObtenerProductoIndexar(string idProducto = null, Producto productoValidar = null)
        {
            try
            {
                idProducto = idProducto ?? productoValidar?.Id;
                if (!string.IsNullOrEmpty(idProducto))
                {
                    Producto productoRetorno = null;
                    Producto producto = ObtenerProductoLucene(idProducto);
                    if (productoValidar != null)
                    {
                        if (producto == null)
                        {
                            // Indexes the supplied product and queries again so the returned
                            // object is what Lucene stored, not the caller's instance.
                            ConstruirLuceneProductos(new List<Producto>() { productoValidar });
                            var productoIndexado = ObtenerProductoLucene(productoValidar?.Id);
                            if (productoIndexado != null)
                                productoRetorno = productoIndexado;
                        }
                        else
                            productoRetorno = producto;
                    }
                    else
                        productoRetorno = producto ?? productoValidar;

                    return productoRetorno;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> ObtenerProductoIndexar: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Fills an order line from the indexed product found by ClaveProducto: model code (Code,
        /// else Modelo), color, filter text and material in the current language, image, views, and
        /// consumer and star prices. Seleccionado ends as the seleccionado argument. Returns null
        /// when the line is null or its product is not in the index, so callers cannot count on
        /// getting the same object back.
        /// </summary>
        public ItemProductoPedido CompletarInformacionProductos(ItemProductoPedido producto, bool seleccionado = true)
        {
            try
            {
                if (producto != null)
                {
                    var productoConsultado = ObtenerProductoLucene(producto.ClaveProducto);
                    if (productoConsultado != null)
                    {
                        producto.Seleccionado = true;
                        producto.CodeModelo = productoConsultado?.Code ?? productoConsultado?.Modelo;
                        producto.Color = ObtenerPropiedadProducto(productoConsultado, Enumerados.TipoDatoObtener.Color);
                        producto.DetalleProducto = ObtenerPropiedadProducto(productoConsultado, Enumerados.TipoDatoObtener.Filtro);
                        producto.Imagen = productoConsultado.Imagen;
                        producto.Material = ObtenerPropiedadProducto(productoConsultado, Enumerados.TipoDatoObtener.Material);
                        producto.Seleccionado = seleccionado;
                        producto.Vistas = productoConsultado.Vistas;
                        var precios = ObtenerPreciosPorZona(productoConsultado);
                        // ObtenerPreciosPorZona never returns null; when no zone matches, both
                        // prices become "0".
                        producto.PrecioCF = precios.PrecioConsumidor.ToString();
                        producto.PrecioEstrella = precios.PrecioEsctrella.ToString();
                        return producto;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> completarInformacionProductos: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Picks the price entry for the current price zone, comparing trimmed ids. If none matches
        /// it tries a fixed zone chosen by country ("0210" when PaisActualNumerico is 1, otherwise
        /// "0161"). If that also fails, or the product or its zones are null, it returns a new zone
        /// with every price 0, so the result is never null.
        /// </summary>
        public Producto.ZonaDto ObtenerPreciosPorZona(Producto producto)
        {
            if (producto?.Zonas != null)
            {
                Producto.ZonaDto precios = producto.Zonas.FirstOrDefault(x => x.ZonaId.Trim() == AdministradorComun.Instance.ZonaPreciosActual.Trim());
                if (precios != null)
                    return precios;
                else
                {
                    var matrizPrecios = string.Empty;
                    if (AdministradorComun.Instance.PaisActualNumerico == 1)
                        matrizPrecios = "0210";
                    else
                        matrizPrecios = "0161";

                    // The fallback id is compared with the trimmed ZonaId of each entry.
                    precios = producto.Zonas.FirstOrDefault(x => x.ZonaId.Trim() == matrizPrecios);
                }
                if (precios != null)
                    return precios;
            }
            // An all-zero result stands for no price; ConvertirProductosAModelo skips products
            // that get it.
            return new Producto.ZonaDto
            {
                ZonaId = "0210",
                PrecioBase = 0,
                PrecioEsctrella = 0,
                PrecioConsumidor = 0
            };
        }

        /// <summary>
        /// Reads one localized or plain property of a product as a string. The language is 1 when
        /// CurrentLanguage is "es" and 2 otherwise; localized lists take the first entry with that
        /// IdiomaId, and sizes are joined with ", " (e.g. "22, 23"). Missing data, a null product,
        /// an unhandled tipoDato or an exception all give an empty string, never null.
        /// </summary>
        public string ObtenerPropiedadProducto(Producto datoProducto, Enumerados.TipoDatoObtener tipoDato)
        {
            try
            {
                string idioma;
                // Uses CurrentLanguage, whereas the description and catalog methods parse
                // CodigoLenguajeActual; the two values are read independently.
                if (AdministradorComun.Instance.CurrentLanguage == "es")
                    idioma = "1";
                else
                    idioma = "2";
                if (tipoDato == Enumerados.TipoDatoObtener.Color)
                {
                    var color = datoProducto?.Color?.Where(x => x.IdiomaId == int.Parse(idioma))
                        .ToList().Select(x => x.Color).FirstOrDefault();
                    if (color == null)
                        color = string.Empty;
                    return color;
                }
                else if (tipoDato == Enumerados.TipoDatoObtener.Filtro)
                {
                    var filtro = datoProducto?.Filtros?.Where(x => x.IdiomaId == int.Parse(idioma))
                        .ToList().Select(x => x.Filtro).FirstOrDefault();
                    if (filtro == null)
                        filtro = string.Empty;
                    return filtro;
                }
                else if (tipoDato == Enumerados.TipoDatoObtener.Material)
                {
                    var material = datoProducto?.Material?.Where(x => x.IdiomaId == int.Parse(idioma))
                        .ToList().Select(x => x.Material).FirstOrDefault();
                    if (material == null)
                        material = string.Empty;
                    return material;
                }
                else if (tipoDato == Enumerados.TipoDatoObtener.Nombre)
                {
                    var nombre = datoProducto?.Nombre?.Where(x => x.IdiomaId == int.Parse(idioma))
                        .ToList().Select(x => x.NombreProducto).FirstOrDefault();
                    if (nombre == null)
                        nombre = string.Empty;
                    return nombre;
                }
                else if (tipoDato == Enumerados.TipoDatoObtener.Talla)
                    return string.Join(", ", datoProducto?.Tallas?.Select(x => x.descTalla) ?? Enumerable.Empty<string>());
                else if (tipoDato == Enumerados.TipoDatoObtener.descripcion)
                    return datoProducto?.descripcionProducto?.Where(x => x.IdiomaId == int.Parse(idioma)).Select(x => x.Descripcion).FirstOrDefault() ?? string.Empty;
                else if (tipoDato == Enumerados.TipoDatoObtener.categoriaString)
                    return datoProducto?.Departamento?.Trim() ?? string.Empty;
                else if (tipoDato == Enumerados.TipoDatoObtener.subCategoriaString)
                    return datoProducto?.Subcategoria?.Trim() ?? string.Empty;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> ObtenerPropiedadProducto: " + ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Deletes every indexed product of the given subcategory through LuceneRepositorio. The
        /// token is checked before starting; cancellation and other errors are only logged, so
        /// callers cannot tell whether the deletion ran.
        /// </summary>
        public void BorrarProductosDeCategoria(string subCategoriaBorrar, CancellationToken token = default)
        {
            try
            {
                token.ThrowIfCancellationRequested();
                LuceneRepositorio.Instance.BorrarProductosDeCategoria(subCategoriaBorrar, token);
            }
            catch (OperationCanceledException oe)
            {
                Console.WriteLine("Error en AdministradorProductos -> BorrarProductosDeCategoria: " + oe.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> BorrarProductosDeCategoria: " + ex.Message);
            }
        }

        /// <summary>
        /// Compares the saved side-menu document with a newly downloaded menu JSON and removes from
        /// the index the products of categories that disappeared. Only the entries with idMenu
        /// "productos" are compared, and nothing is deleted when either one is missing or when
        /// their JSON forms are equal. The token is checked throughout; cancellation ends the work
        /// after a log line.
        /// </summary>
        public void ValidarProductosCategoriasBorradas(string tipoArchivo, string archivoJsonMenu, CancellationToken token = default)
        {
            try
            {
                token.ThrowIfCancellationRequested();
                // This reads the previously saved menu; if the caller has already saved the new
                // menu under tipoArchivo, both sides match and nothing is deleted.
                var documento = repositorio.GetDocument<DocumentoMenuLateral>(tipoArchivo, true);
                DocumentoMenuLateral documentoMenuLateral = JsonConvert.DeserializeObject<DocumentoMenuLateral>(archivoJsonMenu);
                var menuAnterior = documento?.Estructura?.FirstOrDefault(x => x.idMenu == "productos");
                var menuActual = documentoMenuLateral?.Estructura?.FirstOrDefault(x => x.idMenu == "productos");

                // Equality is by serialized JSON, so any change anywhere in the products menu,
                // even a renamed label, leads to the detailed comparison below.
                var sonIguales = validarMenus(menuActual, menuAnterior);
                token.ThrowIfCancellationRequested();
                if (!sonIguales)
                {
                    if (menuActual != null && menuAnterior != null)
                    {
                        foreach (var categoria in menuAnterior.Items)
                        {
                            token.ThrowIfCancellationRequested();
                            #region subcategorias
                            // Deletion happens only inside the loops over new-menu categories and
                            // their children, so nothing is deleted when no new-menu category has
                            // any children.
                            foreach (var subCategoriaActual in menuActual.Items)
                            {

                                var elementosAnterioresBorrados = categoria.Items
                                    .Where(x => !subCategoriaActual.Items.Select(y => y.ItemId).Contains(x.ItemId))
                                    .ToList();
                                if (categoria != null && subCategoriaActual != null)
                                {
                                    foreach (var categoriasAnterior in categoria.Items)
                                    {
                                        token.ThrowIfCancellationRequested();
                                        foreach (var categoriaActual in subCategoriaActual.Items)
                                        {
                                            // The items checked are the third level of the old
                                            // menu (menu, category, subcategory, item); each is
                                            // looked up among all third-level items of the new
                                            // menu, regardless of parent.
                                            foreach (var categoriasActual in categoriasAnterior.Items)
                                            {
                                                token.ThrowIfCancellationRequested();
                                                // existe starts true and becomes false when the
                                                // ItemId is found in the new menu, so it stays true
                                                // only for items that were removed.
                                                var existe = true;
                                                foreach (var categoriaActual1 in menuActual.Items.SelectMany(x => x.Items).SelectMany(x => x.Items))
                                                {

                                                    if (categoriaActual1.ItemId == categoriasActual.ItemId)
                                                    {
                                                        token.ThrowIfCancellationRequested();
                                                        existe = false;
                                                    }
                                                }
                                                if (existe)
                                                {
                                                    token.ThrowIfCancellationRequested();
                                                    // Example: old third-level ids {A, B} and new
                                                    // third-level ids {A}; B is not found, existe stays
                                                    // true and the products of subcategory B are deleted
                                                    // from the index.
                                                    BorrarProductosDeCategoria(categoriasActual.ItemId, token);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                }
            }
            catch (OperationCanceledException oe)
            {
                Console.WriteLine("Error en AdministradorProductos -> ValidarProductosCategoriasBorradas: " + oe.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorComun -> validarProductosCategoriasBorradas: " + ex.Message);
            }
        }

        /// <summary>
        /// Looks a product up in the local index by id, adding the "prod_" prefix when missing
        /// ("123" becomes "prod_123", "prod_123" is kept) and asking for at most one hit. Returns
        /// the first hit or null; a null id makes Contains throw, which is caught and also gives
        /// null.
        /// </summary>
        public Producto ObtenerProductoLucene(string productoBusqueda)
        {
            try
            {
                if (!productoBusqueda.Contains("prod_"))
                    productoBusqueda = $"prod_{productoBusqueda}";

                var prodBusq = CrearBusquedaProductos(productoBusqueda, 1);
                return prodBusq?.Count > 0 ? prodBusq[0] : null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> ObtenerProductoLucene: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Guard over LuceneRepositorio.CrearBusquedaProductos: a null or empty text is rejected by
        /// throwing into the local catch, so the method returns null rather than an empty list;
        /// repository exceptions are logged and also yield null. LimiteProductos caps the hits, 30
        /// by default.
        /// </summary>
        public List<Producto> CrearBusquedaProductos(string TextoBuscar, int LimiteProductos = 30,
                CancellationToken token = default, bool esSeccionProducto = false)
        {
            try
            {
                if (!string.IsNullOrEmpty(TextoBuscar))
                    return LuceneRepositorio.Instance.CrearBusquedaProductos(TextoBuscar, LimiteProductos, token, esSeccionProducto);
                else
                    throw new Exception("La búsqueda no puede estar vacía");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> CrearBusquedaProductos: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Indexes a list of products through LuceneRepositorio, passing on the token, the
        /// indexarTodo flag, an optional subcategory id and a callback for saving the document. The
        /// token is checked once before the call; cancellation and other failures are only logged.
        /// </summary>
        public void ConstruirLuceneProductos(List<Producto> listaProductos, CancellationToken token = default, bool indexarTodo = true,
                string idSubcategoria = null, Action guardarDocumento = null)
        {
            try
            {
                token.ThrowIfCancellationRequested();
                LuceneRepositorio.Instance.ConstruirLuceneProductos(listaProductos, token, indexarTodo, idSubcategoria,
                        guardarDocumento: guardarDocumento);
            }
            catch (OperationCanceledException oe)
            {
                Console.WriteLine("Error en AdministradorProductos -> ConstruirLuceneProductos: " + oe.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> ConstruirLuceneProductos: " + ex.Message);
            }
        }

        /// <summary>
        /// Resolves a list of ids to indexed products on the thread pool, one single-hit search per
        /// id with the same "prod_" prefixing as ObtenerProductoLucene. Ids not in the index are
        /// skipped, so the result can be shorter than the input while keeping its order. A null
        /// list, a null id or a search that returns null throws inside the loop and makes the task
        /// return null instead of a partial list.
        /// </summary>
        public Task<List<Producto>> ObtenerProductosLuceneLista(List<string> listaItems)
        {
            return Task.Run(() =>
            {
                try
                {
                    var listaProdFinal = new List<Producto>();

                    foreach (var prod in listaItems)
                    {
                        var codigo = prod;
                        if (!codigo.Contains("prod_"))
                            codigo = $"prod_{codigo}";

                        var prodBusq = CrearBusquedaProductos(codigo, 1);
                        if (prodBusq.Count > 0)
                        {
                            var producto = prodBusq[0];
                            if (producto != null)
                                listaProdFinal.Add(producto);
                        }
                    }
                    return listaProdFinal;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en AdministradorProductos -> ObtenerProductosLuceneLista: " + ex.Message);
                }
                return null;
            });
        }

        /// <summary>
        /// Runs a server-side product search and maps the result to Producto objects. Page numbers
        /// of zero or less are sent as 1. A valid response carries the products gzip-compressed in
        /// EmpaquetadoProductos; an empty decompressed string returns null, otherwise the JSON goes
        /// through DeserializarProducto. When the local configuration enables ImprimirLlamada, the
        /// JSON is also printed indented to the console. Invalid or missing responses and
        /// exceptions give null.
        /// </summary>
        public async Task<List<Producto>> BusquedaProductos(string criterio, string matrizUdn, int pais, int idioma, int paginaActual,
                        List<string> codes = null, string estructura = null)
        {
            try
            {
                ConsultaProductosLuceneDto productosLucene = new ConsultaProductosLuceneDto()
                {
                    Criterio = criterio,
                    Idioma = idioma,
                    Matriz = matrizUdn,
                    PaginaActual = paginaActual <= 0 ? 1 : paginaActual,
                    Pais = pais,
                    Codes = codes,
                    Estructura = estructura
                };
                ResultadoBusquedaProductosDto respuesta = await
                    servicioProductos.BusquedaProductos(productosLucene);

                var listaProductos = new List<Producto>();
                if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Valido)
                {
                    var busquedaDescomprimida = UtileriaGZip.DescomprimirArchivoCadena(respuesta.EmpaquetadoProductos);
                    if (string.IsNullOrEmpty(busquedaDescomprimida))
                        return null;

                    listaProductos = DeserializarProducto(busquedaDescomprimida);
                    if (ConfiguracionLocal.Instance.Configuracion.ImprimirLlamada)
                        Console.WriteLine(JsonConvert.SerializeObject(
                            JsonConvert.DeserializeObject(busquedaDescomprimida), Formatting.Indented));

                    return listaProductos;
                }
                if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                    UltimoMensajeError = respuesta.MensajeProceso;

                throw new Exception((respuesta?.MensajeProceso ?? "Error al realizar la búsqueda"));
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> BusquedaProductos: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Reports on the thread pool whether a product id appears in a stored document. When
        /// esBolsaDeCompras is true it searches the "ListaDeDeseos" document by idProducto; when
        /// false it searches "BolsaCompras" by ClaveProducto. A missing document, no match or any
        /// exception gives false.
        /// </summary>
        public Task<bool> ChecarUso(string idProducto, bool esBolsaDeCompras)
        {
            return Task.Run(() =>
            {
                try
                {
                    if (esBolsaDeCompras)
                    {
                        var prodsListaDeseos = repositorio.GetDocument<ListaDeDeseos>("ListaDeDeseos");
                        var productosListaDeseos = prodsListaDeseos?.Products.Where(x => x.idProducto == idProducto)?.ToList();
                        if (productosListaDeseos?.Count > 0)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        var prodsBolsa = repositorio.GetDocument<BolsaDeCompras>("BolsaCompras");
                        var productosBolsa = prodsBolsa?.productos.Where(x => x.ClaveProducto == idProducto)?.ToList();
                        if (productosBolsa?.Count > 0)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en AdministradorProductos -> ChecarUso: " + ex.Message);
                }
                return false;
            });
        }

        /// <summary>
        /// Updates a product in the local index on the thread pool and reports success. An empty id
        /// gives false. If the product is not indexed yet it is indexed through
        /// ObtenerProductoIndexar, and the result is true once it can be read back. Otherwise the
        /// repository's update result is returned.
        /// </summary>
        public Task<bool> ActualizarProductoLucene(Producto producto)
        {
            return Task.Run(() =>
            {
                try
                {
                    if (!string.IsNullOrEmpty(producto?.Id))
                    {
                        var productoActualizar = ObtenerProductoLucene(producto?.Id);
                        if (productoActualizar == null)
                        {
                            productoActualizar = ObtenerProductoIndexar(null, producto);
                            if (productoActualizar != null)
                                return true;
                        }
                        else
                        {
                            // Products whose subcategory id lacks "Cate_Busqueda" keep their
                            // stored copy, with only zones, heel height, sizes and both matrix
                            // lists copied over before saving; others are replaced whole by the
                            // incoming product. A null idSubcategoria throws here and the task
                            // returns false.
                            if (!productoActualizar.idSubcategoria.Contains("Cate_Busqueda"))
                            {
                                productoActualizar.Zonas = producto.Zonas;
                                productoActualizar.AlturaTacon = producto.AlturaTacon;
                                productoActualizar.Tallas = producto.Tallas;
                                productoActualizar.MatrizesSMP = producto.MatrizesSMP;
                                productoActualizar.MatrizesMedioPromocion = producto.MatrizesMedioPromocion;
                                return LuceneRepositorio.Instance.ActualizarProductoLucene(productoActualizar);
                            }
                            else
                                return LuceneRepositorio.Instance.ActualizarProductoLucene(producto);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error en AdministradorProductos -> ActualizarProductoLucene: " + ex.Message);
                }
                return false;
            });
        }

        //Borra productos para Lucene
        public bool BorrarProductosBusquedaLucene(CancellationToken cancellationToken)
        {
            Console.WriteLine("Empezó BorrarProductosBusquedaLucene");
            try
            {
                string busquedaPR = $"Cate_Busqueda_Producto_Lucene_{AdministradorComun.Instance.PaisActualNumerico}";
                // int.MaxValue lifts the hit limit so every product of that category is loaded.
                var productosBusquedas = CrearBusquedaProductos(busquedaPR, int.MaxValue,
                                        cancellationToken);
                if (productosBusquedas?.Count > 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var productosIds = productosBusquedas.Where(x => !x.EnUso).Select(x => x.Id)?.ToList();
                    // Only the ids are kept; dropping the product list and collecting generation 0
                    // releases the loaded objects before the bulk delete.
                    productosBusquedas = null;
                    GC.Collect(0);
                    var respuesta = LuceneRepositorio.Instance.BorrarListaProductosLucene(productosIds, cancellationToken);
                    // Checked again after deleting, so a cancellation requested during the delete
                    // returns false even if the repository reported success.
                    cancellationToken.ThrowIfCancellationRequested();
                    return respuesta;
                }
                return true;
            }
            catch (OperationCanceledException oe)
            {
                Console.WriteLine("Error en LuceneRepositorio -> ObtenerDatos: " + oe.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> borrarProductosLucene: " + ex.Message);
            }
            finally
            {
                Console.WriteLine("Terminó BorrarProductosBusquedaLucene");
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Tells whether a product is SMP or carries the outlet promotion medium for the current
        /// price zone. Both matrix lists must be present; the SMP flag and promotion medium come
        /// from the entries whose trimmed Matriz equals the current price zone. The outlet key is
        /// the parameter ClaveMedioPromocionOutlet, or "5" when that parameter is empty. If no SMP
        /// entry matches the zone, or its EsSMP is null, the cast to bool throws and the catch
        /// returns false.
        /// </summary>
        public bool EsProductoOfertaoSMP(Producto producto)
        {
            try
            {
                if (producto?.MatrizesSMP != null && producto?.MatrizesMedioPromocion != null)
                {
                    var esSMP = (bool)(producto?.MatrizesSMP?.FirstOrDefault(z => z.Matriz.Trim() == AdministradorComun.Instance.ZonaPreciosActual.Trim())?.EsSMP);
                    var medioPromocion = producto?.MatrizesMedioPromocion?.FirstOrDefault(z => z.Matriz.Trim() == AdministradorComun.Instance.ZonaPreciosActual.Trim())?.MedioPromocion;
                    var ClaveMedioPromocionOutlet = string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("ClaveMedioPromocionOutlet")) ? "5" : AdministradorComun.Instance.ObtenerValorDeParametros("ClaveMedioPromocionOutlet");

                    var clave = AdministradorComun.Instance.ObtenerValorDeParametros("ClaveMedioPromocionOutlet");
                    if (esSMP || medioPromocion == ClaveMedioPromocionOutlet)
                        return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al validar producto Oferta o SMP--------------->" + ex.Message);
                return false;
            }
        }

        #region Métodos auxiliares
        /// <summary>
        /// Replaces a product's sizes with those returned by ObtenerTallasAlternativaSMPOferta for
        /// the user's UdnCliente and ClaveCliente, the product code and the current country. The
        /// code is the id without its first five characters, i.e. the "prod_" prefix ("prod_ABC"
        /// gives "ABC"). Tallas is cleared once the code is taken, so on an invalid response, an
        /// empty size list or a service error the same product comes back with no sizes instead of
        /// its old ones.
        /// </summary>
        public Task<Producto> ConsultarTallas(Producto producto)
        {
            return Task.Run(async () =>
            {
                try
                {
                    var code = producto.Id.Substring(5);
                    producto.Tallas = new List<Producto.TallaDto>();
                    var respuesta = await servicioProductos.ObtenerTallasAlternativaSMPOferta(AdministradorUsuarios.Instance.UsuarioActual?.UdnCliente ?? string.Empty,
                                                            AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente ?? string.Empty, code,
                                                             AdministradorComun.Instance.PaisActualNumerico);

                    if (respuesta != null && respuesta.EstatusProceso == EstatusProceso.Valido)
                    {
                        if (respuesta?.Tallas.Count > 0)
                        {
                            foreach (var talla in respuesta.Tallas)
                            {
                                producto.Tallas.Add(new Producto.TallaDto
                                {
                                    descTalla = talla.TallaDescripcion,
                                    claveTalla = talla.TallaId
                                });
                            }
                            return producto;
                        }
                    }

                    if (respuesta?.EstatusProceso == EstatusProceso.Invalido)
                        UltimoMensajeError = respuesta.MensajeProceso;

                    throw new Exception((respuesta?.MensajeProceso ?? "Error al obtener tallas SMP Oferta"));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error al consultar tallas --------------->" + ex.Message);
                }
                return producto;
            });
        }

        #endregion
        /// <summary>
        /// Decides whether two menu trees are equal by comparing their Json.NET serializations, so
        /// every serialized field counts and two nulls compare equal. A serialization error gives
        /// false, which makes the caller run the detailed comparison.
        /// </summary>
        private bool validarMenus(EstructuraItem menuActual, EstructuraItem menuAnterior)
        {
            try
            {
                string nuevoJson = JsonConvert.SerializeObject(menuActual);
                string viejoJson = JsonConvert.SerializeObject(menuAnterior);

                return nuevoJson == viejoJson;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorComun -> validarMenus: " + ex.Message);

            }
            return false;
        }

        #region Serializar

        /// <summary>
        /// Turns the search JSON, a list of ProductoBusquedaDto, into Producto objects. Each nested
        /// part goes through its own helper; a helper that fails returns null and is replaced by an
        /// empty list, so one malformed part does not drop the product. The descargado and indexado
        /// flags start false and Md5 empty. Empty or whitespace input gives an empty list; an
        /// exception stops the loop and returns the products mapped so far.
        /// </summary>
        public List<Producto> DeserializarProducto(string cadenaJsonProductos)
        {
            List<Producto> productosDto = new List<Producto>();
            try
            {
                if (!string.IsNullOrEmpty(cadenaJsonProductos) && !string.IsNullOrWhiteSpace(cadenaJsonProductos))
                {
                    var lproductos = JsonConvert.DeserializeObject<List<ProductoBusquedaDto>>(cadenaJsonProductos);

                    foreach (var producto in lproductos)
                    {
                        // esSMP is the negation of TieneMP: TieneMP true gives false, false gives
                        // true, and null stays null.
                        productosDto.Add(new Producto
                        {
                            Pais = producto.Pais,
                            AlturaTacon = producto.AlturaTacon,
                            Imagen = producto.Imagen,
                            Modelo = producto.Modelo,
                            Code = producto.Code,
                            Nombre = DeserializarNombre(producto.Nombre)?.ToList() ?? new List<Producto.NombreProductoDto>(),
                            Material = DeserializarMaterial(producto.Material)?.ToList() ?? new List<Producto.MaterialDto>(),
                            Color = DeserializarColor(producto.Color)?.ToList() ?? new List<Producto.ColorDto>(),
                            Filtros = DeserializarFiltro(producto.Filtro)?.ToList() ?? new List<Producto.FiltroDto>(),
                            Vistas = producto.Vistas,
                            Tallas = DeserializarTallas(producto.Tallas, producto.Pais)?.ToList() ?? new List<Producto.TallaDto>(),
                            Zonas = DeserializarZonas(producto.Zonas)?.ToList() ?? new List<Producto.ZonaDto>(),
                            esSMP = producto.TieneMP != null ? !((bool)producto.TieneMP) : producto.TieneMP,
                            esPaquete = producto.EsPaquete,
                            Categoria = producto.Categoria,
                            Departamento = producto.Departamento,
                            Subcategoria = producto.Subcategoria,
                            descargado = false,
                            Md5 = string.Empty,
                            indexado = false,
                            Id = producto.ProductoId,
                            idSubcategoria = producto.IdSubcategoria,
                            MatrizesSMP = DeserializarMatrizesSMP(producto.MatrizesSMP),
                            MatrizesMedioPromocion = DeserializarMatrizesMedioPromocion(producto.MatrizesMedioPromocion)
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos->DeserializarProducto: " + ex.Message);
            }

            return productosDto;
        }

        /// <summary>
        /// Wraps the single SMP matrix of a search result in a one-element list; a null input still
        /// yields one entry with null Matriz and EsSMP, so EsProductoOfertaoSMP sees a non-null
        /// list.
        /// </summary>
        private List<Producto.MatrizSMP> DeserializarMatrizesSMP(MatrizSMPBusquedaDto matrizSMPBusquedaDto)
        {
            try
            {
                List<Producto.MatrizSMP> matricesSMP = new List<Producto.MatrizSMP>();
                matricesSMP.Add(new Producto.MatrizSMP()
                {
                    Matriz = matrizSMPBusquedaDto?.Matriz,
                    EsSMP = matrizSMPBusquedaDto?.EsSMP
                });
                return matricesSMP.ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos->DeserializarMatrizesSMP: " + ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Same one-element wrapping for the promotion medium, stored as its string form; with a
        /// null input MedioPromocion becomes null.
        /// </summary>
        private List<Producto.MatrizMedPromo> DeserializarMatrizesMedioPromocion(MatrizMedPromoBusquedaDto matrizMedPromoBusquedaDto)
        {
            try
            {
                List<Producto.MatrizMedPromo> matricesMedioPromocion = new List<Producto.MatrizMedPromo>();
                matricesMedioPromocion.Add(new Producto.MatrizMedPromo()
                {
                    Matriz = matrizMedPromoBusquedaDto?.Matriz,
                    MedioPromocion = matrizMedPromoBusquedaDto?.MedioPromocion.ToString()
                });
                return matricesMedioPromocion;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos->DeserializarMatrizesMedioPromocion: " + ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Builds a single-zone array from the search result, mapping PrecioBase, StarPrice and
        /// Price to base, star and consumer prices as double?. A null input throws and returns
        /// null, which DeserializarProducto turns into an empty zone list, leaving prices to the
        /// all-zero fallback of ObtenerPreciosPorZona.
        /// </summary>
        private Producto.ZonaDto[] DeserializarZonas(ZonasProductosRespuestaDto zonasDto)
        {
            try
            {
                List<Producto.ZonaDto> zonas = new List<Producto.ZonaDto>();
                zonas.Add(new Producto.ZonaDto
                {
                    ZonaId = zonasDto.ZonaId,
                    PrecioBase = (double?)zonasDto.PrecioBase,
                    PrecioEsctrella = (double?)zonasDto.StarPrice,
                    PrecioConsumidor = (double?)zonasDto.Price
                });
                return zonas.ToArray();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos->DeserializarZonas: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Keeps only the size blocks whose country equals the product's country and flattens their
        /// sizes; e.g. blocks for countries 1 and 2 with pais 1 keep just the first block's sizes.
        /// ClaveTalla is cast to long. A null list or entry throws and returns null.
        /// </summary>
        private Producto.TallaDto[] DeserializarTallas(List<TallasProductosBusquedaDto> tallasDto, int pais)
        {
            try
            {
                List<Producto.TallaDto> tallas = new List<Producto.TallaDto>();
                foreach (var talla in tallasDto)
                {
                    if (talla.Pais == pais)
                    {
                        foreach (var ta in talla.TallasProducto)
                        {
                            tallas.Add(new Producto.TallaDto
                            {
                                claveTalla = (long)ta.ClaveTalla,
                                descTalla = ta.DescripcionTalla,
                            });
                        }
                    }
                }
                return tallas.ToArray();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos->DeserializarTallas: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Wraps one image as a single view entry; a null input throws and returns null.
        /// </summary>
        private Producto.VistaDto[] DeserializarVistas(ViewsProductoRespuestaDto vistasDto)
        {
            try
            {
                List<Producto.VistaDto> vistas = new List<Producto.VistaDto>();
                vistas.Add(
                    new Producto.VistaDto { Vista = vistasDto.Image });
                return vistas.ToArray();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos->DeserializarVistas: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Copies each filter text with its language id, keeping input order; a null list returns
        /// null.
        /// </summary>
        private Producto.FiltroDto[] DeserializarFiltro(List<FiltroProductoRespuestaDto> filtroDto)
        {
            try
            {
                List<Producto.FiltroDto> filtros = new List<Producto.FiltroDto>();
                foreach (var filtro in filtroDto)
                {
                    filtros.Add(
                        new Producto.FiltroDto
                        {
                            IdiomaId = filtro.Idioma,
                            Filtro = filtro.Filtro
                        });
                }
                return filtros.ToArray();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos->DeserializarFiltro: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Copies each color with its language id, keeping input order; a null list returns null.
        /// </summary>
        private Producto.ColorDto[] DeserializarColor(List<ColorProductoRespuestaDto> colorDto)
        {
            try
            {
                List<Producto.ColorDto> colores = new List<Producto.ColorDto>();
                foreach (var color in colorDto)
                {
                    colores.Add(new Producto.ColorDto
                    {
                        IdiomaId = color.Idioma,
                        Color = color.Color
                    });
                }
                return colores.ToArray();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos->DeserializarColor: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Copies each material with its language id, keeping input order; a null list returns
        /// null.
        /// </summary>
        private Producto.MaterialDto[] DeserializarMaterial(List<MaterialProductoRespuestaDto> materialDto)
        {
            try
            {
                List<Producto.MaterialDto> materiales = new List<Producto.MaterialDto>();
                foreach (var material in materialDto)
                {
                    materiales.Add(new Producto.MaterialDto
                    {
                        IdiomaId = material.Idioma,
                        Material = material.Material
                    });
                }
                return materiales.ToArray();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos->DeserializarMaterial: " + ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Copies each localized name with its language id, keeping input order; a null list
        /// returns null, which DeserializarProducto replaces with an empty name list.
        /// </summary>
        private Producto.NombreProductoDto[] DeserializarNombre(List<NombreProductoRespuestaDto> nombresDto)
        {
            try
            {
                List<Producto.NombreProductoDto> nombres = new List<Producto.NombreProductoDto>();
                foreach (var nombre in nombresDto)
                {
                    nombres.Add(new Producto.NombreProductoDto
                    {
                        IdiomaId = nombre.Idioma,
                        NombreProducto = nombre.Nombre
                    });
                }
                return nombres.ToArray();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos->DeserializarNombre: " + ex.Message);
                return null;
            }

        }



        #endregion


        /// <summary>
        /// Sends the unit code and an iPaper product to the SKU conversion endpoint and returns the
        /// response only when its status is Valido. An Invalido status stores its message in
        /// UltimoMensajeError; any failure is logged and returns null.
        /// </summary>
        public async Task<ConvertirSKURespuestaDto> ConvertirSKU(string udn, ProductoIPaperDto producto)
        {
            try
            {
                ConvertirSKUSolicitudDto convertirSKU = new ConvertirSKUSolicitudDto();
                convertirSKU.UDN = udn;
                convertirSKU.Producto = producto;
                var convertirSKURespuesta = await servicioProductos.ConvertirSKU(convertirSKU);
                if (convertirSKURespuesta != null && convertirSKURespuesta.EstatusProceso == EstatusProceso.Valido)
                {
                    return convertirSKURespuesta;
                }
                if (convertirSKURespuesta?.EstatusProceso == EstatusProceso.Invalido)
                    UltimoMensajeError = convertirSKURespuesta.MensajeProceso;

                throw new Exception((convertirSKURespuesta?.MensajeProceso ?? "Error al convertir el sku"));
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdministradorProductos -> ConvertirSKU: " + ex.Message);
            }
            return null;
        }
    }
}
