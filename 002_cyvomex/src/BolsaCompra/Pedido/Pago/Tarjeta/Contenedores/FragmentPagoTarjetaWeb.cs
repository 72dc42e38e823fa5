/*
 * Shows a card payment page in a WebView by posting a JSON body of customer, folio, total and bank
 * data to a payment URL. The constructor stores the payment type and URL in the fragment's
 * Arguments, and OnCreate reads them back so a re-created fragment gets the same values.
 * OnCreateView configures the WebView, shows the host activity's progress indicator and calls
 * ObtenerDatos. For credit payments ObtenerDatos first builds installment options per bank and
 * loads the bank list, then makes sure the shared order manager holds a payment folio before
 * posting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Webkit;
using NorvaTor.Core.Datos;
using static NorvaTor.Core.Datos.DocumentoMensualidades;
using static NorvaTor.Core.Datos.DocumentoBancosDto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using CyvoMex.BolsaCompra.ClickCollect;
using AndroidX.Fragment.App;
using Java.IO;

namespace CyvoMex.BolsaCompra.Pedido.Pago.Tarjeta.Contenedores
{
    public class FragmentPagoTarjetaWeb : AndroidX.Fragment.App.Fragment
    {
        public static String TAG = "FragmentPagoTarjetaWeb";

        /// <summary>
        /// Within this class it is only ever set, to true, once a view has been created.
        /// </summary>
        public static bool Activo { get; set; }
        /// <summary>
        /// Static, so every instance shares it; both the constructor and OnCreate overwrite it.
        /// </summary>
        public static TipoPago FormaPago { get; set; }
        public String rutaPago { get; set; }
        public WebView webView { get; set; }

        /// <summary>
        /// Android re-creates fragments through the parameterless constructor, so the values must
        /// then come from Arguments in OnCreate.
        /// </summary>
        public FragmentPagoTarjetaWeb()
        {
        }

        public FragmentPagoTarjetaWeb(TipoPago formaPago, string rutaPago)
        {
            FragmentPagoTarjetaWeb.FormaPago = formaPago;
            this.rutaPago = rutaPago;
            Bundle args = new Bundle();
            // The enum is stored as an int and cast back in OnCreate.
            args.PutInt("formaPago", (int)formaPago);
            args.PutString("rutaPago", rutaPago);
            Arguments = args;
        }

        private CustomWebClient webClient;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Arguments != null)
            {
                FragmentPagoTarjetaWeb.FormaPago = (TipoPago)Arguments.GetInt("formaPago");
                this.rutaPago = Arguments.GetString("rutaPago");
            }

            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated without a parent, so the container's layout parameters are not applied.
            View view = inflater.Inflate(Resource.Layout.layout_metodoPago, null);
            this.webView = view.FindViewById<WebView>(Resource.Id.wvMetodosPago);

            var settings = this.webView.Settings;
            settings.MinimumFontSize = 14;
            settings.LoadWithOverviewMode = true;
            settings.UseWideViewPort = true;
            // JavaScript and DOM storage are enabled so the payment page's scripts can run.
            settings.JavaScriptEnabled = true;
            settings.DomStorageEnabled = true;
            settings.SetSupportZoom(true);

            this.webView.SetInitialScale(100);
            this.webView.VerticalScrollBarEnabled = false;
            this.webView.SetLayerType(LayerType.Software, null);
            this.webView.Settings.LoadWithOverviewMode = true;
            this.webView.Settings.UseWideViewPort = true;
            this.webView.ClearCache(true);
            // The page's scripts can reach MyJSInterface under the name "CSharp".
            this.webView.AddJavascriptInterface(new MyJSInterface(this.Activity), "CSharp");
            this.webView.Settings.BuiltInZoomControls = true;
            this.webView.Settings.DisplayZoomControls = false;
            // The client receives the payment URL and this WebView.
            this.webView.SetWebViewClient(new WebCustomClient(rutaPago, null, webView));

            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

            // Called only after webView is assigned, because ObtenerDatos ends by posting to it.
            ObtenerDatos();

            Activo = true;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Title comes from resources, and the subtitle is the branch name of the current
            // catalog activity.
            String tituloFragment = GetString(Resource.String.CW_Title_MapaWK);
            (Activity as BaseDrawerActivity).SetActionBarTitle(tituloFragment);
            (Activity as BaseDrawerActivity).toolbar.Subtitle = (ZalvazoApp.ActividadActual as CatalogoActivity).nombreSucursal;
        }


        public void ObtenerDatos()
        {
            List<MensualidadBancoDto> listaMSI = new List<MensualidadBancoDto>();
            List<MensualidadBancoDto> msi_producto = new List<MensualidadBancoDto>();
            List<MensualidadBancoDto> listaMSIConfigurados = new List<MensualidadBancoDto>();
            Usuario usuarioActual = AdministradorUsuarios.Instance.UsuarioActual;
            // True only when the "PromocionesActivas" parameter exists and equals "1"; a missing
            // parameter gives false.
            bool promoActiva = AdministradorComun.Instance.ObtenerValorDeParametros("PromocionesActivas") != null && (AdministradorComun.Instance.ObtenerValorDeParametros("PromocionesActivas").Equals("1") == true) ? true : false;
            List<BancoDto> bancos_lista = new List<BancoDto>();
            DatosDto datos = null;
            AdministradorPedidos administradorPedidos = AdministradorPedidos.Instance;
            //ObtenerFolio
            ((Activity)ZalvazoApp.ActividadActual).RunOnUiThread(async () =>
            {
                // Only credit payments load installment and bank data; for other types both lists
                // stay empty in the posted body.
                if (FragmentPagoTarjetaWeb.FormaPago == TipoPago.Credito)
                {
                    await AdministradorComun.Instance.GuardarDocumentos<DocumentoMensualidades>("BancosMensualidades", 1, true).ContinueWith(async x =>
                     {
                         var documentos = x.Result;

                         // Keeps only installment entries for the current user's business unit.
                         msi_producto = documentos.Mensualidades.Where(y => y.UnidadDeNegocio == usuarioActual.UdnCliente).ToList();

                         // One representative entry per bank: entries for banks A, A, B give two
                         // passes, with A's pass seeing both of its entries.
                         foreach (var documento in msi_producto.GroupBy(z => z.ClaveBanco).Select(g => g.First()))
                         {
                             var numeroProductosEnLaLista = msi_producto.Where(z => z.ClaveBanco == documento.ClaveBanco).ToList();

                             // Each bank first gets a one-month entry, followed by whatever
                             // ValidarDocumentosMeses returns for that bank's entries.
                             listaMSI.Add(new MensualidadBancoDto()
                             {
                                 ClaveBanco = documento.ClaveBanco,
                                 Mensualidad = 1,
                                 UnidadDeNegocio = documento.UnidadDeNegocio
                             });

                             listaMSI.AddRange(AdministradorPromociones.Instance.ValidarDocumentosMeses(numeroProductosEnLaLista, documento.ClaveBanco));
                         }

                         listaMSIConfigurados = listaMSI;
                     });

                    // Bank list that is sent as ListaBancos.
                    var valoresBancos = await AdministradorComun.Instance.GuardarDocumentos<DocumentoBancosDto>("Bancos", 1, true);
                    bancos_lista = valoresBancos.Bancos;
                }

                // The payment is created lazily on the shared order manager, so later steps can
                // write to it.
                if (administradorPedidos.PagoActual == null)
                {
                    administradorPedidos.PagoActual = new PagoGlobal();
                }

                // A new folio is requested only when none exists, so reopening this screen reuses
                // the current folio.
                if (administradorPedidos.PagoActual?.FolioPedidoPagado == null)
                {
                    administradorPedidos.PagoActual.FolioPedidoPagado = await AdministradorPedidos.Instance.ConsultarNuevoFolioPago();
                }

                // Nothing is posted when the folio is null or empty, so the page is then never
                // loaded.
                if (!String.IsNullOrEmpty(administradorPedidos.PagoActual?.FolioPedidoPagado?.FolioPago))
                {
                    datos = new DatosDto()
                    {
                        NumeroAfiliacion = usuarioActual.ClaveCliente,
                        UdnCliente = usuarioActual.UdnCliente,
                        FolioPago = administradorPedidos.PagoActual?.FolioPedidoPagado?.FolioPago,
                        Plataforma = "ANDROID",
                        NombreCliente = usuarioActual.Datos.DatosCliente.Nombre + ", " + usuarioActual.Datos.DatosCliente.ApellidoPaterno + ", " + usuarioActual.Datos.DatosCliente.ApellidoMaterno,
                        PagoTotal = (AdministradorPedidos.Instance.PagoActual?.OrdenCompra?.OrdenCompra?.TotalPorPagar).Value,
                        PromoActiva = promoActiva,
                        ListaBancos = bancos_lista,
                        MSIConfigurados = listaMSIConfigurados
                    };

                    // The whole DatosDto, including both lists, becomes the JSON request body.
                    var data11 = Newtonsoft.Json.JsonConvert.SerializeObject(datos);


                    // PostUrl sends these bytes as the body of a POST to the payment URL, which
                    // loads the resulting page.
                    webView.PostUrl(rutaPago, Org.Apache.Http.Util.EncodingUtils.GetBytes(data11, "BASE64"));
                }


            });



        }

    }
}
