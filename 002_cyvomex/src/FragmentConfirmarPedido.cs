/*
 * Shows the order-confirmation step of the catalog flow: the selected reserved and searched
 * products grouped by contact, with subtotal, discount, tax, item count and total read from the
 * shared AdministradorPedidos singleton. Pressing accept starts an async chain.
 * cancelarAlternativasNoSeleccionadas releases unselected items. obtenerPromocionesProgramaStellar
 * may walk the user through gift promotions one dialog at a time. confirmarPedido asks for final
 * consent, calls the server, and routes either to the card-payment screen through
 * validarPagarAhora and mostrarTiposDePago or to a closing DialogConfirmarPedido. Each network
 * step first checks ValidateConexionInternet.internet and, when offline, offers a retry or
 * cancellation of the order; failures funnel into realizarAccionExcepcion.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.BL.Catalogos;
using NorvaTor.Core.BL.Comun;
using NorvaTor.Core.BL.Comun.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using Android.Content;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using Com.Solnetra.Notification;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Refractored.Controls;
using Android.Util;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.App;
using NorvaTor.Core.BL.Usuarios;
using NorvaTor.Core.BL.Usuarios.Dto;

namespace CyvoMex
{
    /// <summary>
    /// Fragment for the confirmation screen. It keeps references to its views and reads or writes
    /// the AdministradorPedidos and AdministradorUsuarios singletons, which carry the order,
    /// totals, payment and user flags between screens.
    /// </summary>
    public class FragmentConfirmarPedido : AndroidX.Fragment.App.Fragment, IFilterable
    {
        public const string TAG = "FragmentConfirmarPedido";
        #region Variables globales

        
        /// <summary>
        /// Bound in OnCreateView to AdministradorPedidos.ProductosConfirmados, the
        /// header-plus-products list shown in the RecyclerView.
        /// </summary>
        private AdapterRecyclerConfirmarPedido _adapter;
        
        /// <summary>
        /// Products grouped by ClaveContacto. Built from _productos in OnCreateView and rebuilt,
        /// limited to the contacts in _contactos, by NotifyDataSetChanged.
        /// </summary>
        private Dictionary<long?, List<AlternativaPedidoMovilRespuestaDto>> _productosDict;
        /// <summary>
        /// Order lines cast to AlternativaPedidoMovilRespuestaDto in the constructor; the source
        /// for _productosDict.
        /// </summary>
        private List<AlternativaPedidoMovilRespuestaDto> _productos;
        /// <summary>
        /// Shopping-bag contacts. Assigned only in OnCreateView and only for EsEstrella users, so
        /// for other users it stays null.
        /// </summary>
        private List<ContactoBolsa> _contactos;


        RecyclerView _listView;

        /// <summary>
        /// Summary labels and buttons looked up and filled once in OnCreateView.
        /// </summary>
        TextView subtotal;
        TextView desc_producto;
        TextView desc_cliente;
        TextView impuesto;
        TextView productos;
        TextView total_pago;
        TextView lbl_tax;
        TextView lbl_porcentaje;
        TextView caja1;
        TextView caja2;
        TextView totalfijo;
        Button btnAceptar;
        Button btnCancelar;
        List<ItemProductoPedido> productosEnReservado = new List<ItemProductoPedido>();
        /// <summary>
        /// Shared order manager. The constructor, the lifecycle methods and every step of the
        /// accept chain read and write its PedidoActual, PagoActual, totals and flags.
        /// </summary>
        AdministradorPedidos adminitradorPedidos;
        /// <summary>
        /// User singleton, read for EsEstrella, EsCallCenter, the customer's address and the
        /// per-customer configuration.
        /// </summary>
        AdministradorUsuarios infoUsuario = AdministradorUsuarios.Instance;

        public Filter Filter { get; set; }
        #endregion
        #region Constructor
        /// <summary>
        /// Runs before any view exists. Each new instance puts a fresh PagoGlobal on the shared
        /// AdministradorPedidos, so any payment state already held there is replaced.
        /// </summary>
        public FragmentConfirmarPedido()
        {
            this.adminitradorPedidos = AdministradorPedidos.Instance;
            this.adminitradorPedidos.PagoActual = new PagoGlobal();

           
            // The payment's alternatives start from the selected reserved products. The selected
            // search products are then appended to the list object now held in Alternativas.
            adminitradorPedidos.PagoActual.Alternativas = this.adminitradorPedidos.ProductosReservadosSeleccionado;
            //Buscar - Reservar
            adminitradorPedidos.PagoActual.Alternativas.AddRange(this.adminitradorPedidos.ProductosBusquedaSeleccionado);
            // Country key for the payment. mostrarTiposDePago sets it again just before it opens
            // the payment screen.
            adminitradorPedidos.PagoActual.Pais = AdministradorComun.Instance.PaisActualNumerico;

            List<ItemProductoPedido> Totalproducts = new List<ItemProductoPedido>();
            //Combinacion de ambas
            Totalproducts = productosEnReservado = this.adminitradorPedidos.ProductosReservadosSeleccionado;
            Totalproducts.AddRange(this.adminitradorPedidos.ProductosBusquedaSeleccionado);


            // Each order line is cast to AlternativaPedidoMovilRespuestaDto. OnCreateView then
            // groups these by contact.
            this._productos = Totalproducts.Select(x => (AlternativaPedidoMovilRespuestaDto)x).ToList();
        }
        #endregion
        #region Propiedades
        /// <summary>
        /// Builds a flat list for a grouped display. For each distinct ClaveContacto it adds a
        /// header item (Encabezado true), copied from that contact's first product and followed by
        /// all of that contact's products. The header sums CantidadSolicitada and sums each price
        /// times CantidadReservada. Example: products with PrecioCF "10.5" and CantidadReservada 2,
        /// plus "4" and 1, give a header PrecioCF of 25. Any exception, such as a price string that
        /// double.Parse rejects, is logged and the method returns null.
        /// </summary>
        List<ItemProductoPedido> obtenerListaProductosConfirmados()
        {
            try
            {

                List<ItemProductoPedido> productosDisponibles = this.adminitradorPedidos.ProductosReservadosSeleccionado;
                productosDisponibles.AddRange(this.adminitradorPedidos.ProductosBusquedaSeleccionado);

                // DistinctBy keeps the first product seen for each contact key, so header fields
                // such as Imagen and NombreContacto come from that product. The loop below
                // overwrites its quantity and prices with the contact's sums.
                var contactos = productosDisponibles.DistinctBy(x => x.ClaveContacto).ToList().Select(y => new ItemProductoPedido()
                {
                    Encabezado = true,
                    NombreContacto = y.NombreContacto,
                    ClaveContacto = y.ClaveContacto,
                    CantidadSolicitada = y.CantidadSolicitada,
                    PrecioCF = y.PrecioCF,
                    Imagen = y.Imagen,
                    ClaveProducto = y.ClaveProducto,
                    PrecioEstrella = y.PrecioEstrella,
                    ClaveTalla = y.ClaveTalla,
                    DescripcionTalla = y.DescripcionTalla,
                    Code = y.Code,
                    CodeModelo = y.CodeModelo,
                    TotalDescuentoCliente = y.TotalDescuentoCliente
                });

                var productosConfirmados = new List<ItemProductoPedido>();
                foreach (var contacto in contactos.ToList().Select(x => { x.Encabezado = true; return x; }).ToList())
                {
                    var productosPorContacto = productosDisponibles.Where(x => x.ClaveContacto == contacto.ClaveContacto).ToList();
                    // Header quantity is the plain sum of CantidadSolicitada. Both header prices
                    // are weighted by CantidadReservada, not by the requested quantity.
                    contacto.CantidadSolicitada = productosPorContacto.Sum(x => x.CantidadSolicitada);
                    // double.Parse and ToString use the current culture, so the stored price
                    // strings must use that culture's decimal separator.
                    contacto.PrecioCF = productosPorContacto.Sum(x => double.Parse(x.PrecioCF) * x.CantidadReservada).ToString();
                    contacto.PrecioEstrella = productosPorContacto.Sum(x => double.Parse(x.PrecioEstrella) * x.CantidadReservada).ToString();
                    productosConfirmados.Add(contacto);
                    // Adding the header and then its products keeps each contact's rows together
                    // in the result.
                    productosConfirmados.AddRange(productosPorContacto);
                }
                return productosConfirmados;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentConfirmarpedido -> obtenerListaProductosConfirmados: " + ex.Message);
            }
            return null;
        }
        #endregion
        #region Metodos
        /// <summary>
        /// Shows a one-button notice on the UI thread through the current CatalogoActivity. The
        /// accept handler is empty, so pressing it only closes the dialog. The cast yields null if
        /// ZalvazoApp.ActividadActual is not a CatalogoActivity.
        /// </summary>
        void MostrarAlerta(string mensaje)
        {
            ZalvazoApp.ActividadActual.RunOnUiThread(() =>
            {
                var TituloAlerta = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_aviso);
                var TextoAceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.msg_Aceptar);

                EventHandler<DialogClickEventArgs> Aceptar = delegate (object sender, DialogClickEventArgs e)
                {

                };

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(TituloAlerta, mensaje, Aceptar, null, null, TextoAceptar);

            });
        }
        #endregion

        #region --Evetos Ciclo de vida--
        /// <summary>
        /// Turns on this fragment's options-menu callbacks and clears
        /// ZalvazoApp.CambiarFragmentReservado. OnCreateView clears that flag again each time the
        /// view is rebuilt.
        /// </summary>
        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            HasOptionsMenu = true;
            ZalvazoApp.CambiarFragmentReservado = false;
        }

        /// <summary>
        /// Builds the screen and wires it to the manager. The promotion event is subscribed here
        /// and removed in OnDestroyView, so each view creation adds exactly one handler. The
        /// confirmed list is recomputed from the current selection before the adapter is created.
        /// Totals, tax and discounts are copied into the labels from the manager's values at this
        /// moment.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            ZalvazoApp.CambiarFragmentReservado = false;

            // Inflated with a null root, so layout parameters from the container are not applied
            // to the root view.
            View view = inflater.Inflate(Resource.Layout.Confirmar_Pedido, null);

            // mostrarSiguienteRegalo moves on to the next gift promotion each time the manager
            // raises AccionSiguientePromocionStellar.
            adminitradorPedidos.AccionSiguientePromocionStellar += mostrarSiguienteRegalo;


            this._productosDict = _productos.GroupBy(x => x.ClaveContacto)
            .ToDictionary(
                x => x.Key,
                x => x.ToList()
            );

            if (infoUsuario.EsEstrella)
            {
                this._contactos = AdministradorBolsa.Instance.ListaContactos;
            }

            _listView = view.FindViewById<RecyclerView>(Resource.Id.confirmar_pedido_listview);

            // Orientation 1 is LinearLayoutManager.VERTICAL, and false keeps the items in normal
            // order.
            var linearLayoutManager = new LinearLayoutManager(ZalvazoApp.ActividadActual, 1, false);

            var stepView = new StepView();
            // Marks step 3 in the step indicator inside this view.
            stepView.CambiarPaso(3, view);


            // The manager rebuilds the confirmed list from only the Seleccionado items of
            // PedidoActual.Reservados and EnBusqueda. The result is stored back on the manager and
            // then handed to the adapter.
            var productosDisponiblesConfirmacion = adminitradorPedidos.obtenerListaProductosConfirmados(adminitradorPedidos.PedidoActual.Reservados.Where(x => x.Seleccionado).ToList(), adminitradorPedidos.PedidoActual.EnBusqueda.Where(x => x.Seleccionado).ToList());
            adminitradorPedidos.ProductosConfirmados = productosDisponiblesConfirmacion;

            decimal desctoCliente = adminitradorPedidos.DesctoCliente;
            decimal desctoProducto = adminitradorPedidos.DesctoProducto;

            _adapter = new AdapterRecyclerConfirmarPedido(this.adminitradorPedidos.ProductosConfirmados);

            _listView.SetLayoutManager(linearLayoutManager);

            _listView.SetAdapter(_adapter);

            lbl_tax = view.FindViewById<TextView>(Resource.Id.lbl_tax);
            impuesto = view.FindViewById<TextView>(Resource.Id.PedidoMovilConfirmar_lbl_taxCalculado);

            // When the address country key is 1, the tax label and value are blanked and removed
            // from the layout (Gone, not Invisible). Otherwise the tax is shown with a "+ "
            // prefix.
            if (infoUsuario.UsuarioActual.Datos.DomicilioCliente.ClavePais == 1)
            {
                lbl_tax.Text = "";
                impuesto.Text = "";
                lbl_tax.Visibility = ViewStates.Gone;
                impuesto.Visibility = ViewStates.Gone;
            }
            else
            {
                lbl_tax.Text = Resources.GetString(Resource.String.app_impuestoporcentaje_participacion);
                impuesto.Text = "+ " + UtileriasDeTexto.FormatoDePrecio(adminitradorPedidos.PedidoActual.Tax.ToString());
            }


            List<ItemProductoPedido> productosReservados = this.adminitradorPedidos.ProductosReservadosSeleccionado;

            subtotal = view.FindViewById<TextView>(Resource.Id.PedidoMovilConfirmar_lbl_subtotalCalculado);
            // The displayed subtotal already has the product discount taken off. Example: SubTotal
            // 500 and DesctoProducto 50 show as the formatted 450.
            decimal subtotalConDescuento = adminitradorPedidos.SubTotal - adminitradorPedidos.DesctoProducto;
            subtotal.Text = UtileriasDeTexto.FormatoDePrecio(subtotalConDescuento.ToString());

            lbl_porcentaje = view.FindViewById<TextView>(Resource.Id.lbl_procentaje);
            lbl_porcentaje.Text = Resources.GetString(Resource.String.app_porcentaje);

            desc_cliente = view.FindViewById<TextView>(Resource.Id.PedidoMovilConfirmar_lbl_descrClienteCalculado);
            // Same view id as lbl_porcentaje, so this is the same label. It is hidden further down
            // for non-star users.
            TextView lbl_desc_estrella = view.FindViewById<TextView>(Resource.Id.lbl_procentaje);
            // Client discount, shown with a "- " prefix. It stays visible only for star users.
            desc_cliente.Text = "- " + UtileriasDeTexto.FormatoDePrecio(adminitradorPedidos.DesctoCliente.ToString());
            caja1 = view.FindViewById<TextView>(Resource.Id.confirmarpedidoprecio1);
            caja2 = view.FindViewById<TextView>(Resource.Id.confirmarpedidoprecio2);
            totalfijo = view.FindViewById<TextView>(Resource.Id.confirmarpedidofijo);

            subtotal.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            desc_cliente.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            lbl_tax.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            impuesto.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            caja1.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            caja2.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            lbl_porcentaje.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            lbl_tax.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            totalfijo.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);

            productos = view.FindViewById<TextView>(Resource.Id.PedidoMovilConfirmar_lbl_totalProductoCalculado);
            // Picks the singular or plural word by count. Example: CantidadTotal 1 gives "1 " plus
            // app_producto, and 3 gives "3 " plus app_productos.
            productos.Text = string.Format("{0}", this.adminitradorPedidos.CantidadTotal) + " " +
                (this.adminitradorPedidos.CantidadTotal == 1 ? (ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_producto)) :
                (ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_productos)));

            total_pago = view.FindViewById<TextView>(Resource.Id.PedidoMovilConfirmar_lbl_totalPagarCalculado);
            // Shows the manager's TotalPago, which mostrarTiposDePago later copies into
            // PagoActual.Total.
            total_pago.Text = UtileriasDeTexto.FormatoDePrecio(adminitradorPedidos.TotalPago.ToString());


            productos.Text = string.Format("{0}", this.adminitradorPedidos.CantidadTotal) + " " +
                                (this.adminitradorPedidos.CantidadTotal == 1 ? (ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_producto)) :
                                (ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_productos)));
            total_pago.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);

            btnAceptar = view.FindViewById<Button>(Resource.Id.confirmarpedidobtn);
            // Shows the progress indicator and starts the accept chain. The indicator is not
            // hidden here; confirmarPedido, mostrarDialogoConfirmar or realizarAccionExcepcion
            // hide it later.
            btnAceptar.Click += async delegate
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                await this.cancelarAlternativasNoSeleccionadas();
            };

            btnCancelar = view.FindViewById<Button>(Resource.Id.btnCancelarConfirmarPedido);
            // Asks before cancelling. Accept pops every fragment and then awaits
            // CatalogoActivity.CancelarPedido. The negative button re-enables both buttons.
            btnCancelar.Click += delegate
            {

                var alertTitle = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_aviso);

                var alertQuestion = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.msg_cancelar_pregunta);

                var TextoAceptar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_aceptar);

                var TextoCancelar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_cancelar);



                EventHandler<DialogClickEventArgs> Aceptar = async delegate (object send, DialogClickEventArgs ea)
                {

                    (ZalvazoApp.ActividadActual as CatalogoActivity).PopAll();
                    // Activity is null while the fragment is not attached, so
                    // ZalvazoApp.ActividadActual is used instead. The same fallback recurs
                    // throughout the methods below.
                    await ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CancelarPedido();
                };

                EventHandler<DialogClickEventArgs> Cancelar = delegate (object send, DialogClickEventArgs ea)
                {
                    btnAceptar.Enabled = true;
                    btnCancelar.Enabled = true;
                };


                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(alertTitle, alertQuestion, Aceptar, Cancelar, null, TextoAceptar, TextoCancelar);
            };

            // The client discount applies only to star users, so for non-star users both the value
            // and its label are hidden.
            if (!infoUsuario.EsEstrella)
            {
                desc_cliente.Visibility = ViewStates.Gone;
                lbl_desc_estrella.Visibility = ViewStates.Gone;
            }


            return view;

        }

        /// <summary>
        /// Only calls the base method. Nothing from this screen is saved; OnCreateView reads
        /// everything again from the manager singletons.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Removes the handler added in OnCreateView, so the manager no longer calls
        /// mostrarSiguienteRegalo on this fragment once its view is gone. It also resets
        /// EsPagarDespues, which the pay-later choice in validarPagarAhora sets.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            adminitradorPedidos.AccionSiguientePromocionStellar -= mostrarSiguienteRegalo;

            adminitradorPedidos.EsPagarDespues = false;
        }

        /// <summary>
        /// Stops the activity's elapsed-time counter if it has been running.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            if ((ZalvazoApp.ActividadActual as CatalogoActivity).FuncionesGenerales.TiempoTranscurrido > 0)
                (ZalvazoApp.ActividadActual as CatalogoActivity).FuncionesGenerales.PararContadorDiferencia();
        }

        /// <summary>
        /// On each resume, sets the toolbar title and, as the subtitle, the branch name from
        /// CatalogoActivity. The host activity must be a BaseDrawerActivity.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            (this.Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.productos_reservados_lbl_indicacionesCompletarPedido));

            (this.Activity as BaseDrawerActivity).toolbar.Subtitle = (ZalvazoApp.ActividadActual as CatalogoActivity).nombreSucursal;

        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            Log.Verbose("FragmentProductos", "OnCreateOptionsMenu");
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Returning false lets Android pass the item on to other handlers; this fragment handles
        /// no menu items itself.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            return false;
        }

        /// <summary>
        /// Narrows _productosDict to products whose contact appears in _contactos, then regroups
        /// them by contact. It needs _contactos to be set, which happens only for star users in
        /// OnCreateView. Every product also needs a non-null ClaveContacto, because .Value is read
        /// on each one.
        /// </summary>
        public void NotifyDataSetChanged()
        {
            var contactos = _contactos.Select(x => x.ClaveContacto).ToList();

            this._productosDict = _productos.Where(x => contactos.Contains(x.ClaveContacto.Value))
            .GroupBy(x => x.ClaveContacto)
            .ToDictionary(
                x => x.Key,
                x => x.ToList()
            );
        }

        /// <summary>
        /// Common failure path for the accept chain. It logs with the method name, awaits
        /// CancelarPedido before anything else, hides the progress indicator and shows the given
        /// message. The dialog's single button clears the back stack and opens the tracking list
        /// (TipoConsulta.Seguimientos), so after a failure the user lands there rather than on this
        /// screen.
        /// </summary>
        async Task realizarAccionExcepcion(Exception ex, string mensaje, string metodo)
        {
            Console.WriteLine("Error en FragmentConfirmarPedido -> " + metodo + ": " + ex.Message);

            await ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CancelarPedido();


            ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(Android.Views.ViewStates.Gone);


            string titulo = ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.app_aviso);
            string btnAceptar = ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.msg_Aceptar);
            EventHandler<Android.Content.DialogClickEventArgs> accionPositiva = (sender, e) =>
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarConsultas(TipoConsulta.Seguimientos);
            
            };

            ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(titulo, mensaje, accionPositiva, null, null, btnAceptar);
        }



        /// <summary>
        /// First step of the accept chain. Offline, it offers to retry or to cancel and pop all
        /// fragments, then stops. Online, it clears stale similar-product choices and cancels
        /// whatever the user left unselected. It then forwards: selected reserved products lead to
        /// the promotion check, otherwise selected search products go straight to confirmarPedido.
        /// If nothing is selected, a plain Exception brings up the generic error message.
        /// </summary>
        async Task cancelarAlternativasNoSeleccionadas()
        {
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    EventHandler<DialogClickEventArgs> Siguiente1 = async delegate (object sender, DialogClickEventArgs e)
                    {
                        // Retry runs the whole step again, including the connectivity check.
                        await cancelarAlternativasNoSeleccionadas();
                    };

                    EventHandler<DialogClickEventArgs> Siguiente2 = async delegate (object sender, DialogClickEventArgs e)
                    {
                        // The cancel path awaits CancelarPedido before it pops the fragments.
                        await ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CancelarPedido();
                        ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll();
                    };

                    ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSinInternetConfirmar(Siguiente1, Siguiente2);
                    return;
                }

                // When no similar product is Seleccionado or UltimoSeleccionado, all similar and
                // suggested-size flags are cleared. If PedidoActual or Similares is null, the
                // count is null and null == 0 is false, so no reset happens.
                if (adminitradorPedidos.PedidoActual?.Similares?.ToList().Where(x => x.Seleccionado || x.UltimoSeleccionado).ToList().Count == 0)
                {
                    adminitradorPedidos.PedidoActual?.Similares?.ForEach(x =>
                    {
                        x.UltimoSeleccionado = false;
                        x.Seleccionado = false;
                    });

                    adminitradorPedidos.PedidoActual?.EnBusqueda?.ForEach(x =>
                    {
                        x.TallasSugeridas?.ForEach(y =>
                        {
                            y.TallaSeleccionada = false;
                        });

                        x.ProductosSimilares?.ForEach(y =>
                        {
                            y.UltimoSeleccionado = false;
                            y.Seleccionado = false;
                        });
                    });
                }

                // Splits both lists by Seleccionado. The unselected lists go to CancelarReservado,
                // and the selected lists choose the next step.
                List<ItemProductoPedido> productosReservadosNoSeleccionados = this.adminitradorPedidos.PedidoActual.Reservados.Where(p => !p.Seleccionado).ToList();
                List<ItemProductoPedido> productosBusquedaNoSeleccionados = this.adminitradorPedidos.PedidoActual.EnBusqueda.Where(p => !p.Seleccionado).ToList();

                List<ItemProductoPedido> productosReservadosSeleccionados = this.adminitradorPedidos.PedidoActual.Reservados.Where(p => p.Seleccionado).ToList();
                List<ItemProductoPedido> productosBusquedaSeleccionados = this.adminitradorPedidos.PedidoActual.EnBusqueda.Where(p => p.Seleccionado).ToList();


                // The server is called only when there is something to release: an unselected
                // reserved or search item, or any similar product counted by ContarSimilares.
                // Example: with every item selected and ContarSimilares 0, the flow skips straight
                // to the routing in the else branch.
                if (productosReservadosNoSeleccionados.Count > 0 || productosBusquedaNoSeleccionados.Count > 0 || adminitradorPedidos.ContarSimilares() > 0)
                {
                    var pedidoGlobal = await adminitradorPedidos.CancelarReservado(productosReservadosNoSeleccionados, productosBusquedaNoSeleccionados);

                    // A null result means the cancellation failed. ExcepcionLocal is thrown when
                    // the manager left an UltimoMensajeError, so that text is shown; otherwise a
                    // plain Exception leads to the generic resource message.
                    if (pedidoGlobal != null)
                    {
                        if (productosReservadosSeleccionados.Count > 0)
                            await obtenerPromocionesProgramaStellar();
                        else if (productosBusquedaSeleccionados.Count > 0)
                            await confirmarPedido();
                        else
                            throw new Exception();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                            throw new ExcepcionLocal();
                        else
                            throw new Exception();
                    }
                }
                else
                {
                    // Same routing as after a successful cancellation.
                    if (productosReservadosSeleccionados.Count > 0)
                        await obtenerPromocionesProgramaStellar();
                    else if (productosBusquedaSeleccionados.Count > 0)
                        await confirmarPedido();
                    else
                        throw new Exception();
                }



            }
            catch (ExcepcionLocal lex)
            {
                // ExcepcionLocal is caught first. Its message comes from
                // AdministradorPedidos.UltimoMensajeError, not from the exception object.
                await realizarAccionExcepcion(lex, AdministradorPedidos.UltimoMensajeError, "cancelarAlternativasNoSeleccionadas");
            }
            catch (Exception ex)
            {
                string msg = ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.alternativas_msgErrorDesseleccionarAlternativas);
                await realizarAccionExcepcion(ex, msg, "cancelarAlternativasNoSeleccionadas");
            }
        }

        /// <summary>
        /// Second step, reached only when reserved products are selected. Non-star users go
        /// straight to confirmarPedido. For star users the manager fetches gift promotions and
        /// decides whether to present them. When they are presented and a promotion applies, the
        /// gift dialogs start. When they are not presented, a notice that the gift promotion was
        /// not applied appears, and its accept continues to confirmarPedido.
        /// </summary>
        async Task obtenerPromocionesProgramaStellar()
        {
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    EventHandler<DialogClickEventArgs> Si = async delegate (object sender, DialogClickEventArgs e)
                    {
                        await obtenerPromocionesProgramaStellar();
                    };

                    EventHandler<DialogClickEventArgs> No = async delegate (object sender, DialogClickEventArgs e)
                    {
                        await ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CancelarPedido();
                        ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll();
                    };

                    ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSinInternetConfirmar(Si, No);

                    return;
                }

                if (infoUsuario.EsEstrella)
                {
                    var promocionesStellar = await adminitradorPedidos.ObtenerPromocionRegalos();

                    var mostrarAlertaProgramaStellar = adminitradorPedidos.ValidarMostrarAlertaPremiosProgramaStellar(promocionesStellar);

                    if (mostrarAlertaProgramaStellar)
                    {
                        if (promocionesStellar != null)
                        {
                            // Gift dialogs open only when AplicaPromocionRegalo is true and
                            // Promociones has entries. Otherwise the flow goes directly to
                            // confirmation.
                            if (promocionesStellar.AplicaPromocionRegalo && promocionesStellar.Promociones.Count > 0)
                                await mostrarPromocionesProgramaStellar();
                            else
                                await confirmarPedido();
                        }
                        else
                            await confirmarPedido();
                    }
                    else
                    {
                        string titulo = (this.Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.app_aviso);
                        string mensaje = (this.Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.estrella_lbl_promocionRegalosNoRealizado);
                        string textoBtnIzquierdo = (this.Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.msg_Aceptar);
                        EventHandler<DialogClickEventArgs> btnIzquierdo = async (sender, ev) =>
                        {
                            await confirmarPedido();
                        };

                        ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(titulo, mensaje, btnIzquierdo,
                            null, null, textoBtnIzquierdo);
                    }

                }
                else
                {
                    await confirmarPedido();
                }

            }
            catch (ExcepcionLocal lex)
            {
                await realizarAccionExcepcion(lex, AdministradorPedidos.UltimoMensajeError, "obtenerPromocionesProgramaStellar");
            }
            catch (Exception ex)
            {
                string msg = ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)
                                    .Resources.GetString(Resource.String.ccd_lbl_noHayPromocionesRegalo);
                await realizarAccionExcepcion(ex, msg, "obtenerPromocionesProgramaStellar");
            }
        }


        /// <summary>
        /// Handler for the manager's AccionSiguientePromocionStellar event. It removes the
        /// promotion just handled from listaPromocionesProgramaStellar and shows the next one. Once
        /// the list is empty, mostrarPromocionesProgramaStellar continues to confirmarPedido. That
        /// method reports its own errors; this catch only logs.
        /// </summary>
        void mostrarSiguienteRegalo(RegalosPorPromocionDto promocio)
        {
            try
            {
                adminitradorPedidos.listaPromocionesProgramaStellar.Remove(promocio);
                mostrarPromocionesProgramaStellar();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentConfirmarPedido -> mostrarSiguienteRegalo: " + ex.Message);
            }
        }

        /// <summary>
        /// Shows the first pending promotion in a dialog chosen by its shape. More than one gift
        /// opens the two-alternative picker. One gift with CantidadSolicitada above 1 opens the
        /// multi-quantity view, and one gift of quantity 1 opens the single view. Example: one gift
        /// requested 3 times uses ProductoStellar_Individual_Varios. Cancelable false means the
        /// user cannot dismiss the dialog without answering.
        /// </summary>
        public async Task mostrarPromocionesProgramaStellar()
        {
            try
            {
                var promocion = adminitradorPedidos.listaPromocionesProgramaStellar.FirstOrDefault();

                // With an empty list, promocion?.Regalos.Count is null and null > 0 is false, so
                // an empty list also reaches confirmarPedido.
                if (promocion?.Regalos.Count > 0)
                {
                    if (promocion.Regalos.Count > 1)
                    {
                        var fragmentTransaction = (this.Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                        var customDialog = new ProductoStellar_DosAlternativas(promocion)
                        {
                            Cancelable = false
                        };

                        customDialog.Show(fragmentTransaction, ProductoStellar_DosAlternativas.TAG);
                    }
                    else
                    {
                        var cantidadMostrar = promocion.Regalos.FirstOrDefault().CantidadSolicitada;

                        if (cantidadMostrar > 1)
                        {
                            var fragmentTransaction = (this.Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                            var customDialog = new ProductoStellar_Individual_Varios(promocion)
                            {
                                Cancelable = false
                            };
                            customDialog.Show(fragmentTransaction, ProductoStellar_Individual_Varios.TAG);
                        }
                        else
                        {
                            var fragmentTransaction = (this.Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                            var customDialog = new ProductoStellar_Individual(promocion)
                            {
                                Cancelable = false
                            };
                            customDialog.Show(fragmentTransaction, ProductoStellar_Individual.TAG);
                        }
                    }
                }
                else
                {
                    await confirmarPedido();
                }

            }
            catch (ExcepcionLocal lex)
            {
                await realizarAccionExcepcion(lex, AdministradorPedidos.UltimoMensajeError, "mostrarPromocionesProgramaStellar");
            }
            catch (Exception ex)
            {
                string msg = ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)
                                    .Resources.GetString(Resource.String.ccd_lbl_noHayPromocionesRegalo);
                await realizarAccionExcepcion(ex, msg, "mostrarPromocionesProgramaStellar");
            }
        }


        /// <summary>
        /// Third step. After the offline check it hides the progress indicator and shows a summary
        /// dialog. Accept calls ConfirmarPedidoMovil, stores the generated folios, reads the
        /// customer's TipoEnvioId configuration, and routes either to payment or to the closing
        /// dialog. The other button cancels the order and pops all fragments.
        /// </summary>
        async Task confirmarPedido()
        {
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    EventHandler<DialogClickEventArgs> Siguiente1 = async delegate (object sender, DialogClickEventArgs e)
                    {
                        await this.confirmarPedido();
                    };

                    EventHandler<DialogClickEventArgs> Siguiente2 = async delegate (object sender, DialogClickEventArgs e)
                    {
                        await ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CancelarPedido();
                        ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll();
                    };

                    ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSinInternetConfirmar(Siguiente1, Siguiente2);


                    return;
                }

                FragmentActivity activity = this.Activity ?? ZalvazoApp.ActividadActual;

                ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                string TextoMensajePregunta = " " + activity.Resources.GetString(Resource.String.mensaje_recursosInsuficientes);
                string TextoPregunta = " " + activity.Resources.GetString(Resource.String.mensaje_quieresCompletarPedido) + "?";


                string tituloAlerta = activity.Resources.GetString(Resource.String.app_aviso);
                // The message template depends on whether the order has any reserved products.
                string mensajeAlerta = adminitradorPedidos.PedidoActual.Reservados.Count > 0 ? activity.Resources.GetString(Resource.String.mensaje_felicidadesYaCuentasCon) : activity.Resources.GetString(Resource.String.msg_resumenFormatoB);
                string cantidadTotalPedido = this.adminitradorPedidos.CantidadTotal.ToString();

                // The template's {0} gets CantidadTotal and {1} the formatted TotalPago. Then " y
                // ", the summed CantidadSolicitada of the selected search items and the question
                // are appended. Example: CantidadTotal 3, TotalPago 450 and two requested search
                // units give the filled template followed by " y 2" and the question text.
                mensajeAlerta = string.Format(mensajeAlerta, cantidadTotalPedido, UtileriasDeTexto.FormatoDePrecio(adminitradorPedidos.TotalPago.ToString())) + " y " + adminitradorPedidos.PedidoActual.EnBusqueda.Where(x => x.Seleccionado).Sum(z => z.CantidadSolicitada) + TextoPregunta;



                string txtIzquierdo = activity.Resources.GetString(Resource.String.msg_Aceptar);
                string txtDerecho = activity.Resources.GetString(Resource.String.app_cancelar);

                EventHandler<DialogClickEventArgs> ventanaImagenProductoClic = async delegate (object sender, DialogClickEventArgs e)
                {
                    try
                    {
                        ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                        AdministradorPedidos adminitrador = AdministradorPedidos.Instance;

                        // Server confirmation. A null result means failure and is turned into an
                        // exception in the else branch.
                        var pedidoReservado = await adminitradorPedidos.ConfirmarPedidoMovil();



                        if (pedidoReservado != null)
                        {
                            // FoliosGenerados from the response is kept on the payment. On the
                            // payment path, PagoActual.Folios is filled separately from
                            // obtenerFoliosPedido.
                            adminitradorPedidos.PagoActual.RespuestaConfirmar = pedidoReservado?.FoliosGenerados;
                            bool hasConfiguracion = false;
                            bool isEnvioSucursal = false;

                            // The per-customer configuration drives the routing. hasConfiguracion
                            // becomes true only when a TipoEnvioId parameter exists, and
                            // isEnvioSucursal only when that parameter's value is the string "2".
                            ConfiguracionDto configuracion = await infoUsuario.ConsultarConfiguracionPorCliente(infoUsuario.UsuarioActual.ClaveCliente);
                            if (configuracion != null)
                            {
                                ParametrosDto parametro = configuracion.Parametros.Where(x => x.Nombre == "TipoEnvioId").FirstOrDefault();

                                if (parametro != null)
                                {
                                    hasConfiguracion = true;

                                    isEnvioSucursal = parametro.Valor == "2";
                                }
                            }


                            // Because && binds tighter than ||, this is true in two cases. Either
                            // a TipoEnvioId parameter exists with a value other than "2". Or none
                            // exists, the delivery type counts as home delivery, and the user is a
                            // call-center star or not a star at all. Example: a non-star with no
                            // parameter and home delivery goes to payment here.
                            if (((infoUsuario.EsEstrella && infoUsuario.EsCallCenter && !hasConfiguracion) ||
                                (!infoUsuario.EsEstrella && !hasConfiguracion)) && AdministradorUsuarios.EsEntregaDomicilio((int)adminitradorPedidos.TipoEntrega)
                                || ((infoUsuario.EsEstrella && hasConfiguracion && !isEnvioSucursal) ||
                                (!infoUsuario.EsEstrella && hasConfiguracion && !isEnvioSucursal)))
                            {
                                
                                // Fills PagoActual.Folios before validarPagarAhora, which counts
                                // and lists them in its message.
                                adminitradorPedidos.PagoActual.Folios = adminitradorPedidos.obtenerFoliosPedido();


                                validarPagarAhora();


                            }
                            else if (((infoUsuario.EsEstrella && !infoUsuario.EsCallCenter && !hasConfiguracion) ||
                                !infoUsuario.EsEstrella && !AdministradorUsuarios.EsEntregaDomicilio((int)adminitradorPedidos.TipoEntrega) && !hasConfiguracion) ||
                                (infoUsuario.EsEstrella && hasConfiguracion && isEnvioSucursal ||
                                !infoUsuario.EsEstrella && hasConfiguracion && isEnvioSucursal))
                            {
                                //Se elimina la bolsa de compras
                                await AdministradorBolsa.Instance.BorrarBolsaComprasPedido();


                                // Reached for a star outside the call center with no parameter, a
                                // non-star with no parameter and no home delivery, or any user
                                // whose TipoEnvioId is "2". The shopping bag is cleared before the
                                // closing dialog is shown.
                                await mostrarDialogoConfirmar();
                                
                            }
                            else
                            {
                                // Only a call-center star with no TipoEnvioId and a non-home
                                // delivery type falls through both tests. The generic error path
                                // then cancels the order.
                                throw new Exception("Tipo de cliente no existe");
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                                throw new ExcepcionLocal();
                            else
                                throw new Exception();
                        }

                    }
                    catch (ExcepcionLocal lex)
                    {
                        await realizarAccionExcepcion(lex, AdministradorPedidos.UltimoMensajeError, "ConfirmarPedido");
                    }
                    catch (Exception ex)
                    {
                        // Generic message for a failure in this step that left no text of its own.
                        string msg = ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.mensaje_generico_ErrorEstablecerRepresentanteBolsa);
                        await realizarAccionExcepcion(ex, msg, "ConfirmarPedido");
                    }
                };

                // Declining the summary cancels the order, hides the progress indicator and pops
                // every fragment.
                EventHandler<DialogClickEventArgs> cerrarProductoBorrarPedido = async delegate (object sender, DialogClickEventArgs e)
                {
                    await ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).CancelarPedido();

                    ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    (ZalvazoApp.ActividadActual as CatalogoActivity).PopAll();
                };

                ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(tituloAlerta, mensajeAlerta, ventanaImagenProductoClic, cerrarProductoBorrarPedido, null, txtIzquierdo, txtDerecho);


            }
            catch (ExcepcionLocal lex)
            {
                await realizarAccionExcepcion(lex, AdministradorPedidos.UltimoMensajeError, "ConfirmarPedido");
            }
        }

        /// <summary>
        /// Closing step for orders not paid now. It stops the manager's counter, hides the progress
        /// indicator and shows DialogConfirmarPedido with false and the count of all EnBusqueda
        /// items, selected or not, as text. Errors here are logged under the name
        /// registrarAlternativas.
        /// </summary>
        async Task mostrarDialogoConfirmar()
        {
            try
            {

                adminitradorPedidos.PararContador();


                ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);


                var fragmentTransaction = (this.Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();

                DialogConfirmarPedido customDialog = new DialogConfirmarPedido(false, adminitradorPedidos.PedidoActual.EnBusqueda.Count.ToString());
                customDialog.Show(fragmentTransaction, DialogConfirmarPedido.TAG);


            }
            catch (ExcepcionLocal lex)
            {
                await realizarAccionExcepcion(lex, AdministradorPedidos.UltimoMensajeError, "registrarAlternativas");
            }
            catch (Exception ex)
            {
                string msg = ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.ccd_lbl_noHayPromocionesRegalo);
                await realizarAccionExcepcion(ex, msg, "registrarAlternativas");
            }
        }

        /// <summary>
        /// Decides whether payment happens now. A call-center star user gets the bag cleared and is
        /// asked, with the order folios listed, whether to pay. Yes opens the payment screen. No
        /// turns off ejecutarFragmentBackStack, sets EsPagarDespues and shows the closing dialog.
        /// Other users get the bag cleared and go straight to payment. Being async void, the caller
        /// cannot await it, and exceptions are only logged here.
        /// </summary>
        async void validarPagarAhora()
        {
            try
            {
                if (infoUsuario.EsEstrella && infoUsuario.EsCallCenter)
                {
                    //Se elimina la bolsa de compras
                    await AdministradorBolsa.Instance.BorrarBolsaComprasPedido();



                    FragmentActivity activity = this.Activity ?? ZalvazoApp.ActividadActual;
                    CatalogoActivity actividad = activity as CatalogoActivity;
                    actividad.SetProgressVisibility(ViewStates.Gone);
                    string tituloAlerta = activity.Resources.GetString(Resource.String.app_aviso);
                    // Uses the plural message when there is more than one folio. The folios are
                    // joined with ", " into the template's {0}; example: folios A1 and A2 become
                    // "A1, A2".
                    string mensajeIzquierdo = adminitradorPedidos.PagoActual.Folios.Count > 1 ? activity.Resources.GetString(Resource.String.mensaje_haGeneradoSusPedidos) : activity.Resources.GetString(Resource.String.mensaje_haGeneradoSuPedido);
                    string foliosPedidos = string.Join(", ", adminitradorPedidos.PagoActual.Folios);
                    mensajeIzquierdo = string.Format(mensajeIzquierdo, foliosPedidos);
                    string txtIzquierdo = activity.Resources.GetString(Resource.String.app_si);
                    string txtDerecho = activity.Resources.GetString(Resource.String.app_no);

                    EventHandler<DialogClickEventArgs> msgBtnIzquierdo = delegate (object sender, DialogClickEventArgs e)
                    {
                        mostrarTiposDePago();
                    };

                    EventHandler<DialogClickEventArgs> msgBtnDerecho = async delegate (object sender, DialogClickEventArgs e)
                    {
                        adminitradorPedidos.ejecutarFragmentBackStack = false;
                        adminitradorPedidos.EsPagarDespues = true;
                        await mostrarDialogoConfirmar();
                    };


                    actividad.MostrarDialogoGenerico(tituloAlerta, mensajeIzquierdo, msgBtnIzquierdo, msgBtnDerecho, null, txtIzquierdo, txtDerecho);
                }
                else
                {
                    //Se elimina la bolsa de compras
                    await AdministradorBolsa.Instance.BorrarBolsaComprasPedido();

                    mostrarTiposDePago();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("FragmentConfirmarPedido -> validarPagarAhora: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens the card-payment fragment. It sets ejecutarFragmentBackStack, stops the counter,
        /// copies the country and TotalPago into PagoActual, and sets the PayPal-cancelled and
        /// payment-in-process flags. It then pops every fragment and replaces content_frame with
        /// PagoTarjetaFragment. The transaction is built before PopAll but committed after it.
        /// regresarAInicio is true only when the stored delivery method is 3.
        /// </summary>
        void mostrarTiposDePago()
        {
            try
            {
                adminitradorPedidos.ejecutarFragmentBackStack = true;
                // mostrarDialogoConfirmar also stops this counter, so both exits of the flow stop
                // it.
                adminitradorPedidos.PararContador();
                adminitradorPedidos.PagoActual.Pais = AdministradorComun.Instance.PaisActualNumerico;
                adminitradorPedidos.PagoActual.Total = adminitradorPedidos.TotalPago;

                var preferences = new AppPreferences(ZalvazoApp.ActividadActual);
                var PagoORecibo = (this.Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                // Slide-in-from-bottom animation for the payment screen. AddToBackStack(null) lets
                // Back undo this replacement.
                PagoORecibo.SetCustomAnimations(Resource.Animation.abc_slide_in_bottom, Resource.Animation.abc_slide_out_top);
                PagoORecibo.AddToBackStack(null);
                ZalvazoApp.PagoPaypalCancelado = true;
                AdministradorComun.Instance.PagoEnProceso = false;
                (ZalvazoApp.ActividadActual as CatalogoActivity).PopAll();
                AdministradorPedidos.Instance.regresarAInicioDesdePickUp = true;

                PagoTarjetaFragment pagoTarjetaFragment = new PagoTarjetaFragment();
                if (preferences.TipoMetodoEntrega == 3)
                {
                    AdministradorPedidos.Instance.regresarAInicio = true;

                }
                else
                {
                    AdministradorPedidos.Instance.regresarAInicio = false;
                }


                PagoORecibo.Replace(Resource.Id.content_frame, pagoTarjetaFragment, PagoTarjetaFragment.TAG);
                PagoORecibo.Commit();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en FragmentConfirmarPedido -> mostrarTipoDePago: " + ex.Message);
            }

        }
        #endregion
    }
}
