/*
 * Card payment confirmation screen. It collects cardholder, card and expiry data, lets the user
 * pick a bank and a monthly-installment option, and charges the current order through the shared
 * AdministradorPedidos and AdministradorFormasPagoTarjeta singletons. Pressing pay runs
 * realizarPagoTarjeta, which validates the form and may ask the user to accept a bank commission;
 * generarFolio then gets a payment folio and routes by country to generarPagoMexico or
 * generarPagoEstadosUnidos. An accepted charge goes to confirmarPedido, which confirms the order
 * or, when a devolution is pending, registers it; each outcome ends in mostrarResumenPago or a
 * dialog. Bank and installment choices arrive through events on AdministradorPedidos, subscribed
 * in OnCreateView and removed in OnDestroyView.
 */
using System;
using System.Linq;
using System.Threading;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Content;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using NorvaTor.Core;
using NorvaTor.Core.Datos;
using CyvoMex.Helpers;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using NorvaTor.Core.BL.Cambios.Dto;
using CyvoMex.Classes.HomeFragments;
using CyvoMex.Seguimiento.Compras.Dialogos;
using CyvoMex.Seguimiento.Compras.Contenedores;
using Fragment = AndroidX.Fragment.App.Fragment;
using System.Globalization;
using static NorvaTor.Core.Datos.DocumentoMensualidades;

namespace CyvoMex
{
    /// <summary>
    /// Payment state lives in the singletons, not in this fragment, so it outlives the fragment:
    /// the current payment, folio, chosen bank, installment list, commission data and attempt
    /// counters. Only the last applied commission amounts are kept locally. Each network step
    /// checks connectivity first. When offline it shows a dialog whose accept button re-runs that
    /// same step and whose cancel button leaves the flow with PopAll(true).
    /// </summary>
    public class ConfirmacionTarjetaFragment : Fragment
    {
        #region Atributos

        private View rootView;
        /// <summary>
        /// When true, accepting the cancel dialog pops one back-stack entry instead of clearing the
        /// stack and opening the order list. Only the second constructor sets it.
        /// </summary>
        public bool EsPagoDevolucion;
        private Button mAceptar, mCancelar;
        private EditText mNombre, mApellidos, mTarjeta, mYear, mMes, mEmail, mCodigoSeguridad;
        private TextView mLblImpuesto, mLblBanco, mLblPromocion, mTipoMoneda, mLblOpcionBanco, mLblOpcionPromocion, lblSubTotal, lblComision;
        private LinearLayout layoutComision, layoutSubtotal;
        private CheckBox ckVisa, ckMaster;
        public static string TAG = "ConfirmacionTarjetaFragment";
        private LinearLayout btnOpcionesBancos, btnOpcionesMensualidades;
        private TextView totalPay;
        private AdministradorFormasPagoTarjeta administradorTarjeta;
        readonly AdministradorPedidos administradorPedidos;
        readonly AdministradorUsuarios administradorUsuarios;
        readonly AdministradorPromociones administradorPromociones;
        /// <summary>
        /// These hold the commission and total from the last installment option that had a positive
        /// commission. realizarPagoTarjeta shows them in its confirmation message and copies them
        /// into AdministradorPedidos once the user accepts. They are not reset when a later choice
        /// has no commission. The confirmation reads them only while the commission row is visible.
        /// </summary>
        private decimal importeComision;
        private decimal montoTotal;
        /// <summary>
        /// The devolution screen that opened this one. After a devolution is registered,
        /// confirmarPedido clears its IsReloading flag. It stays null when either constructor is
        /// called without it.
        /// </summary>
        FragmentDevoluciones fragmentDevoluciones;
        #endregion

        #region Constructores

        /// <summary>
        /// Android recreates fragments through the public parameterless constructor, so it must
        /// remain. A fragment built this way acts as a normal purchase payment: EsPagoDevolucion is
        /// false and there is no devolution screen.
        /// </summary>
        public ConfirmacionTarjetaFragment()
        {
            administradorTarjeta = AdministradorFormasPagoTarjeta.Instance;
            administradorPedidos = AdministradorPedidos.Instance;
            administradorUsuarios = AdministradorUsuarios.Instance;
            administradorPromociones = AdministradorPromociones.Instance;
        }

        /// <summary>
        /// Used for devolution payments. Neither constructor touches views; both only take the
        /// singleton instances, so they can run before any view exists.
        /// </summary>
        public ConfirmacionTarjetaFragment(bool isPagoDevolucion = false, FragmentDevoluciones fragment = null)
        {
            administradorTarjeta = AdministradorFormasPagoTarjeta.Instance;
            administradorPedidos = AdministradorPedidos.Instance;
            administradorUsuarios = AdministradorUsuarios.Instance;
            administradorPromociones = AdministradorPromociones.Instance;
            this.EsPagoDevolucion = isPagoDevolucion;
            this.fragmentDevoluciones = fragment;
        }

        #endregion

        #region Lyfe Cycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Sets Mexican Spanish culture on the calling thread, which is the UI thread for
            // lifecycle callbacks. This changes how decimal.ToString and other culture-aware
            // formatting render the amounts later built on that thread for the labels.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("es-MX");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("es-MX");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout is inflated with attachToRoot false because the view is returned from
            // OnCreateView and the framework attaches it.
            rootView = inflater.Inflate(Resource.Layout.content_confirmacion_order, container, false);
            AdministradorComun _administradorComun = AdministradorComun.Instance;

            mAceptar = rootView.FindViewById<Button>(Resource.Id.btnAceptarConfir);
            // The button is disabled before the await so a second tap cannot start another charge.
            // It is enabled again by a validation failure, by cancelling the commission dialog, by
            // mostrarResumenPago when there is an error, and in OnDestroyView.
            mAceptar.Click += async (sender, e) =>
            {
                Console.WriteLine("Boton pagar");
                mAceptar.Enabled = false;
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)?.SetProgressVisibility(ViewStates.Visible);
                await realizarPagoTarjeta();
            };
            totalPay = rootView.FindViewById<TextView>(Resource.Id.lblPagoPor);
            mLblOpcionBanco = rootView.FindViewById<TextView>(Resource.Id.lblopcionBanco);
            mLblOpcionPromocion = rootView.FindViewById<TextView>(Resource.Id.lblopcionMensualidades);
            lblSubTotal = rootView.FindViewById<TextView>(Resource.Id.importe_venta);
            lblComision = rootView.FindViewById<TextView>(Resource.Id.comision);
            layoutComision = rootView.FindViewById<LinearLayout>(Resource.Id.layoutComision);
            layoutSubtotal = rootView.FindViewById<LinearLayout>(Resource.Id.layoutSubtotal);
            mCancelar = rootView.FindViewById<Button>(Resource.Id.btnCancelarConfir);
            mCancelar.Click += Cancelar_Click;

