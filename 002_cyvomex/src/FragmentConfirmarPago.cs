/*
 * Shows the outcome of a checkout payment. It reads the shared order state in
 * AdministradorPedidos.Instance.PagoActual and, for the chosen payment method, decides whether the
 * payment succeeded, then fills the transaction id, folio, date, total, coupons, credit plan and
 * delivery address. OnCreateView inflates the layout, binds every view and wires the Aceptar
 * button, then calls asignarInformacion, which needs those view fields already set. For a failed
 * BBVA payment it can swap in Cancelar and Reintentar buttons, and the retry counter lives in the
 * shared manager so it carries over between instances. Whatever happens, it finally saves the
 * shopping bag and hides the activity's progress indicator.
 */
using System;
using System.Threading.Tasks;

using Android.OS;
using AndroidX.Fragment.App;

using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using Android.Content;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using Android.Graphics;
using CyvoMex.Helpers;
using System.ComponentModel;
using CyvoMex.BolsaCompra.Pedido.Pago.Tarjeta.Adaptadores;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex
{
    /// <summary>
    /// Receives its data through constructor arguments and keeps it in fields, so the view content
    /// depends on which constructor created the instance.
    /// </summary>
    public class FragmentConfirmarPago : Fragment
    {
        public static readonly string TAG = "FragmentConfirmarPago";
        /// <summary>
        /// Generic service response used by the BBVA and bank-transfer branches; it must be
        /// non-null, together with the order confirmation, for those payments to count as
        /// successful.
        /// </summary>
        RespuestaDto respuesta;
        string idPagoPayPal;
        /// <summary>
        /// Shown as the transaction id in the Khipu branch, whether that payment succeeded or
        /// failed.
        /// </summary>
        string idTransaccionPayPal;
        /// <summary>
        /// Picks the branch in asignarInformacion and whether OnCreateView relabels the id and
        /// folio captions; a value with no matching case leaves the screen as laid out.
        /// </summary>
        FormaPagoOrden formaPago;

        View rootView;
        TextView mId;
        TextView mFolio;
        TextView mFecha;
        TextView mTotal;
        TextView mPayStatement;
        TextView mAddrress;
        TextView mFolioText;
        TextView mErrorText;
        TextView mErrorLabel;
        TextView mIdLabel;
        TextView mFolioLabel;
        LinearLayout mDireccionContainer;

        Button mAceptar;
        ImageView mOk;
        ImageView mError;
        LinearLayout mButtonErrorContainer;
        Button mCancelar;
        Button mReintentar;
        LinearLayout mButtonOkContainer;
        LinearLayout layoutPromociones;

        RegistroOrdenCompraRespuestaDto respuestaServicio;
        /// <summary>
        /// Set by each payment branch and read afterwards to decide whether the address is shown
        /// and whether BBVA retry buttons appear; the default branch leaves it unchanged, which is
        /// false on a fresh instance.
        /// </summary>
        bool pagoCorrecto;
        /// <summary>
        /// When non-empty, OnCreateView shows this text in the error view and hides the promotions
        /// block; when null or empty, both error views are hidden.
        /// </summary>
        string mensajeError;

        /// <summary>
        /// When true, a failed BBVA payment keeps the normal Aceptar container instead of showing
        /// the Cancelar and Reintentar buttons.
        /// </summary>
        bool reintentar;

        /// <summary>
        /// Shared singleton that holds the current payment, the retry counter and the selected
        /// bank; several handlers here reset its fields.
        /// </summary>
        AdministradorPedidos administradorPedidos;

        RecyclerView rcvCupones;

        /// <summary>
        /// Holds the credit plan summary; made visible either in OnCreateView when the credit
        /// authorization code is positive, or in the credit success branch.
        /// </summary>
        LinearLayout layoutOpcionesPagoCredito;

        /// <summary>
        /// These credit-plan views are looked up only when a credit response exists, so they stay
        /// null for other payment methods and are only touched in the credit branch.
        /// </summary>
        public TextView Periodo { get; private set; }
        public TextView NombrePeriodo { get; private set; }
        public TextView MontoPeriodo { get; private set; }
        public TextView FechaInicia { get; private set; }
        public TextView FechaFinaliza { get; private set; }
        public CheckBox Check { get; private set; }
        public Button btnDetalle { get; private set; }

        /// <summary>
        /// Set only by the credit constructor; its presence drives the credit-plan views and the
        /// credit success check.
        /// </summary>
        public RegistroCreditoRespuestaDto respuestaCredito { get; set; } = null;

        private BackgroundWorker bworker;
        /// <summary>
        /// Constructor for flows that report a transaction id, such as Khipu; no service response
        /// is stored, so BBVA and transfer branches would treat this as a failure.
        /// </summary>
        public FragmentConfirmarPago(string idPagoPayPal, string idTransaccionPayPal, FormaPagoOrden formaPago, string mensajeError)
        {
            administradorPedidos = AdministradorPedidos.Instance;
            this.idPagoPayPal = idPagoPayPal;
            this.idTransaccionPayPal = idTransaccionPayPal;
            this.mensajeError = mensajeError;
            this.formaPago = formaPago;
        }

        /// <summary>
        /// Leaves every payment field at its default, so formaPago is the enum's default value and
        /// no response or message is set.
        /// </summary>
        public FragmentConfirmarPago()
        {
            administradorPedidos = AdministradorPedidos.Instance;
        }

        /// <summary>
        /// Constructor for flows that return a RespuestaDto, used by the BBVA and bank-transfer
        /// branches; reintentar defaults to false, which enables the BBVA retry buttons on failure.
        /// </summary>
        public FragmentConfirmarPago(RespuestaDto respuestaServicio, FormaPagoOrden formaPago, string mensajeError, bool reintentar = false)
        {
            administradorPedidos = AdministradorPedidos.Instance;
            this.respuesta = respuestaServicio;
            this.mensajeError = mensajeError;
            this.formaPago = formaPago;
            this.reintentar = reintentar;
        }

        /// <summary>
        /// Constructor for credit payments; respuestaServicio must not be null because its
        /// MensajeProceso is read immediately as the error message.
        /// </summary>
        public FragmentConfirmarPago(RegistroCreditoRespuestaDto respuestaServicio, FormaPagoOrden formaPago, bool reintentar = false)
        {
            administradorPedidos = AdministradorPedidos.Instance;
            this.respuestaCredito = respuestaServicio;
            // A non-empty process message from the credit service is shown as an error text, and
            // also hides the promotions block unless a successful branch with coupons shows it
            // again.
            this.mensajeError = respuestaCredito.MensajeProceso;
            this.formaPago = formaPago;
            this.reintentar = reintentar;
        }

        /// <summary>
        /// Binds all views before calling asignarInformacion, because that method writes into these
        /// fields without looking them up again.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            rootView = inflater.Inflate(Resource.Layout.fragment_confirmar_pago, container, false);
            // For BBVA the id caption becomes an authorization-number label and the folio caption
            // is replaced; the null checks let layouts without these captions pass.
            if (formaPago == FormaPagoOrden.BBVA)
            {
                mIdLabel = rootView.FindViewById<TextView>(Resource.Id.id_transaccion_label);
                if (mIdLabel != null)
                {
                    mIdLabel.Text = Resources.GetString(Resource.String.numero_autorizacion_label);
                }
                mFolioLabel = rootView.FindViewById<TextView>(Resource.Id.folio_label);
                if (mFolioLabel != null)
                {
                    mFolioLabel.Text = Resources.GetString(Resource.String.confirmarpago_texto_folio);
                }
            }
            mDireccionContainer = rootView.FindViewById<LinearLayout>(Resource.Id.direccion_container);
            mId = rootView.FindViewById<TextView>(Resource.Id.id_transaccion);
            mFolio = rootView.FindViewById<TextView>(Resource.Id.folio);
            mFecha = rootView.FindViewById<TextView>(Resource.Id.fecha);
            mTotal = rootView.FindViewById<TextView>(Resource.Id.total);
            mPayStatement = rootView.FindViewById<TextView>(Resource.Id.pay_statement);
            mAddrress = rootView.FindViewById<TextView>(Resource.Id.direccion);
            // Same view id as mFolioLabel, so the credit branch later overwrites the caption set
            // here for BBVA.
            mFolioText = rootView.FindViewById<TextView>(Resource.Id.folio_label);
            mErrorLabel = rootView.FindViewById<TextView>(Resource.Id.error_label);
            mErrorText = rootView.FindViewById<TextView>(Resource.Id.error_text);
            layoutPromociones = rootView.FindViewById<LinearLayout>(Resource.Id.layout_promociones);
            rcvCupones = rootView.FindViewById<RecyclerView>(Resource.Id.rcv_promociones);
            layoutOpcionesPagoCredito = rootView.FindViewById<LinearLayout>(Resource.Id.layout_opciones_pago_credito);
            // Credit views are bound only when a credit response exists; a positive authorization
            // code shows the credit-plan block right away.
            if (respuestaCredito != null)
            {
                if (respuestaCredito.CodigoAutorizacion > 0)
                {
                    layoutOpcionesPagoCredito.Visibility = ViewStates.Visible;
                }
                Periodo = rootView.FindViewById<TextView>(Resource.Id.lblPeriodo);
                NombrePeriodo = rootView.FindViewById<TextView>(Resource.Id.lblNombrePeriodo);
                MontoPeriodo = rootView.FindViewById<TextView>(Resource.Id.lblMontoPeriodo);
                FechaInicia = rootView.FindViewById<TextView>(Resource.Id.lblFechaInicia);
                FechaFinaliza = rootView.FindViewById<TextView>(Resource.Id.lblFechaFinaliza);
                Check = rootView.FindViewById<CheckBox>(Resource.Id.chk_opcion);
                btnDetalle = rootView.FindViewById<Button>(Resource.Id.btnDetalle);
            }

            // Runs before asignarInformacion, so a successful branch with coupons can later make
            // the hidden promotions block visible again.
            if (!string.IsNullOrEmpty(mensajeError))
            {
                mErrorText.Text = mensajeError;
                layoutPromociones.Visibility = ViewStates.Gone;
            }
            else
            {
                mErrorText.Visibility = ViewStates.Gone;
                mErrorLabel.Visibility = ViewStates.Gone;
            }

            mButtonOkContainer = rootView.FindViewById<LinearLayout>(Resource.Id.button_ok_container);
            mAceptar = rootView.FindViewById<Button>(Resource.Id.aceptar);
            // Accepting ends the purchase flow: resets the manager's retry and bank state, clears
            // the back stack, clears the cached order status list, opens the tracking
            // consultations and reloads the bag; the current activity must be a CatalogoActivity
            // or the cast yields null and the call throws.
            mAceptar.Click += (sender, e) =>
            {
                administradorPedidos.ejecutarFragmentBackStack = false;
                administradorPedidos.IntentoActual = 0;
                administradorPedidos.BancoActual = null;
                administradorPedidos.ListaMensualidades = null;
                (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                // Nulling the cached status list before MostrarConsultas means the consultation
                // screen does not get the previous list from this manager.
                AdministradorConsultaPedidos.Instance.ListaEstatusPedidos = null;
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarConsultas(TipoConsulta.Seguimientos);
                AdministradorBolsa.Instance.ObtenerBolsaUdn();
            };
            mOk = rootView.FindViewById<ImageView>(Resource.Id.pay_ok);
            mError = rootView.FindViewById<ImageView>(Resource.Id.error_image);
            mButtonErrorContainer = rootView.FindViewById<LinearLayout>(Resource.Id.button_error_container);
            mCancelar = rootView.FindViewById<Button>(Resource.Id.cancelar);
            mReintentar = rootView.FindViewById<Button>(Resource.Id.reintentar);

            // Not awaited; all view updates run synchronously up to the first await in the finally
            // block, so the screen is filled before OnCreateView returns while the bag save may
            // finish later.
            asignarInformacion();

            return rootView;
        }

        /// <summary>
        /// Chooses a success or failure layout per payment method, writes the matching values, then
        /// shows the address or the BBVA retry controls; any exception is logged and the finally
        /// block still saves the bag and hides progress.
        /// </summary>
        async Task asignarInformacion()
        {
            try
            {
                string fechaPago;
                // Khipu and BBVA take the date from the order confirmation, which is null when
                // that confirmation is missing; the rest use today's date in the current culture's
                // short date pattern.
                if (formaPago == FormaPagoOrden.Khipu)
                {
                    fechaPago = AdministradorPedidos.Instance.PagoActual?.RespuestaConfirmarPedidoMovil?.Fecha;
                }
                else if (formaPago == FormaPagoOrden.BBVA)
                {
                    fechaPago = AdministradorPedidos.Instance.PagoActual?.RespuestaConfirmarPedidoMovil?.Fecha;
                }
                else
                {
                    fechaPago = DateTime.Now.ToString("d");
                }

                // Used by the BBVA, PayPal and transfer branches; Khipu formats its own date and
                // the credit branch shows the raw confirmation date.
                var fechaString = UtileriasDeTexto.FormatoFechaEstandar(fechaPago);
                // Each case sets pagoCorrecto; the success branches also fill coupons, and the
                // failure branches hide the OK image, show the error image and use the failure
                // statement text.
                switch (formaPago)
                {
                    case FormaPagoOrden.BBVA:

                        // BBVA counts as paid only when both the bank response and the order
                        // confirmation exist; either one missing leads to the failure layout.
                        if (respuesta != null && administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil != null)
                        {

                            mId.Text = respuesta.CodigoAutorizacion;
                            mFecha.Text = fechaString;
                            mFolio.Text = administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil?.FolioOrden.ToString();
                            mTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                            pagoCorrecto = true;

                            // The null-conditional chain makes a missing order or coupon list
                            // compare as false, so the promotions block is hidden instead of
                            // throwing.
                            if (administradorPedidos.PagoActual.OrdenCompra?.OrdenCompra?.ListaPromocionesCupones?.Count > 0)
                            {
                                layoutPromociones.Visibility = ViewStates.Visible;
                                CuponesAdapter cuponesAdapter = new CuponesAdapter(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.ListaPromocionesCupones);
                                LinearLayoutManager lln = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
                                rcvCupones.SetLayoutManager(lln);
                                rcvCupones.SetAdapter(cuponesAdapter);
                            }
                            else
                            {
                                layoutPromociones.Visibility = ViewStates.Gone;
                            }
                        }
                        else
                        {
                            // Activity is used when attached and the app's current activity
                            // otherwise, so the failure text can still be resolved.
                            mOk.Visibility = ViewStates.Gone;
                            mError.Visibility = ViewStates.Visible;
                            mPayStatement.Text = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.resultado_ko);
                            mFecha.Text = fechaString;
                            mTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                            // The folio caption string acts as a placeholder and is replaced by
                            // the paid folio only when a bank response exists.
                            mFolio.Text = Resources.GetString(Resource.String.folio_label);
                            if (respuesta != null)
                            {
                                mId.Text = respuesta.CodigoAutorizacion;
                                mFolio.Text = administradorPedidos.PagoActual.FolioPedidoPagado.FolioPago;
                            }
                            pagoCorrecto = false;
                        }
                        break;
                    case FormaPagoOrden.Khipu:

                        // Khipu always shows the current time converted by ParseDateZalvazoFormat,
                        // not the confirmation date read above.
                        var fechaKhipu = ViewsUtils.ParseDateZalvazoFormat(DateTime.Now);
                        // Khipu success depends only on the order confirmation; the transaction id
                        // comes from the constructor.
                        if (administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil != null)
                        {
                            mId.Text = idTransaccionPayPal;
                            mFolio.Text = administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil.FolioOrden.ToString();
                            mFecha.Text = UtileriasDeTexto.FormatoFechaEstandar(fechaKhipu);
                            mTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                            pagoCorrecto = true;

                            if (administradorPedidos.PagoActual.OrdenCompra?.OrdenCompra?.ListaPromocionesCupones?.Count > 0)
                            {
                                layoutPromociones.Visibility = ViewStates.Visible;
                                CuponesAdapter cuponesAdapter = new CuponesAdapter(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.ListaPromocionesCupones);
                                LinearLayoutManager lln = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
                                rcvCupones.SetLayoutManager(lln);
                                rcvCupones.SetAdapter(cuponesAdapter);
                            }
                            else
                            {
                                layoutPromociones.Visibility = ViewStates.Gone;
                            }
                        }
                        else
                        {
                            // A failed Khipu confirmation also raises the app-wide errorPaypal
                            // flag, which stays set after this screen.
                            ZalvazoApp.errorPaypal = true;
                            mOk.Visibility = ViewStates.Gone;
                            mError.Visibility = ViewStates.Visible;
                            mPayStatement.Text = Resources.GetString(Resource.String.resultado_ko);
                            mId.Text = idTransaccionPayPal;
                            mFolio.Text = Resources.GetString(Resource.String.folio_label);
                            mFecha.Text = UtileriasDeTexto.FormatoFechaEstandar(fechaKhipu);
                            mTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                            pagoCorrecto = false;
                        }
                        break;
                    // PayPal success hides the transaction id view, since no id is shown for this
                    // method, and shows the order folio.
                    case FormaPagoOrden.Paypal:

                        if (administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil != null)
                        {
                            mId.Visibility = ViewStates.Gone;
                            mFolio.Text = administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil.FolioOrden.ToString();
                            mFecha.Text = fechaString;
                            mTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                            pagoCorrecto = true;

                            if (administradorPedidos.PagoActual.OrdenCompra?.OrdenCompra?.ListaPromocionesCupones?.Count > 0)
                            {
                                layoutPromociones.Visibility = ViewStates.Visible;
                                CuponesAdapter cuponesAdapter = new CuponesAdapter(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.ListaPromocionesCupones);
                                LinearLayoutManager lln = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
                                rcvCupones.SetLayoutManager(lln);
                                rcvCupones.SetAdapter(cuponesAdapter);
                            }
                            else
                            {
                                layoutPromociones.Visibility = ViewStates.Gone;
                            }
                        }
                        else
                        {
                            mOk.Visibility = ViewStates.Gone;
                            mError.Visibility = ViewStates.Visible;
                            mPayStatement.Text = Resources.GetString(Resource.String.resultado_ko);
                            mFolio.Text = administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil?.FolioOrden.ToString();
                            mFecha.Text = fechaString;
                            mTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                            pagoCorrecto = false;
                        }
                        break;
                    // Both credit types share this branch; the folio view shows the credit id and
                    // its caption switches to the order-number label.
                    case FormaPagoOrden.Credito: case FormaPagoOrden.CreditoVolanaCliente:

                        // Replaces the date computed above with the confirmation date, which is
                        // shown without FormatoFechaEstandar.
                        fechaPago = AdministradorPedidos.Instance.PagoActual?.RespuestaConfirmarPedidoMovil?.Fecha;
                        if (respuestaCredito != null && administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil != null)
                        {
                            mFolioText.Text = GetString(Resource.String.confirmarpago_texto_noorden);
                            mId.Text = respuestaCredito.CodigoAutorizacion.ToString();
                            // Displays the unformatted confirmation date; it is null if the
                            // confirmation has no date.
                            mFecha.Text = fechaPago;
                            mFolio.Text = respuestaCredito.IdCredito.ToString();
                            mTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                            pagoCorrecto = true;
                            if (administradorPedidos.PagoActual.OrdenCompra?.OrdenCompra?.ListaPromocionesCupones?.Count > 0)
                            {
                                layoutPromociones.Visibility = ViewStates.Visible;
                                CuponesAdapter cuponesAdapter = new CuponesAdapter(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.ListaPromocionesCupones);
                                LinearLayoutManager lln = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
                                rcvCupones.SetLayoutManager(lln);
                                rcvCupones.SetAdapter(cuponesAdapter);
                            }
                            else
                            {
                                layoutPromociones.Visibility = ViewStates.Gone;
                            }

                            // Fills the plan summary: number of payments, periodicity, amount per
                            // payment and first and last payment dates; the selection checkbox is
                            // hidden because the plan is already chosen.
                            if (respuestaCredito is not null)
                            {
                                layoutOpcionesPagoCredito.Visibility = ViewStates.Visible;
                                Periodo.Text = respuestaCredito.NumeroPagos.ToString();
                                NombrePeriodo.Text = respuestaCredito.Periodicidad;
                                MontoPeriodo.Text = UtileriasDeTexto.FormatoDePrecioNumero(respuestaCredito.ImportePorPago.ToString());
                                FechaInicia.Text = UtileriasDeTexto.FormatoFechaEstandar(respuestaCredito.FechaPrimerPago.ToString());
                                FechaFinaliza.Text = UtileriasDeTexto.FormatoFechaEstandar(respuestaCredito.FechaUltimoPago.ToString());
                                Check.Visibility = ViewStates.Gone;

                                // Opens a non-cancellable dialog listing every scheduled payment
                                // from DetallePagos; the close image is the only way out because
                                // SetCancelable(false) blocks back-press and outside taps.
                                btnDetalle.Click += (s, e) =>
                                {
                                    Android.Views.View lay = LayoutInflater.From(Activity).Inflate(Resource.Layout.layout_pop_up_opcioncreditogeneral, null);
                                    RecyclerView recyclerView = lay.FindViewById<RecyclerView>(Resource.Id.rcv_opciones);
                                    ImageView btnCerrar = lay.FindViewById<ImageView>(Resource.Id.btnCerrar);
                                   
                                    String t = Resources.GetString(Resource.String.opciones_credito_headerdebenprograma);
                                    AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity).SetView(lay).SetCancelable(false);
                                    AndroidX.AppCompat.App.AlertDialog dialog_ = builder.Show();
                                    OpcionPagoAdapter opcionesPayAdapter = new OpcionPagoAdapter(respuestaCredito.Periodicidad,respuestaCredito.DetallePagos);
                                    LinearLayoutManager mLayoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
                                    recyclerView.SetLayoutManager(mLayoutManager);
                                    recyclerView.SetAdapter(opcionesPayAdapter);
                                    // Dismisses the dialog shown above; the handler captures that
                                    // dialog instance.
                                    btnCerrar.Click += (a, m) => {
                                        dialog_.Dismiss();
                                    };
                                };
                            }
                            
                        }
                        else
                        {
                            // Credit failure keeps the folio placeholder even when a credit
                            // response exists, and shows only its authorization code in the id
                            // view.
                            mOk.Visibility = ViewStates.Gone;
                            mError.Visibility = ViewStates.Visible;
                            mPayStatement.Text = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.resultado_ko);
                            mFecha.Text = fechaPago;
                            mTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                            mFolio.Text = Resources.GetString(Resource.String.folio_label);
                            if (respuestaCredito != null)
                            {
                                mId.Text = respuestaCredito.CodigoAutorizacion.ToString();
                                mFolio.Text = Resources.GetString(Resource.String.folio_label);
                            }
                            pagoCorrecto = false;
                        }
                        break;

                    // Bank transfer uses the same success condition as BBVA: a service response
                    // plus the order confirmation.
                    case FormaPagoOrden.TransferenciaBancaria:

                        if (respuesta != null && administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil != null)
                        {

                            mId.Text = respuesta.CodigoAutorizacion;
                            mFecha.Text = fechaString;
                            mFolio.Text = administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil?.FolioOrden.ToString();
                            mTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                            pagoCorrecto = true;

                            if (administradorPedidos.PagoActual.OrdenCompra?.OrdenCompra?.ListaPromocionesCupones?.Count > 0)
                            {
                                layoutPromociones.Visibility = ViewStates.Visible;
                                CuponesAdapter cuponesAdapter = new CuponesAdapter(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.ListaPromocionesCupones);
                                LinearLayoutManager lln = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
                                rcvCupones.SetLayoutManager(lln);
                                rcvCupones.SetAdapter(cuponesAdapter);
                            }
                            else
                            {
                                layoutPromociones.Visibility = ViewStates.Gone;
                            }
                        }
                        else
                        {
                            // On failure with a response, the id view shows the paid folio and the
                            // folio view shows the authorization code.
                            mOk.Visibility = ViewStates.Gone;
                            mError.Visibility = ViewStates.Visible;
                            mPayStatement.Text = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.resultado_ko);
                            mFecha.Text = fechaString;
                            mTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                            mFolio.Text = Resources.GetString(Resource.String.folio_label);
                            if (respuesta != null)
                            {
                                mId.Text = administradorPedidos.PagoActual.FolioPedidoPagado.FolioPago;
                                mFolio.Text = respuesta.CodigoAutorizacion;
                            }
                            pagoCorrecto = false;
                        }
                        break;
                    // Any other payment method leaves the views as inflated and pagoCorrecto
                    // unchanged.
                    default:
                        break;
                }

                // The address is read from the delivery data of the current payment only on
                // success.
                if (pagoCorrecto)
                {
                    var address = administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega;
                    // Joins the parts into three upper-cased lines; for example calle "a", numero
                    // "5", colonia "b", codigo postal "1", ciudad "c", estado "d" gives "A 5, B",
                    // then "1", then "C D".
                    mAddrress.Text = string.Format("{0} {1}, {2}\n{3}\n{4} {5}",
                        address.Calle, address.Numero, address.Colonia, address.CodigoPostal, address.Ciudad, address.Estado).ToUpper();
                }
                else
                {
                    // On failure the whole address block is hidden; the null check covers layouts
                    // without this container.
                    if (mDireccionContainer != null)
                    {
                        mDireccionContainer.Visibility = ViewStates.Gone;
                    }
                }

                // Only BBVA failures offer the cancel and retry choice, and only when reintentar
                // is false; other failures keep just Aceptar.
                if (!pagoCorrecto && formaPago == FormaPagoOrden.BBVA)
                {
                    if (!reintentar)
                    {
                        mButtonOkContainer.Visibility = ViewStates.Gone;
                        mButtonErrorContainer.Visibility = ViewStates.Visible;
                        // Cancelling resets the manager's retry and bank state and pops every
                        // fragment through the activity's PopAll.
                        mCancelar.Click += (sender, e) =>
                        {
                            administradorPedidos.ejecutarFragmentBackStack = false;
                            administradorPedidos.IntentoActual = 0;
                            administradorPedidos.BancoActual = null;
                            administradorPedidos.ListaMensualidades = null;
                            var actividad = (Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
                            actividad.PopAll();
                        };
                        // Each retry adds one to the shared counter; while attempts remain it pops
                        // back to the previous screen to pay again.
                        mReintentar.Click += (sender, e) =>
                        {
                            administradorPedidos.IntentoActual = administradorPedidos.IntentoActual + 1;
                            // With IntentosPago 3: the first click moves IntentoActual 0 to 1 and
                            // pops, the second moves it to 2 and pops, the third makes it 3, which
                            // exceeds 2, so the dialog is shown.
                            if (administradorPedidos.IntentoActual <= administradorPedidos.IntentosPago-1)
                            {
                                // Pops immediately so the prior payment screen is restored right
                                // away for the next attempt.
                                ZalvazoApp.ActividadActual.SupportFragmentManager.PopBackStackImmediate();

                            }
                            else
                            {
                                // With no attempts left, shows a generic error dialog whose
                                // message differs when the user is both EsEstrella and
                                // EsCallCenter.
                                var administradorUsuario = AdministradorUsuarios.Instance;
                                var catalogo = Activity ?? ZalvazoApp.ActividadActual;
                                var actividad = catalogo as CatalogoActivity;
                                string title = catalogo.Resources.GetString(Resource.String.generico_error_titulo);
                                string message = catalogo.Resources.GetString(Resource.String.opciones_pago_mensaje);
                                if (administradorUsuario.EsEstrella && administradorUsuario.EsCallCenter)
                                {
                                    message = catalogo.Resources.GetString(Resource.String.opciones_pago_mensaje_callcenter);
                                }
                                string labelClose = catalogo.Resources.GetString(Resource.String.boton_aceptar);
                                // Accepting the dialog clears all retry and bank state before
                                // navigating, so a later purchase starts from attempt zero.
                                EventHandler<Android.Content.DialogClickEventArgs> onClick = (sender1, e1) =>
                                {
                                    administradorPedidos.BancoActual = null;
                                    administradorPedidos.ListaMensualidades = null;
                                    administradorPedidos.IntentoActual = 0;
                                    administradorPedidos.ejecutarFragmentBackStack = false;
                                    // Pops all fragments with PopAll(false) before placing the
                                    // next screen, so the new screen does not sit on top of the
                                    // checkout stack.
                                    actividad.PopAll(false);

                                    // EsEstrella users land on the order consultation fragment,
                                    // swapped into fragment_container with slide animations;
                                    // everyone else gets the banners screen.
                                    if (administradorUsuario.EsEstrella)
                                    {
                                        FragmentTransaction transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                                        transaction.SetCustomAnimations(Resource.Animation.slide_in_left,
                                                                        Resource.Animation.slide_out_right,
                                                                        Resource.Animation.slide_in_left_back,
                                                                        Resource.Animation.slide_out_right_back);
                                        FragmentConsultasPedidos fragmentConsulta = new FragmentConsultasPedidos();
                                        transaction.Replace(Resource.Id.fragment_container, fragmentConsulta, nameof(FragmentConsultasPedidos));
                                        transaction.Commit();
                                    }
                                    else
                                    {
                                        var actividadCatalogo = (Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
                                        actividadCatalogo.MostrarBanners();
                                    }
                                };
                                // The two nulls leave the dialog with only the close button
                                // labelled with the accept text.
                                actividad.MostrarDialogoGenerico(title, message, onClick,null,null, labelClose);
                            }
                        };
                    }
                }

                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
            catch (Exception e)
            {
                // Only the exception message goes to the console, so a failure part-way leaves the
                // views partly filled.
                Console.WriteLine("Error en FragmentConfirmarPago -> asignarInformacion: " + e.Message);
            }
            finally
            {
                // Saves the bag on every path, after success, failure or exception; the progress
                // indicator is hidden again afterwards, which also covers the exception path.
                await AdministradorBolsa.Instance.GuardarBolsaCompras();

                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }
    }
}
