/*
 * Shows credit payment-plan options for an amount and pays the order with the chosen one. The
 * amount comes through the constructor and is also saved in the "montoAPagar" argument, so it is
 * still there when Android re-creates the fragment through the parameterless constructor. initData
 * asks the AdministradorPagoCredito singleton for options, fills the amount and credit labels,
 * stores the options in that singleton's listaOpcionesPago and builds the static adapter, which
 * row clicks refresh through ChangedData. Confirm checks the authorization code, registers the
 * payment for the selected option and hands a success to guardarPago, which confirms the order and
 * opens FragmentConfirmarPago. Cancel returns to the order list, or pops everything for pay-later
 * orders.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.FormasPago.Credito;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using CyvoMex.BolsaCompra.Pedido.Pago.Credito.Adaptadores;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using System;
using System.Linq;
using NorvaTor.Core;

namespace CyvoMex.BolsaCompra.Pedido.Pago.Credito.Contenedores
{
    public class FragmentPagoCredito : Fragment
    {
        public static string TAG = "FragmentPagoCredito";
        private AdministradorPagoCredito administradorPago;
        private AdministradorPedidos administradorPedido;
        private AdministradorUsuarios administradorUsuarios;
        private string montoAPagar;

        private TextView lblMontoPago;
        private TextView lblCreditoUsado;
        private TextView lblCreditoDisponible;

        private RecyclerView rcvPagos;
        private Button btnConfirmar;
        private Button btnCancelarPago;
        /// <summary>
        /// Static so that ChangedData, which row view holders call without a fragment reference,
        /// can reach it. It holds the adapter from the option list loaded most recently.
        /// </summary>
        private static PagoCreditoAdapter adapter;
        /// <summary>
        /// Kept from OnCreateView for the voice-message dialog that can follow a cancellation.
        /// </summary>
        private LayoutInflater inflater;

        /// <summary>
        /// Used when Android re-creates the fragment; OnCreate then fills the fields from the
        /// singletons and the saved arguments.
        /// </summary>
        public FragmentPagoCredito()
        {

        }

        /// <summary>
        /// The amount goes both into the field and into Arguments under "montoAPagar". Only the
        /// argument remains once the fragment is rebuilt through the parameterless constructor.
        /// </summary>
        public FragmentPagoCredito(string monto)
        {
            administradorPago = AdministradorPagoCredito.Instance;
            administradorPedido = AdministradorPedidos.Instance;
            administradorUsuarios = AdministradorUsuarios.Instance;
            this.montoAPagar = monto;
            Arguments = new Bundle();
            Arguments.PutString("montoAPagar", monto);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            // Assigned again because a fragment built with the parameterless constructor has not
            // set these fields.
            administradorPago = AdministradorPagoCredito.Instance;
            administradorPedido = AdministradorPedidos.Instance;
            administradorUsuarios = AdministradorUsuarios.Instance;
            // An amount set by the constructor wins. Otherwise it is read back from the arguments,
            // and it stays null if there are none.
            if (montoAPagar == null)
                montoAPagar = Arguments?.GetString("montoAPagar");

        }

        public override View  OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with a null parent, so the container does not apply the root element's
            // layout parameters.
            var v = inflater.Inflate(Resource.Layout.fragment_pagocredito, null);

            lblMontoPago = v.FindViewById<TextView>(Resource.Id.tvMontoPago);
            lblCreditoUsado = v.FindViewById<TextView>(Resource.Id.tvCreditoUtilizado);
            lblCreditoDisponible = v.FindViewById<TextView>(Resource.Id.tvCreditoDisponible);
            rcvPagos = v.FindViewById<RecyclerView>(Resource.Id.lstPeriodoCredito);
            btnConfirmar = v.FindViewById<Button>(Resource.Id.btnConfirmarCredito);
            btnCancelarPago = v.FindViewById<Button>(Resource.Id.btnCancelarPago);
            this.inflater = inflater;

            // initData is async void and is not awaited, so the view is returned at once. The
            // labels and the list are filled once the options request completes.
            initData();
            return v;
        }

        /// <summary>
        /// Loads the options, then wires both buttons. The button handlers are attached after the
        /// try/catch, whatever the outcome of the options request, including when an error dialog
        /// has been shown.
        /// </summary>
        async void initData()
        {
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
            // The affiliation number sent is ClaveCliente, which is first written into
            // ClaveUnicaCliente on the current user.
            administradorUsuarios.UsuarioActual.ClaveUnicaCliente = administradorUsuarios.UsuarioActual.ClaveCliente;
            string numeroAfiliacionStr = administradorUsuarios.UsuarioActual.ClaveUnicaCliente;
            // Parameter value used as the title of the error dialogs in the loading code below.
            string titulo = AdministradorComun.Instance.ObtenerValorDeParametros("NombreFormaPagoVolana");

            // Decimal.Parse reads montoAPagar in the current culture's number format, so the
            // amount must be a number in that format.
            OpcionesPagoCreditoDto requestOpci = new OpcionesPagoCreditoDto()
            {
                NumeroAfiliacion = numeroAfiliacionStr,
                CreditoASolicitar = Decimal.Parse(this.montoAPagar)
            };


            try
            {
                // Awaited from the UI thread, so the label and list updates after it also run on
                // the UI thread.
                var response = await administradorPago.ObtenerOpcionesPago(requestOpci);
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                // A null response means the options request failed. UltimoMensajeError then gives
                // the dialog text, or a generic unknown-error string when it is empty.
                if (response != null)
                {
                    lblMontoPago.Text = UtileriasDeTexto.FormatoDePrecioNumero(this.montoAPagar.ToString());
                    lblCreditoUsado.Text = UtileriasDeTexto.FormatoDePrecio(response.CreditoUsado.ToString());
                    lblCreditoDisponible.Text = UtileriasDeTexto.FormatoDePrecio(response.CreditoDisponible.ToString());

                    // The null-conditional makes a null list compare as false, so null and empty
                    // both skip the list setup. The labels are still filled and the list stays
                    // empty.
                    if (response.OpcionesPagoCredito?.Count > 0)
                    {
                        // Stored in the singleton before the adapter is built, because row clicks
                        // and the confirm button read the selection from this list.
                        administradorPago.listaOpcionesPago = response.OpcionesPagoCredito;
                        // Replaces the static adapter, so from here on ChangedData refreshes this
                        // list.
                        adapter = new PagoCreditoAdapter(response.Periodicidad);
                        var linearLayoutManager = new LinearLayoutManager(this.Activity, LinearLayoutManager.Vertical, false);
                        rcvPagos.SetLayoutManager(linearLayoutManager);
                        rcvPagos.SetAdapter(adapter);
                    }
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                }
                else
                {

                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    string mensaje = string.IsNullOrEmpty(AdministradorPagoCredito.UltimoMensajeError) ? (ZalvazoApp.ActividadActual as CatalogoActivity).GetString(Resource.String.error_desconocido) : AdministradorPagoCredito.UltimoMensajeError;
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje);
                    // Called straight after the dialog is requested, not from its button.
                    ZalvazoApp.ActividadActual.SupportFragmentManager.PopBackStackImmediate();
                }

            }
            catch (ExcepcionLocal ex)
            {
                // The exception's Message is shown to the user as it is, and accepting the dialog
                // clears the back stack.
                Console.WriteLine(ex.Message);

                EventHandler<Android.Content.DialogClickEventArgs> mensajeAceptar =
                (senderElim, eElim) =>
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                    

                };
                ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, ex.Message,mensajeAceptar);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Any other failure shows a fixed message. Accepting clears the back stack and
                // opens the Seguimientos query screen.
                string mensaje = ZalvazoApp.ActividadActual.GetString(Resource.String.mensaje_verificar_seguimientos);

                EventHandler<Android.Content.DialogClickEventArgs> mensajeAceptar =
                (senderElim, eElim) =>
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarConsultas(TipoConsulta.Seguimientos);
                };

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje, mensajeAceptar);

            }

            // The selection is read from the shared list at click time, so the option checked in
            // the rows is the one that gets paid.
            this.btnConfirmar.Click += async (s, e) =>
            {
                
                // Falls back to the app's current activity when the fragment is detached and
                // Activity is null; the title below does the same.
                FragmentActivity actividad = this.Activity != null ? this.Activity : ZalvazoApp.ActividadActual;

                var catalogoActivity = actividad as CatalogoActivity;

                
                string tituloGeneral = this.Activity != null
                                       ? this.Activity.Resources.GetString(Resource.String.tituloDialogoConfirmacionMovil)
                                       : ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.tituloDialogoConfirmacionMovil);

                string tituloEspecifico = string.Format(Activity.GetString(Resource.String.label_text_confirmar_volana_Credito), AdministradorComun.Instance.ObtenerValorDeParametros("NombreFormaPagoVolana"));

                string textoPositivo =
                           actividad.Resources.GetString(Resource.String.text_boton_aceptar);
                string textoNegativo =
                           actividad.Resources.GetString(Resource.String.text_btn_cancelar);

                string tituloMsg = AdministradorComun.Instance.ObtenerValorDeParametros("NombreFormaPagoVolana");

                
                // Takes the first option with Seleccionado set; row clicks leave at most one set.
                var opcionSeleccionada = AdministradorPagoCredito.Instance.listaOpcionesPago.Where(x => x.Seleccionado).FirstOrDefault();
                if(opcionSeleccionada != null)
                {
                    // Runs on the dialog's positive button. It checks connectivity and queries the
                    // stored authorization code. It registers the payment only when the queried
                    // code differs from the stored one, then confirms the order through
                    // guardarPago on success.
                    EventHandler<Android.Content.DialogClickEventArgs> aceptarAction =
                                        async (senderClick, eClick) =>
                                        {
                                            RegistroCreditoRespuestaDto response = null;
                                            try
                                            {
                                                if (ValidateConexionInternet.Validar())
                                                {
                                                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                                                    // Only a response that carries the same code as the
                                                    // one stored leads to the "already used" dialog; any
                                                    // other result goes on to registration.
                                                    var respuestaVola = await administradorPago.ConsultarOpcionePago(administradorPago.CodigoAutorizacion.ToString());

                                                    if(respuestaVola?.CodigoAutorizacion != this.administradorPago.CodigoAutorizacion)
                                                    {
                                                        // Registers the payment for the selected option's
                                                        // NumeroPagos and this screen's amount, tagged as
                                                        // Android.
                                                        response = await administradorPago.RegistrarPago(opcionSeleccionada.NumeroPagos, Decimal.Parse(this.montoAPagar.ToString()), PlataformaMovil.Android);

                                                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                                                        // A positive CodigoAutorizacion is the only sign of
                                                        // success. Zero, a negative code or a null response
                                                        // falls through to the error handling.
                                                        if (response?.CodigoAutorizacion > 0)
                                                        {
                                                            catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                                                            // guardarPago handles its own failures by opening
                                                            // FragmentConfirmarPago, so returning here skips the
                                                            // error navigation below.
                                                            await guardarPago(response);
                                                            return;
                                                        }
                                                        catalogoActivity.SetProgressVisibility(ViewStates.Gone);

                                                        // If AdministradorFormasPagoTarjeta's last error
                                                        // text is set, an ExcepcionLocal is thrown.
                                                        // Otherwise a null response is first replaced with
                                                        // an error DTO. Both throws end in the catch below.
                                                        if (!string.IsNullOrEmpty(AdministradorFormasPagoTarjeta.UltimoMensajeError))
                                                            throw new ExcepcionLocal();
                                                        else if (response == null)
                                                        {
                                                            // Built so that FragmentConfirmarPago still gets a
                                                            // status and a message to show when the service
                                                            // returned nothing.
                                                            response = new RegistroCreditoRespuestaDto()
                                                            {
                                                                EstatusProceso = EstatusProceso.Error,
                                                                MensajeProceso = Activity.GetString(Resource.String.msg_error_opciones_pago)
                                                            };
                                                        }

                                                        // Thrown on purpose, so every failed registration
                                                        // takes the catch block's route to the confirmation
                                                        // screen.
                                                        throw new Exception();
                                                    }
                                                    else
                                                    {
                                                        // The queried code matches the stored one. The user
                                                        // is told it was already used, and accepting clears
                                                        // the back stack.
                                                        EventHandler<DialogClickEventArgs> ok = (s, e) =>
                                                        {
                                                            (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                                                        
                                                        };

                                                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(
                                                                AdministradorComun.Instance.ObtenerValorDeParametros("NombreFormaPagoVolana"),
                                                                "El código ingresado ya fue usado",
                                                                ok);

                                                        // habilitarBotones may be unset, hence the
                                                        // null-conditional invoke. It re-enables the order
                                                        // buttons where this flow stops with an information
                                                        // dialog instead of navigating.
                                                        AdministradorPedidos.Instance.habilitarBotones?.Invoke();

                                                        return;
                                                    }
                                                    
                                                }
                                                else
                                                {
                                                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(
                                                    AdministradorComun.Instance.ObtenerValorDeParametros("NombreFormaPagoVolana"),
                                                    ZalvazoApp.ActividadActual.GetString(Resource.String.sin_red_confirmacion_pedido));

                                                    AdministradorPedidos.Instance.habilitarBotones?.Invoke();
                                                    return;
                                                }

                                            }
                                            catch (Exception ex)
                                            {
                                                // Any failure, including the deliberate throws
                                                // above, clears the back stack and opens
                                                // FragmentConfirmarPago with response as it stands
                                                // and the flag true. response is null if the query
                                                // or RegistrarPago threw, and the failed DTO
                                                // otherwise; guardarPago passes false for the same
                                                // flag.
                                                Console.WriteLine(ex.Message);
                                                (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();

                                                var transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                                                transaction.SetCustomAnimations(
                                                                            NorvaTor.Droid.Resource.Animation.animation_push_left_in,
                                                                            NorvaTor.Droid.Resource.Animation.animation_push_left_out,
                                                                            NorvaTor.Droid.Resource.Animation.animation_push_right_in,
                                                                            NorvaTor.Droid.Resource.Animation.animation_push_right_out
                                                                            );
                                                // Put on the back stack, so pressing back undoes
                                                // this replace.
                                                transaction.AddToBackStack(null);
                                                var fragment = new FragmentConfirmarPago(response, FormaPagoOrden.CreditoVolanaCliente,true);
                                                transaction.Replace(Resource.Id.fragmentContainer, fragment, FragmentConfirmarPago.TAG);
                                                transaction.Commit();
                                            }
                                        };
                    // The negative button runs no code.
                    EventHandler<Android.Content.DialogClickEventArgs> cancelarAction =
                                            async (senderClick, eClick) =>
                                            {
                                                return;
                                            };

                    catalogoActivity.MostrarDialogoGenerico(tituloGeneral,
                         tituloEspecifico,
                         aceptarAction,
                         cancelarAction,
                         null,
                         textoPositivo,
                         textoNegativo,
                         null
                         );
                }
                else
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(
                                    AdministradorComun.Instance.ObtenerValorDeParametros("NombreFormaPagoVolana"),
                                    ZalvazoApp.ActividadActual.GetString(Resource.String.msg_opcion_no_seleccionada));

                    // No option is checked, so the user is told to choose one and the order
                    // buttons are enabled again.
                    AdministradorPedidos.Instance.habilitarBotones?.Invoke();
                }            
            };

            var administradorFormaPago = AdministradorPagoCredito.Instance;

            // Asks the user to confirm the cancellation. On accept the back stack is cleared
            // first; then a pay-later order pops everything, and any other order opens the order
            // list.
            this.btnCancelarPago.Click += async (s, e) =>
            {
                string tituloGeneral = (this.Activity != null ? this.Activity : ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.tituloDialogoConfirmacionMovil);
                string mensaje = string.Format(this.Activity.GetString(Resource.String.mensaje_pregunta_cancelacion_pago_volana), AdministradorComun.Instance.ObtenerValorDeParametros("NombreFormaPagoVolana"));
                string textoPositivo = (this.Activity != null ? this.Activity : ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.text_btn_aceptar);
                string textoNegativo = (this.Activity != null ? this.Activity : ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.text_btn_cancelar);

                EventHandler<Android.Content.DialogClickEventArgs> aceptarAction =
                      (senderEvento, eEvento) =>
                      {
                          ((this.Activity != null ? this.Activity : ZalvazoApp.ActividadActual) as CatalogoActivity).ClearBackStack();

                          // For a pay-later order, PopAll(true) runs and no new screen is pushed.
                          if (AdministradorPedidos.Instance.EsPagarDespues)
                          {
                              ((this.Activity != null ? this.Activity : ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                              return;
                          }
                          else
                          {
                              AdministradorConsultaPedidos.Instance.ListaEstatusPedidos = null;
                              ((this.Activity != null ? this.Activity : ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll();

                              var transaction = (this.Activity != null ? this.Activity : ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                              transaction.SetCustomAnimations(
                                                              NorvaTor.Droid.Resource.Animation.animation_push_left_in,
                                                              NorvaTor.Droid.Resource.Animation.animation_push_left_out,
                                                              NorvaTor.Droid.Resource.Animation.animation_push_right_in,
                                                              NorvaTor.Droid.Resource.Animation.animation_push_right_out
                                                              );
                              var newFragment = new FragmentConsultasPedidos();
                              // This replace is not put on the back stack, so pressing back does
                              // not undo it.
                              transaction.Replace(Resource.Id.fragmentContainer, newFragment, "FragmentConsultasPedidos");
                              transaction.Commit();

                              // The threshold is 3 when the MostrarComentariosPedidosCantidad
                              // parameter is empty. The int.Parse below requires the value to be
                              // an integer.
                              string numPedidosParaMensajeTextoPref = string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad"))
                                                                      ? "3"
                                                                      : AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad");

                              AppPreferences MyPreferences = new AppPreferences(ZalvazoApp.ActividadActual as CatalogoActivity);
                              // Counts cancellations toward the voice-message prompt. With the
                              // threshold at 3 and prompts on, counts 0, 1 and 2 are each raised
                              // by one, and the next cancellation, which finds 3, resets the count
                              // to 0 and shows DialogoMensajeVoz. With prompts off the count still
                              // grows.
                              if (MyPreferences.MostrarMensajeVoz && MyPreferences.NumeroPedidos == int.Parse(numPedidosParaMensajeTextoPref))
                              {
                                  MyPreferences.NumeroPedidos = 0;
                                  new DialogoMensajeVoz(ZalvazoApp.ActividadActual as CatalogoActivity, btnCancelarPago, false, this.inflater).MostrarMensajeVoz();
                              }
                              else
                                  MyPreferences.NumeroPedidos = MyPreferences.NumeroPedidos + 1;
                          }

                      };
                EventHandler<Android.Content.DialogClickEventArgs> cancelarAction =
                   (senderEvento, eEvento) =>
                   {

                   };
                ((this.Activity != null ? this.Activity : ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(tituloGeneral, mensaje, aceptarAction, cancelarAction, null, textoPositivo, textoNegativo);
            };
        }

        /// <summary>
        /// Confirms the order with the credit authorization code, and each branch opens
        /// FragmentConfirmarPago with the flag false. Success stores the confirmation on the
        /// current payment. An ExcepcionLocal shows the response as it was received; any other
        /// failure overwrites its message first.
        /// </summary>
        public async System.Threading.Tasks.Task guardarPago(RegistroCreditoRespuestaDto response)
        {
            try
            {
                // A missing current payment or order throws here and is caught by the general
                // handler.
                string nombreCLiente = AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra.NombreCliente;
                var pago = AdministradorPedidos.Instance.PagoActual;
                // The confirmation result is stored on the current payment, and a null result
                // below counts as a failure.
                pago.RespuestaConfirmarPedidoMovil = await AdministradorPedidos.Instance.ConfirmarPedidoPagadoMovil(response.CodigoAutorizacion.ToString(),
                                                                                                      null,
                                                                                                      nombreCLiente,
                                                                                                      null,
                                                                                                      false,
                                                                                                      FormaPagoOrden.CreditoVolanaCliente,
                                                                                                      null);
                if (AdministradorPedidos.Instance.PagoActual.RespuestaConfirmarPedidoMovil != null)
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                    var transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                    transaction.SetCustomAnimations(
                              NorvaTor.Droid.Resource.Animation.animation_push_left_in,
                              NorvaTor.Droid.Resource.Animation.animation_push_left_out,
                              NorvaTor.Droid.Resource.Animation.animation_push_right_in,
                              NorvaTor.Droid.Resource.Animation.animation_push_right_out
                              );
                    transaction.AddToBackStack(null);
                    var fragment = new FragmentConfirmarPago(response, FormaPagoOrden.CreditoVolanaCliente,false);
                    // Only the success path registers the screen under FragmentConfirmarPago.TAG;
                    // the failure paths below add it without a tag.
                    transaction.Replace(Resource.Id.fragmentContainer, fragment, FragmentConfirmarPago.TAG);
                    transaction.Commit();
                }
                else
                {
                    // AdministradorPedidos' last error text picks the catch: text set means
                    // ExcepcionLocal, and empty means the general path.
                    if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                        throw new ExcepcionLocal();
                    throw new Exception();
                }
            }
            catch (ExcepcionLocal ex)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                Console.WriteLine(ex.Message);

                var transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                transaction.SetCustomAnimations(
                            NorvaTor.Droid.Resource.Animation.animation_push_left_in,
                            NorvaTor.Droid.Resource.Animation.animation_push_left_out,
                            NorvaTor.Droid.Resource.Animation.animation_push_right_in,
                            NorvaTor.Droid.Resource.Animation.animation_push_right_out
                            );
                transaction.AddToBackStack(null);

                var fragment = new FragmentConfirmarPago(response, FormaPagoOrden.CreditoVolanaCliente, false);
                transaction.Replace(Resource.Id.fragmentContainer, fragment);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                Console.WriteLine(ex.Message);
                var transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                transaction.SetCustomAnimations(
                            NorvaTor.Droid.Resource.Animation.animation_push_left_in,
                            NorvaTor.Droid.Resource.Animation.animation_push_left_out,
                            NorvaTor.Droid.Resource.Animation.animation_push_right_in,
                            NorvaTor.Droid.Resource.Animation.animation_push_right_out
                            );
                transaction.AddToBackStack(null);
                // Changes the registration response in place, so the confirmation screen shows
                // error_confirmar_pago in place of the service's message.
                response.MensajeProceso = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_confirmar_pago);
                var fragment = new FragmentConfirmarPago(response, FormaPagoOrden.CreditoVolanaCliente, false);
                transaction.Replace(Resource.Id.fragmentContainer, fragment);
                transaction.Commit();
            }
        }



        /// <summary>
        /// Called from row checkbox clicks, it refreshes the adapter that initData built most
        /// recently with the updated list. Rows exist only once that adapter is set, so it is
        /// already there when a row calls this.
        /// </summary>
        public static void ChangedData(System.Collections.Generic.List<OpcionPagoCredito> listaOpcionesPago)
        {
            adapter.RefreshItems(listaOpcionesPago);
        }
    }
}
