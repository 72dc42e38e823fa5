/*
 * Shows a dialog listing the payment methods enabled for the current country and starts the
 * payment flow for the one the user taps. OnCreateView reads a map of on/off flags, builds one
 * ItemFormaPago per enabled method, and binds the list to a RecyclerView. The adapter's ItemClick
 * handler switches on the payment type and reads the current order from AdministradorPedidos.
 * Depending on the type, it pushes a fragment into the activity's fragment_container, starts the
 * Braintree Drop-in activity, or opens a confirmation or code-entry dialog. OnError shows the
 * rejection dialog when the stored PayPal result does not produce a registered payment.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using Android.Telephony;
using Android.Util;
using Android.Views.InputMethods;
using System.Net.Http.Headers;
using AndroidX.AppCompat.App;
using NorvaTor.Core.Utilerias;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Comun;
using NorvaTor.Core;
using CyvoMex.BolsaCompra.Pedido.Pago.Tarjeta.Contenedores;
using CyvoMex.BolsaCompra.Pedido.Pago.Credito.Lista;
using CyvoMex.BolsaCompra.Pedido.Pago.Credito.Contenedores;
using CyvoMex.BolsaCompra.Pedido.Pago.OxxoPay.Contenedores;
using NorvaTor.Core.Negocio.Entidades;
using AndroidX.RecyclerView.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Load.Resource.Drawable;
using Com.Bumptech.Glide.Load.Engine;
using AndroidX.Core.Content;
using NorvaTor.Core.BL.FormasPago.Credito;
using Android.Content.PM;
using Plugin.Permissions;
using CyvoMex.BolsaCompra.Pedido.Pago.Paypal;
using Com.Braintreepayments.Api.Dropin;
using Com.Braintreepayments.Api.Models;

namespace CyvoMex
{
    /// <summary>
    /// All of the behavior is wired inside OnCreateView. The callback-shaped public methods at the
    /// end are plain methods, and only OnError is called from this file, by the PayPal result
    /// action.
    /// </summary>
    public class SelectFormaPago : AndroidX.Fragment.App.DialogFragment
    {

        public static readonly string TAG = "SelectFormaPago";

        private RecyclerView mRecyclerView;
        private RecyclerView.LayoutManager mLayoutManager;
        private AdapterRecyclerFormaPago formasPagoAdapter;
        /// <summary>
        /// Set only by the constructor that takes a Context. When the parameterless constructor is
        /// used it stays null, and the layout manager falls back to the fragment's Activity.
        /// </summary>
        private Context context;
        private TextView lblMonto;

        public SelectFormaPago()
        {
        }

        public SelectFormaPago(Context context)
        {
            this.context = context;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // With the dialog non-cancelable, back and outside taps do nothing, so it closes only
            // through the close button or a branch that calls Dismiss.
            Dialog.SetCancelable(false);
            View rootView = inflater.Inflate(Resource.Layout.fragment_select_forma_pago, container, false);
            Button btnCerrar = rootView.FindViewById<Button>(Resource.Id.bt_close);
            LinearLayout lyContenedor = rootView.FindViewById<LinearLayout>(Resource.Id.lyContenedor);
            lblMonto = rootView.FindViewById<TextView>(Resource.Id.lblMonto);
            // Order total read once, when the view is built. The click handler reads TotalPorPagar
            // again at tap time, and every branch uses that value instead.
            decimal? monto = AdministradorPedidos.Instance.PagoActual?.OrdenCompra.OrdenCompra.TotalOrden;

            // The indexer lookups below throw KeyNotFoundException if any of the four flag keys is
            // missing, so the returned map must contain all of them.
            Dictionary<string, bool> enabledFormasPagoList = AdministradorComun.Instance.ValidarFormasPagoActivasPais();

            var rutaPagoTarjeta = string.Empty;
            var rutaMercadoPago = string.Empty;

            // Items are added in a fixed order (OXXO Pay, card, Volana, PayPal), and that order is
            // the order the list shows.
            var formas = new List<ItemFormaPago>();

            if (enabledFormasPagoList["boolActivoOxxoPay"])
            {
                // Strings are resolved through the app's current activity rather than this
                // fragment, which may not be attached yet while its view is being built.
                string oxeenapayStr = ((Context)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.oxeenapay);
                formas.Add(new ItemFormaPago { Imagen = Resource.Drawable.oxxo_ic, Nombre = oxeenapayStr, TipoFormaPago = Enumerados.TipoPago.OXXOPAY });
            }

            if (enabledFormasPagoList["boolActivoTarjeta"])
            {
                formas.Add(new ItemFormaPago { Imagen = Resource.Drawable.creditcard_ic, Nombre = ((Context)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.forma_pago_con_tarjeta), TipoFormaPago = Enumerados.TipoPago.TARJETA });
                rutaPagoTarjeta = AdministradorComun.Instance.ObtenerValorDeParametros("RutaPagoTarjeta");
            }

            if (enabledFormasPagoList["boolActivoVolana"])
            {
                string nombreVolanaPagoStr = AdministradorComun.Instance.ObtenerValorDeParametros("NombreFormaPagoVolana");
                string urlLogoVolanaStr = AdministradorComun.Instance.ObtenerValorDeParametros("UrlVolanaLogo");
                // Unlike the other items, Volana gets no drawable id. Its display name and logo
                // URL come from server parameters, with the URL stored in ImagenIOS.
                formas.Add(new ItemFormaPago { ImagenIOS = urlLogoVolanaStr, Nombre = nombreVolanaPagoStr, TipoFormaPago = Enumerados.TipoPago.VOLANA });
            }

            if (enabledFormasPagoList["boolActivoPayPal"])
            {
                formas.Add(new ItemFormaPago { Imagen = Resource.Drawable.paypal_ic, Nombre = ((Context)ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.greeting_paypal), TipoFormaPago = Enumerados.TipoPago.PAYPAL });
            }

            formasPagoAdapter = new AdapterRecyclerFormaPago(formas);
            // The second handler argument is the tapped ItemFormaPago itself, not an index, so
            // only its TipoFormaPago is read.
            formasPagoAdapter.ItemClick += async (sender, position) =>
            {
                Enumerados.TipoPago tipoPago = position.TipoFormaPago;

                // Uses the LimitePagoOxxoPay parameter when it is non-empty, otherwise the integer
                // resource default. The result must be a decimal string, because the OXXO branch
                // passes it to decimal.Parse, which throws on anything else.
                String limitePagoOxxoPay = string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("LimitePagoOxxoPay")) ? ((Context)ZalvazoApp.ActividadActual).Resources.GetInteger(Resource.Integer.limiteOxxoPayDefault).ToString() : AdministradorComun.Instance.ObtenerValorDeParametros("LimitePagoOxxoPay");
                // Outstanding amount at tap time, shared by the PayPal, OXXO and Volana branches.
                // For example, a total of 1200 with 200 already paid would arrive here as whatever
                // TotalPorPagar holds for that order.
                decimal? monto = AdministradorPedidos.Instance.PagoActual?.OrdenCompra.OrdenCompra.TotalPorPagar;
                switch (tipoPago)
                {
                    case Enumerados.TipoPago.TARJETA:
                        // Hides the over-limit message that an earlier OXXO tap may have shown.
                        lblMonto.Visibility = ViewStates.Gone;

                        // With no current payment, nothing is pushed, but the dialog is still
                        // dismissed.
                        if (AdministradorPedidos.Instance.PagoActual != null)
                        {
                            if (AdministradorComun.Instance.PaisActualNumerico == 1)
                            {
                                // A development configuration uses a fixed test page; otherwise
                                // the card route comes from the RutaPagoTarjeta server parameter.
                                rutaPagoTarjeta = ConfiguracionLocal.Instance.Configuracion.EsDesarrollo ? "https://pagoseg-test.example/VistaCliente/PagarTarjeta.aspx" : AdministradorComun.Instance.ObtenerValorDeParametros("RutaPagoTarjeta");

                                // Once the fragment is detached, this.Activity is null, so the
                                // app's current activity supplies the fragment manager.
                                // AddToBackStack lets back return to the screen underneath.
                                FragmentTransaction fragmentOxxoPay = (this.Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                                fragmentOxxoPay.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                                fragmentOxxoPay.AddToBackStack(null);
                                FragmentPagoTarjetaWeb fragmentOxxoPayContenedor = new FragmentPagoTarjetaWeb(Enumerados.TipoPago.TARJETA, rutaPagoTarjeta);
                                fragmentOxxoPay.Replace(Resource.Id.fragment_container, fragmentOxxoPayContenedor, FragmentPagoTarjetaWeb.TAG);
                                fragmentOxxoPay.Commit();
                            }
                            else
                            {
                                /* Pago tarjeta en USA */
                                FragmentTransaction fragmentOxxoPay = (this.Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                                fragmentOxxoPay.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                                fragmentOxxoPay.AddToBackStack(null);
                                // Outside country 1 the card flow needs no route URL, because
                                // ConfirmacionTarjetaFragment is created without arguments.
                                ConfirmacionTarjetaFragment fragmentPagoTarjeta = new ConfirmacionTarjetaFragment();
                                fragmentOxxoPay.Replace(Resource.Id.fragment_container, fragmentPagoTarjeta, ConfirmacionTarjetaFragment.TAG);
                                fragmentOxxoPay.Commit();
                                /* Pago tarjeta en USA */
                            }

                        }
                        Dismiss();
                        break;
                    case Enumerados.TipoPago.PAYPAL:
                        lblMonto.Visibility = ViewStates.Gone;
                        var mensajeProceso = ((Context)(ZalvazoApp.ActividadActual as CatalogoActivity)).Resources.GetString(Resource.String.mensaje_xeon_preesar_pago);
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                        // The currency and both Braintree values switch on the same country code.
                        // The parameters are stored encrypted and decrypted with Rijndael.Decrypt
                        // just before use.
                        var moneda = AdministradorComun.Instance.PaisActualNumerico == 1 ? "MXN" : "USD";
                        var merchantId = Rijndael.Decrypt(AdministradorComun.Instance.PaisActualNumerico == 1 ? AdministradorComun.Instance.ObtenerValorDeParametros("PayPalMerchantAccountIdMX") : AdministradorComun.Instance.ObtenerValorDeParametros("PayPalMerchantAccountIdUSA"));
                        var idAutorizacion = Rijndael.Decrypt(AdministradorComun.Instance.PaisActualNumerico == 1 ? AdministradorComun.Instance.ObtenerValorDeParametros("PayPalIdAuthorizationMX") : AdministradorComun.Instance.ObtenerValorDeParametros("PayPalIdAuthorizationUSA"));
                        // The handler is assigned to the shared static
                        // ZalvazoApp.actionPayPaResult, so a later PayPal tap replaces it. It
                        // takes a code, a result and an intent, matching the Drop-in activity
                        // started below, and captures monto and merchantId from this tap.
                        ZalvazoApp.actionPayPaResult = async (codigo, resultado, datos) =>
                        {
                            // A nonce is extracted only for Result.Ok. Any other result, such as a
                            // cancel, leaves nonce null and skips registration.
                            var nonce = resultado == Android.App.Result.Ok ? ((DropInResult)datos.GetParcelableExtra(DropInResult.ExtraDropInResult)).PaymentMethodNonce.Nonce : null;
                            // The registered amount is the same monto shown in the Drop-in PayPal
                            // request. If monto is null, monto.Value throws here.
                            var respuesta = nonce == null ? null : await AdministradorFormasPagoPaypal.Instance.RegistroPagoPayPal(new RegistroPagoPaypalDto { PaymentMethodNonce = nonce, Amount = monto.Value, MerchantAccountId = merchantId });
                            // A registration response is saved. A null nonce or a null response
                            // goes to OnError with the result code text, for example Canceled.
                            if (respuesta != null)
                                await AndroidPayService.GuardarPago(respuesta);
                            else
                                OnError(new Java.Lang.Exception(resultado.ToString()));
                        };
                        // Request code 3. The tokenization key is the decrypted authorization id,
                        // and the amount is passed as monto's string form in the country's
                        // currency.
                        ZalvazoApp.ActividadActual.StartActivityForResult(new DropInRequest().TokenizationKey(idAutorizacion).PaypalRequest(new PayPalRequest(monto.ToString()).CurrencyCode(moneda)).GetIntent(ZalvazoApp.ActividadActual), 3);
                        // The selector closes right away; the outcome arrives later through the
                        // stored action.
                        Dismiss();
                        break;
                    case Enumerados.TipoPago.OXXOPAY:
                        // A lifted comparison, so a null monto is false and falls to the
                        // over-limit branch. For example, with limit 10000, an amount of 8500
                        // opens the confirmation dialog and 12000 shows the message.
                        if (monto <= decimal.Parse(limitePagoOxxoPay))
                        {
                            // The confirmation dialog appears only when a current payment exists,
                            // but the selector is dismissed either way once the amount is within
                            // the limit.
                            if (AdministradorPedidos.Instance.PagoActual != null)
                            {
                                FragmentActivity actividad = (this.Activity ?? ZalvazoApp.ActividadActual);
                                var actividadCatalogo = (actividad as CatalogoActivity);
                                string title = ((Context)actividad).Resources.GetString(Resource.String.oxeenapay);
                                string message = ((Context)actividad).Resources.GetString(Resource.String.OxxoPayDialogWarning);
                                // The {0} placeholder in the warning text is replaced with the
                                // formatted amount to be paid.
                                message = message.Replace("{0}", UtileriasDeTexto.FormatoDePrecio(monto.ToString()));
                                string accept = ((Context)actividad).Resources.GetString(Resource.String.common_accept);
                                string cancel = ((Context)actividad).Resources.GetString(Resource.String.cancelarAccion);

                                // Runs when the user accepts. It checks the connection, creates
                                // the OXXO order for monto, and on success shows the payment slip.
                                // Failures are thrown so the two catch blocks below choose the
                                // message and the follow-up screen.
                                EventHandler<DialogClickEventArgs> aceptar = async (senderClick, eClick) =>
                                {
                                    // Captured before the await so the catch handlers' OK actions
                                    // act on the activity that was current when the user accepted.
                                    var actividadBase = (ZalvazoApp.ActividadActual as CatalogoActivity);
                                    string titulo = ((Context)actividad).GetString(Resource.String.oxeenapay);
                                    try
                                    {
                                        
                                        if (ValidateConexionInternet.Validar())
                                        {
                                            ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);
                                            // The progress indicator is shown before the service
                                            // call and hidden after it, whatever the result.
                                            var respuestaDto = await AdministradorFormasPagoOxxoPay.Instance.CrearOrdenOxxoPay((decimal)monto, Enumerados.PlataformaMovil.ANDROID);

                                            ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
                                            if (respuestaDto != null)
                                            {
                                                ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).ClearBackStack();
                                                FragmentTransaction fragmentOxxoPay = (this.Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                                                fragmentOxxoPay.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                                                fragmentOxxoPay.AddToBackStack(null);
                                                FragmentOxxoPay fragmentOxxoPayContenedor = new FragmentOxxoPay(respuestaDto, false);
                                                // The OXXO fragment is registered under
                                                // ConfirmacionTarjetaFragment.TAG, so a lookup by
                                                // that tag finds this fragment.
                                                fragmentOxxoPay.Replace(Resource.Id.fragment_container, fragmentOxxoPayContenedor, ConfirmacionTarjetaFragment.TAG);
                                                fragmentOxxoPay.Commit();
                                                ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);
                                            }
                                            else
                                            {
                                                // Si llego aqui algo paso con el servicio que consulta los datos.
                                                if (!string.IsNullOrEmpty(AdministradorFormasPagoOxxoPay.UltimoMensajeError))
                                                {
                                                    // The service's last error text travels in
                                                    // ExcepcionLocal so it is shown verbatim. An empty
                                                    // text falls to a plain Exception and the generic
                                                    // message.
                                                    throw new ExcepcionLocal(AdministradorFormasPagoOxxoPay.UltimoMensajeError);
                                                }
                                                else
                                                {
                                                    throw new Exception();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Without a connection, no order is created. A notice
                                            // is shown and the order buttons are re-enabled
                                            // through habilitarBotones.
                                            var actividadSinConexion = (ZalvazoApp.ActividadActual as CatalogoActivity);
                                            var tituloSinConexion = ((Context)actividadSinConexion).GetString(Resource.String.oxeenapay);
                                            var mensajeSinConexion = ((Context)actividadSinConexion).GetString(Resource.String.log_in_error_connection_problem);
                                            actividadSinConexion.MostrarDialogoSoloAceptar(tituloSinConexion, mensajeSinConexion, null);
                                            AdministradorPedidos.Instance.habilitarBotones?.Invoke();
                                        }
                                    }
                                    catch (ExcepcionLocal ex)
                                    {
                                        // Shows the service message. OK then clears the back stack
                                        // and returns to the banners.
                                        Console.WriteLine(ex.Message);
                                        EventHandler<DialogClickEventArgs> onOk = (s, e) =>
                                        {
                                            actividadBase.ClearBackStack();
                                            actividadBase.MostrarBanners();
                                        };
                                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, ex.Message, onOk);
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.Message);
                                        // Any other failure shows a fixed message. OK clears the
                                        // back stack and opens the Seguimientos list.
                                        string onError = ((Context)actividad).GetString(Resource.String.pedidoPagarAClienteConConfirmacion);
                                        EventHandler<DialogClickEventArgs> onOk = (s, e) =>
                                        {
                                            actividadBase.ClearBackStack();
                                            actividadBase.MostrarConsultas(TipoConsulta.Seguimientos);
                                        };
                                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, onError, onOk);
                                    }
                                };

                                // Declining only re-enables the order buttons, since the selector
                                // is already being dismissed.
                                EventHandler<DialogClickEventArgs> cancelar = (senderClick, eClick) =>
                                {
                                    AdministradorPedidos.Instance.habilitarBotones?.Invoke();
                                };

                                // Accept and cancel texts come from resources; the third handler
                                // slot is unused.
                                actividadCatalogo.MostrarDialogoGenerico(title, message, aceptar, cancelar, null, accept, cancel);
                            }
                            Dismiss();
                        }
                        else
                        {
                            // Over the limit, the selector stays open so another method can be
                            // chosen. Because the placeholders are replaced in the label's current
                            // text, once replaced they are gone, and later taps leave the first
                            // values in place.
                            lblMonto.Visibility = ViewStates.Visible;
                            lblMonto.Text = lblMonto.Text.Replace("{0}", UtileriasDeTexto.FormatoDePrecio(limitePagoOxxoPay));
                            lblMonto.Text = lblMonto.Text.Replace("{pago}", UtileriasDeTexto.FormatoDePrecio(monto.ToString()));
                        }
                        break;
                    case Enumerados.TipoPago.VOLANA:
                        // Volana asks for an authorization code in a separate AlertDialog built
                        // from a custom layout.
                        View layout = LayoutInflater.From(base.Activity).Inflate(Resource.Layout.dialog_pago_volana, null);
                        TextView volanaTextView = layout.FindViewById<TextView>(Resource.Id.lbPayinstalments);
                        ImageView volanaImageView = layout.FindViewById<ImageView>(Resource.Id.imVolanaLogo);
                        ImageView closeInfoVolana = layout.FindViewById<ImageView>(Resource.Id.closeInfo);
                        EditText textViewCodigo = layout.FindViewById<EditText>(Resource.Id.tiCodigoVolana);
                        Button aceptarBoton = layout.FindViewById<Button>(Resource.Id.btDialogoVolana);
                        var urlVolanaLogo = AdministradorComun.Instance.ObtenerValorDeParametros("UrlVolanaLogo");
                        var messageVolana = AdministradorComun.Instance.ObtenerValorDeParametros("MessageVolana");

                        // The logo is not disk-cached, and the placeholder and error images are
                        // transparent, so a failed load leaves an empty space.
                        RequestOptions options = new RequestOptions().OptionalCenterInside().Placeholder(Resource.Drawable.transparent).Error(Resource.Drawable.transparent).InvokeDiskCacheStrategy(DiskCacheStrategy.None).FitCenter();

                        Glide.With((ZalvazoApp.ActividadActual as CatalogoActivity)).Load(urlVolanaLogo).Apply(options).Into(volanaImageView);

                        volanaTextView.Text = messageVolana;
                        var buttonCancel = Resources.GetString(Resource.String.cancelarAccion);
                        // Non-cancelable, so this dialog closes only through a valid code or the
                        // close icon.
                        var builderDialogVolana = new AlertDialog.Builder(Activity).SetView(layout).SetCancelable(false);
                        var dialog_ = builderDialogVolana.Show();

                        aceptarBoton.Click += (s, e) =>
                        {
                            string code = textViewCodigo.Text.ToString();
                            // Empty input becomes "0", which fails the positive check. For
                            // example, "0123" parses to 123 and passes, while "-5", "abc" and 15
                            // or more characters fail.
                            code = string.IsNullOrEmpty(code) ? "0" : code;
                            if (int.TryParse(code, out int codigoIngresado) && codigoIngresado > 0 && code.Length < 15)
                            {
                                dialog_.Dismiss(); // Cerramos el Modal
                                // Text that passed TryParse above also converts here, so the
                                // stored code equals codigoIngresado.
                                AdministradorPagoCredito.Instance.CodigoAutorizacion = Convert.ToInt32(textViewCodigo.Text.ToString());
                                ((this.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).ClearBackStack();
                                FragmentTransaction fragmentVolanaPago = (this.Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                                fragmentVolanaPago.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                                fragmentVolanaPago.AddToBackStack(null);
                                FragmentPagoCredito fragmentPagoVolanaContenedor = new FragmentPagoCredito(monto.ToString());
                                fragmentVolanaPago.Replace(Resource.Id.fragment_container, fragmentPagoVolanaContenedor, FragmentPagoCredito.TAG);
                                fragmentVolanaPago.Commit();
                            } else
                            {
                                // Invalid input keeps the dialog open, flags the field and returns
                                // focus to it.
                                textViewCodigo.SetError(((Context)(this.Activity ?? ZalvazoApp.ActividadActual)).GetString(Resource.String.valor_incorrecto),null);
                                textViewCodigo.RequestFocus();
                            }
                        };

                        // Closing without a code re-enables the order buttons.
                        closeInfoVolana.Click += (s, e) =>
                        {
                            dialog_.Dismiss();
                            AdministradorPedidos.Instance.habilitarBotones?.Invoke();
                        };
                        // The selector is dismissed while the Volana dialog stays up. That is why
                        // the handlers above fall back to ZalvazoApp.ActividadActual when
                        // this.Activity is null.
                        Dismiss();
                        break;
                    // Same push pattern as the card web flow, with MERCADOPAGO as the type and
                    // rutaMercadoPago as the route.
                    case Enumerados.TipoPago.MERCADOPAGO:
                        lblMonto.Visibility = ViewStates.Gone;
                        if (AdministradorPedidos.Instance.PagoActual != null)
                        {
                            FragmentTransaction fragmentMercadoPago = (this.Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                            fragmentMercadoPago.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                            fragmentMercadoPago.AddToBackStack(null);
                            FragmentPagoTarjetaWeb fragmentPagoTarjetaWeb = new FragmentPagoTarjetaWeb(Enumerados.TipoPago.MERCADOPAGO, rutaMercadoPago);
                            fragmentMercadoPago.Replace(Resource.Id.fragment_container, fragmentPagoTarjetaWeb, FragmentPagoTarjetaWeb.TAG);
                            fragmentMercadoPago.Commit();
                        }
                        Dismiss();
                        break;
                }
            };

            mRecyclerView = rootView.FindViewById<RecyclerView>(Resource.Id.rvFormasPago);
            // Uses the constructor's context when given, otherwise the fragment's Activity.
            mLayoutManager = new LinearLayoutManager(context ?? Activity);
            mRecyclerView.SetLayoutManager(mLayoutManager);
            mRecyclerView.SetAdapter(formasPagoAdapter);

            btnCerrar.Touch += ViewsUtils.ContainerTint;
            // Closing without a choice re-enables the order buttons that were disabled before this
            // dialog opened.
            btnCerrar.Click += (sender, e) =>
            {
                Dismiss();
                AdministradorPedidos.Instance.habilitarBotones?.Invoke();
            };

            return rootView;
        }

        public void OnResponse(Java.Lang.Object p0)
        {

        }

        /// <summary>
        /// Reached from the PayPal result action when no payment was registered. It hides the
        /// progress indicator, logs the message, and shows the rejection dialog, whose accept
        /// button pops every fragment through PopAll(true).
        /// </summary>
        public void OnError(Java.Lang.Exception p0)
        {
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            var error = p0;
            var title = ((Context)(ZalvazoApp.ActividadActual as CatalogoActivity)).Resources.GetString(Resource.String.mensaje_xeon_preesar_pago);
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            System.Console.WriteLine("Error en PagoTarjetFragment -> btnAceptarTarjeta: " + p0.Message);
            var message = ((Context)(ZalvazoApp.ActividadActual as CatalogoActivity)).Resources.GetString(Resource.String.solicitud_opcion_pago_rechazada);
            var onAcceptText = ((Context)(ZalvazoApp.ActividadActual as CatalogoActivity)).Resources.GetString(Resource.String.common_accept);
            EventHandler<DialogClickEventArgs> onAccept = (s, e) =>
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).PopAll(true);
            };
            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(title, message, onAccept, null, null, onAcceptText);
        }

        /// <summary>
        /// This overload clears the back stack; the parameterless one below only logs.
        /// </summary>
        public void OnCancel(int p0)
        {
            (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
        }

        public void OnCancel()
        {
            Console.WriteLine("Cancel");
        }

        public void OnComplete(Intent p0)
        {

        }
    }
}
