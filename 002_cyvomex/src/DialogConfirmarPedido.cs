/*
 * Shows a non-cancelable dialog listing the order folios from the current payment confirmation,
 * and routes the user onward when they accept. OnCreateView reads configuration parameters to
 * decide whether to offer a Click and Collect button for reserved items. That button gathers the
 * reserved folios with their products, balances in favor, installment setups and banks into a
 * ClickAndCollectDto and opens FragmentClickCollect. The static flag ZalvazoApp.mostrarSeguimiento
 * is shared by OnCreateView, OnResume and OnDestroy to tell a first showing from a recreated one.
 * The nested adapter reads AdministradorPedidos.Instance.PagoActual.RespuestaConfirmar on every
 * call, so that list must be filled before the dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using AndroidX.Fragment.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.Datos.Pago;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Servicios.Peticion;
using Java.Lang;
using Refractored.Controls;
using SectionedRecyclerView;
using NorvaTor.Core.Negocio.Enumerados;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Resource.Bitmap;
using Com.Bumptech.Glide.Request;
using NorvaTor.Core.Datos.BajoDemanda;
using NorvaTor.Core.Negocio.IntegracionWS.RetailSolutions;
using NorvaTor.Core.Datos;
using Com.Bumptech.Glide.Load.Engine;
using Android.Graphics;
using Android.Graphics.Drawables;
using CyvoMex.Helpers;
using CyvoMex.BolsaCompra.ClickCollect;
using NorvaTor.Core.Utilerias;
using CyvoMex.Tiendas_Ofertas;
using static NorvaTor.Core.Datos.DocumentoMensualidades;
using static NorvaTor.Core.Datos.DocumentoBancosDto;

namespace CyvoMex
{
    public class DialogConfirmarPedido : AndroidX.Fragment.App.DialogFragment
    {
        /// <summary>
        /// Raised from OnDismiss before the base dismissal runs, so subscribers hear about every
        /// dismissal, including the ones this class triggers itself.
        /// </summary>
        public event EventHandler<DismissArgs> Dismissed;
        public static readonly string TAG = "DialogConfirmarPedido";
        public class DismissArgs : EventArgs { }
        private ListView _listView;
        private AdapterListFolios _adapter;
        private Android.Views.View rootView;
        /// <summary>
        /// Chooses what the accept button does: true pushes FragmentConfirmarPago with respuesta
        /// and tipoPago; false clears the stack and goes to the order lookup or the catalog.
        /// </summary>
        private bool fromPay = false;
        private RespuestaDto respuesta;
        private FormaPagoOrden tipoPago;
        /// <summary>
        /// Only handed on to AdapterListFolios; it is set by the two-argument constructor and stays
        /// null otherwise.
        /// </summary>
        private string cantidadBusqueda;

        private AppPreferences preferencias;
        /// <summary>
        /// Running sum of UnidadesReservadas over the folios sent to Click and Collect; it is a
        /// field, so it keeps its value between calls of the click handler.
        /// </summary>
        private int cantidadTotal;

        /// <summary>
        /// Parameterless constructor for fragment recreation; an instance built this way keeps
        /// fromPay false and respuesta, tipoPago and cantidadBusqueda null, because none of them
        /// are saved to the bundle.
        /// </summary>
        public DialogConfirmarPedido() { }
        /// <summary>
        /// Used when the dialog follows a payment; respuesta and tipoPago are later passed to
        /// FragmentConfirmarPago when the user accepts.
        /// </summary>
        public DialogConfirmarPedido(bool fromPay, RespuestaDto respuesta, FormaPagoOrden tipoPago)
        {
            this.fromPay = fromPay;
            this.respuesta = respuesta;
            this.tipoPago = tipoPago;
        }
        public DialogConfirmarPedido(bool fromPay, string cantidadBusqueda)
        {
            this.fromPay = fromPay;
            this.cantidadBusqueda = cantidadBusqueda;
        }
        /// <summary>
        /// Builds the dialog, wires the optional Click and Collect section and the accept button,
        /// then fills the folio list through InitViews.
        /// </summary>
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The window feature must be requested before any content is set, so this comes ahead
            // of the inflate.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            // Back and outside touches are both blocked, so the dialog closes only through the
            // accept button, the Click and Collect flow or OnResume.
            Dialog.SetCancelable(false);
            Dialog.SetCanceledOnTouchOutside(false);
            Cancelable = false;
            rootView = inflater.Inflate(Resource.Layout.dialogo_confirmar_pedido, container, true);
            preferencias = new AppPreferences(ZalvazoApp.ActividadActual);
            // Only a fresh creation clears the flag; a recreated instance keeps whatever value
            // OnDestroy of the earlier instance left, which OnResume then reads.
            if (savedInstanceState == null)
            {
                ZalvazoApp.mostrarSeguimiento = false;
            }
            var aceptar = (TextView)rootView.FindViewById(Resource.Id.aceptar);


            Usuario usuario = AdministradorUsuarios.Instance.UsuarioActual;
            bool validarMexico = false;
            string urlClickCollect = AdministradorComun.Instance.ObtenerValorDeParametros("UrlClickCollect");
            string mensajePasoCheck = AdministradorComun.Instance.ObtenerValorDeParametros("MensajeClickCollect");
            string UrlClickCollectAyuda = AdministradorComun.Instance.ObtenerValorDeParametros("UrlClickCollectAyuda");
            string permitirUdns = AdministradorComun.Instance.ObtenerValorDeParametros("PilotoClickCollect").Trim();
            PedidoGlobal pedidoActual = AdministradorPedidos.Instance.PedidoActual;
            PagoGlobal pagoActual = AdministradorPedidos.Instance.PagoActual;
            AdministradorPromociones promociones = AdministradorPromociones.Instance;
            string nombreClickCollect = AdministradorComun.Instance.ObtenerValorDeParametros("NombreClickCollect");
            string imagenClickCollect = AdministradorComun.Instance.ObtenerValorDeParametros("ImagenClickCollect");
            // True only when the parameter is exactly "1"; a missing, empty or any other value
            // gives false.
            bool promoActiva = !string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("PromocionesActivas"))
                    ? AdministradorComun.Instance.ObtenerValorDeParametros("PromocionesActivas").Equals("1")
                    ? true : false : false;
            string permitirParsUDN = permitirUdns;
            // The first entry of PilotoClickCollect works as a pilot switch and the remaining
            // entries are business-unit codes, e.g. "1,0101,0202".
            var UDNSPermitidasClickCollect = permitirParsUDN.Split(',');
            if (usuario != null)
            {
                // Country 1 and country 2 each read their own activation parameter, and one
                // business unit in each country is excluded; the flag becomes true only when the
                // parameter is exactly "True".
                if (usuario.PaisCliente == 1 && !usuario.UdnCliente.Equals("0375"))
                {
                    validarMexico = !string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("ActivoClickCollectMX"))
                        ? AdministradorComun.Instance.ObtenerValorDeParametros("ActivoClickCollectMX").Equals("True")
                        ? true : false : false;
                }
                else if (usuario.PaisCliente == 2 && !usuario.UdnCliente.Equals("0413"))
                {
                    validarMexico = !string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("ActivoClickCollectUSA"))
                        ? AdministradorComun.Instance.ObtenerValorDeParametros("ActivoClickCollectUSA").Equals("True")
                        ? true : false : false;
                }
                // In pilot mode the client's UDN must also appear in the list. With "1,0101,0202",
                // a client in 0202 keeps the flag and a client in 0303 loses it; with "0,..." the
                // list is ignored.
                if (UDNSPermitidasClickCollect[0].Equals("1"))
                {
                    if (UDNSPermitidasClickCollect.Contains(usuario.UdnCliente) && validarMexico)
                    {
                        validarMexico = true;
                    }
                    else
                    {
                        validarMexico = false;
                    }
                }
                //Click and Collect
                if (validarMexico == true)
                {
                    //validamos si hay articulos reservados 
                    if (pedidoActual?.Reservados?.Count > 0)
                    {
                        Button clickCollectBotton = rootView.FindViewById<Button>(Resource.Id.imgPasoChekInSelf);
                        LinearLayout layoutClickAndCollect = rootView.FindViewById<LinearLayout>(Resource.Id.main_click_and_collect);
                        TextView mensajeClickAndCollect = rootView.FindViewById<TextView>(Resource.Id.mensajeClickCollect);
                        TextView verMasTextView = rootView.FindViewById<TextView>(Resource.Id.verMasTextView);
                        ImageView PasoCheck = rootView.FindViewById<ImageView>(Resource.Id.PasoCheck);
                        clickCollectBotton.Visibility = ViewStates.Visible;
                        layoutClickAndCollect.Visibility = ViewStates.Visible;
                        clickCollectBotton.Text = nombreClickCollect;
                        mensajeClickAndCollect.Text = mensajePasoCheck;
                        // The accept label is replaced with the Click and Collect variant; this
                        // cast assumes the current activity is a CatalogoActivity.
                        aceptar.Text = (ZalvazoApp.ActividadActual as CatalogoActivity).GetString(Resource.String.btnAceptarPedidos);
                        verMasTextView.PaintFlags = PaintFlags.UnderlineText;
                        // Disk caching is turned off, so the configured image is fetched again
                        // each time, and the default drawable appears while it loads or if it
                        // fails.
                        var options = new RequestOptions()
                      .OptionalFitCenter()
                  .Placeholder(Resource.Drawable.img_default)
                  .Error(Resource.Drawable.img_default)
                  .InvokeDiskCacheStrategy(DiskCacheStrategy.None)
                  .FitCenter();
                        Glide.With(ZalvazoApp.ActividadActual as CatalogoActivity)
                            .Load(imagenClickCollect)
                            .Apply(options)
                            .Into(PasoCheck);
                        // Opens the configured help URL through an ActionView intent, which the
                        // system hands to whatever app handles the link.
                        verMasTextView.Click += delegate (object s, EventArgs e)
                        {
                            var uri = Android.Net.Uri.Parse(UrlClickCollectAyuda);
                            var intent = new Intent(Intent.ActionView, uri);
                            StartActivity(intent);
                        };
                        // Builds the Click and Collect payload asynchronously while the progress
                        // indicator is shown. Any exception jumps to the catch block, which resets
                        // the screen and shows an error dialog.
                        clickCollectBotton.Click += async delegate (object s, EventArgs e)
                        {
                            try
                            {
                                ClickAndCollectDto results;

                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                                var usuarioActual = AdministradorUsuarios.Instance.UsuarioActual;
                                var ListaFolios = AdministradorPedidos.Instance.PagoActual.RespuestaConfirmar;
                                // Fetches balances in favor; the two arguments are passed to the
                                // service as they stand.
                                SaldoRespuestaDto listaSaldos = await AdministradorConsultaPedidos.Instance.ConsultarSaldos(30, "D");
                                decimal totalSaldo = 0;

                                var listaPedidos = new List<Pedido>();
                                var ListaProductos = new List<Producto>();
                                var documentosEncontradosAFavor = new List<DocumentosFavor>();

                                // Refreshes ListaEstatusPedidos; when it returns false, folios are
                                // still added below but with empty product lists.
                                bool status = await AdministradorConsultaPedidos.Instance.ConsultarPedidos();

                                foreach (var folio in ListaFolios)
                                {
                                    // Only folios whose status is RESERVADA or EN CAMINO are sent;
                                    // other folios from the confirmation are skipped.
                                    if (folio.DescripcionEstatus.Equals("RESERVADA") || folio.DescripcionEstatus.Equals("EN CAMINO"))
                                    {
                                        // A fresh list is created for each folio, so each Pedido
                                        // keeps its own products rather than sharing one list.
                                        ListaProductos = new List<Producto>();
                                        if (status == true)
                                        {
                                            var listaConfirmados = AdministradorConsultaPedidos.Instance.ListaEstatusPedidos;
                                            foreach (var rs in listaConfirmados)
                                            {
                                                // Only status entries with ClaveEstatusPedido 2 or 8
                                                // that carry details are searched for this folio's
                                                // products.
                                                if (rs.ClaveEstatusPedido == 2 || rs.ClaveEstatusPedido == 8)
                                                {
                                                    if (rs.DetallePedido != null)
                                                    {
                                                        // Details are matched by comparing NumeroPedido with
                                                        // the folio number converted to a string.
                                                        IEnumerable<ItemProductoConsultas> resultsss = rs.DetallePedido.Where(x => x.NumeroPedido == folio.Folio.ToString()).ToList();
                                                        foreach (var productos in resultsss)
                                                        {
                                                            var JSONIndividual = Newtonsoft.Json.JsonConvert.SerializeObject(productos);

                                                            System.Console.WriteLine("Propiedades del producto: -> " + JSONIndividual);
                                                            // Copies each matching detail into a Producto; the
                                                            // size falls back to Talla.descTalla when
                                                            // DescripcionTalla is null or empty.
                                                            ListaProductos.Add(new Producto()
                                                            {
                                                                Code = productos.Code,
                                                                Precio = productos.PrecioCF,
                                                                Talla = string.IsNullOrEmpty(productos.DescripcionTalla)
                                                                    ? productos.Talla.descTalla
                                                                    : productos.DescripcionTalla,
                                                                Color = productos.Color,
                                                                Modelo = productos.CodeModelo,
                                                                Material = productos.Material,
                                                            });
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Adds this folio's reserved units to the running total,
                                        // e.g. folios with 2 and 3 units give
                                        // CantidadTotalProductos 5 on a first click.
                                        cantidadTotal = cantidadTotal + folio.UnidadesReservadas;
                                        listaPedidos.Add(new Pedido()
                                        {
                                            FolioPedido = folio.Folio.ToString(),
                                            FechaCompromiso = folio.FechaCompromiso,
                                            FechaCancelacion = folio.FechaCancelacion,
                                            Alternativas = ListaProductos
                                        });
                                    }
                                }

                                // Balances are used only when the response exists and its process
                                // state is Valido; otherwise DocumentosAFavor stays empty and
                                // totalSaldo stays 0.
                                if (listaSaldos != null && listaSaldos.EstatusProceso == EstatusProceso.Valido)
                                {
                                    if (listaSaldos?.Saldos?.Count > 0)
                                    {
                                        foreach (var saldo in listaSaldos.Saldos)
                                        {
                                            documentosEncontradosAFavor.Add(new DocumentosFavor
                                            {
                                                Folio = saldo.Folio,
                                                Importe = saldo.Importe,
                                                FechaExpiracion = saldo.Fecha,
                                                Tipo = saldo.Documento.ToString(),
                                            });
                                            // totalSaldo is summed here but is not placed into the
                                            // payload.
                                            totalSaldo += saldo.Importe;
                                        }
                                    }
                                }
                                var listaMSI = new List<MensualidadBancoDto>();
                                List<MensualidadBancoDto> listaMSIConfigurados = new List<MensualidadBancoDto>();
                                // Loads the installment document and keeps only the rows for the
                                // client's UDN. Each bank then gets a one-month entry first,
                                // followed by whatever ValidarDocumentosMeses returns for that
                                // bank's rows.
                                var docMensualidades = await AdministradorComun.Instance.GuardarDocumentos<DocumentoMensualidades>("BancosMensualidades", 1, true).
                                ContinueWith(async x =>
                                {
                                    DocumentoMensualidades listaDocumentos = x.Result;
                                    List<MensualidadBancoDto> listaBancosUDNCliente = listaDocumentos.Mensualidades.Where(y => y.UnidadDeNegocio == usuarioActual.UdnCliente).ToList();
                                    // GroupBy plus First yields one representative row per bank,
                                    // e.g. rows for bank 5 with months 3 and 6 produce one pass
                                    // for bank 5 that uses both rows.
                                    foreach (MensualidadBancoDto documento in listaBancosUDNCliente.GroupBy(b => b.ClaveBanco).Select(g => g.First()))
                                    {
                                        List<MensualidadBancoDto> listaMeses = listaBancosUDNCliente.Where(z => z.ClaveBanco == documento.ClaveBanco).ToList();
                                        listaMSI.Add(new MensualidadBancoDto
                                        {
                                            ClaveBanco = (byte)documento.ClaveBanco,
                                            Mensualidad = 1,
                                            UnidadDeNegocio = documento.UnidadDeNegocio
                                        });
                                        listaMSI.AddRange(promociones.ValidarDocumentosMeses(listaMeses, documento.ClaveBanco));
                                    }
                                    listaMSIConfigurados = listaMSI;
                                });
                                // Loads the bank catalogue that is passed to Click and Collect as
                                // ListaBancos.
                                var docBancos = await AdministradorComun.Instance.GuardarDocumentos<DocumentoBancosDto>("Bancos", 1, true);
                                DocumentoBancosDto listaBancos = docBancos;
                                List<BancoDto> Bancos = listaBancos.Bancos;

                                // The customer name is the first name and both surnames joined
                                // with ", ". The star discount comes from the current order, and
                                // the total comes from AdministradorPedidos.TotalPago.
                                results = new ClickAndCollectDto()
                                {
                                    NombreCliente = usuarioActual.Datos.DatosCliente.Nombre + ", " + usuarioActual.Datos.DatosCliente.ApellidoPaterno + ", " + usuarioActual.Datos.DatosCliente.ApellidoMaterno,
                                    NumeroCliente = usuarioActual.ClaveCliente,
                                    DescuentoEstrella = (decimal)pedidoActual.PorcentajeDescuentoCliente,
                                    Telefono = usuarioActual.Datos.DatosCliente.Telefono.Numero,
                                    Correo = usuarioActual.Datos.DatosCliente.Email,
                                    ClaveSucursal = usuarioActual.UdnCliente,
                                    NombreSucursal = usuarioActual.NombreUdnCliente,
                                    CantidadTotalProductos = cantidadTotal,
                                    PagoTotal = AdministradorPedidos.Instance.TotalPago,
                                    PedidoConfirmado = listaPedidos,
                                    DocumentosAFavor = documentosEncontradosAFavor,
                                    PromoActiva = promoActiva,
                                    ListaBancos = Bancos,
                                    MSIConfigurados = listaMSIConfigurados,
                                };
                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                                // The back stack is cleared before the replace, so Click and
                                // Collect becomes the root screen with nothing to go back to.
                                AndroidX.Fragment.App.FragmentTransaction transaction = (ZalvazoApp.ActividadActual as CatalogoActivity).SupportFragmentManager.BeginTransaction();
                                (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                                var fragment = new FragmentClickCollect(results, urlClickCollect);
                                var tag = FragmentClickCollect.TAG;
                                transaction.Replace(Resource.Id.content_frame, fragment);
                                // CommitAllowingStateLoss lets the commit run even if the activity
                                // saved its state while the awaits above were pending, where a
                                // plain Commit would throw.
                                transaction.CommitAllowingStateLoss();

                                Dismiss();
                            }
                            catch (System.Exception)
                            {
                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                // On failure the dialog closes, the stack is cleared and banners
                                // are shown again, so the user lands on the catalog and sees the
                                // error dialog titled with the configured Click and Collect name.
                                Dismiss();
                                (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarBanners();
                                var tituloClickCollect = nombreClickCollect;
                                var mensajeClickCollect = GetString(Resource.String.errorClickAndCollectDescripcion);
                                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(tituloClickCollect, mensajeClickCollect, null);
                            }
                        };
                    }

                }
            }
            // The title is always the "my orders" string, whatever flow opened the dialog.
            TextView title = (TextView)rootView.FindViewById(Resource.Id.titulopedido);
            title.Text = this.Resources.GetString(Resource.String.misPedidos);

            // Updates the voice-message counter, navigates according to fromPay and
            // EsPagarDespues, then dismisses the dialog in every branch.
            aceptar.Click += delegate
            {
                // The threshold comes from MostrarComentariosPedidosCantidad and defaults to 3
                // when empty; a non-numeric value would make int.Parse throw.
                var numeroPedidos = string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad")) ? "3" : AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad");
                // A counter already above the threshold is reset first, e.g. threshold 3 and
                // counter 5 gives 0.
                if (preferencias.NumeroPedidos > int.Parse(numeroPedidos))
                {
                    preferencias.NumeroPedidos = 0;
                }

                if (fromPay)
                {
                    AndroidX.Fragment.App.FragmentTransaction transaction = ((AndroidX.Fragment.App.FragmentActivity)(ZalvazoApp.ActividadActual as CatalogoActivity)).SupportFragmentManager.BeginTransaction();
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_right, Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);

                    // Added to the back stack, so back returns from the payment confirmation to
                    // the previous screen.
                    transaction.AddToBackStack(null);
                    var fragment = new FragmentConfirmarPago(respuesta, tipoPago, null, false);
                    transaction.Replace(Resource.Id.content_frame, fragment, FragmentConfirmarPago.TAG);

                    transaction.Commit();
                }

                else
                {
                    ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(false);

                    if (AdministradorPedidos.Instance.EsPagarDespues)
                    {
                        // Clears the cached status list before opening FragmentConsultasPedidos on
                        // a stack with no entries.
                        AdministradorConsultaPedidos.Instance.ListaEstatusPedidos = null;
                        AndroidX.Fragment.App.FragmentTransaction transaction = ((AndroidX.Fragment.App.FragmentActivity)(ZalvazoApp.ActividadActual as CatalogoActivity)).SupportFragmentManager.BeginTransaction();
                        transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_right, Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
                        var fragment = new FragmentConsultasPedidos();
                        transaction.Replace(Resource.Id.content_frame, fragment, nameof(FragmentConsultasPedidos));
                        transaction.Commit();
                        // The voice message appears when the counter equals the threshold, and
                        // then the counter resets. With threshold 3 it goes 0, 1, 2, 3, and the
                        // fourth accept shows the message. When MostrarMensajeVoz is off, the
                        // counter keeps climbing until the check above resets it.
                        if (preferencias.MostrarMensajeVoz && preferencias.NumeroPedidos == int.Parse(numeroPedidos))
                        {
                            preferencias.NumeroPedidos = 0;
                            new DialogoMensajeVoz(ZalvazoApp.ActividadActual as CatalogoActivity, aceptar, false, inflater).MostrarMensajeVoz();
                        }
                        else
                        {
                            preferencias.NumeroPedidos = preferencias.NumeroPedidos + 1;
                        }
                    }
                    else
                    {
                        // For orders not paid later, the shopping bag is saved and the UDN bag
                        // fetched again before the catalog banners are shown.
                        AdministradorBolsa.Instance.GuardarBolsaCompras();
                        AdministradorBolsa.Instance.ObtenerBolsaUdn();
                        CatalogoActivity activity = ((AndroidX.Fragment.App.FragmentActivity)(this.Activity ?? ZalvazoApp.ActividadActual)) as CatalogoActivity;
                        activity.MostrarBanners();
                        if (preferencias.MostrarMensajeVoz && preferencias.NumeroPedidos == int.Parse(numeroPedidos))
                        {
                            preferencias.NumeroPedidos = 0;
                            new DialogoMensajeVoz(ZalvazoApp.ActividadActual as CatalogoActivity, aceptar, false, inflater).MostrarMensajeVoz();
                        }
                        else
                        {
                            preferencias.NumeroPedidos = preferencias.NumeroPedidos + 1;
                        }
                    }
                }
                Dismiss();

            };

            // Tints the accept text on touch, using the two given colors for its states.
            aceptar.Touch += (sender, e) =>
            {
                ViewsUtils.TextViewTint(sender, e, false, false, "#FF474747", "#af1920");
            };

            // The single-folio label is always hidden; folios appear only in the list.
            TextView numeroFolio = (TextView)rootView.FindViewById(Resource.Id.numeroFolio);
            numeroFolio.Visibility = ViewStates.Gone;

            InitViews();
            return rootView;


        }


        /// <summary>
        /// Must run after rootView is inflated. The adapter takes the hosting Activity as its
        /// context, so it is called from OnCreateView, once the fragment is attached.
        /// </summary>
        protected void InitViews()
        {
            _listView = rootView.FindViewById<ListView>(Resource.Id.listpedido);
            _adapter = new AdapterListFolios(Activity, this, cantidadBusqueda);
            _listView.Adapter = _adapter;
        }



        /// <summary>
        /// Sets the shared flags back to their defaults: mostrarSeguimiento true and EsPagarDespues
        /// true.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            ZalvazoApp.mostrarSeguimiento = true;
            AdministradorPedidos.Instance.EsPagarDespues = true;

        }

        /// <summary>
        /// On a first showing (flag false) the window is stretched to full screen with a
        /// translucent background and no dim. Otherwise the dialog closes itself and performs the
        /// same navigation as accepting without fromPay.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (!(ZalvazoApp.mostrarSeguimiento))
            {
                Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.ParseColor("#88000000")));
                // Applies a frameless style over the default theme on each resume of a first
                // showing.
                SetStyle((int)DialogFragmentStyle.NoFrame, Android.Resource.Style.Theme);
                var wmlp = Dialog.Window.Attributes;
                // Clears the dim flag and zeroes the dim amount, so only the ColorDrawable above
                // darkens the screen.
                wmlp.Flags = wmlp.Flags & ~Android.Views.WindowManagerFlags.DimBehind;
                wmlp.DimAmount = 0f;
                Dialog.Window.Attributes = wmlp;
            }
            else
            {
                Dismiss();
                ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(false);
                if (AdministradorPedidos.Instance.EsPagarDespues)
                {

                    var transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_right, Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
                    var fragment = new FragmentConsultasPedidos();
                    transaction.Replace(Resource.Id.content_frame, fragment, nameof(FragmentConsultasPedidos));
                    transaction.Commit();
                }
                else
                {
                    // Puts the flag back to false after returning to the catalog, matching the
                    // value a new dialog would set.
                    ZalvazoApp.mostrarSeguimiento = false;
                    ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarBanners();
                }
            }
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            // Checked before invoking so that dismissing with no subscribers does not throw.
            if (Dismissed != null)
                Dismissed.Invoke(this, new DismissArgs());
            base.OnDismiss(dialog);
        }

        /// <summary>
        /// Adapter over the confirmed folios; it stores no list of its own, so Count, the indexer
        /// and GetView all read the shared confirmation list directly.
        /// </summary>
        private class AdapterListFolios : BaseAdapter<FolioRespuestaDto>
        {
            readonly Context _context;
            readonly LayoutInflater _inflater;
            private string cantidadBusqueda;
            private DialogConfirmarPedido _dialog;


            public AdapterListFolios() { }
            public AdapterListFolios(Context context, DialogConfirmarPedido dialog, string cantidadBusqueda)
            {

                _dialog = dialog;
                _context = context;
                _inflater = LayoutInflater.From(context);
                this.cantidadBusqueda = cantidadBusqueda;

            }

            public override int Count
            {
                get
                {
                    // Reflects the live confirmation list, which must be set whenever the list
                    // asks for its size.
                    return AdministradorPedidos.Instance.PagoActual.RespuestaConfirmar.Count;
                }
            }
            public override FolioRespuestaDto this[int index] { get { return AdministradorPedidos.Instance.PagoActual.RespuestaConfirmar[index]; } }



            public override long GetItemId(int position)
            {
                // The position doubles as the id, since the folios have no stable key here.
                return position;
            }

            /// <summary>
            /// Fills one folio row, showing its folio, units, cancellation date and commitment
            /// date.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                ViewHolder view;

                View vi = convertView;
                // Row views are recycled; a new row is inflated and its ViewHolder stored in Tag
                // only when convertView is null.
                if (vi == null)
                {
                    vi = _inflater.Inflate(Resource.Layout.row_pedido, parent, false);

                    view = new ViewHolder();

                    view.Folio = vi.FindViewById<TextView>(Resource.Id.foliopedido);
                    view.Cantidad = vi.FindViewById<TextView>(Resource.Id.cantidadarticulos);
                    view.Cancelacion = vi.FindViewById<TextView>(Resource.Id.diacancelacion);
                    view.Compromiso = vi.FindViewById<TextView>(Resource.Id.fechaentrega);
                    view.CompromisoTexto = vi.FindViewById<TextView>(Resource.Id.fechaEntregaTXT);
                    vi.Tag = view;
                }
                else
                {
                    view = (ViewHolder)vi.Tag;
                }

                var folio = AdministradorPedidos.Instance.PagoActual.RespuestaConfirmar[position];

                view.Folio.Text = string.Format(_context.Resources.GetString(Resource.String.folioPedidoNumero), folio.Folio);

                int unidadesReservadas = folio.UnidadesReservadas;
                var enBusqueda = AdministradorPedidos.Instance.PedidoActual.EnBusqueda;
                // Sums CantidadSolicitada over selected in-search items, e.g. selected items
                // asking 2 and 1 plus an unselected 4 give 3; a null or empty list gives 0.
                int unidadesBusqueda = enBusqueda != null ? (enBusqueda.Count > 0 ? (enBusqueda.Where(x => x.Seleccionado)).Sum(z => z.CantidadSolicitada) : 0) : 0;

                string descripcion = _context.Resources.GetString(Resource.String.detalleDescripcionEstatus1);
                string descripcion2 = _context.Resources.GetString(Resource.String.detalleDescripcionEstatus2);


                // Folios still in search show the requested units from the current order, while
                // the others show their reserved units.
                if (folio.DescripcionEstatus.Equals("EN BUSQUEDA"))
                {
                    view.Cantidad.Text = string.Format("{0}", unidadesBusqueda);
                }
                else
                {
                    view.Cantidad.Text = string.Format("{0}", unidadesReservadas);
                }


                view.Cancelacion.Text = UtileriasDeTexto.FormatoFechaEstandar(folio.FechaCancelacion);
                view.Compromiso.Text = UtileriasDeTexto.FormatoFechaEstandar(folio.FechaCompromiso);

                // A folio with no reserved units hides its commitment date and its label. Both
                // branches set visibility because recycled rows keep their earlier state.
                if (folio.UnidadesReservadas == 0)
                {
                    view.Compromiso.Visibility = ViewStates.Gone;
                    view.CompromisoTexto.Visibility = ViewStates.Gone;
                }
                else
                {
                    view.Compromiso.Visibility = ViewStates.Visible;
                    view.CompromisoTexto.Visibility = ViewStates.Visible;
                }


                return vi;
            }



            /// <summary>
            /// Extends Java.Lang.Object so it can be stored in View.Tag, which only holds Java
            /// objects.
            /// </summary>
            private class ViewHolder : Java.Lang.Object
            {
                public TextView Folio;
                public TextView Cantidad;
                public TextView Cancelacion;
                public TextView Compromiso;
                public TextView CompromisoTexto;
            }
        }

        /// <summary>
        /// Product sent inside a Pedido to Click and Collect. Precio is a string copied from
        /// PrecioCF, and Modelo comes from CodeModelo.
        /// </summary>
        public class Producto
        {
            public string Code { get; set; }
            public string Talla { get; set; }
            public string Precio { get; set; }
            public string Material { get; set; }
            public string Color { get; set; }
            public string Modelo { get; set; }

        }
        /// <summary>
        /// Balance in favor. FechaExpiracion is taken from the balance's Fecha, and Tipo is the
        /// document value turned into a string.
        /// </summary>
        public class DocumentosFavor
        {
            public string Folio { get; set; }
            public string Tipo { get; set; }
            public decimal Importe { get; set; }
            public DateTime FechaExpiracion { get; set; }
        }
        /// <summary>
        /// One reserved or in-transit folio with its dates. Alternativas holds the products found
        /// for it, which may be empty.
        /// </summary>
        public class Pedido
        {
            public string FolioPedido { get; set; }
            public List<Producto> Alternativas { get; set; }
            public DateTime FechaCompromiso { get; set; }
            public DateTime FechaCancelacion { get; set; }
        }
        /// <summary>
        /// Payload handed to FragmentClickCollect together with the configured URL, built only
        /// inside the Click and Collect click handler.
        /// </summary>
        public class ClickAndCollectDto
        {
            public string NombreCliente { get; set; }
            public string NumeroCliente { get; set; }
            /// <summary>
            /// Taken from the current order's PorcentajeDescuentoCliente.
            /// </summary>
            public decimal DescuentoEstrella { get; set; }
            public string Telefono { get; set; }
            public string Correo { get; set; }
            public string ClaveSucursal { get; set; }
            public string NombreSucursal { get; set; }
            public decimal PagoTotal { get; set; }
            /// <summary>
            /// Sum of UnidadesReservadas over the folios included in PedidoConfirmado.
            /// </summary>
            public int CantidadTotalProductos { get; set; }
            public List<Pedido> PedidoConfirmado { get; set; }
            public List<DocumentosFavor> DocumentosAFavor { get; set; }
            public bool PromoActiva { get; set; }
            public List<BancoDto> ListaBancos { get; set; }
            /// <summary>
            /// Per-bank installment entries for the client's UDN, each bank starting with a
            /// one-month entry.
            /// </summary>
            public List<MensualidadBancoDto> MSIConfigurados { get; set; }
        }
    }
}
