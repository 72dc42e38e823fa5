/*
 * Hosts a WebView that shows a web page or catalogue and turns taps on catalogue pages into
 * product searches. OnCreate builds the gesture detector, and OnCreateView then wires the
 * CustomWebClient, the activity's back event and download handling before loading the page.
 * TouchListener feeds touches into the detector, and GestureTap starts ValidarMapeo after each
 * confirmed tap. If nothing has set Mapeado within 700 ms, the page number is read from the
 * client's UrlActual and the catalogue's search text is downloaded once and cached. The
 * seven-digit codes on that page are then searched: one hit opens the product, several open a
 * list. UltimaUrl remembers the page left for a product screen so that a rebuilt view reopens it.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using NorvaTor.Core.Negocio;
using CyvoMex.Utilerias.Clases;
using AndroidX.Fragment.App;
using Java.Interop;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using NorvaTor.Core.Datos;
using System.Collections.Generic;
using System.Linq;
using Android.Views.InputMethods;
using NorvaTor.Core.Negocio.Enumerados;
using Newtonsoft.Json;
using Android.Net;
using NorvaTor.Core.AccesoServicios;
using NorvaTor.Core.BL.Productos.Dto;

namespace CyvoMex
{
    /// <summary>
    /// The host must be a CatalogoActivity that is also a BaseDrawerActivity, since OnCreateView,
    /// OnPause and OnResume cast Activity and use the result without a null check.
    /// </summary>
    public class FragmentWebView : Fragment
    {

        View rootView;
        public const string TAG = "FragmentWebViewTablet";

        bool esCatalogo;
        WebView web_view;
        CustomWebClient webClient;
        string url = "";
        string tittle = "";
        AdministradorProductos administradorProductos;
        ChecarPermisos verificadorPermiso;
        CatalogoActivity ActividadPrincipal;
        BaseDrawerActivity ActividadDrawer;
        bool esIPaper;
        /// <summary>
        /// CustomWebClient sets this after a mapped navigation or a cdn-img load, and GestureTap
        /// clears it on every confirmed tap. ValidarMapeo reads it 700 ms after the tap.
        /// </summary>
        public bool Mapeado = false;
        /// <summary>
        /// Built in OnCreate. TouchListener feeds it every touch, so it must exist before
        /// AsignarTouchListener is first called.
        /// </summary>
        public GestureDetector GestureDetector;
        /// <summary>
        /// Holds the page the user left to view products. When set, OnCreateView loads it instead
        /// of url, so coming back reopens the same catalogue page.
        /// </summary>
        private string UltimaUrl = string.Empty;
        /// <summary>
        /// Search-text mapping downloaded on the first successful fallback and reused for later
        /// taps while this instance lives.
        /// </summary>
        private MapeoCatalogoDto MapeoCatalogoDto;
        /// <summary>
        /// Parameterless constructor for the framework to re-create the fragment. url then stays
        /// empty unless it is restored from saved state.
        /// </summary>
        public FragmentWebView()
        {

        }

        public FragmentWebView(string url, string tittle, bool esCatalogo = false, bool isIPaper = false)
        {
            // A url equal to the bare host literal is replaced by a fixed help-page address; any
            // other value is used as given.
            this.url = url == "www.catalogo.example" ? "http://soporte.catalogo.example/hc/es/categories/201594807-Catalogo-M%C3%B3vil" : url;
            this.tittle = tittle;
            this.esCatalogo = esCatalogo;
            esIPaper = isIPaper;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // With the instance retained, OnCreate is not called again on a configuration change,
            // so UltimaUrl is only reset when a new instance is created.
            RetainInstance = true;
            UltimaUrl = string.Empty;
            administradorProductos = AdministradorProductos.Instance;
            verificadorPermiso = new ChecarPermisos();
            this.GestureDetector = new GestureDetector(Activity, new GestureTap(this));
        }

        public override void OnPause()
        {
            base.OnPause();

            CatalogoActivity activity = Activity as CatalogoActivity;
            // Portrait is forced on both pause and resume. WebView.OnPause and OnResume pause and
            // resume the page's own processing while the fragment is not in front.
            activity.RequestedOrientation = ScreenOrientation.Portrait;

            if (web_view != null)
            {
                web_view.OnPause();
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            CatalogoActivity activity = Activity as CatalogoActivity;
            activity.RequestedOrientation = ScreenOrientation.Portrait;

            if (web_view != null)
            {
                web_view.OnResume();
                // Resuming re-attaches the touch listener so that taps keep reaching
                // GestureDetector.
                AsignarTouchListener();
            }
        }

        public void AsignarTouchListener()
        {
            // Each call replaces the previous listener with a new one. web_view must already have
            // been created by OnCreateView.
            web_view.SetOnTouchListener(new TouchListener(this));
        }

        /// <summary>
        /// Called after each confirmed tap. It waits 700 ms so that CustomWebClient has time to set
        /// Mapeado, then runs the search-text fallback only if nothing set it. In the iPaper
        /// variant it returns before touching the spinner.
        /// </summary>
        public void ValidarMapeo()
        {
            Handler h = new Handler();
            h.PostDelayed(async () =>
            {
                var catalogo = Activity as CatalogoActivity;

                if (catalogo != null)
                {
                    if (esIPaper)
                        return;

                    if (!Mapeado)
                    {
                        catalogo?.SetProgressVisibility(ViewStates.Invisible);
                        Console.WriteLine("NO MAPEADO");
                        await ProcesarArchivoBusquedaEnCatalogo();
                    }

                    catalogo?.SetProgressVisibility(ViewStates.Gone);
                    catalogo = null;
                }
            }, 700);
        }

        /// <summary>
        /// The page number comes from the last one-to-four-digit path segment of UrlActual, for
        /// example 12 from a path ending /12/index.html. A URL with no such segment leaves pagina
        /// empty, so int.Parse throws and, like any other failure here, is only logged.
        /// </summary>
        private async Task ProcesarArchivoBusquedaEnCatalogo()
        {
            try
            {
                string url = webClient.UrlActual;

                Match match = Regex.Match(url, @"\/[0-9]{1,4}\/", RegexOptions.RightToLeft);
                string pagina = match.Value.Replace("/", "");
                if (MapeoCatalogoDto == null)
                {
                    string urlArchivo = url.Substring(0, url.LastIndexOf(match.Value)) + "/files/assets/mobile/search/searchtext.js";
                    ServicioDescargaDocumentos archivoDescagado = new ServicioDescargaDocumentos();
                    var documentos = await archivoDescagado.DescargarArchivo(urlArchivo);
                    // If the download returns null, the mapping stays null. The lookup below then
                    // throws into the catch, and a later tap tries the download again.
                    if (documentos != null)
                    {
                        var file = documentos?.Replace("#", "")
                            ?.Replace("@", "");
                        MapeoCatalogoDto = JsonConvert.DeserializeObject<MapeoCatalogoDto>(file);
                    }

                }

                await ObtenerCodesMapeo(int.Parse(pagina));

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Finds the page by ID and collects every run of seven digits in its text, starting at the
        /// first space. For example, "p 1234567 and 12345678901234" gives 1234567, 1234567 and
        /// 8901234, with duplicates kept. A text with no space makes Substring(-1) throw, which the
        /// caller's catch logs.
        /// </summary>
        private async Task ObtenerCodesMapeo(int pagina)
        {
            var currentPage = MapeoCatalogoDto.pages.page.FirstOrDefault(x => x.ID == pagina);
            if (currentPage != null && !string.IsNullOrEmpty(currentPage.text))
            {
                string text = currentPage.text.Substring(currentPage.text.IndexOf(" "));
                Regex ItemRegex = new Regex(@"[0-9]{7}");
                List<Match> list = ItemRegex.Matches(text).Cast<Match>().ToList();
                List<string> codes = new List<string>();
                foreach (Match match in list)
                {
                    codes.Add(match.Value);
                }

                (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
                await NavegarAProductos(codes);
            }
        }

        /// <summary>
        /// Removes the handler added in OnCreateView from both activity casts, so the activity
        /// stops sending back presses to this view.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ActividadPrincipal.RetrocederWebView -= RetrocederWebView;
            ActividadDrawer.RetrocederWebView -= RetrocederWebView;
        }



        /// <summary>
        /// Handles a back press by stepping back in the WebView's history first. The fragment is
        /// popped only when there is no history, and failures are logged.
        /// </summary>
        public void RetrocederWebView()
        {
            try
            {
                if (web_view.CanGoBack())
                {
                    web_view.GoBack();
                }
                else
                {
                    Activity.SupportFragmentManager.PopBackStackImmediate();
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error("NorvaTor", "Error en RetrocederWebView: " + e.Message);
            }

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            rootView = inflater.Inflate(Resource.Layout.webview, null, false);

            (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

            web_view = rootView.FindViewById<WebView>(Resource.Id.webview);
            web_view.Settings.JavaScriptEnabled = true;
            // The client gets the flags fixed at construction and a reference back to this
            // fragment, which it uses for Mapeado, AsignarTouchListener and NavegarAProductos.
            webClient = new CustomWebClient(url, esCatalogo, esIPaper, this);
            ActividadPrincipal = Activity as CatalogoActivity;
            ActividadPrincipal.RetrocederWebView += RetrocederWebView;
            ActividadDrawer = Activity as BaseDrawerActivity;
            ActividadDrawer.RetrocederWebView += RetrocederWebView;
            // Downloads go through the system DownloadManager only after the storage permission is
            // granted. The file is saved in the public Downloads folder under the URL's last path
            // segment, with a notification when it completes. If the permission is denied, the
            // download is skipped without a message.
            web_view.Download += async (sender, e) =>
            {
                var grantValid = await verificadorPermiso.VerificarPermiso(Plugin.Permissions.Abstractions.Permission.Storage);
                if (grantValid)
                {
                    try
                    {
                        Toast.MakeText(Android.App.Application.Context, this.Resources.GetString(Resource.String.iniciar_descarga), ToastLength.Short).Show();
                        var uri = Android.Net.Uri.Parse(e.Url);
                        var request = new Android.App.DownloadManager.Request(uri);
                        request.AllowScanningByMediaScanner();
                        request.SetNotificationVisibility(Android.App.DownloadVisibility.VisibleNotifyCompleted);
                        request.SetDestinationInExternalPublicDir(Android.OS.Environment.DirectoryDownloads, uri.LastPathSegment);
                        Android.App.DownloadManager dm = (Android.App.DownloadManager)Activity.GetSystemService(Context.DownloadService);
                        dm.Enqueue(request);
                    }
                    catch (Exception x)
                    {
                        Toast.MakeText(Android.App.Application.Context, this.Resources.GetString(Resource.String.error_descarga), ToastLength.Short).Show();
                        Console.WriteLine(x.Message);
                    }
                }
            };

            // Saved state overrides the constructor values, which matters after re-creation
            // through the parameterless constructor.
            if (savedInstanceState != null)
            {
                url = savedInstanceState.GetString("currenturl", "");
                tittle = savedInstanceState.GetString("currenttittle", "");
            }

            CatalogoActivity activity = Activity as CatalogoActivity;
            activity.SetActionBarTitle(tittle);
            web_view.Settings.BuiltInZoomControls = true;
            web_view.Settings.SetSupportZoom(true);
            web_view.ScrollBarStyle = ScrollbarStyles.OutsideOverlay;
            web_view.ScrollbarFadingEnabled = false;
            // ClearCache(true) also deletes the disk cache, so each new view fetches the page
            // again.
            web_view.ClearCache(true);
            web_view.Settings.JavaScriptEnabled = true;
            web_view.Settings.DomStorageEnabled = true;
            web_view.Settings.SaveFormData = true;
            web_view.Settings.AllowContentAccess = true;
            web_view.Settings.AllowFileAccess = true;
            web_view.Settings.AllowFileAccessFromFileURLs = true;
            web_view.Clickable = true;
            // The saved return page overrides both the constructor and saved-state url. It is
            // written into url, so OnSaveInstanceState stores it too.
            if (!string.IsNullOrEmpty(UltimaUrl))
            {
                url = UltimaUrl;
            }
            web_view.LoadUrl(url);
            web_view.SetWebViewClient(webClient);

            (Activity as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            return rootView;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Stores url rather than the page currently shown, so pages reached through links are
            // lost on a restore unless UltimaUrl put them into url.
            outState.PutString("currenturl", url);
            outState.PutString("currenttittle", tittle);
        }

        /// <summary>
        /// Searches products by a list of codes, with empty search text, on page 1; a null list
        /// skips the search. The continuation runs on the synchronization context current at the
        /// call, so dialogs and screens open on the UI thread when it is called from there. A
        /// faulted search rethrows from resp.Result, surfaces at the await and is only logged. The
        /// spinner is set to Invisible at the end either way.
        /// </summary>
        public async Task NavegarAProductos(List<string> codes)
        {
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
            try
            {

                if (codes != null)
                {
                    var paginaacual = AdministradorProductos.Instance.BusquedaProductos(String.Empty, AdministradorComun.Instance.ZonaPreciosActual,
                        AdministradorComun.Instance.PaisActualNumerico, int.Parse(AdministradorComun.Instance.CodigoLenguajeActual), 1, codes);
                    await paginaacual.ContinueWith((resp) =>
                    {
                        
                        List<Producto> resultados = resp.Result;
                        if (resultados?.Count > 0)
                        {
                            MostrarProductos(resultados);
                        }
                        else
                        {
                            var titulo = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.titulo_sin_resultados);
                            var mensaje = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.mensaje_sin_resultados_mapeado_catalogo);
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                }
            }
            catch (Exception x)
            {
                Console.WriteLine("ERROR AL NAVEGAR A PRODUCTOS MAPEADOS " + x?.ToString());
            }
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Invisible);
        }

        private void MostrarProductos(List<Producto> resultados)
        {
            // Records the current page before leaving it, so OnCreateView reopens it when the user
            // comes back.
            UltimaUrl = webClient.UrlActual;
            // Exactly one result opens its detail screen and becomes UltimoProductoConsultado;
            // otherwise the list screen is shown.
            if (resultados?.Count == 1)
            {
                var producto = resultados?.FirstOrDefault();
                AdministradorProductos.Instance.UltimoProductoConsultado = producto;

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProducto(producto, producto.Id);
            }
            else
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProductos(resultados, String.Empty, null, true);
            }
        }
    }
}
