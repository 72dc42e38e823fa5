/*
 * Routes a catalogue WebView's navigations. In catalogue mode, links on the two configured store
 * hosts are cut into product codes and passed to the owning FragmentWebView, and other links open
 * outside the app or go out as a share. In the esIpaper variant only ipapershop links are acted
 * on; each carries a JSON product that is added to the shopping bag. Every resource load refreshes
 * UrlActual, which the fragment reads to locate the catalogue page, and re-attaches the touch
 * listener. Mapeado on the fragment is shared with GestureTap and FragmentWebView.ValidarMapeo,
 * which check it after a tap to decide whether the text-based fallback mapping must run.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using NorvaTor.Core.BL.Productos.Dto;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace CyvoMex
{
    /// <summary>
    /// One instance is made per FragmentWebView view and keeps a reference back to it; the
    /// esCatalogo and esIpaper flags pick which branch of ShouldOverrideUrlLoading runs.
    /// </summary>
    public class CustomWebClient : WebViewClient
    {
        string url;
        /// <summary>
        /// Holds the page URL last seen by OnLoadResource, which is view.Url rather than the
        /// resource's own URL. FragmentWebView reads it to find the catalogue page number and to
        /// store the page to return to.
        /// </summary>
        public string UrlActual { get; private set; }
        bool esCatalogo;
        bool esIpaper;
        FragmentWebView fragment;
        bool Mapeado;

        public CustomWebClient(string url, bool esCatalogo, bool esIpaper, FragmentWebView fragment)
        {
            this.url = url;
            this.esCatalogo = esCatalogo;
            this.fragment = fragment;
            this.esIpaper = esIpaper;
        }

        /// <summary>
        /// Runs for every resource the page requests, so the touch listener is re-attached and
        /// UrlActual is refreshed many times per page.
        /// </summary>
        public override void OnLoadResource(WebView view, string url)
        {
            base.OnLoadResource(view, url);

            fragment.AsignarTouchListener();

            UrlActual = view.Url;
            Console.WriteLine(view.Url);
            Console.WriteLine(url);
            // For a page whose URL contains cdn-img, Mapeado is set 400 ms after the load.
            // ValidarMapeo waits 700 ms after a tap, so a resource load that starts within about
            // 300 ms of the tap sets the flag before it is checked.
            if (UrlActual.Contains("cdn-img"))
            {
                Handler handler = new Handler();
                handler.PostDelayed(async () =>
                {
                    fragment.Mapeado = true;
                    Console.WriteLine("MAPEADO TRUE");
                }, 400);
            }
        }

        /// <summary>
        /// Derives the catalogue's search file from a page URL. The regex, scanned right to left,
        /// finds the last path segment of one to four digits, such as /12/ in a path ending
        /// /12/index.html. Everything before that segment gets
        /// /files/assets/mobile/search/searchtext.js appended. Every # and @ is removed from the
        /// downloaded text before it is parsed as MapeoCatalogoDto, and errors are only logged.
        /// </summary>
        private async Task ProcesarArchivoBusquedaEnCatalogo(string url)
        {
            try
            {
                Match match = Regex.Match(url, @"\/[0-9]{1,4}\/", RegexOptions.RightToLeft);
                string pagina = match.Value.Replace("/", "");
                string urlArchivo = url.Substring(0, url.LastIndexOf(match.Value)) + "/files/assets/mobile/search/searchtext.js";
                ServicioDescargaDocumentos archivoDescagado = new ServicioDescargaDocumentos();
                var documentos = await archivoDescagado.DescargarArchivo(urlArchivo);
                if (documentos != null)
                {
                    var file = documentos?.Replace("#", "")
                        ?.Replace("@", "");
                    MapeoCatalogoDto ptxs = Newtonsoft.Json.JsonConvert.DeserializeObject<MapeoCatalogoDto>(file);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Returning true stops the WebView from loading the URL itself; false lets it load.
        /// Outside catalogue mode every URL loads normally.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            // Built-in separators used to cut a search URL into product codes when the
            // NombreCampoBusquedaVtex parameter cannot be used.
            List<String> definicionCamposDefault = new List<string>();

            definicionCamposDefault.Add("%26fq=spec_fct_371:");
            definicionCamposDefault.Add("?fq=spec_fct_371:");
            definicionCamposDefault.Add("%26.html");
            definicionCamposDefault.Add("http://mx.catalogo.example/busca/");
            definicionCamposDefault.Add("https://mx.catalogo.example/busca/");
            definicionCamposDefault.Add("http://mx.catalogo.example//busca/");
            definicionCamposDefault.Add("https://mx.catalogo.example//busca/");

            definicionCamposDefault.Add("http://us.catalogo.example/busca/");
            definicionCamposDefault.Add("https://us.catalogo.example/busca/");
            definicionCamposDefault.Add("http://us.catalogo.example//busca/");
            definicionCamposDefault.Add("https://us.catalogo.example//busca/");

            // Host names that mark a link as a product search. The configured parameters win and
            // the literals are the fallback.
            var dominioMEX = AdministradorComun.Instance.ObtenerValorDeParametros("UrlZalvazoMEX") ?? "mx.catalogo.example";
            var dominioUSA = AdministradorComun.Instance.ObtenerValorDeParametros("UrlZalvazoUSA") ?? "us.catalogo.example";
            List<string> itemsIdentificadoresURLZalvazo = new List<string>();
            // If the parameter is missing, is not a JSON string array, or parses to null, the
            // built-in separator list is used instead.
            try
            {
                string definicionCampos = AdministradorComun.Instance.ObtenerValorDeParametros("NombreCampoBusquedaVtex");
                itemsIdentificadoresURLZalvazo = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(definicionCampos) ?? definicionCamposDefault;

            }
            catch (Exception x)
            {
                Console.WriteLine(x);
                itemsIdentificadoresURLZalvazo = definicionCamposDefault;
            }

            url = url.Trim();
            if (esCatalogo)
            {
                // .ashx URLs load inside the WebView even in catalogue mode.
                if (url.EndsWith(".ashx"))
                {
                    return false;
                }

                // In the esIpaper variant only ipapershop links are acted on. Every other URL
                // still reaches the final return true and is not loaded.
                if (esIpaper)
                {
                    if (url.Contains("ipapershop"))
                    {
                        try
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                            var productoString = WebUtility.UrlDecode(url);
                            productoString = productoString.Replace("ipapershop://", "");

                            Usuario usuario = AdministradorUsuarios.Instance.UsuarioActual;
                            // Adding to the bag needs a signed-in user. Otherwise the spinner is
                            // hidden and a login message is shown.
                            if(!AdministradorUsuarios.Instance.Autenticado)
                            {
                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                var titulo = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.Error);
                                var mensaje = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.dialog_msg_login_para_agregar);

                                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
                            }
                            else
                            {
                                IPaperProductoDto producto = Newtonsoft.Json.JsonConvert.DeserializeObject<IPaperProductoDto>(productoString);
                                if (producto != null)
                                {
                                    // AgregarProducto is async void, so this method returns true
                                    // before the product is added. The spinner stays visible until
                                    // AgregarProducto's finally hides it.
                                    AgregarProducto(producto);
                                }
                                else
                                {
                                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                                    var titulo = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.Error);
                                    var mensaje = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.mensaje_producto_no_encontrado);
                                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
                                }
                            }
                        }
                        catch (Exception x)
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            // Malformed JSON, or any other failure in this branch, ends in the
                            // same product-not-found dialog as a null product.
                            var titulo = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.Error);
                            var mensaje = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.mensaje_producto_no_encontrado);
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
                        }
                    }
                }

                else
                {
                    // A link on either store host is split on every separator string. With the
                    // defaults, one of the listed busca prefixes followed by
                    // 1234567%26fq=spec_fct_371:7654321 gives the pieces 1234567 and 7654321,
                    // because RemoveEmptyEntries drops the empty piece before the prefix.
                    if (url.Contains(dominioMEX) || url.Contains(dominioUSA))
                    {

                        string[] splitUrl = url.Split(itemsIdentificadoresURLZalvazo.ToArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (splitUrl != null && splitUrl.Count() > 0)
                        {
                            // Mapeado is set before navigating so that the ValidarMapeo started by
                            // the tap on this link does not also run the fallback mapping.
                            fragment.Mapeado = true;
                            // The returned task is not awaited, so the product search continues
                            // after this method has already returned true.
                            fragment.NavegarAProductos(splitUrl.ToList());
                        }

                    }
                    else
                    {
                        try
                        {
                            // Links whose text contains the word checked here, in any letter case,
                            // are treated as share links. All others open through ACTION_VIEW in
                            // whatever app handles them.
                            if (!url.ToUpper().Contains("FACEBOOK"))
                            {
                                Intent i = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                                ZalvazoApp.ActividadActual.StartActivity(i);
                            }
                            else
                            {
                                try
                                {
                                    // The shared address is what follows the sharer prefix,
                                    // percent-decoded. It is sent as plain text to the one app
                                    // package set below; if the prefix is absent, the whole URL is
                                    // sent.
                                    string shareBody = url.Replace("http://m.facebook.com/sharer.php?u=", "");
                                    shareBody = Uri.UnescapeDataString(shareBody);
                                    Intent sendIntent = new Intent();
                                    sendIntent.SetAction(Intent.ActionSend);
                                    sendIntent.SetPackage("com.facebook.katana");
                                    sendIntent.SetType("text/plain");
                                    sendIntent.PutExtra(Intent.ExtraText, shareBody);
                                    ZalvazoApp.ActividadActual.StartActivity(sendIntent);
                                }
                                catch (Exception ex)
                                {
                                    // If the send fails, for example because no activity in that
                                    // package accepts it, the link is opened with ACTION_VIEW
                                    // instead.
                                    Console.WriteLine("Error en FragmentWebView -> ShouldOverrideUrlLoading: " + ex.Message);
                                    Intent i = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                                    ZalvazoApp.ActividadActual.StartActivity(i);
                                }

                            }


                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Error en FragmentWebView -> ShouldOverrideUrlLoading: " + e.Message);
                        }
                    }
                }
                // Every catalogue-mode URL except .ashx is consumed here, whether or not anything
                // was done with it.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a product from an ipapershop link to the bag. The id and title are first converted
        /// to a SKU, and the product is looked up by the first seven characters of productId. The
        /// quantity is then checked against both the per-unit and per-bag limits. Only when neither
        /// check returns true is the product added, indexed and confirmed with a toast. Because the
        /// method is async void, its exceptions never reach the caller; they are shown here as a
        /// product-not-found dialog.
        /// </summary>
        private async void AgregarProducto(IPaperProductoDto producto)
        {
            try
            {
                var usuario = AdministradorUsuarios.Instance.UsuarioActual;
                var sku = await AdministradorProductos.Instance.ConvertirSKU(usuario?.UdnCliente, new ProductoIPaperDto() { ProductoId = producto.productId, Titulo = producto.title });
                // A missing SKU or product shows AdministradorProductos.UltimoMensajeError when it
                // is set, and the generic not-found text otherwise.
                if (sku != null && sku.Producto != null)
                {
                    // productId must have at least seven characters and the search must return at
                    // least one product. Otherwise Substring or productos[0] throws, and the catch
                    // reports the product as not found.
                    var productos = await AdministradorProductos.Instance.BusquedaProductos(producto.productId.Substring(0, 7), AdministradorComun.Instance.ZonaPreciosActual, usuario.PaisCliente, AdministradorComun.Instance.PaisActualNumerico, 1, null, null);
                    var precios = AdministradorProductos.Instance.ObtenerPreciosPorZona(productos[0]);

                    // Both checks take identical arguments and differ only in the limit type:
                    // Unidades for this item's units, CantidadBolsa for the bag total. TallaId
                    // must fit in Int16, from -32768 to 32767, or Int16.Parse throws into the
                    // catch.
                    var checarProductosPorUnidad = await AdministradorBolsa.Instance.ChecarCantidadProductos(
                        CantidadBolsaPorUnidad: Enumerados.EnumTipoCantidadBolsa.Unidades,

                        productoId: sku?.Producto.ProductoId,
                        ProductoTallaId: Int16.Parse(sku?.Producto.TallaId.ToString()),
                        productoTallaDescripcion: sku?.Producto.TallaDescripcion,
                        cantidad: Convert.ToInt32(producto.quantity),
                        productoPrecio: 0,
                        tipoProducto: "RF",
                        PrecioVigente: producto.price,
                        esIpaper: true
                        );

                    var checarProductosPorCantidadBolsa = await AdministradorBolsa.Instance.ChecarCantidadProductos(
                            CantidadBolsaPorUnidad: Enumerados.EnumTipoCantidadBolsa.CantidadBolsa,
                            productoId: sku?.Producto.ProductoId,
                            ProductoTallaId: Int16.Parse(sku?.Producto.TallaId.ToString()),
                            productoTallaDescripcion: sku?.Producto.TallaDescripcion,
                            cantidad: Convert.ToInt32(producto.quantity),
                            productoPrecio: 0,
                            tipoProducto: "RF",
                            PrecioVigente: producto.price,
                            esIpaper: true
                            );

                    // A true result from either check blocks the add and shows a limit message
                    // instead.
                    if (!checarProductosPorCantidadBolsa && !checarProductosPorUnidad)
                    {

                        AdministradorBolsa.Instance.AgregarProducto(productoId: sku?.Producto.ProductoId
                                                                , productoTallaId: Int16.Parse(sku?.Producto.TallaId.ToString())
                                                                , productoTallaDescripcion: sku?.Producto.TallaDescripcion
                                                                , cantidad: Convert.ToInt32(producto.quantity)
                                                                , productoPrecio: 0
                                                                , tipoProducto: "RF"
                                                                , PrecioVigente: producto.price
                                                                , esIpaper: true);

                        AdministradorProductos.Instance.ObtenerProductoIndexar(null, productos[0]);

                        Toast.MakeText(ZalvazoApp.ActividadActual, (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.agregar_bolsa_correcto), ToastLength.Short).Show();
                    }
                    else
                    {
                        var titulo = ((ZalvazoApp.ActividadActual as CatalogoActivity).GetString(Resource.String.titulo_agregar_a_cesta));

                        string mensaje;
                        // When both checks return true, the bag-size message wins. The limit shown
                        // comes from CantidadAlternativasBolsa, or 40 when that parameter is
                        // empty.
                        if (checarProductosPorCantidadBolsa)
                        {

                            var cantidadAlternativasBolsa = AdministradorComun.Instance.ObtenerValorDeParametros("CantidadAlternativasBolsa");
                            var cantidadMostrarBolsa = string.IsNullOrEmpty(cantidadAlternativasBolsa) ? "40" : cantidadAlternativasBolsa;
                            mensaje = string.Format((ZalvazoApp.ActividadActual as CatalogoActivity).GetString(Resource.String.mensaje_agregar_a_cesta), cantidadMostrarBolsa);
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
                        }
                        else if (checarProductosPorUnidad)
                        {

                            // The per-unit message shows UnidadesXAlternativa, or 10 when that
                            // parameter is empty.
                            var cantidadAlternativasBolsa = AdministradorComun.Instance.ObtenerValorDeParametros("UnidadesXAlternativa");
                            var cantidadMostrarBolsa = string.IsNullOrEmpty(cantidadAlternativasBolsa) ? "10" : cantidadAlternativasBolsa;
                            mensaje = string.Format((ZalvazoApp.ActividadActual as CatalogoActivity).GetString(Resource.String.mensaje_agregar_a_cesta_por_unidad), cantidadMostrarBolsa);
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
                        }
                    }
                }
                else
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    var titulo = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.Error);

                    var mensaje = string.IsNullOrEmpty(AdministradorProductos.UltimoMensajeError) ? (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.mensaje_producto_no_encontrado): AdministradorProductos.UltimoMensajeError;
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
                }
            }
            catch (Exception e)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                Console.WriteLine("Error en FragmentWebView -> AgregarProducto: " + e.Message);
                var titulo = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.Error);
                var mensaje = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.mensaje_producto_no_encontrado);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
            finally
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }
    }
}