            mNombre = rootView.FindViewById<EditText>(Resource.Id.txtNombreTarjeta);
            mApellidos = rootView.FindViewById<EditText>(Resource.Id.txtApellidoTarjeta);
            mEmail = rootView.FindViewById<EditText>(Resource.Id.txtUsuarioEmail);
            // Cardholder fields are prefilled from the logged-in customer. The paternal and
            // maternal surnames are joined with one space into the single surnames field, which
            // validation checks as a whole.
            mNombre.Text = administradorUsuarios.UsuarioActual.Datos.DatosCliente.Nombre;
            mApellidos.Text = administradorUsuarios.UsuarioActual.Datos.DatosCliente.ApellidoPaterno + " " + administradorUsuarios.UsuarioActual.Datos.DatosCliente.ApellidoMaterno;
            mEmail.Text = administradorUsuarios.UsuarioActual.Datos.DatosCliente.Email;
            // Subscribed here and removed in OnDestroyView. OnCreateView runs again each time the
            // view is recreated, so removing the handlers there keeps the singleton from holding
            // duplicate handlers or calling into a destroyed view.
            administradorPedidos.AccionSeleccionarBanco += bancoSeleccionado;
            administradorPedidos.AccionSeleccionarPromocion += promocionSeleccionada;

            mTarjeta = rootView.FindViewById<EditText>(Resource.Id.txtNumeroTarjeta);
            // Length filters cap input at 16 card characters, a 2-digit month and year, and a
            // 3-digit security code. validarInformacionUsuario then requires those full lengths,
            // so the card must be exactly 16 characters and the code exactly 3.
            mTarjeta.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(16) });
            mYear = rootView.FindViewById<EditText>(Resource.Id.txtAnioVigenciaTarjeta);
            mYear.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(2) });
            mMes = rootView.FindViewById<EditText>(Resource.Id.txtMesVigenciaTarjeta);
            mMes.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(2) });
            mCodigoSeguridad = rootView.FindViewById<EditText>(Resource.Id.txtCodigoTarjeta);
            mCodigoSeguridad.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(3) });
            btnOpcionesBancos = rootView.FindViewById<LinearLayout>(Resource.Id.btnOpcionesBancos);
            btnOpcionesMensualidades = rootView.FindViewById<LinearLayout>(Resource.Id.btnOpcionesMensualidades);

            btnOpcionesBancos.Click += elegirBanco;
            btnOpcionesMensualidades.Click += elegirPromocion;
            // The installments button stays hidden until bancoSeleccionado finds more than one
            // installment option for the chosen bank.
            btnOpcionesMensualidades.Visibility = ViewStates.Gone;

            ckVisa = rootView.FindViewById<CheckBox>(Resource.Id.ckVisa);
            ckMaster = rootView.FindViewById<CheckBox>(Resource.Id.ckMaster);
            // The two check boxes work as a radio pair. seleccionarTarjeta checks one, unchecks
            // the other and stores the card type on AdministradorPedidos.
            ckVisa.Click += (sender, e) =>
            {
                seleccionarTarjeta(true);
            };

            ckMaster.Click += (sender, e) =>
            {
                seleccionarTarjeta(false);
            };

            mLblBanco = rootView.FindViewById<TextView>(Resource.Id.lblBanco);
            mLblPromocion = rootView.FindViewById<TextView>(Resource.Id.lblPromocion);

            totalPay.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual?.OrdenCompra?.OrdenCompra?.TotalPorPagar.ToString());

            // For the United States the bank and installment selectors are hidden.
            // validarInformacionUsuario checks those selections only for Mexico, so the hidden
            // labels never block payment there.
            if (_administradorComun.PaisActualNumerico == (int)PaisesPorcentajes.Estados_Unidos)
            {
                mLblBanco.Visibility = ViewStates.Gone;
                mLblPromocion.Visibility = ViewStates.Gone;
                mLblOpcionBanco.Visibility = ViewStates.Gone;
                mLblOpcionPromocion.Visibility = ViewStates.Gone;
                btnOpcionesBancos.Visibility = ViewStates.Gone;
            }

            totalPay.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual?.OrdenCompra?.OrdenCompra?.TotalPorPagar.ToString());
            // The order total is shown as both subtotal and total. It is also saved in
            // MontoTotalTarjetaAnterior as the base amount that bank and installment changes
            // restore before applying any commission.
            lblSubTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual?.OrdenCompra?.OrdenCompra?.TotalPorPagar.ToString());
            administradorPedidos.MontoTotalTarjetaAnterior = (decimal)administradorPedidos.PagoActual?.OrdenCompra?.OrdenCompra?.TotalPorPagar;
            return rootView;
        }

        /// <summary>
        /// esVisa true stores TipoTarjeta.VisaMasterCard and checks ckVisa; false stores
        /// TipoTarjeta.AmericanExpress and checks ckMaster. Both Checked values are set each time,
        /// so exactly one box stays checked even when the user taps an already checked box to clear
        /// it.
        /// </summary>
        private void seleccionarTarjeta(bool esVisa)
        {
            try
            {
                if (esVisa)
                {
                    administradorPedidos.TarjetaSeleccionada = TipoTarjeta.VisaMasterCard;
                    ckVisa.Checked = esVisa;
                    ckMaster.Checked = !esVisa;

                }
                else if (!esVisa)
                {
                    administradorPedidos.TarjetaSeleccionada = TipoTarjeta.AmericanExpress;
                    ckVisa.Checked = esVisa;
                    ckMaster.Checked = !esVisa;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ConfirmarTarjetaFragment -> seleccionarTarjeta: " + ex.Message);
            }
        }

        /// <summary>
        /// Clearing the paid folio when the fragment is destroyed makes the next payment screen
        /// request a new one in generarFolio. While this fragment lives, retries reuse the same
        /// folio.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (administradorPedidos?.PagoActual?.FolioPedidoPagado != null)
            {
                administradorPedidos.PagoActual.FolioPedidoPagado = null;
            }
        }
        /// <summary>
        /// Hides the progress indicator and detaches the singleton events and selector click
        /// handlers. Both buttons are enabled again so a view restored from the back stack starts
        /// usable.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            administradorPedidos.AccionSeleccionarBanco -= bancoSeleccionado;
            administradorPedidos.AccionSeleccionarPromocion -= promocionSeleccionada;
            btnOpcionesBancos.Click -= elegirBanco;
            btnOpcionesMensualidades.Click -= elegirPromocion;
            mAceptar.Enabled = true;
            mCancelar.Enabled = true;
        }
        #endregion

        #region Metodos
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        /// <summary>
        /// Opens the installment picker only when the selected bank produced at least one option;
        /// with a null or empty list the tap does nothing. The dialog is not cancelable, so the
        /// user has to choose.
        /// </summary>
        private void elegirPromocion(Object sender, EventArgs ea)
        {
            try
            {
                if (administradorPedidos.ListaMensualidades?.Count > 0)
                {
                    SeleccionarPromocion seleccionarPromocion = new SeleccionarPromocion(administradorPedidos.ListaMensualidades);
                    seleccionarPromocion.Cancelable = false;
                    seleccionarPromocion.Show((Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager, SeleccionarPromocion.TAG);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> elegirPromocion: " + ex.Message);
            }
        }

        private void promocionSeleccionada(string mensualidadElegida)
        {
            try
            {
                // Maps the chosen label to an installment count. The default option text becomes
                // "1"; any other label keeps only its leading digits, so "12 meses" gives "12". A
                // label not starting with a digit gives an empty string, int.Parse throws, and the
                // catch only logs it.
                if (!string.IsNullOrEmpty(mensualidadElegida))
                {
                    mLblOpcionPromocion.Text = mensualidadElegida;
                    mensualidadElegida = mensualidadElegida == (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.promocion_opcion_defualt) ? "1" : new string(mensualidadElegida.TakeWhile(char.IsDigit).ToArray());
                    // Find returns null when no option has that count. Later code reads
                    // MensualidadActual with null-conditional access.
                    administradorPedidos.MensualidadActual = administradorPedidos.ListaMensualidades.Find(x => x.Mensualidad == int.Parse(mensualidadElegida));
                    if (AdministradorPromociones.ListaMensualidadesComision?.Count > 0)
                    {
                        layoutSubtotal.Visibility = ViewStates.Visible;
                        layoutComision.Visibility = ViewStates.Visible;
                        // The commission entry for the chosen count is looked up in the static
                        // ListaMensualidadesComision, matched by installment number.
                        var mensualidadSeleccionada = AdministradorPromociones.ListaMensualidadesComision.Where(x => x.Mensualidad == administradorPedidos.MensualidadActual?.Mensualidad).FirstOrDefault();
                        // The bank commission is reset to zero on the base amount before any new
                        // commission is applied. Switching from an option with a commission to one
                        // without therefore does not keep the old charge.
                        administradorPedidos.AsignarDatosComisionBancaria(0, 0, administradorPedidos.MontoTotalTarjetaAnterior);
                        // A commission is applied only for more than one installment with a
                        // positive amount. For example, 6 installments with ImporteComision 120
                        // show 120 as the commission and that entry's MontoTotal as the total. A
                        // single payment hides the subtotal and commission rows.
                        if (mensualidadSeleccionada?.ImporteComision > 0 && mensualidadSeleccionada.Mensualidad > 1)
                        {
                            lblComision.Text = UtileriasDeTexto.FormatoDePrecio(mensualidadSeleccionada.ImporteComision.ToString());
                            totalPay.Text = UtileriasDeTexto.FormatoDePrecio(mensualidadSeleccionada.MontoTotal.ToString());
                            importeComision = mensualidadSeleccionada.ImporteComision;
                            montoTotal = mensualidadSeleccionada.MontoTotal;
                            administradorPedidos.AsignarDatosComisionBancaria(mensualidadSeleccionada.ImporteComision, mensualidadSeleccionada.Comision, mensualidadSeleccionada.MontoTotal);
                        }
                        else
                        {
                            layoutSubtotal.Visibility = ViewStates.Gone;
                            layoutComision.Visibility = ViewStates.Gone;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> promocionSeleccionada: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs when the user picks a bank. It stores the bank, restores the base total, clears any
        /// commission, and rebuilds the installment list for that bank. The surrounding try/catch
        /// covers only the code up to scheduling the continuation; the work inside ContinueWith
        /// runs outside it.
        /// </summary>
        private void bancoSeleccionado(string bancoElegido)
        {
            try
            {
                if (!string.IsNullOrEmpty(bancoElegido))
                {
                    // The bank is matched by its display name against the list loaded by
                    // elegirBanco.
                    administradorPedidos.BancoActual = administradorPedidos.ListaDeBancosDisponibles.Find(x => x.NombreBanco == bancoElegido);
                    mLblOpcionBanco.Text = bancoElegido;
                    totalPay.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.MontoTotalTarjetaAnterior.ToString());
                    administradorPedidos.AsignarDatosComisionBancaria(0, 0, administradorPedidos.MontoTotalTarjetaAnterior);

                    // Loads the installment document and keeps entries for the selected bank's key
                    // and the customer's UdnCliente. ValidarDocumentosMeses then produces the list
                    // the picker uses.
                    AdministradorComun.Instance.GuardarDocumentos<DocumentoMensualidades>("BancosMensualidades", 1, true).ContinueWith(async x =>
                    {
                        var mensualidades = x.Result.Mensualidades;
                        var listaFiltrada = mensualidades.Where(y => y.ClaveBanco == administradorPedidos.BancoActual.ClaveBanco && y.UnidadDeNegocio == administradorUsuarios.UsuarioActual.UdnCliente).ToList();
                        administradorPedidos.ListaMensualidades = administradorPromociones.ValidarDocumentosMeses(listaFiltrada, administradorPedidos.BancoActual.ClaveBanco);
                        // The promotions flag is read in the background continuation. When
                        // promotions are active, ObtenerMSI recomputes the list on the UI thread
                        // from the order subtotal, with progress shown while it runs.
                        bool promoActiva = administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.PromocionesActivas;
                        (Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(async () =>
                        {
                            if (promoActiva)
                            {
                                (ZalvazoApp.ActividadActual as CatalogoActivity)?.SetProgressVisibility(ViewStates.Visible);
                                decimal subTotal = administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar;
                                var claveBanco = administradorPedidos.BancoActual.ClaveBanco;
                                var administradorPedidos1 = administradorPedidos;
                                administradorPedidos1.ListaMensualidades = await administradorPromociones.ObtenerMSI(administradorPedidos.ListaMensualidades, claveBanco, subTotal);
                                (ZalvazoApp.ActividadActual as CatalogoActivity)?.SetProgressVisibility(ViewStates.Invisible);
                            }

                            // The list size decides the UI. With at most one option no picker is
                            // shown and that option becomes MensualidadActual. With several, the
                            // picker is shown and the label holds the select prompt, which
                            // validarInformacionUsuario rejects until a choice is made. A null
                            // list makes the comparison false and takes the picker branch. For
                            // example, options 1, 3 and 6 show the picker.
                            if (administradorPedidos.ListaMensualidades?.Count <= 1)
                            {
                                // A single option above one installment is shown with the
                                // mensualidad_formato text. Otherwise the default single-payment
                                // text is shown, and any commission for that option is applied.
                                if (administradorPedidos.ListaMensualidades?.FirstOrDefault()?.Mensualidad > 1)
                                {
                                    mLblOpcionPromocion.Text = string.Format((Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.mensualidad_formato), administradorPedidos.ListaMensualidades.FirstOrDefault()?.Mensualidad);
                                }
                                else
                                {
                                    mLblOpcionPromocion.Text = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.promocion_opcion_defualt);
                                    if (AdministradorPromociones.ListaMensualidadesComision?.Count > 0)
                                    {
                                        int? mensualidadSeleccionada = administradorPedidos.ListaMensualidades?.FirstOrDefault()?.Mensualidad;
                                        var comisionMensualidad = AdministradorPromociones.ListaMensualidadesComision.Where(x => x.Mensualidad == mensualidadSeleccionada).FirstOrDefault();
                                        // In this branch the only option has at most one
                                        // installment. A positive commission is still applied, and
                                        // the subtotal label is refreshed from the order total.
                                        if (comisionMensualidad?.ImporteComision > 0)
                                        {
                                            layoutSubtotal.Visibility = ViewStates.Visible;
                                            layoutComision.Visibility = ViewStates.Visible;
                                            lblSubTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual?.OrdenCompra?.OrdenCompra?.TotalPorPagar.ToString());
                                            lblComision.Text = UtileriasDeTexto.FormatoDePrecio(comisionMensualidad.ImporteComision.ToString());
                                            totalPay.Text = UtileriasDeTexto.FormatoDePrecio(comisionMensualidad.MontoTotal.ToString());
                                            importeComision = comisionMensualidad.ImporteComision;
                                            montoTotal = comisionMensualidad.MontoTotal;
                                            administradorPedidos.AsignarDatosComisionBancaria(comisionMensualidad.ImporteComision, comisionMensualidad.Comision, comisionMensualidad.MontoTotal);
                                        }
                                        else
                                        {
                                            layoutSubtotal.Visibility = ViewStates.Gone;
                                            layoutComision.Visibility = ViewStates.Gone;
                                        }
                                    }
                                    else
                                    {
                                        if (layoutSubtotal.Visibility == ViewStates.Visible)
                                        {
                                            layoutSubtotal.Visibility = ViewStates.Gone;
                                            layoutComision.Visibility = ViewStates.Gone;
                                        }

                                        AdministradorPedidos.Instance.MensualidadActual = AdministradorPedidos.Instance.ListaMensualidades?.FirstOrDefault();
                                    }
                                }

                                // Assigned again after the branches so MensualidadActual is the
                                // first option in every single-option case. For an empty list it
                                // becomes null.
                                administradorPedidos.MensualidadActual = administradorPedidos.ListaMensualidades?.FirstOrDefault();
                                btnOpcionesMensualidades.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                // No option has been chosen yet for this bank, so any commission
                                // rows from an earlier choice are hidden.
                                if (layoutSubtotal.Visibility == ViewStates.Visible)
                                {
                                    layoutSubtotal.Visibility = ViewStates.Gone;
                                    layoutComision.Visibility = ViewStates.Gone;
                                }
                                btnOpcionesMensualidades.Visibility = ViewStates.Visible;
                                mLblOpcionPromocion.Text = this.Resources.GetString(Resource.String.promocion_opcion_selecciona);
                            }
                        });
                    }); ;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> bancoSeleccionado: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the bank document on every tap and stores its list on AdministradorPedidos, where
        /// bancoSeleccionado searches it by name. Then it opens the non-cancelable bank picker. It
        /// is async void because it is an event handler, and its own try/catch logs failures.
        /// </summary>
        private async void elegirBanco(object sender, EventArgs ea)
        {
            try
            {
                DocumentoBancosDto mBancos = await AdministradorComun.Instance.GuardarDocumentos<DocumentoBancosDto>("Bancos", 1, true);
                administradorPedidos.ListaDeBancosDisponibles = mBancos.Bancos;

                SeleccionarBanco seleccionarBanco = new SeleccionarBanco(administradorPedidos.ListaDeBancosDisponibles);
                seleccionarBanco.Cancelable = false;
                seleccionarBanco.Show((Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager, SeleccionarBanco.TAG);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> elegirBanco: " + ex.Message);
            }
        }

        /// <summary>
        /// Both buttons stay disabled while the confirmation dialog is open. The second button,
        /// with the cambiar_forma_pago text, enables them again. The first button leaves them
        /// disabled because it navigates away.
        /// </summary>
        void Cancelar_Click(object sender, EventArgs e)
        {
            mAceptar.Enabled = false;
            mCancelar.Enabled = false;
            var actividad = Activity ?? ZalvazoApp.ActividadActual;
            var catalogoActivity = actividad as CatalogoActivity;
            var titulo = actividad.Resources.GetString(Resource.String.dialog_genericTitle);
            var mensaje = actividad.Resources.GetString(Resource.String.boton_cancelar_alert);
            var btnAceptarCancelar = actividad.Resources.GetString(Resource.String.dialog_confirmar);
            var btnCancelar = actividad.Resources.GetString(Resource.String.cambiar_forma_pago);

            EventHandler<DialogClickEventArgs> clickAceptarCancelarHandler = (senderClick, eClick) =>
            {
                // Normal purchase: clears the back stack and, unless the order is paid later,
                // replaces the main container with the order list. Devolution payment: pops one
                // entry, back to the devolution screen.
                if (!EsPagoDevolucion)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).ClearBackStack();

                    if (!administradorPedidos.EsPagarDespues)
                    {
                        FragmentTransaction transaction = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                        transaction.SetCustomAnimations(Resource.Animation.right_left, Resource.Animation.right_left_back, Resource.Animation.left_right, Resource.Animation.left_right_back);

                        FragmentConsultasPedidos consultasPedidosFragment = new FragmentConsultasPedidos();
                        transaction.Replace(Resource.Id.frameContainer, consultasPedidosFragment, "FragmentConsultasPedidos");
                        transaction.Commit();
                    }
                }
                else
                {
                    AndroidX.Fragment.App.FragmentManager FragManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                    FragManager.PopBackStack();
                }

            };

            EventHandler<DialogClickEventArgs> clickCancelarHandler = (senderClick, eClick) =>
            {
                mAceptar.Enabled = true;
                mCancelar.Enabled = true;
            };

            catalogoActivity.MostrarDialogoGenerico(titulo, mensaje, clickAceptarCancelarHandler, clickCancelarHandler, textoBotonAceptar: btnAceptarCancelar, textoBotonCancelar: btnCancelar);
        }

        /// <summary>
        /// Entry point of the pay button. It checks the attempt limit, validates input, and then
        /// either asks the user to accept a commission or goes straight to generarFolio. Any
        /// exception reaches the catch, which shows the generic error through mostrarResumenPago.
        /// </summary>
        private async Task realizarPagoTarjeta()
        {
            try
            {
                Android.Content.Context contexto = Activity ?? ZalvazoApp.ActividadActual;
                CatalogoActivity actividad = contexto as CatalogoActivity;
                actividad.SetProgressVisibility(ViewStates.Visible);
                string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                // Payment proceeds while IntentoActual is at most IntentosPago. With IntentosPago
                // 3, attempts 0 to 3 continue and 4 shows the limit dialog. This method only reads
                // the counter and resets it to 0; it never increases it.
                if (administradorPedidos.IntentoActual <= administradorPedidos.IntentosPago)
                {
                    if (validarInformacionUsuario())
                    {
                        string mensaje, btnCancelar, btnAceptarCancelar;
                        // A visible subtotal row means an installment commission is applied. The
                        // message format receives the total as {0} and the commission as {1}. The
                        // amounts are copied into AdministradorPedidos only when the user accepts,
                        // just before generarFolio.
                        if (layoutSubtotal.Visibility == ViewStates.Visible)
                        {
                            mensaje = string.Format(AdministradorPromociones.MensajePagoTarjeta, UtileriasDeTexto.FormatoDePrecio(montoTotal.ToString()), UtileriasDeTexto.FormatoDePrecio(importeComision.ToString()));
                            btnAceptarCancelar = contexto.Resources.GetString(Resource.String.dialog_aceptar);
                            btnCancelar = contexto.Resources.GetString(Resource.String.dialog_cancelar);
                            EventHandler<DialogClickEventArgs> clickAceptarCancelarHandler = async (sender, e) =>
                            {
                                administradorPedidos.ImporteComisionTarjeta = importeComision;
                                administradorPedidos.MontoTotalTarjeta = montoTotal;
                                await generarFolio();
                            };
                            EventHandler<DialogClickEventArgs> clickCancelarHandler = (sender, e) =>
                            {
                                // Cancel enables pay again so the user can pick another option.
                                // The progress indicator was already hidden before the dialog
                                // opened.
                                mAceptar.Enabled = true;
                            };
                            actividad.SetProgressVisibility(ViewStates.Gone);
                            actividad.MostrarDialogoGenerico(titulo, mensaje, clickAceptarCancelarHandler, clickCancelarHandler, textoBotonAceptar: btnAceptarCancelar, textoBotonCancelar: btnCancelar);
                        }
                        else
                        {
                            await generarFolio();
                        }
                    }
                    else
                    {
                        actividad.SetProgressVisibility(ViewStates.Gone);
                    }
                }
                else
                {
                    string mensaje = contexto.Resources.GetString(Resource.String.error_numeroIntentos);
                    // Users flagged as both EsEstrella and EsCallCenter get the advisor variant of
                    // the limit message. Accepting resets the attempt counter, and PopAll(true)
                    // leaves the payment flow.
                    if (administradorUsuarios.EsEstrella && administradorUsuarios.EsCallCenter)
                    {
                        mensaje = contexto.Resources.GetString(Resource.String.error_numeroIntentosAsesor);
                    }

                    string btnAceptarCancelar = contexto.Resources.GetString(Resource.String.dialog_aceptar);
                    EventHandler<DialogClickEventArgs> clickAceptarCancelarHandler = (sender, e) =>
                    {
                        administradorPedidos.IntentoActual = 0;
                        actividad.PopAll(true);
                    };

                    actividad.SetProgressVisibility(ViewStates.Gone);
                    actividad.MostrarDialogoGenerico(titulo, mensaje, clickAceptarCancelarHandler, textoBotonAceptar: btnAceptarCancelar);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> realizarPagoTarjeta: " + ex.Message);
                string mensajeErrorConsultaInformacion = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.error_consultar_informacion);
                mostrarResumenPago(null, mensajeErrorConsultaInformacion);
            }
        }

        /// <summary>
        /// Makes sure a payment folio exists before any charge is made. When offline, the retry
        /// dialog calls this method again.
        /// </summary>
        private async Task generarFolio()
        {
            CatalogoActivity catalogoActivity = null; 
            try
            {
                Android.Content.Context contexto = Activity ?? ZalvazoApp.ActividadActual;
                catalogoActivity = contexto as CatalogoActivity;
                if (!ValidateConexionInternet.internet)
                {
                    EventHandler<DialogClickEventArgs> clickAceptarHandler = async (sender, e) =>
                    {
                        catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                        await generarFolio();
                    };
                    EventHandler<DialogClickEventArgs> clickCancelarHandler = (sender, e) =>
                    {
                        catalogoActivity.PopAll(true);
                    };

                    catalogoActivity.MostrarDialogoSinInternetConfirmar(clickAceptarHandler, clickCancelarHandler, "");
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                }
                else
                {
                    // A missing PagoActual is replaced with an empty PagoGlobal so the folio has
                    // somewhere to be stored. A folio is requested only when none is stored, so a
                    // retry after a failed charge reuses it until OnDestroy clears it.
                    if (administradorPedidos.PagoActual == null)
                    {
                        administradorPedidos.PagoActual = new PagoGlobal();
                    }

                    if (administradorPedidos.PagoActual.FolioPedidoPagado == null)
                    {
                        administradorPedidos.PagoActual.FolioPedidoPagado = await administradorPedidos.ConsultarNuevoFolioPago();
                    }

                    if (!string.IsNullOrEmpty(administradorPedidos.PagoActual?.FolioPedidoPagado?.FolioPago))
                    {
                        // Progress is hidden before routing. Each country method shows its own
                        // progress while it works.
                        catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                        // Routes by country code. For any other country nothing is charged, and
                        // the method returns with progress already hidden.
                        if (AdministradorComun.Instance.PaisActualNumerico == (int)PaisesPorcentajes.Mexico)
                        {
                            await generarPagoMexico();
                        }
                        else if (AdministradorComun.Instance.PaisActualNumerico == (int)PaisesPorcentajes.Estados_Unidos)
                        {
                            await generarPagoEstadosUnidos();
                        }
                    }
                    else
                    {
                        catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                        // A failed folio request throws ExcepcionLocal when the service left text
                        // in UltimoMensajeError, and that text is shown. Otherwise a plain
                        // Exception leads to the generic error. Both paths pass reintentar false.
                        if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal();
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }
                }
            }
            catch (ExcepcionLocal ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> generarFolio: " + ex.Message);
                mostrarResumenPago(null, AdministradorPedidos.UltimoMensajeError, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> generarFolio: " + ex.Message);
                string mensajeErrorConsultaInformacion = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.error_consultar_informacion);
                mostrarResumenPago(null, mensajeErrorConsultaInformacion, false);
            }
        }

        /// <summary>
        /// Mexico charge. The work runs inside Task.Run and its inner catches handle every outcome,
        /// so the outer catch only sees failures before or while the task starts.
        /// </summary>
        private async Task generarPagoMexico()
        {
            CatalogoActivity actividad = (Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
            CatalogoActivity catalogoActivity = actividad;
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    EventHandler<DialogClickEventArgs> clickAceptarHandler = async (sender, e) =>
                    {
                        catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                        await generarPagoMexico();
                    };
                    EventHandler<DialogClickEventArgs> clickCancelarHandler = (sender, e) =>
                    {
                        catalogoActivity.PopAll(true);
                    };

                    catalogoActivity.MostrarDialogoSinInternetConfirmar(clickAceptarHandler, clickCancelarHandler, "");
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                }
                else
                {

                    catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                    // The token is checked before and after the charge call. A cancelled token
                    // raises OperationCanceledException, which the inner general catch sends to
                    // the verification method below, the same as any unexpected failure.
                    CancellationTokenSource tokenCancelacion = new CancellationTokenSource();

                    await Task.Run(async () =>
                    {
                        RespuestaDto respuestaServicio = null;
                        try
                        {
                            string nombreTarjeta = string.Format("{0} {1}", mNombre.Text, mApellidos.Text);
                            string noTarjeta = mTarjeta.Text;
                            string anio = mYear.Text;
                            string mes = mMes.Text;
                            string codigo = mCodigoSeguridad.Text;
                            string email = mEmail.Text;
                            // Expiry is sent as "MM/YY", so month 07 and year 29 give "07/29". The
                            // amount comes from FormatoDePrecioNumero with any commas removed, so
                            // a grouped value such as "1,234.50" becomes "1234.50".
                            string fechaExpiracion = string.Format("{0}/{1}", mes, anio);
                            var importe = UtileriasDeTexto.FormatoDePrecioNumero(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                            importe = importe.Replace(",", "");

                            // Antifraud data is built from the cardholder name, email, expiry and
                            // card number, and marked as coming from a mobile device.
                            DatosAntifraudePagoDto datosAntifraude = administradorPedidos.GenerarDtoAntifraude(mNombre.Text, mApellidos.Text, email, anio, mes, noTarjeta, TipoDispositivo.Movil);

                            tokenCancelacion.Token.ThrowIfCancellationRequested();
                            respuestaServicio = await administradorTarjeta.PagoBanorte(codigo, fechaExpiracion, importe, nombreTarjeta, noTarjeta, datosAntifraude, PlataformaMovil.Android);
                            tokenCancelacion.Token.ThrowIfCancellationRequested();

                            // Only a non-empty authorization code counts as success and leads to
                            // confirmarPedido. Without one, text in
                            // AdministradorFormasPagoTarjeta.UltimoMensajeError is shown as it is.
                            // Any other failure, including an exception from the call itself, goes
                            // to the verification method, which queries the charge outcome before
                            // reporting.
                            if (!string.IsNullOrEmpty(respuestaServicio?.CodigoAutorizacion))
                            {
                                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                                await confirmarPedido(respuestaServicio);
                            }
                            else
                            {
                                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                                if (!string.IsNullOrEmpty(AdministradorFormasPagoTarjeta.UltimoMensajeError))
                                {
                                    throw new ExcepcionLocal();
                                }
                                else
                                {
                                    throw new Exception();
                                }
                            }
                        }
                        catch (ExcepcionLocal se)
                        {
                            Console.WriteLine("Error en ConfirmacionTarjetaFragment -> generarPagoMexico: " + se.Message);
                            mostrarResumenPago(respuestaServicio, AdministradorFormasPagoTarjeta.UltimoMensajeError, false);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Error en ConfirmacionTarjetaFragment -> generarPagoMexico: " + ex.Message);
                            await verificarPagoBanorte();
                        }
                        finally
                        {
                            catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                        }
                    }, tokenCancelacion.Token);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> generarPagoMexico: " + ex.Message);
                string mensajeErrorConsultaInformacion = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.error_consultar_informacion);
                mostrarResumenPago(null, mensajeErrorConsultaInformacion, false);
            }
        }

        /// <summary>
        /// Second way to learn the result of a Mexico charge that ended without a clear answer. An
        /// authorization code leads to confirmarPedido, and a service message is shown as it is.
        /// Anything else shows the generic error, including a null response, where reading
        /// CodigoAutorizacion throws.
        /// </summary>
        private async Task verificarPagoBanorte()
        {
            CatalogoActivity actividad = (Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
            CatalogoActivity catalogoActivity = actividad;
            RespuestaDto respuestaVerificacion = null;
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    EventHandler<DialogClickEventArgs> clickAceptarHandler = async (sender, e) =>
                    {
                        catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                        await verificarPagoBanorte();
                    };
                    EventHandler<DialogClickEventArgs> clickCancelarHandler = (sender, e) =>
                    {
                        catalogoActivity.PopAll(true);
                    };

                    catalogoActivity.MostrarDialogoSinInternetConfirmar(clickAceptarHandler, clickCancelarHandler, "");
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                }
                else
                {
                    string mes = mMes.Text;
                    string anio = mYear.Text;
                    string fechaExpiracion = string.Format("{0}/{1}", mes, anio);
                    var importe = UtileriasDeTexto.FormatoDePrecioNumero(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                    importe = importe.Replace(",", "");
                    string noTarjeta = mTarjeta.Text;
                    respuestaVerificacion = await administradorTarjeta.VerificacionBanorte(PlataformaMovil.Android);

                    if (!string.IsNullOrEmpty(respuestaVerificacion.CodigoAutorizacion))
                    {
                        await confirmarPedido(respuestaVerificacion);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(AdministradorFormasPagoTarjeta.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal();
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }
                }
            }
            catch (ExcepcionLocal ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> generarPagoMexico: " + ex.Message);
                mostrarResumenPago(respuestaVerificacion, AdministradorFormasPagoTarjeta.UltimoMensajeError, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> verificarPagoBanorte: " + ex.Message);
                string mensajeErrorConsultaInformacion = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.error_consultar_informacion);
                mostrarResumenPago(respuestaVerificacion, mensajeErrorConsultaInformacion, false);
            }
        }

        /// <summary>
        /// Registers the authorized payment against the order through ConfirmarPedidoPagadoMovil
        /// and stores the result on PagoActual. When offline, the retry dialog keeps the same
        /// payment response for the next attempt.
        /// </summary>
        private async Task confirmarPedido(RespuestaDto respuestaServicio)
        {
            CatalogoActivity actividad = (Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
            CatalogoActivity catalogoActivity = actividad;
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    EventHandler<DialogClickEventArgs> clickAceptarHandler = async (sender, e) =>
                    {
                        catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                        await confirmarPedido(respuestaServicio);
                    };
                    EventHandler<DialogClickEventArgs> clickCancelarHandler = (sender, e) =>
                    {
                        catalogoActivity.PopAll(true);
                    };

                    catalogoActivity.MostrarDialogoSinInternetConfirmar(clickAceptarHandler, clickCancelarHandler, "");
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                }
                else
                {
                    catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                    // The card data and the name-and-surnames string are rebuilt from the form, so
                    // the fields must still hold the values that were charged. mostrarResumenPago
                    // clears them only afterwards.
                    TarjetaBancariaDto datosTarjeta = administradorPedidos.ObtenerDatosTarjeta(mCodigoSeguridad.Text, mYear.Text, mMes.Text, mTarjeta.Text);
                    string nombreTarjeta = string.Format("{0} {1}", mNombre.Text, mApellidos.Text);

                    administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil = await administradorPedidos.ConfirmarPedidoPagadoMovil(respuestaServicio.CodigoAutorizacion, datosTarjeta, nombreTarjeta, respuestaServicio.TipoTarjeta, respuestaServicio.RequiereRevisionManual, FormaPagoOrden.Linea, null);

                    if(administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil != null)
                    {
                        // A pending RegistrarDevolucionDto marks a devolution payment. The
                        // devolution is registered instead of the normal summary being shown.
                        if (AdministradorPedidos.Instance.RegistrarDevolucionDto != null)
                        {
                            // Card data, authorization code, order amount and folio are attached
                            // to the devolution. Convert.ToInt32 turns a null folio string into 0
                            // and throws on non-numeric text.
                            AdministradorPedidos.Instance.RegistrarDevolucionDto.DatosTarjeta = new DatosTarjetaDto()
                            {
                                DatosTarjetaBancaria = datosTarjeta,
                                CodigoAutorizacion = respuestaServicio.CodigoAutorizacion,
                                Importe = administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.Importe,
                                FolioPago = Convert.ToInt32(administradorPedidos.PagoActual?.FolioPedidoPagado?.FolioPago)
                            };

                            // The continuation runs once registration finishes. Each UI change
                            // inside it is posted with RunOnUiThread.
                            await AdministradorPedidos.Instance.RegistrarDevolucion(AdministradorPedidos.Instance.RegistrarDevolucionDto).ContinueWith(x =>
                            {
                                ((Android.App.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                                {
                                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                });

                                var response = x.Result;
                                if (response != null)
                                {
                                    // A null MensajeProceso means success: a non-cancelable dialog
                                    // shows a country-specific text. Its callback clears
                                    // RegistrarDevolucionDto, resets IsReloading on the devolution
                                    // screen and pops back to it. A non-null MensajeProceso is
                                    // shown in an attention dialog.
                                    if (response.MensajeProceso == null)
                                    {
                                        ((Android.App.Activity)ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                                        {                                 
                                            try
                                            {
                                                var MessageDialog = AdministradorComun.Instance.PaisActualNumerico == (int)PaisesPorcentajes.Mexico ? (ZalvazoApp.ActividadActual as CatalogoActivity).GetString(Resource.String.dialogo_confirmacion_devolucion) : (ZalvazoApp.ActividadActual as CatalogoActivity).GetString(Resource.String.dialogo_confirmacion_devolucion_cf_ecommerce);

                                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                                FragmentTransaction transactionError = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                                                DialogoConfirmarDevolucion dialogoConfirmarDevolucion = new DialogoConfirmarDevolucion(MessageDialog, () =>
                                                {
                                                    AdministradorPedidos.Instance.RegistrarDevolucionDto = null;
                                                    (fragmentDevoluciones as FragmentDevoluciones).IsReloading = false;
                                                    FragmentManager FragManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                                                    FragManager.PopBackStack();

                                                }, false, ZalvazoApp.ActividadActual.Resources.GetDrawable(Resource.Drawable.icon_success));
                                                dialogoConfirmarDevolucion.Cancelable = false;
                                                dialogoConfirmarDevolucion.Show(transactionError, "DialogoConfirmar");
                                            }
                                            catch (Exception ex)
                                            {
                                                Console.WriteLine("Error en FragmentComprasMensuales -> OnCreateView: " + ex.Message);
                                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                            }
                                        });
                                    }
                                    else
                                    {
                                        var titleDialog = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.dialogo_atencion);
                                        var MessageDialog = response.MensajeProceso;
                                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titleDialog, MessageDialog);
                                    }

                                }
                            });
                        }
                        else
                        {
                            catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                            // Normal purchase: success summary with no error message.
                            mostrarResumenPago(respuestaServicio, null);
                        }
                    }
                    else
                    {
                        catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                        // A null confirmation response throws. Both catches format
                        // error_pagoRealizadoSolicitar with the authorization code and pass
                        // reintentar true, since the charge was already authorized when this step
                        // failed. The ExcepcionLocal message itself is only logged.
                        if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal(AdministradorPedidos.UltimoMensajeError);
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }
                }
            }
            catch (ExcepcionLocal ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> generarPagoMexico: " + ex.Message);
                string mensajeErrorConsultaInformacion = string.Format((Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.error_pagoRealizadoSolicitar), respuestaServicio.CodigoAutorizacion);
                mostrarResumenPago(respuestaServicio, mensajeErrorConsultaInformacion, true);
            }
            catch (Exception ex)
            {
                string mensajeFormatoAuth = string.Format((Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.error_pagoRealizadoSolicitar), respuestaServicio.CodigoAutorizacion);
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> confirmarPedido: " + ex.Message);
                mostrarResumenPago(respuestaServicio, mensajeFormatoAuth, true);
            }
            finally
            {
                // Progress is hidden in finally, so every path ends with it hidden, the offline
                // one included.
                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Shows the outcome. Card, code and expiry fields are cleared on the UI thread every time,
        /// and pay is enabled again only when there is an error message. An empty or null message
        /// means success.
        /// </summary>
        private void mostrarResumenPago(RespuestaDto respuestaServicio, string mensajeError, bool reintentar = false)
        {
            FragmentActivity contexto = Activity ?? ZalvazoApp.ActividadActual;
            contexto.RunOnUiThread(() =>
            {
                mTarjeta.Text = "";
                mCodigoSeguridad.Text = "";
                mMes.Text = "";
                mYear.Text = "";
                mAceptar.Enabled = !string.IsNullOrEmpty(mensajeError);
            });

            if (string.IsNullOrEmpty(mensajeError))
            {
                // Immediate payment success: if PagoActual.RespuestaConfirmar has entries, they
                // are shown in DialogConfirmarPedido; otherwise FragmentConfirmarPago replaces the
                // container. Pay-later success opens the same fragment with a null message.
                if (!administradorPedidos.EsPagarDespues)
                {
                    if (AdministradorPedidos.Instance.PagoActual.RespuestaConfirmar.Count > 0)
                    {
                        FragmentTransaction transactionRespuestas = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                        DialogConfirmarPedido dialogConfirmarPedido = new DialogConfirmarPedido(true, respuestaServicio, FormaPagoOrden.Linea);
                        dialogConfirmarPedido.Show(transactionRespuestas, DialogConfirmarPedido.TAG);
                    }
                    else
                    { 
                        var appPreferences = new AppPreferences(ZalvazoApp.ActividadActual);
                        // The comment-prompt counter resets when NumeroPedidos exceeds the
                        // MostrarComentariosPedidosCantidad parameter, which defaults to "3". With
                        // 3, a stored count of 4 becomes 0 and a count of 3 is kept. A non-numeric
                        // parameter makes int.Parse throw.
                        string numeroPedidos = string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad")) ? "3" : AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad");
                        if (appPreferences.NumeroPedidos > int.Parse(numeroPedidos))
                        {
                            appPreferences.NumeroPedidos = 0;
                        }
                        FragmentTransaction transaction = (ZalvazoApp.ActividadActual as CatalogoActivity).SupportFragmentManager.BeginTransaction();
                        transaction.SetCustomAnimations(Resource.Animation.right_left, Resource.Animation.right_left_back, Resource.Animation.left_right, Resource.Animation.left_right_back);
                        transaction.AddToBackStack(null);
                        FragmentConfirmarPago confirmarPagoFragment = new FragmentConfirmarPago(respuestaServicio, FormaPagoOrden.Linea, null);
                        transaction.Replace(Resource.Id.frameContainer, confirmarPagoFragment, FragmentConfirmarPago.TAG);
                        transaction.Commit();
                    }
                }
                else
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    FragmentTransaction transaction = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                    FragmentConfirmarPago pagoDespuesFragment = new FragmentConfirmarPago(respuestaServicio, FormaPagoOrden.Linea, mensajeError);
                    transaction.SetCustomAnimations(Resource.Animation.right_left, Resource.Animation.right_left_back, Resource.Animation.left_right, Resource.Animation.left_right_back);
                    transaction.AddToBackStack(null);
                    transaction.Replace(Resource.Id.frameContainer, pagoDespuesFragment, FragmentConfirmarPago.TAG);
                    // CommitAllowingStateLoss lets the transaction commit even after the activity
                    // has saved its state. This method can be reached from background
                    // continuations; the immediate-payment branch uses Commit instead.
                    transaction.CommitAllowingStateLoss();
                }
            }
            else
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                FragmentTransaction transaction = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                // Error path: FragmentConfirmarPago receives the message and the reintentar flag.
                // The flag is true only when confirmarPedido failed after an authorized charge.
                FragmentConfirmarPago pagoDespuesFragment = new FragmentConfirmarPago(respuestaServicio, FormaPagoOrden.Linea, mensajeError, reintentar);
                transaction.SetCustomAnimations(Resource.Animation.right_left, Resource.Animation.right_left_back, Resource.Animation.left_right, Resource.Animation.left_right_back);
                transaction.AddToBackStack(null);
                transaction.Replace(Resource.Id.frameContainer, pagoDespuesFragment, FragmentConfirmarPago.TAG);
                transaction.CommitAllowingStateLoss();
            }
        }

        /// <summary>
        /// United States charge through AdministradorFormasPagoTarjeta. Amount and expiry are built
        /// as in generarPagoMexico, and the address line is "Numero Calle" from
        /// PagoActual.DireccionEnvio.
        /// </summary>
        private async Task generarPagoEstadosUnidos()
        {
            CatalogoActivity actividad = (Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity;
            CatalogoActivity catalogoActivity = actividad;
            RespuestaDto respuestaPagoEU = null;
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    EventHandler<DialogClickEventArgs> clickAceptarHandler = async (sender, e) =>
                    {
                        catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                        await generarPagoEstadosUnidos();
                    };
                    EventHandler<DialogClickEventArgs> clickCancelarHandler = (sender, e) =>
                    {
                        catalogoActivity.PopAll(true);
                    };

                    catalogoActivity.MostrarDialogoSinInternetConfirmar(clickAceptarHandler, clickCancelarHandler, "");
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                }
                else
                {
                    string nombre = mNombre.Text;
                    string apellido = mApellidos.Text;
                    string nombreCompleto = string.Format("{0} {1}", nombre, apellido);
                    string tarjeta = mTarjeta.Text;
                    string anio = mYear.Text;
                    string mes = mMes.Text;
                    string codigo = mCodigoSeguridad.Text;
                    string email = mEmail.Text;
                    string fechaExpiracion = string.Format("{0}/{1}", mes, anio);
                    string importe = UtileriasDeTexto.FormatoDePrecioNumero(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                    importe = importe.Replace(",", "");
                    string direccion = string.Format("{0} {1}", administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega.Numero, administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega.Calle);
                    DatosAntifraudePagoDto datosAntifraude = administradorPedidos.GenerarDtoAntifraude(nombre, apellido, email, anio, mes, tarjeta, TipoDispositivo.Movil);

                    respuestaPagoEU = await administradorTarjeta.PagoPaypal(anio, codigo, mes, nombreCompleto, tarjeta, direccion, importe, datosAntifraude, PlataformaMovil.Android, "");

                    // Any non-null response goes to confirmarPedido; this path checks no
                    // authorization code. A null response throws ExcepcionLocal carrying the
                    // service message, which is shown through ex.Message, or else the generic
                    // error.
                    if (respuestaPagoEU != null)
                    {
                        await confirmarPedido(respuestaPagoEU);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(AdministradorFormasPagoTarjeta.UltimoMensajeError))
                        {
                            throw new ExcepcionLocal(AdministradorFormasPagoTarjeta.UltimoMensajeError);
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }
                }
            }
            catch (ExcepcionLocal ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> generarPagoEstadosUnidos: " + ex.Message);
                mostrarResumenPago(respuestaPagoEU, ex.Message, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en ConfirmacionTarjetaFragment -> generarPagoEstadosUnidos: " + ex.Message);
                string mensajeErrorConsultaInformacion = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.error_consultar_informacion);
                mostrarResumenPago(respuestaPagoEU, mensajeErrorConsultaInformacion, false);
            }
        }

        /// <summary>
        /// Checks the fields in order and stops at the first failure, enabling pay again and
        /// showing the matching message. It returns true only when every check passes. The order is
        /// name, surnames, email, card, month, year and security code, then, for Mexico, the bank
        /// and installment selections.
        /// </summary>
        private bool validarInformacionUsuario()
        {
            Android.Content.Context contexto = Activity ?? ZalvazoApp.ActividadActual;
            CatalogoActivity catalogoActivity = contexto as CatalogoActivity;
            if (!UtileriasDeTexto.EsNombreValido(mNombre.Text) || mNombre.Text.Length == 0)
            {
                mAceptar.Enabled = true;
                string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_nombre_vacio);
                catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                return false;
            }

            if (mApellidos.Text.Length == 0 || !UtileriasDeTexto.EsNombreValido(mApellidos.Text))
            {
                mAceptar.Enabled = true;
                string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_nombre_vacio);
                catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                return false;

            }

            if (!UtileriasDeTexto.EsCorreoValido(mEmail.Text))
            {
                mAceptar.Enabled = true;
                string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_email_vacio);
                catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                return false;
            }

            // With the 16-character filter, only exactly 16 characters that are not all zeros
            // pass. The characters are not otherwise checked here.
            if (mTarjeta.Text.Length == 0 || mTarjeta.Text.Length < 16 || mTarjeta.Text.Equals("0000000000000000"))
            {
                mAceptar.Enabled = true;
                string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_tarjeta_vacio);
                catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                return false;
            }

            // Month must be two characters other than "00" and must parse to at most 12. "07"
            // passes; "13" and "00" fail; "7" fails on length; non-numeric text fails through the
            // catch.
            if (mMes.Text.Length == 0 || mMes.Text.Equals("00") || mMes.Text.Length == 1)
            {
                mAceptar.Enabled = true;
                string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_mes_vacio);
                catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                return false;
            }
            else
            {
                try
                {
                    int mesvalido = int.Parse(string.Format("{0}", mMes.Text).ToString());
                    if (mesvalido > 12)
                    {
                        mAceptar.Enabled = true;
                        string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                        string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_mes_vacio);
                        catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    mAceptar.Enabled = true;
                    Console.Write("error en el mes: " + ex.Message);
                    string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                    string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_mes_vacio);
                    catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                    return false;
                }
            }

            // The two-digit year is compared with the current two-digit year and accepted from the
            // current year up to 30 years ahead. If the current year were 40, "39" gives -1 and
            // fails, "70" gives 30 and passes, and "71" gives 31 and fails.
            if (mYear.Text.Length == 0 || mYear.Text.Equals("00") || mYear.Text.Length == 1)
            {
                mAceptar.Enabled = true;
                string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_anio_vacio);
                catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                return false;
            }
            else
            {
                try
                {
                    int yearvalido = int.Parse(string.Format("{0}", mYear.Text).ToString());
                    int yearactual = int.Parse(string.Format("{0}", DateTime.Now.ToString("yy")));
                    if (yearvalido - yearactual > 30 || yearvalido - yearactual < 0)
                    {
                        mAceptar.Enabled = true;
                        string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                        string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_anio_vacio);
                        catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                        return false;
                    }
                }
                catch
                {
                    mAceptar.Enabled = true;
                    string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                    string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_anio_vacio);
                    catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                    return false;
                }

            }

            // Security code must be 3 characters, not "000", and must parse as an integer. The
            // parsed value only serves to reject non-numeric input.
            if (mCodigoSeguridad.Text.Length == 0 || mCodigoSeguridad.Text.Length < 3 || mCodigoSeguridad.Text.Equals("000") || mCodigoSeguridad.Text.Equals("0000"))
            {
                mAceptar.Enabled = true;
                string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_codigoTarjeta_vacio);
                catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                return false;
            }
            else
            {
                try
                {
                    int mes = int.Parse(string.Format("{0}", mCodigoSeguridad.Text).ToString());
                }
                catch
                {
                    mAceptar.Enabled = true;
                    string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                    string mensaje = contexto.Resources.GetString(Resource.String.error_pago_campo_codigoTarjeta_vacio);
                    catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                    return false;
                }

            }

            // Only in Mexico: the bank label must have changed from defaultOpcionMeses, and the
            // installment label must not still show the select prompt set by bancoSeleccionado.
            // Both labels are compared with strings from the current activity's resources.
            if (AdministradorComun.Instance.PaisActualNumerico == (int)PaisesPorcentajes.Mexico)
            {
                if (mLblOpcionBanco.Text == ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.defaultOpcionMeses))
                {
                    mAceptar.Enabled = true;
                    string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                    string mensaje = contexto.Resources.GetString(Resource.String.bancoSeleccionado);
                    catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                    return false;
                }

                if (mLblOpcionPromocion.Text == ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.promocion_opcion_selecciona))
                {
                    mAceptar.Enabled = true;
                    string titulo = contexto.Resources.GetString(Resource.String.dialog_genericTitle);
                    string mensaje = contexto.Resources.GetString(Resource.String.promocionSeleccionada);
                    catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje);
                    return false;
                }
            }
            return true;
        }

        #endregion
    }


}
