/*
 * Shows a remote click-and-collect page inside a WebView, sending the serialized order data as the
 * body of the first POST request. The fragment keeps the data and URL both in fields and in its
 * arguments Bundle, so an instance rebuilt through the parameterless constructor gets them back in
 * OnCreate before OnCreateView reads them. WebCustomClient keeps every navigation inside the
 * WebView, shows and hides the activity's progress indicator around each page, and rewrites the
 * page viewport on every resource load. Files the page offers for download go to the system
 * DownloadManager, but only once storage permission has been granted.
 */
using System;
using Android.Webkit;
using Android.OS;
using Android.Views;
using NorvaTor.Core.Negocio;
using AndroidX.Fragment.App;
using CyvoMex.Utilerias.Clases;
using Android.Widget;
using Android.App;
using Org.Apache.Http.Util;
using Android.Content;
using Newtonsoft.Json;
using Android.Graphics;
using Plugin.Permissions.Abstractions;

namespace CyvoMex.BolsaCompra.ClickCollect
{
    public class FragmentClickCollect : AndroidX.Fragment.App.Fragment
    {
        private CustomWebClient webClient;
        private DialogConfirmarPedido.ClickAndCollectDto datos { set; get; }
        private string url { get; set; }

        public static string TAG = "FragmentClickCollect";
        /// <summary>
        /// Set true once the view is built and false when a download starts; being static, it is
        /// shared by all instances.
        /// </summary>
        public static bool Activo { get; set; }

        /// <summary>
        /// Android uses this constructor to recreate the fragment, so its state then comes only
        /// from Arguments in OnCreate.
        /// </summary>
        public FragmentClickCollect()
        {
        }

        /// <summary>
        /// Both values also go into Arguments, with the DTO as JSON, so that a recreated instance
        /// can restore them.
        /// </summary>
        public FragmentClickCollect(DialogConfirmarPedido.ClickAndCollectDto datos, string url)
        {
            this.datos = datos;
            this.url = url;
            Bundle args = new Bundle();
            args.PutString("datos", JsonConvert.SerializeObject(datos));
            args.PutString("url", url);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Restoring happens only when the fields are empty, as after recreation; url is read
            // back only in this branch too.
            if (datos == null && Arguments != null)
            {
                string datosJson = Arguments.GetString("datos");
                if (datosJson != null)
                {
                    datos = JsonConvert.DeserializeObject<DialogConfirmarPedido.ClickAndCollectDto>(datosJson);
                }
                url = Arguments.GetString("url");
            }
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.webViewLayout, null);
            var webView = view.FindViewById<WebView>(Resource.Id.webView);
            string json = JsonConvert.SerializeObject(datos);
            System.Console.WriteLine("Datos click&collect: -> "+json);
            // The client gets the same URL and bytes, but the request itself is sent by the
            // PostUrl call below.
            webView.SetWebViewClient(new WebCustomClient(url, EncodingUtils.GetBytes(json, "BASE64"), webView));

            WebSettings webSettings = webView.Settings;
            webSettings.MinimumFontSize = 14;
            webSettings.LoadWithOverviewMode = true;
            webSettings.UseWideViewPort = true;
            webSettings.JavaScriptEnabled = true;
            // The 10 percent start scale is replaced later, because OnLoadResource sets 165 or 100
            // on each resource load.
            webView.SetInitialScale(10);
            webView.VerticalScrollBarEnabled = false;
            webView.SetLayerType(LayerType.Software, null);
            webView.Settings.LoadWithOverviewMode = true;
            webView.Settings.UseWideViewPort = true;
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

            // The first load is a POST whose body is the serialized DTO bytes, not a plain GET.
            webView.PostUrl(url, EncodingUtils.GetBytes(json, "BASE64"));

            // The page triggers this handler when it asks to download a file; if storage
            // permission is denied, it does nothing and shows no message.
            webView.Download += async delegate(object sender, DownloadEventArgs e)
            {
                ChecarPermisos checarPermisos = new ChecarPermisos();

                bool tienePermisoStorage = await checarPermisos.VerificarPermiso(Permission.Storage);

                if (tienePermisoStorage)
                {
                    try
                    {
                        Activo = false;
                        Toast.MakeText(Application.Context, Resources.GetString(Resource.String.texto_descargando_archivo), ToastLength.Short).Show();
                        var uri = Android.Net.Uri.Parse(e.Url);
                        DownloadManager.Request DownloadData = new DownloadManager.Request(uri);
                        DownloadData.AllowScanningByMediaScanner();
                        DownloadData.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);
                        // The file name is the URL's last path segment, so ".../docs/ticket.pdf"
                        // is saved as "ticket.pdf" in the public Downloads folder.
                        DownloadData.SetDestinationInExternalPublicDir(Android.OS.Environment.DirectoryDownloads, uri.LastPathSegment);
                        var downloadManager = (DownloadManager)this.Activity.GetSystemService(Android.Content.Context.DownloadService);
                        downloadManager.Enqueue(DownloadData);

                    }
                    catch (Exception ex)
                    {
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                        Toast.MakeText(Application.Context, Resources.GetString(Resource.String.texto_error_descargar_archivo), ToastLength.Short).Show();
                        System.Console.WriteLine(ex.Message);
                    }
                }
         
            };

            // Marks the fragment as showing after the WebView and download handler are set up.
            Activo = true;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The toolbar title comes from the "NombreClickCollect" parameter, and the subtitle
            // from the current catalog activity's branch name.
            string nombreClickCollect = AdministradorComun.Instance.ObtenerValorDeParametros("NombreClickCollect");
            (Activity as BaseDrawerActivity).SetActionBarTitle(nombreClickCollect);
            (Activity as BaseDrawerActivity).toolbar.Subtitle = (ZalvazoApp.ActividadActual as CatalogoActivity).nombreSucursal;
        }

    }

    public class WebCustomClient : WebViewClient
    {

        private string url { get; set; }
        private WebView webView { get; set; }

        private byte[] data { get; set; }
        public WebCustomClient(string url, byte[] data, WebView webView)
        {
            this.url = url;
            this.data = data;
            this.webView = webView;
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
        }
        /// <summary>
        /// Returning false lets the WebView load each navigated URL itself instead of handing it to
        /// another app.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }

        public override void OnLoadResource(WebView view, string url)
        {
            // Resource URLs containing that host switch the scale to 165 percent, and all others
            // to 100, so the last resource loaded decides the scale.
            if (url.Contains("cardinalcommerce.com"))
            {
                view.SetInitialScale(165);
            }
            else
            {
                view.SetInitialScale(100);
            }

            // Runs on every resource load and rewrites the content of the first element named
            // "viewport" so the user can zoom up to five times.
            view.LoadUrl("javascript:document.getElementsByName(\"viewport\")[0].setAttribute(\"content\", \"width=device-width, initial-scale=1.0, maximum-scale=5.0, user-scalable=yes\");");

            base.OnLoadResource(view, url);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
        }
    }
}
