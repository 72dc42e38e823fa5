/*
 * Runs the checkout summary screen for an order. It shows the delivery address, branch name,
 * carrier and cost, item count and the money breakdown, and it offers a delivery-method spinner
 * plus accept and cancel buttons. The load chain is ConsultarMetodoEnvio, then consultarDireccion,
 * then consultarPaqueterias, then generarOrdenCompra, then actualizarInformacion; each step writes
 * into the shared AdministradorPedidos.PagoActual before the next step reads it. All working state
 * lives in the AdministradorPedidos, AdministradorUsuarios and AdministradorComun singletons, not
 * in the fragment. The fragment subscribes to their RecargarInformacionPedido,
 * SeleccionarPaqueteria and habilitarBotones events in OnCreateView and removes those
 * subscriptions in OnDestroyView. Accepting either confirms a cash-on-delivery order after a
 * prompt or opens payment-method selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using CyvoMex.BolsaCompra.Pedido.Pago.Tarjeta.Adaptadores;
using Refractored.Fab;
using AndroidX.RecyclerView.Widget;
using System.Globalization;
using System.Threading;
using Android.Content;
using CyvoMex.Inicio.Acceso.Utilerias;
using CyvoMex.Inicio.Acceso.Adaptadores;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using CyvoMex.Inicio.Acceso.Contenedores;
using CyvoMex.BolsaCompra.Pedido.Dialogos;
using System.Threading.Tasks;
using NorvaTor.Core.BL.Pedidos.Dto;
using NorvaTor.Core.BL.Usuarios.Dto;
using Newtonsoft.Json;
using CyvoMex.Utilerias.Clases;
using NorvaTor.Core;
using Android.Graphics;
using CardView = AndroidX.CardView.Widget.CardView;

namespace CyvoMex
{
    /// <summary>
    /// Fragment whose view fields are rebound on every OnCreateView. Its handlers read and write
    /// singleton state, so the same order data stays in place when the view is recreated from the
    /// back stack.
    /// </summary>
    public class PagoTarjetaFragment : Fragment
    {
        public static string TAG = "PagoTarjetaFragment";
        /// <summary>
        /// Cached singleton references. They are taken in OnCreate and again in OnCreateView, so
        /// they are available even if only the view is recreated.
        /// </summary>
        AdministradorPedidos administradorPedidos;
        AdministradorUsuarios administradorUsuarios;
        AdministradorComun administradorComun;
        TextView tvDireccion, tvEditarDireccion, tvPaqueteriaActual, tvTituloPreferenciaEnvio;
        private Spinner spPaqueterias;
        private Spinner spnUdns;
        TextView tvPagoPaqueteria, tvNumArticulos, tvSubTotal, tvCargosServicio, lblDescPromo, lblDescCliente;
        LinearLayout llCargosServicio;
        LinearLayout llCargosSaldos;
        LinearLayout llImpuesto;
        TextView tvSaldosFavor, tvEnvioPago, tvImpuesto, tvTotalPagar, tvNombreSucursal;
        Button btnAceptarTarjeta, btnCancelarTarjeta;
        CardView card;
        CheckBox chkRequiereFactura;
        /// <summary>
        /// Backing list for the spinner spnUdns. Its indices equal spinner positions, which lets
        /// ItemSelected use e.Position and lets FindIndex results go straight into SetSelection.
        /// </summary>
        List<MetodoEntrega> listaPreferenciasEnvio;
        /// <summary>
        /// Replaced in OnCreateView by the current user's ListaUdns. It is only used to decide
        /// whether the Domicilio entry is offered.
        /// </summary>
        List<ClaveClientePorUDNDto> listaUdnCliente;
        AdapterMetodoEntrega _adapter;
        /// <summary>
        /// Holds a lambda that removes the local function RecargarInformacionPedidoLocal from the
        /// event. That local function can only be named inside OnCreateView, so OnDestroyView calls
        /// this to unsubscribe the same delegate instance.
        /// </summary>
        Action desuscribirRecargarInformacionPedido;

        /// <summary>
        /// Json.NET settings: ISO dates that keep their DateTimeKind, type names written for every
        /// object, object references preserved, collections replaced on deserialize, non-public
        /// default constructors allowed, and members resolved through AllPropertiesResolver.
        /// </summary>
        JsonSerializerSettings serializationSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateParseHandling = DateParseHandling.DateTime,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            DefaultValueHandling = DefaultValueHandling.Include,
            TypeNameHandling = TypeNameHandling.All,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ContractResolver = new AllPropertiesResolver()
        };

        /// <summary>
        /// Grabs the singletons and fresh lists, then fixes the thread culture so decimal ToString
        /// calls, such as the totals written in OnCreateView, format with es-MX conventions.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            administradorPedidos = AdministradorPedidos.Instance;
            administradorUsuarios = AdministradorUsuarios.Instance;
            administradorComun = AdministradorComun.Instance;
            listaPreferenciasEnvio = new List<MetodoEntrega>();
            listaUdnCliente = new List<ClaveClientePorUDNDto>();

            // Both cultures are set on the thread running OnCreate. Code that runs later on other
            // threads, such as ContinueWith continuations, does not inherit them through this
            // call.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-MX");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("es-MX");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The progress indicator is shown right away. It is hidden later by the finally blocks
            // of consultarPaqueterias and the other handlers, or by actualizarInformacion.
            View view = inflater.Inflate(Resource.Layout.DireccionDetalleResumen, container, false);
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
            // Captured once. The spinner handler mutates its TipoEnvioId parameters and assigns
            // the same object back to AdministradorUsuarios.Configuracion.
            var configuracion = AdministradorUsuarios.Instance.Configuracion;
            administradorPedidos = AdministradorPedidos.Instance;
            administradorUsuarios = AdministradorUsuarios.Instance;
            administradorComun = AdministradorComun.Instance;
            // The spinner list is recreated on each view creation. Entries are appended at 444 and
            // 454, so reusing the old list after a back-stack return would duplicate them.
            listaPreferenciasEnvio = new List<MetodoEntrega>();
            listaUdnCliente = new List<ClaveClientePorUDNDto>();
            tvDireccion = view.FindViewById<TextView>(Resource.Id.tvDireccion);
            tvNombreSucursal = view.FindViewById<TextView>(Resource.Id.tvNombreSucursal);
            tvEditarDireccion = view.FindViewById<TextView>(Resource.Id.tvEditarDireccion);
            // The edit-address link starts hidden and is shown only when parameter CatalogosMV is
            // exactly "1". The interpolation turns a null parameter into an empty string, so a
            // missing parameter leaves it hidden.
            tvEditarDireccion.Visibility = ViewStates.Invisible;
            card = view.FindViewById<CardView>(Resource.Id.cardImpuesto);

            spnUdns = view.FindViewById<Spinner>(Resource.Id.spnUdns);
            tvTituloPreferenciaEnvio = view.FindViewById<TextView>(Resource.Id.tvTituloPreferenciaEnvio);
            if ($"{administradorComun.ObtenerValorDeParametros("CatalogosMV")}" == "1")
            {
                tvEditarDireccion.Visibility = ViewStates.Visible;
            }

            tvPaqueteriaActual = view.FindViewById<TextView>(Resource.Id.tvPaqueteriaActual);
            spPaqueterias = view.FindViewById<Spinner>(Resource.Id.spPaqueterias);

            tvPagoPaqueteria = view.FindViewById<TextView>(Resource.Id.tvPagoPaqueteria);
            tvNumArticulos = view.FindViewById<TextView>(Resource.Id.tvNumArticulos);

            llCargosServicio = view.FindViewById<LinearLayout>(Resource.Id.llCargosServicio);
            llCargosSaldos = view.FindViewById<LinearLayout>(Resource.Id.llSaldosAFavor);
            llImpuesto = view.FindViewById<LinearLayout>(Resource.Id.llImpuesto);

            tvSubTotal = view.FindViewById<TextView>(Resource.Id.tvSubTotal);
            tvCargosServicio = view.FindViewById<TextView>(Resource.Id.tvCargosServicio);
            tvSaldosFavor = view.FindViewById<TextView>(Resource.Id.tvSaldoAFavorDisponible);
            tvEnvioPago = view.FindViewById<TextView>(Resource.Id.tvEnvioPago);
            tvImpuesto = view.FindViewById<TextView>(Resource.Id.tvImpuesto);
            tvTotalPagar = view.FindViewById<TextView>(Resource.Id.tvTotalPagar);
            chkRequiereFactura = view.FindViewById<CheckBox>(Resource.Id.chkRequiereFactura);

            lblDescCliente = view.FindViewById<TextView>(Resource.Id.lblDescuentoAplicado);
            lblDescPromo = view.FindViewById<TextView>(Resource.Id.lblPromocionAplicada);

            btnAceptarTarjeta = view.FindViewById<Button>(Resource.Id.btnAceptarTarjeta);
            btnCancelarTarjeta = view.FindViewById<Button>(Resource.Id.btnCancelarTarjeta);
            var btnPaqueteria = view.FindViewById<ImageView>(Resource.Id.btnPaqueteria);
            btnAceptarTarjeta.Enabled = true;
            btnCancelarTarjeta.Enabled = true;

            // Handler for RecargarInformacionPedido. It maps the current TipoEntrega to a number,
            // points the spinner at the matching entry, disables both buttons and reloads
            // carriers, and it always hides progress at the end. It is async void because it is an
            // event handler.
            async void RecargarInformacionPedidoLocal()
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                // Each of the four known delivery types maps to its own enum integer value, and
                // any other type maps to 0. The lookup at 156 only works when those integers match
                // the TipoEnvioId strings ("1", "3") stored in listaPreferenciasEnvio.
                var tipoEntregaId = 0;
                if (administradorPedidos.TipoEntrega == Enumerados.TipoEntrega.Domicilio)
                {
                    tipoEntregaId = (int)Enumerados.TipoEntrega.Domicilio;
                }
                else if (administradorPedidos.TipoEntrega == Enumerados.TipoEntrega.Paqueteria)
                {
                    tipoEntregaId = (int)Enumerados.TipoEntrega.Paqueteria;
                }
                else if (administradorPedidos.TipoEntrega == Enumerados.TipoEntrega.Ocurre)
                {
                    tipoEntregaId = (int)Enumerados.TipoEntrega.Ocurre;
                }
                else if (administradorPedidos.TipoEntrega == Enumerados.TipoEntrega.pickup)
                {
                    tipoEntregaId = (int)Enumerados.TipoEntrega.pickup;
                }
                else
                {
                    tipoEntregaId = 0;
                }

                var aux = listaPreferenciasEnvio.FindIndex(x => x.TipoEnvioId == tipoEntregaId.ToString());

                // FindIndex returns -1 when no entry matches, for example when tipoEntregaId is 0,
                // and in that case the spinner is left untouched.
                if (aux >= 0)
                {
                    spnUdns.SetSelection(aux);
                }

                // Both buttons stay disabled until consultarPaqueterias reaches HabilitarBotones
                // or another caller re-enables them. This keeps the user from accepting an order
                // while it is being recalculated.
                btnAceptarTarjeta.Enabled = false;
                btnCancelarTarjeta.Enabled = false;

                try
                {
                    // consultarPaqueterias already catches and reports its own errors. This catch
                    // only logs what escapes it, for example a failure inside its error dialog.
                    await consultarPaqueterias();
                }
                catch (Exception ex)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    Console.WriteLine($"Error en PagoTarjetaFragment:{ex.Message}");
                }
                finally
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                }
            }
            administradorPedidos.RecargarInformacionPedido += RecargarInformacionPedidoLocal;
            // This stores the exact delegate added on the previous line, so the removal in
            // OnDestroyView matches it.
            desuscribirRecargarInformacionPedido = () => administradorPedidos.RecargarInformacionPedido -= RecargarInformacionPedidoLocal;
            administradorPedidos.habilitarBotones += HabilitarBotones;

            // Customers with PaisCliente 2 never see the invoice checkbox. The checkbox value is
            // only copied into the order when PaisCliente is 1 (see 268 and 369).
            if (administradorUsuarios.UsuarioActual.PaisCliente == 2)
            {
                chkRequiereFactura.Visibility = ViewStates.Gone;
            }

            // Every click handler, the default totals, the carrier-selection subscription and the
            // initial ConsultarMetodoEnvio call depend on this flag. When it is false none of them
            // are attached, and the spinner code below is the only setup that runs.
            if (administradorPedidos.ejecutarFragmentBackStack)
            {
                btnPaqueteria.Click += (sender, e) =>
                {
                    if (administradorPedidos.PagoActual.Paqueteria.Paqueterias.Count > 1)
                    {
                        SelectPaqueterias fragmentSelectPaqueterias = new SelectPaqueterias();
                        fragmentSelectPaqueterias.Show(Activity.SupportFragmentManager, "FragmentDialogSelectPaqueterias");
                    }
                };

                // Temporary values from TotalPago. actualizarInformacion overwrites both with
                // formatted order amounts once the order has been generated.
                tvSubTotal.Text = administradorPedidos.TotalPago.ToString();
                tvTotalPagar.Text = administradorPedidos.TotalPago.ToString();

                // When the current country number is 1 only the tax row is hidden. For every other
                // value the whole cardImpuesto card is hidden instead.
                if (administradorComun.PaisActualNumerico == 1)
                {
                    llImpuesto.Visibility = ViewStates.Gone;
                }
                else
                {
                    card.Visibility = ViewStates.Gone;
                }

                // Users whose EsEstrella is false never see the balances-in-favor and
                // service-charge rows.
                if (administradorUsuarios.EsEstrella == false)
                {
                    llCargosSaldos.Visibility = ViewStates.Gone;
                    llCargosServicio.Visibility = ViewStates.Gone;
                }
                tvEditarDireccion.Click += (sender, e) => { CambiarDireccion(); };

                // When a carrier is chosen elsewhere and the event fires,
                // ObtenerPaqueteriaSeleccionada regenerates the order with that carrier.
                administradorPedidos.SeleccionarPaqueteria += ObtenerPaqueteriaSeleccionada;
                // The initial address and carrier load is skipped when the configured TipoEnvioId
                // is "3" or "4". In that case the spinner selection or the branch dialogs drive
                // loading. A null configuration makes both comparisons true, so the load runs.
                if (administradorUsuarios?.Configuracion
                    ?.Parametros.FirstOrDefault(x => x.Nombre == "TipoEnvioId")?.Valor != "3" &&
                    administradorUsuarios?.Configuracion
                    ?.Parametros.FirstOrDefault(x => x.Nombre == "TipoEnvioId")?.Valor != "4")
                {
                    // ConsultarMetodoEnvio swallows its own exceptions, so this continuation
                    // always runs. It runs on a pool thread, and RunOnUiThread moves the button
                    // changes back to the UI thread.
                    ConsultarMetodoEnvio().ContinueWith(x =>
                    {
                        Activity.RunOnUiThread(() =>
                        {

                            if (administradorPedidos.PagoActual?.Paqueteria?.Paqueterias != null)
                            {
                                HabilitarBotones();

                                // Zero or one carrier means there is nothing to choose between, so
                                // the picker button is hidden. This mirrors the Count > 1 guard at
                                // 193.
                                if (administradorPedidos.PagoActual?.Paqueteria?.Paqueterias?.Count <= 1)
                                {
                                    btnPaqueteria.Visibility = ViewStates.Gone;
                                }
                            }
                        });
                    });
                }

                // Accept handler. Cash-on-delivery orders go through a confirmation prompt and are
                // confirmed here. Every other payment form opens SelectFormaPago.
                btnAceptarTarjeta.Click += (sender, e) =>
                {
                    if (administradorPedidos.PagoActual.OrdenCompra?.OrdenCompra?.FormaPago
                        == Enumerados.FormaPagoOrden.ContraEntrega)
                    {
                        var actividad = (Activity ?? ZalvazoApp.ActividadActual);
                        var catalogoActivity = (CatalogoActivity)actividad;
                        // Progress is shown before the prompt appears. accionAceptar2 hides it if
                        // the user backs out, and the error paths in accionAceptar hide it on
                        // failure.
                        catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                        string titulo = ((Context)actividad).Resources.GetString(Resource.String.titulo_alerta);
                        string mensaje = ((Context)actividad).Resources.GetString(Resource.String.mensaje_pagar_despues);
                        string negativo = ((Context)actividad).Resources.GetString(Resource.String.generico_aceptar);
                        string positivo = ((Context)actividad).Resources.GetString(Resource.String.generico_cancelar);

                        // Runs when the prompt is accepted. It clears the remembered previous
                        // branch and address choices, copies the invoice flag for PaisCliente 1,
                        // and confirms the order as ContraEntrega. It then navigates according to
                        // EsPagarDespues and the response.
                        async void accionAceptar(object senderAceptar, DialogClickEventArgs eAceptar)
                        {
                            try
                            {
                                // Clears the remembered branch and address selections so a later
                                // order does not start from this order's choices.
                                administradorPedidos.sucursalAnteriorPickUp = null;
                                administradorPedidos.sucursalAnteriorOcurre = null;
                                administradorPedidos.direccionPaqueteriaAnterior = null;
                                administradorPedidos.direccionAnterior = null;


                                if (administradorUsuarios.UsuarioActual.PaisCliente == 1)
                                {
                                    administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.RequiereFactura = chkRequiereFactura.Checked;
                                }
                                // A null response means the confirmation failed. The else branch
                                // at 320 then chooses between the server message and the generic
                                // message.
                                var respuesta = await administradorPedidos.ConfirmarPedidoPagadoMovil(null,
                                    null, administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.NombreCliente, null, false,
                                    Enumerados.FormaPagoOrden.ContraEntrega);

                                if (respuesta != null)
                                {
                                    administradorPedidos.PagoActual.RespuestaConfirmarPedidoMovil = respuesta;

                                    // Normal flow when not paying later: if RespuestaConfirmar
                                    // holds entries, DialogConfirmarPedido is shown; otherwise the
                                    // screen moves to FragmentConfirmarPago.
                                    if (administradorPedidos.EsPagarDespues == false)
                                    {
                                        if (AdministradorPedidos.Instance.PagoActual.RespuestaConfirmar.Count > 0)
                                        {
                                            FragmentTransaction fm1 =
                                                ((Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager
                                                    .BeginTransaction());
                                            var dialogConfirmarPedido = new DialogConfirmarPedido(true, null,
                                                Enumerados.FormaPagoOrden.ContraEntrega);
                                            dialogConfirmarPedido.Show(fm1, DialogConfirmarPedido.TAG);
                                        }
                                        else
                                        {
                                            AppPreferences appPreferences = new AppPreferences(ZalvazoApp.ActividadActual);
                                            // The threshold comes from parameter
                                            // MostrarComentariosPedidosCantidad and defaults to
                                            // "3" when empty. Int32.Parse throws on non-numeric
                                            // text, which falls into the generic catch and its
                                            // support-message dialog.
                                            string contComentarioPedidos = string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad")) ? "3" : AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad");
                                            // Resets only when the stored count exceeds the
                                            // threshold. With a threshold of 3, a count of 4
                                            // becomes 0 and a count of 3 is kept.
                                            if (appPreferences.NumeroPedidos > Int32.Parse(contComentarioPedidos))
                                            {
                                                appPreferences.NumeroPedidos = 0;
                                            }

                                            // Replaces the main content frame and adds a
                                            // back-stack entry, so back returns to this summary.
                                            // The same fade animation is used for enter, exit and
                                            // pop.
                                            FragmentTransaction fmt = ((ZalvazoApp.ActividadActual as CatalogoActivity).SupportFragmentManager.BeginTransaction());
                                            fmt.SetCustomAnimations(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out, Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
                                            fmt.AddToBackStack(null);
                                            FragmentConfirmarPago cmPago = new FragmentConfirmarPago();
                                            fmt.Replace(Resource.Id.container_frame, cmPago, FragmentConfirmarPago.TAG);
                                            fmt.Commit();
                                        }
                                        // The buttons are re-enabled only on the not-pay-later
                                        // path. The pay-later branch leaves them as they are.
                                        btnAceptarTarjeta.Enabled = true;
                                        btnCancelarTarjeta.Enabled = true;
                                    }
                                    else
                                    {
                                        FragmentTransaction fm1 = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                                        fm1.SetCustomAnimations(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out, Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
                                        fm1.AddToBackStack(null);
                                        FragmentConfirmarPago cmPago = new FragmentConfirmarPago(null, Enumerados.FormaPagoOrden.ContraEntrega);
                                        fm1.Replace(Resource.Id.container_frame, cmPago, FragmentConfirmarPago.TAG);
                                        fm1.Commit();
                                    }
                                }
                                else
                                {
                                    // A non-empty UltimoMensajeError selects ExcepcionLocal, so
                                    // the catch at 328 shows the server's own message. Otherwise a
                                    // plain Exception leads to the generic support message.
                                    if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                                    {
                                        throw new ExcepcionLocal();
                                    }

                                    throw new Exception();
                                }
                            }
                            catch (ExcepcionLocal excepcionLocal)
                            {
                                // The server-message path. Its dialog action accionError pops the
                                // whole stack.
                                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                                Console.WriteLine($"Error en PagoTarjetFragment -> btnAceptarTarjeta: {excepcionLocal.Message}");
                                string negativoBtnError = ((Context)actividad).Resources
                                    .GetString(Resource.String.generico_cancelar);
                                catalogoActivity.MostrarDialogoGenerico(titulo, AdministradorPedidos.UltimoMensajeError, accionError, null, null, negativoBtnError);
                            }
                            catch (Exception ex)
                            {
                                // Any other failure, including a parse error or a null deep in
                                // PagoActual, shows the generic support message, and accionError1
                                // pops the whole stack.
                                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                                Console.WriteLine($"Error en PagoTarjetFragment -> btnAceptarTarjeta: {ex.Message}");
                                string mensajeError = ((Context)actividad).Resources
                                    .GetString(Resource.String.error_mensaje_generico_con_soporte);
                                string negativoBtnError = ((Context)actividad).Resources
                                    .GetString(Resource.String.generico_cancelar);
                                catalogoActivity.MostrarDialogoGenerico(titulo, mensajeError, accionError1, null, null, negativoBtnError);
                            }
                        }

                        // accionError and accionError1 do the same thing: PopAll(true), which
                        // leaves the checkout flow after an error dialog.
                        void accionError(object senderError, DialogClickEventArgs eError)
                        {
                            catalogoActivity.PopAll(true);
                        }

                        void accionError1(object senderError, DialogClickEventArgs eError)
                        {
                            catalogoActivity.PopAll(true);
                        }

                        // Second dialog action: it only hides the progress shown at 250, and the
                        // order stays unconfirmed.
                        void accionAceptar2(object senderAceptar, DialogClickEventArgs eAceptar)
                        {
                            catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                        }

                        catalogoActivity.MostrarDialogoGenerico(titulo, mensaje, accionAceptar, accionAceptar2, null, negativo, positivo);
                    }
                    else
                    {
                        // Non-cash path. The invoice choice is saved first so the payment-method
                        // dialog sees it on the order.
                        if (administradorUsuarios.UsuarioActual.PaisCliente == 1)
                        {
                            administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.RequiereFactura = chkRequiereFactura.Checked;
                        }

                        // The buttons stay disabled while the non-cancelable SelectFormaPago
                        // dialog is up. They are re-enabled by OnStart, HabilitarBotones or the
                        // habilitarBotones event.
                        btnAceptarTarjeta.Enabled = false;
                        btnCancelarTarjeta.Enabled = false;

                        var select = new SelectFormaPago((Activity ?? ZalvazoApp.ActividadActual));
                        select.Cancelable = false;
                        select.Show(Activity.SupportFragmentManager, SelectFormaPago.TAG);
                    }
                };

                // Cancel handler. It disables both buttons and asks for confirmation. Declining
                // re-enables them through HabilitarBotones at 433.
                btnCancelarTarjeta.Click += (sender, e) =>
                {
                    btnAceptarTarjeta.Enabled = false;
                    btnCancelarTarjeta.Enabled = false;

                    string titulo = ((Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.titulo_alerta);
                    string mensaje = ((Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.alerta_cancelar_pedido);
                    string positivoBtn = ((Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.generico_cancelar);
                    string negativoBtn = ((Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.generico_aceptar);

                    EventHandler<DialogClickEventArgs> accionAceptar = (senderEvento, eEvento) =>
                    {
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).ClearBackStack();
                        AdministradorPedidos.Instance.sucursalAnteriorPickUp = null;
                        AdministradorPedidos.Instance.sucursalAnteriorOcurre = null;
                        AdministradorPedidos.Instance.direccionPaqueteriaAnterior = null;
                        AdministradorPedidos.Instance.direccionAnterior = null;

                        // Pay-later orders just pop everything. Otherwise the order-status list is
                        // cleared, the stack is popped with false, and FragmentConsultasPedidos
                        // replaces the content frame.
                        if (administradorPedidos.EsPagarDespues)
                        {
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                        }
                        else
                        {
                            AdministradorConsultaPedidos.Instance.ListaEstatusPedidos = null;
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(false);

                            FragmentTransaction fmt = ((Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction());
                            fmt.SetCustomAnimations(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out, Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
                            var cmPendientes = new FragmentConsultasPedidos();

                            // There is no AddToBackStack here, so back from the orders list does
                            // not return to this summary.
                            fmt.Replace(Resource.Id.container_frame, cmPendientes, "FragmentConsultasPedidos");
                            fmt.Commit();

                            string contComentarioPedidos = string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad")) ? "3" : AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad");
                            AppPreferences appPreferences = new AppPreferences(ZalvazoApp.ActividadActual as CatalogoActivity);

                            // Voice-message prompt counter. With a threshold of 3 and the prompt
                            // enabled, counts 0, 1 and 2 are incremented; at exactly 3 the dialog
                            // shows and the count resets to 0. If the prompt is disabled the count
                            // just keeps increasing.
                            if (appPreferences.MostrarMensajeVoz && appPreferences.NumeroPedidos == int.Parse(contComentarioPedidos))
                            {
                                appPreferences.NumeroPedidos = 0;
                                var dialogoMensajeVoz = new DialogoMensajeVoz((ZalvazoApp.ActividadActual) as CatalogoActivity, btnCancelarTarjeta, false, inflater);
                                dialogoMensajeVoz.MostrarMensajeVoz();
                            }
                            else
                            {
                                appPreferences.NumeroPedidos += 1;
                            }
                        }
                    };

                    EventHandler<DialogClickEventArgs> accionCancelar = (senderEvento, eEvento) =>
                    {
                        HabilitarBotones();
                    };

                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(titulo, mensaje, accionAceptar, accionCancelar, null, positivoBtn, negativoBtn);
                };
            }

            listaUdnCliente = administradorUsuarios.UsuarioActual.ListaUdns;

            // The Ocurre entry, with TipoEnvioId "3", is offered only when the current country
            // number is 2.
            if (AdministradorComun.Instance.PaisActualNumerico == 2)
            {
                listaPreferenciasEnvio.Add(new MetodoEntrega()
                {
                    Nombre = Resources.GetString(Resource.String.select_metodo_entrega_ocurre),
                    Tipo = FragmentSelectMetodoEntrega.TipoMetodoEntrega.Ocurre,
                    TipoEnvioId = "3",
                });
            }
            // Domicilio ("1") is inserted first when any of the user's codes equals either
            // call-center key parameter. Country 2 with a match gives [Domicilio, Ocurre], country
            // 1 with a match gives [Domicilio], and no match in country 1 leaves the spinner
            // empty.
            if (listaUdnCliente.Any(x => x.UDN == AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterNacional") || 
            x.UDN == AdministradorComun.Instance.ObtenerValorDeParametros("ClaveCallCenterInternacional")))
            {
                listaPreferenciasEnvio.Insert(0,
                new MetodoEntrega()
                {
                    Nombre = Resources.GetString(Resource.String.select_metodo_entrega_domicilio),
                    Tipo = FragmentSelectMetodoEntrega.TipoMetodoEntrega.Domicilio,
                    TipoEnvioId = "1",
                });
            }

            // The adapter wraps the same list instance, which keeps spinner positions and list
            // indices identical.
            _adapter = new AdapterMetodoEntrega(Activity, listaPreferenciasEnvio);
            spnUdns.Adapter = _adapter;
            // Selection handler. It writes the chosen TipoEnvioId into every TipoEnvioId
            // configuration parameter and then loads either an Ocurre branch or a home address.
            // Any exception is only logged.
            spnUdns.ItemSelected += async (sender, e) =>
            {

                try
                {
                    MetodoEntrega seleccionPreferenciaEnvio = listaPreferenciasEnvio[e.Position];
                    if (seleccionPreferenciaEnvio != null)
                    {
                        // Every parameter named TipoEnvioId gets the new value.
                        // ConsultarMetodoEnvio and CambiarDireccion later read the first one to
                        // decide which dialog or lookup to use.
                        foreach (var item in configuracion.Parametros.Where(x => x.Nombre == "TipoEnvioId"))
                        {
                            item.Valor = seleccionPreferenciaEnvio.TipoEnvioId;
                        }
                        administradorUsuarios.Configuracion = configuracion;

                        if (seleccionPreferenciaEnvio.Tipo == FragmentSelectMetodoEntrega.TipoMetodoEntrega.Ocurre)
                        {
                            administradorPedidos.TipoEntrega = Enumerados.TipoEntrega.Ocurre;

                            // A remembered Ocurre branch is reapplied directly, without reopening
                            // the branch dialog.
                            if (administradorPedidos.sucursalAnteriorOcurre != null)
                            {
                                await CambiarDireccionOcurre(administradorPedidos.sucursalAnteriorOcurre);
                            }
                            else
                            {
                                AbrirDialogoOcurre();
                            }
                        }
                        else
                        {
                            // Leaving Ocurre drops the remembered pickup, Ocurre and
                            // carrier-address state and both return flags, so only home delivery
                            // data remains.
                            administradorPedidos.regresarAInicioDesdePickUp = false;
                            AdministradorPedidos.Instance.regresarAInicio = false;
                            administradorPedidos.sucursalAnteriorPickUp = null;
                            administradorPedidos.sucursalAnteriorOcurre = null;
                            administradorPedidos.direccionPaqueteriaAnterior = null;
                            // First home selection: the customer's own domicile is remembered as
                            // direccionAnterior, and DomicilioEntrega is nulled.
                            // ConsultarMetodoEnvio then takes its configuration branch, reads the
                            // TipoEnvioId "1" just written, and calls consultarDireccion(1), which
                            // swaps in direccionAnterior.
                            if (administradorPedidos.direccionAnterior == null)
                            {
                                administradorPedidos.TipoEntrega = Enumerados.TipoEntrega.Domicilio;
                                AdministradorPedidos.Instance.TipoEntregaAnterior = Enumerados.TipoEntrega.Domicilio;

                                administradorPedidos.direccionAnterior = administradorUsuarios.UsuarioActual.Datos.DomicilioCliente;
                                administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega = null;
                                await ConsultarMetodoEnvio();
                            }
                            else
                            {
                                administradorPedidos.TipoEntrega = Enumerados.TipoEntrega.Domicilio;
                                AdministradorPedidos.Instance.TipoEntregaAnterior = Enumerados.TipoEntrega.Domicilio;

                                // Later home selections put the remembered address back as
                                // DomicilioEntrega. ConsultarMetodoEnvio then takes its first
                                // branch and calls consultarDireccion(1).
                                administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega = administradorPedidos.direccionAnterior;
                                await ConsultarMetodoEnvio();
                            }
                        }


                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("ERROR SELECCIONANDO TIPO DE ENVÍO");
                }
            }; ;
            // The spinner starts at the configured TipoEnvioId. When no entry matches,
            // FirstOrDefault gives null and IndexOf returns -1; any exception from SetSelection is
            // logged.
            if (configuracion != null)
            {
                var tipoEnvio = configuracion.Parametros.FirstOrDefault(x => x.Nombre == "TipoEnvioId");

                if (tipoEnvio != null)
                {
                    try
                    {
                        int index = listaPreferenciasEnvio.IndexOf(listaPreferenciasEnvio.FirstOrDefault(x => x.TipoEnvioId == tipoEnvio.Valor));
                        int aux = spnUdns.SelectedItemPosition;

                        spnUdns.SetSelection(index);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("ERROR ");
                    }
                }
            }
            else
            {
                // Without a configuration the spinner falls back to its first entry.
                spnUdns.SetSelection(0);

            }

            return view;
        }

        /// <summary>
        /// Nothing is written to the bundle. The checkout state lives in the singletons and
        /// survives there instead.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Chooses how to load the address. If a delivery address already exists, it always calls
        /// consultarDireccion(1). Otherwise a TipoEnvioId of "1" loads the address, any other value
        /// opens the Ocurre branch dialog, and a missing parameter or empty configuration loads the
        /// address.
        /// </summary>
        private async Task ConsultarMetodoEnvio()
        {
            try
            {
                {
                    if (administradorPedidos.PagoActual?.DireccionEnvio?.DomicilioEntrega != null &&
                        administradorPedidos.PagoActual?.DireccionEnvio?.DomicilioEntrega != null)
                    {
                        await consultarDireccion(1);
                    }
                    else
                    {
                        if (administradorUsuarios.Configuracion != null &&
                         administradorUsuarios.Configuracion.Parametros?.Count > 0)
                        {
                            var tipoEnvio =
                                administradorUsuarios?.Configuracion.Parametros.FirstOrDefault(x =>
                                    x.Nombre == "TipoEnvioId");

                            if (tipoEnvio != null)
                            {
                                if (tipoEnvio.Valor == "1")
                                {
                                    // tipoEnvio.Valor is "1" here, so this parses to 1, the same
                                    // as the other calls.
                                    await consultarDireccion(Int32.Parse(tipoEnvio.Valor));
                                }
                                else
                                {
                                    AbrirDialogoOcurre();
                                }

                            }
                            else
                            {
                                await consultarDireccion(1);
                            }

                        }
                        else
                        {
                            await consultarDireccion(1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en ConsultarMetodoEnvio: {ex.Message}");
            }
        }

        /// <summary>
        /// Loads and checks the delivery address. Offline, it offers retry or exit. Online, it
        /// fetches the client's shipping address, swaps in the remembered home address for type 1,
        /// and validates it. A complete address continues to carrier lookup; anything else opens
        /// the address dialog.
        /// </summary>
        private async Task consultarDireccion(int tipoEnvioId)
        {
            try
            {
                try
                {
                    if (!ValidateConexionInternet.internet)
                    {
                        // Retry re-enters this method with the same tipoEnvioId, so each offline
                        // failure shows the dialog again.
                        async void MostrarAceptar(object sender, DialogClickEventArgs e)
                        {
                            await consultarDireccion(tipoEnvioId);
                        }

                        void MostrarError(object sender, DialogClickEventArgs e)
                        {
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                        }

                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSinInternetConfirmar(MostrarAceptar, MostrarError);
                    }
                    else
                    {
                        var direccionEntrega = await administradorPedidos.ConsultarDireccionEnvioCliente();
                        if (direccionEntrega != null)
                        {
                            // For pickup the existing address, the branch's, is kept, and the
                            // fetched address is ignored.
                            administradorPedidos.PagoActual.DireccionEnvio = administradorPedidos.TipoEntrega != Enumerados.TipoEntrega.pickup ? direccionEntrega : administradorPedidos.PagoActual.DireccionEnvio;
                            if (tipoEnvioId == 1 && administradorPedidos.direccionAnterior != null)
                            {
                                // The remembered address's postal code is looked up to fill in its
                                // EstadoAlias. Then DireccionEnvio is replaced by a new object
                                // that holds only that address.
                                var consultarDireccion = await AdministradorUsuarios.Instance.ConsultarDireccionPorCodigoPostal(administradorPedidos.direccionAnterior.CodigoPostal);
                                if (consultarDireccion != null && consultarDireccion.EstatusProceso == EstatusProceso.Ok)
                                {
                                    // An empty CondadosPorEstado gives null here, and the next
                                    // line's NullReferenceException ends in the generic
                                    // support-message dialog.
                                    var direccionCliente = consultarDireccion.CondadosPorEstado.FirstOrDefault();

                                    administradorPedidos.direccionAnterior.EstadoAlias = direccionCliente.EstadoAlias;

                                    administradorPedidos.PagoActual.DireccionEnvio = new ConsultarDireccionEnvioClienteRespuestaDto
                                    {
                                        DomicilioEntrega = administradorPedidos.direccionAnterior

                                    };
                                }
                            }

                            DireccionDto domicilioEntregaDto = administradorPedidos.PagoActual?.DireccionEnvio?.DomicilioEntrega;

                            // An address is complete when street, city, postal code, neighborhood
                            // and state are non-empty. The house number is also required, except
                            // for pickup, where a branch address is used.
                            if (administradorPedidos.PagoActual?.DireccionEnvio?.DomicilioEntrega != null
                                                    && !string.IsNullOrEmpty(domicilioEntregaDto.Calle)
                                                    && !string.IsNullOrEmpty(domicilioEntregaDto.Ciudad)
                                                    && !string.IsNullOrEmpty(domicilioEntregaDto.CodigoPostal)
                                                    && !string.IsNullOrEmpty(domicilioEntregaDto.Colonia)
                                                    && !string.IsNullOrEmpty(domicilioEntregaDto.Estado)
                                                    && (administradorPedidos.TipoEntrega == Enumerados.TipoEntrega.pickup || !string.IsNullOrEmpty(domicilioEntregaDto.Numero)))
                            {
                                // Carriers are fetched and the order is generated first. Only then
                                // are the shipping type and address written onto the current
                                // order.
                                await consultarPaqueterias();

                                OrdenCompraDto ordenCompra = administradorPedidos.PagoActual.OrdenCompra == null
                                    ? new OrdenCompraDto()
                                    : administradorPedidos.PagoActual.OrdenCompra.OrdenCompra;
                                ordenCompra.TipoEnvioId = tipoEnvioId;
                                ordenCompra.DireccionEnvioDetalle =
                                administradorPedidos.PagoActual?.DireccionEnvio?.DomicilioEntrega;
                            }
                            else
                            {
                                AbrirDialogoDireccion();
                            }
                        }
                        else
                        {
                            AbrirDialogoDireccion();
                        }
                    }
                }
                catch (ExcepcionLocal ex)
                {
                    // ExcepcionLocal shows the server's UltimoMensajeError, while any other
                    // exception shows the generic support message. Both end in
                    // realizarAccionExcepcion.
                    realizarAccionExcepcion(ex, AdministradorPedidos.UltimoMensajeError, nameof(consultarDireccion));
                }
                catch (Exception ex)
                {
                    string mensaje = ((Context)(Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.error_mensaje_generico_con_soporte);
                    realizarAccionExcepcion(ex, mensaje, nameof(consultarDireccion));
                }
            }
            catch (Exception ex)
            {
                // The outer catch logs failures raised inside the inner error handling itself.
                Console.WriteLine($"Error en PagoTarjetaFragment -> consultarDireccion: {ex.Message}");
            }
        }

        /// <summary>
        /// Regenerates the order totals. Offline, it offers retry or exit. It only calls the server
        /// when no payment is in process and PagoPaypalCancelado is true; otherwise it just
        /// refreshes the screen and re-enables the buttons.
        /// </summary>
        private async Task generarOrdenCompra()
        {
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    EventHandler<DialogClickEventArgs> accionReintentar = async (sender, e) =>
                    {
                        await generarOrdenCompra();
                    };

                    EventHandler<DialogClickEventArgs> accionCancelar = (sender, e) =>
                    {
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                    };

                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSinInternetConfirmar(accionReintentar, accionCancelar);
                }
                else
                {
                    if (!AdministradorComun.Instance.PagoEnProceso && ZalvazoApp.PagoPaypalCancelado)
                    {
                        // UdnCliente is read before the call and written back afterwards, so
                        // whatever GenerarOrdenCompra leaves in it does not persist.
                        string udn = administradorUsuarios.UsuarioActual.UdnCliente;
                        var generarOrdenCompra = await administradorPedidos.GenerarOrdenCompra();

                        administradorUsuarios.UsuarioActual.UdnCliente = udn;

                        if (generarOrdenCompra != null)
                        {
                            // The server response replaces the whole order at 744. The shipping
                            // type, branch name, branch id and delivery address of the previous
                            // order are first copied into the new one so they are kept.
                            OrdenCompraDto ordenCompraOcurre = null;
                            if (administradorPedidos.PagoActual.OrdenCompra != null)
                            {
                                {
                                    if (administradorPedidos.PagoActual.OrdenCompra.OrdenCompra != null)
                                    {
                                        ordenCompraOcurre = administradorPedidos.PagoActual.OrdenCompra.OrdenCompra;
                                        generarOrdenCompra.OrdenCompra.TipoEnvioId = ordenCompraOcurre.TipoEnvioId;
                                        generarOrdenCompra.OrdenCompra.SucursalEnvio = ordenCompraOcurre.SucursalEnvio;
                                        generarOrdenCompra.OrdenCompra.SucursalEnvioId = ordenCompraOcurre.SucursalEnvioId;

                                        generarOrdenCompra.OrdenCompra.DireccionEnvioDetalle =
                                        administradorPedidos.PagoActual?.DireccionEnvio?.DomicilioEntrega;
                                    }
                                }

                            }
                            administradorPedidos.PagoActual.OrdenCompra = generarOrdenCompra;

                            // Runs only after the new order is stored, because
                            // actualizarInformacion reads every amount from
                            // PagoActual.OrdenCompra.
                            actualizarInformacion();
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                            {
                                throw new ExcepcionLocal();
                            }

                            throw new Exception();
                        }
                    }
                    else
                    {
                        actualizarInformacion();
                        HabilitarBotones();
                    }
                }
            }
            catch (ExcepcionLocal ex)
            {
                // Progress is hidden again after the error dialog is shown, because
                // realizarAccionExcepcion is not the only place that shows progress.
                realizarAccionExcepcion(ex, AdministradorPedidos.UltimoMensajeError, nameof(generarOrdenCompra));
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
            catch (Exception ex)
            {
                string mensaje = ((Context)(Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.error_mensaje_generico_con_soporte);
                realizarAccionExcepcion(ex, mensaje, nameof(generarOrdenCompra));
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Writes PagoActual into the views. For Ocurre with a remembered branch it first restores
        /// that branch's address and name. It then builds the address line, shows the branch for
        /// pickup or Ocurre, selects the first carrier, formats every amount and wires the
        /// promotion breakdown.
        /// </summary>
        private void actualizarInformacion()
        {
            try
            {
                if (administradorPedidos.TipoEntrega == Enumerados.TipoEntrega.Ocurre && administradorPedidos.sucursalAnteriorOcurre != null)
                {
                    administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega = administradorPedidos.direccionPaqueteriaAnterior;
                    administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.SucursalEnvio = administradorPedidos.sucursalAnteriorOcurre.Nombre;
                }

                DireccionDto direccionEnvioCliente = administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega;
                // The address line is built from its parts. Calle "Norte", Numero "5",
                // NumeroInterior "2", Colonia "Centro", CodigoPostal "12345", Ciudad "A", Estado
                // "B" gives "Norte 5 Int. 2 Centro 12345 A B"; an empty or null NumeroInterior
                // drops the " Int. " part.
                var direccion = $@"{direccionEnvioCliente.Calle ?? ""} {direccionEnvioCliente.Numero ?? ""}" +
                        $"{(direccionEnvioCliente.NumeroInterior == null ? "" : (direccionEnvioCliente.NumeroInterior.Length > 0 ? " Int. " + direccionEnvioCliente.NumeroInterior : ""))} " +
                        $@"{direccionEnvioCliente.Colonia ?? ""} {direccionEnvioCliente.CodigoPostal ?? ""} {direccionEnvioCliente.Ciudad ?? ""}" +
                        $@" {direccionEnvioCliente.Estado ?? ""}";

                tvDireccion.Text = direccion;

                if(administradorPedidos.TipoEntrega == Enumerados.TipoEntrega.pickup || administradorPedidos.TipoEntrega == Enumerados.TipoEntrega.Ocurre)
                {
                    tvNombreSucursal.Text = administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.SucursalEnvio;
                    tvNombreSucursal.Visibility = ViewStates.Visible;
                }
                else
                {
                    tvNombreSucursal.Text = "";
                    tvNombreSucursal.Visibility = ViewStates.Gone;
                }

                // The selection is reset to the first carrier on every refresh.
                // ObtenerPaqueteriaSeleccionada therefore sets its chosen carrier again after
                // generarOrdenCompra returns.
                if (administradorPedidos.PagoActual.Paqueteria.Paqueterias.Count > 0)
                {
                    administradorPedidos.PagoActual.PaqueteriaSeleccionada =
                        administradorPedidos.PagoActual.Paqueteria.Paqueterias.FirstOrDefault();
                    tvPaqueteriaActual.Text =
                        administradorPedidos.PagoActual.PaqueteriaSeleccionada.Nombre;

                    tvPagoPaqueteria.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.PaqueteriaSeleccionada.Costo.ToString());
                }
                else
                {
                    // With no carriers, as in the pickup case built in consultarPaqueterias, the
                    // label reads "Pick Up" at a formatted zero cost.
                    tvPaqueteriaActual.Text = "Pick Up";
                    tvPagoPaqueteria.Text = UtileriasDeTexto.FormatoDePrecio("0.0");
                }

                tvNumArticulos.Text = AdministradorPedidos.Instance.CantidadTotal.ToString();
                tvSubTotal.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.Importe.ToString());
                tvCargosServicio.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.CargosServicio.ToString());
                // The balance shown is the sum of the offer balance and the current balance, for
                // example 50 + 25 formatted as 75.
                tvSaldosFavor.Text = UtileriasDeTexto.FormatoDePrecio((administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.ImporteSaldoFavorOferta
                    + administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.ImporteSaldoFavorVigente).ToString());
                tvEnvioPago.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.CostoFlete.ToString());
                tvImpuesto.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.Tax.ToString());
                tvTotalPagar.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());

                lblDescCliente.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalImporteDescuentoEscalera.ToString());
                lblDescPromo.Text = UtileriasDeTexto.FormatoDePrecio(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalImporteDescuentoPromocion.ToString());

                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                // When promotions apply, the label is drawn underlined and red and becomes
                // clickable. Removing the handler before adding it keeps repeated refreshes from
                // stacking several handlers.
                if (administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.TotalImporteDescuentoPromocion > 0)
                {
                    lblDescPromo.PaintFlags = PaintFlags.UnderlineText; // establece la propiedad
                    lblDescPromo.SetTextColor(Color.Red);
                    // Agregamos un click y un dialogo si es que las promociones aplicadas en la orden de compra son mayores a 0
                    lblDescPromo.Click -= mostrarPromociones;
                    lblDescPromo.Click += mostrarPromociones;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en PagoTarjetFragment -> actualizarInformacion: {ex.Message}");
            }
        }

        /// <summary>
        /// Opens the breakdown dialog for the promotions of the current order.
        /// </summary>
        private void mostrarPromociones(object sender, EventArgs e)
        {
            CrearDialogoPromo(administradorPedidos.PagoActual.OrdenCompra.OrdenCompra.DesglosePromociones);
        }

        #region EVENTOS

        /// <summary>
        /// Re-enables both buttons each time the fragment starts. The null checks cover the time
        /// before OnCreateView has bound them.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            if (btnAceptarTarjeta != null)
            {
                btnAceptarTarjeta.Enabled = true;
            }
            if (btnCancelarTarjeta != null)
            {
                btnCancelarTarjeta.Enabled = true;
            }

        }

        /// <summary>
        /// Also attached to the habilitarBotones event, so other screens can unlock this screen's
        /// buttons.
        /// </summary>
        public void HabilitarBotones()
        {
            try
            {
                btnAceptarTarjeta.Enabled = true;
                btnCancelarTarjeta.Enabled = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en PagoTarjetaFragment -> HanilitarBotones: {ex.Message}");
            }
        }

        /// <summary>
        /// Handles a carrier chosen elsewhere. It stores the carrier, regenerates the order, and
        /// updates the carrier label and cost on the UI thread. A null carrier is ignored.
        /// </summary>
        public void ObtenerPaqueteriaSeleccionada(PaqueteriaDto paqueteria)
        {
            try
            {
                if (paqueteria != null)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    administradorPedidos.PagoActual.PaqueteriaSeleccionada = paqueteria;
                    generarOrdenCompra().ContinueWith(x =>
                    {
                        // Set again because generarOrdenCompra runs actualizarInformacion, which
                        // resets PaqueteriaSeleccionada to the first carrier.
                        administradorPedidos.PagoActual.PaqueteriaSeleccionada = paqueteria;
                        (Activity ?? ZalvazoApp.ActividadActual).RunOnUiThread(() =>
                        {
                            // For pickup the label stays "Pick Up" regardless of the stored
                            // carrier's name.
                            tvPaqueteriaActual.Text = administradorPedidos.TipoEntrega != Enumerados.TipoEntrega.pickup ? administradorPedidos.PagoActual.PaqueteriaSeleccionada.Nombre : "Pick Up";
                            tvPagoPaqueteria.Text = administradorPedidos.PagoActual.PaqueteriaSeleccionada.Costo.ToString();
                            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                        });
                    });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en PagoTarjetaFragment -> ObtenerPaqueteriaSeleccionada: {ex.Message}");
            }
        }

        /// <summary>
        /// Reloads carriers, which regenerates the order, with progress shown. The continuation
        /// hides progress whether or not the load succeeded.
        /// </summary>
        public void RecargarDireccion()
        {
            try
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                consultarPaqueterias().ContinueWith(x =>
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en PagoTarjetaFragment -> RecargarDireccion: {ex.Message}");
            }
        }

        /// <summary>
        /// Opens the right address picker. With no configuration, an empty parameter list, a
        /// missing TipoEnvioId or a value of "1" it opens the home-address dialog; any other value
        /// opens the Ocurre branch dialog.
        /// </summary>
        private void CambiarDireccion()
        {
            try
            {
                if (administradorUsuarios.Configuracion == null ||
                administradorUsuarios.Configuracion.Parametros?.Count == 0)
                {
                    AbrirDialogoDireccion();
                }
                else
                {

                    var tipoEnvio =
                                    administradorUsuarios?.Configuracion.Parametros.FirstOrDefault(x =>
                                        x.Nombre == "TipoEnvioId");

                    if (tipoEnvio != null)
                    {
                        if (tipoEnvio.Valor == "1")
                        {
                            AbrirDialogoDireccion();
                        }
                        else
                        {
                            AbrirDialogoOcurre();
                        }

                    }
                    else
                    {
                        AbrirDialogoDireccion();
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en PagoTarjetaFragment -> abrirDialogoDireccion: {ex.Message}");
            }

        }
        /// <summary>
        /// Shows the non-cancelable address dialog, titled from resources. The custom style is
        /// applied only above API level 19.
        /// </summary>
        private void AbrirDialogoDireccion()
        {
            try
            {
                FragmentTransaction fm1 = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                var mdcEditDireccion = new DialogoSeleccionarDireccion(((Context)(Activity ?? ZalvazoApp.ActividadActual)).Resources.GetString(Resource.String.dialogo_titulo_select_direccion));
                mdcEditDireccion.Cancelable = false;
                if ((int)Android.OS.Build.VERSION.SdkInt > 19)
                {
                    mdcEditDireccion.SetStyle(16974395, 16974395);
                }
                mdcEditDireccion.Show(fm1, DialogoSeleccionarDireccion.TAG);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en PagoTarjetaFragment -> AbrirDialogoDireccion: " + ex.Message);
            }
        }

        /// <summary>
        /// Shows the non-cancelable Ocurre branch dialog and passes it this fragment. Progress is
        /// hidden first, and the dialog reuses the address dialog's tag.
        /// </summary>
        private void AbrirDialogoOcurre()
        {
            try
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                FragmentTransaction fm1 = ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SupportFragmentManager.BeginTransaction();
                DialogoSeleccionSucursalOcurre mdcEditDireccion = new DialogoSeleccionSucursalOcurre(this);
                mdcEditDireccion.Cancelable = false;

                if ((int)Android.OS.Build.VERSION.SdkInt > 19)
                {
                    mdcEditDireccion.SetStyle(16974395, 16974395);
                }
                mdcEditDireccion.Show(fm1, DialogoSeleccionarDireccion.TAG);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en PagoTarjetaFragment -> AbrirDialogoDireccion: {ex.Message}");
            }
        }

        /// <summary>
        /// Shared error reporting: it logs the method name and message, hides progress, and shows a
        /// one-button notice. Acknowledging it pops the whole stack unless errorPaypal is set.
        /// </summary>
        private void realizarAccionExcepcion(Exception ex, string mensaje, string metodo)
        {
            Console.WriteLine($"Error en PagoTarjetFragment -> {metodo}: {ex.Message}");
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            string titulo = ((Context)(Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.aviso_titulo);

            EventHandler<DialogClickEventArgs> accionAceptar = (sender, e) =>
            {
                if (ZalvazoApp.errorPaypal == false)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                }
            };
            string negativoBtn = ((Context)(Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.generico_aceptar);


            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(titulo, mensaje, accionAceptar, null, null, negativoBtn);
        }

        /// <summary>
        /// Sets the action bar title only when hosted in a BaseDrawerActivity.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (Activity is BaseDrawerActivity)
            {
                var baseActivity = Activity as BaseDrawerActivity;

                baseActivity.SetActionBarTitle(Resource.String.generico_pagar);
            }
        }

        /// <summary>
        /// Fetches carriers for the current postal code and then regenerates the order. Users with
        /// EsCCN or PaisCliente 1 use the Mexico lookup, and users with EsCCI or PaisCliente 2 use
        /// the USA lookup, checked in that order. A null result triggers one retry, and an empty
        /// result asks the user to change the address or leave.
        /// </summary>
        private async Task consultarPaqueterias()
        {
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    async void accionReintentar(object sender, DialogClickEventArgs e)
                    {
                        await consultarPaqueterias();
                    }

                    void accionCancelar(object sender, DialogClickEventArgs e)
                    {
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                    }

                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSinInternetConfirmar(accionReintentar, accionCancelar);
                }
                else
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    ConsultarPaqueteriaRespuestaDto consultarPaqueteria = null;
                    // UdnCliente is switched to the call-center key only for this call. The
                    // finally block restores the saved value even if the lookup throws.
                    if (administradorUsuarios.EsCCN || administradorUsuarios.UsuarioActual.PaisCliente == 1)
                    {
                        var auxUdn = administradorUsuarios.UsuarioActual.UdnCliente;
                        if (auxUdn != administradorComun.ObtenerValorDeParametros("ClaveCallCenterNacional"))
                        {
                            administradorUsuarios.UsuarioActual.UdnCliente = administradorComun.ObtenerValorDeParametros("ClaveCallCenterNacional");

                        }
                        try
                        {
                            // The Mexico lookup takes the payment total, the order's carrier
                            // quantity and the delivery postal code.
                            consultarPaqueteria = await administradorPedidos.ConsultarPaqueteriasMex(administradorPedidos.PagoActual.Total, administradorPedidos.PedidoActual.CantidadTotalParaPaqueteria, administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega.CodigoPostal);
                        }
                        finally
                        {
                            administradorUsuarios.UsuarioActual.UdnCliente = auxUdn;
                        }
                        auxUdn = null;
                    }
                    else if (administradorUsuarios.EsCCI || administradorUsuarios.UsuarioActual.PaisCliente == 2)
                    {
                        var auxUdn = administradorUsuarios.UsuarioActual.UdnCliente;
                        if (auxUdn != administradorComun.ObtenerValorDeParametros("ClaveCallCenterInternacional"))
                        {
                            administradorUsuarios.UsuarioActual.UdnCliente = administradorComun.ObtenerValorDeParametros("ClaveCallCenterInternacional");

                        }
                        try
                        {
                            // The USA lookup takes the postal code and the pre-tax total instead.
                            consultarPaqueteria = await administradorPedidos.ConsultarPaqueteriasUSA(administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega.CodigoPostal, administradorPedidos.TotalNoTax);
                        }
                        finally
                        {
                            administradorUsuarios.UsuarioActual.UdnCliente = auxUdn;
                        }
                        auxUdn = null;
                    }

                    if (consultarPaqueteria != null)
                    {
                        // Pickup ignores the returned carriers and stores an empty list with a
                        // zero-cost, unnamed selection. actualizarInformacion then shows "Pick Up"
                        // at zero.
                        if (administradorPedidos.TipoEntrega == Enumerados.TipoEntrega.pickup)
                        {
                            administradorPedidos.PagoActual.Paqueteria = new ConsultarPaqueteriaRespuestaDto
                            {
                                EstatusProceso = EstatusProceso.Ok,
                                MensajeProceso = "",
                                Paqueterias = new List<PaqueteriaDto>()
                            };

                            administradorPedidos.PagoActual.PaqueteriaSeleccionada = new PaqueteriaDto
                            {
                                Clave = 0,
                                Costo = 0,
                                Nombre = "",

                            };

                            await generarOrdenCompra();
                        }
                        else
                        {
                            if (consultarPaqueteria != null &&
                         consultarPaqueteria.Paqueterias?.Count > 0)
                            {
                                administradorPedidos.PagoActual.Paqueteria = consultarPaqueteria;
                                // The first returned carrier becomes the default selection before
                                // the order is regenerated.
                                administradorPedidos.PagoActual.PaqueteriaSeleccionada = consultarPaqueteria.Paqueterias[0];
                                await generarOrdenCompra();
                            }
                            else
                            {
                                // No carriers for this address: the dialog shows the server's
                                // MensajeProceso. Its first button opens an address picker through
                                // CambiarDireccion, and the other pops the stack.
                                string titulo = ((Context)(Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.aviso_titulo);
                                string negativoBtn = ((Context)(Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.generico_aceptar);
                                string positivoBtn = ((Context)(Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.generico_cancelar);
                                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                EventHandler<DialogClickEventArgs> accionAceptar = (sender, e) => { CambiarDireccion(); };
                                EventHandler<DialogClickEventArgs> accionCancelar = (sender, e) =>
                                {
                                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                                };

                                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(titulo, consultarPaqueteria?.MensajeProceso, accionAceptar, accionCancelar, null, negativoBtn, positivoBtn);
                            }
                        }
                    }
                    else
                    {
                        // The retry decides only by EsCCN or EsCCI and does not switch UdnCliente.
                        // A user matched above only by PaisCliente therefore gets no retry and
                        // falls through to the throw at 1183.
                        ConsultarPaqueteriaRespuestaDto consultarPaqueteriaReintento = null;
                        if (administradorUsuarios.EsCCN)
                        {
                            consultarPaqueteriaReintento = await administradorPedidos.ConsultarPaqueteriasMex(administradorPedidos.PagoActual.Total, administradorPedidos.PedidoActual.CantidadTotalParaPaqueteria, administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega.CodigoPostal);
                        }
                        else if (administradorUsuarios.EsCCI)
                        {
                            consultarPaqueteriaReintento = await administradorPedidos.ConsultarPaqueteriasUSA(administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega.CodigoPostal, administradorPedidos.TotalNoTax);
                        }

                        if (consultarPaqueteriaReintento != null)
                        {
                            if (consultarPaqueteriaReintento != null &&
                                consultarPaqueteriaReintento.Paqueterias?.Count > 0)
                            {
                                administradorPedidos.PagoActual.Paqueteria = consultarPaqueteriaReintento;
                                administradorPedidos.PagoActual.PaqueteriaSeleccionada = consultarPaqueteriaReintento.Paqueterias[0];
                                await generarOrdenCompra();
                            }
                            else
                            {
                                string titulo = ((Context)(Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.aviso_titulo);
                                string negativoBtn = ((Context)(Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.generico_aceptar);
                                string positivoBtn = ((Context)(Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.generico_cancelar);
                                EventHandler<DialogClickEventArgs> accionAceptar = (sender, e) => { CambiarDireccion(); };
                                EventHandler<DialogClickEventArgs> accionCancelar = (sender, e) =>
                                {
                                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).PopAll(true);
                                };

                                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoGenerico(titulo, consultarPaqueteriaReintento?.MensajeProceso, accionAceptar, accionCancelar, null, negativoBtn, positivoBtn);
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                            {
                                throw new ExcepcionLocal();
                            }

                            throw new Exception();
                        }
                    }

                    // Reached on every path that does not throw, including after the no-carrier
                    // dialog.
                    HabilitarBotones();
                }
            }
            catch (ExcepcionLocal ex)
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                realizarAccionExcepcion(ex, AdministradorPedidos.UltimoMensajeError, nameof(consultarPaqueterias));
            }
            catch (Exception ex)
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                string mensaje = ((Context)(Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).Resources.GetString(Resource.String.error_mensaje_generico_con_soporte);
                realizarAccionExcepcion(ex, mensaje, nameof(consultarPaqueterias));
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Hides progress so a destroyed fragment does not leave the indicator on the hosting
        /// activity.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
        }
        /// <summary>
        /// Unsubscribes from the singleton events so they stop calling into this fragment's old
        /// views. The stored action is nulled after use, so a second call does nothing.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            administradorPedidos.RecargarInformacionPedido -= RecargarDireccion;
            desuscribirRecargarInformacionPedido?.Invoke();
            desuscribirRecargarInformacionPedido = null;
            administradorPedidos.SeleccionarPaqueteria -= ObtenerPaqueteriaSeleccionada;
            administradorPedidos.habilitarBotones -= HabilitarBotones;
            HabilitarBotones();

        }
        #endregion Eventos


        /// <summary>
        /// Applies an Ocurre branch as the delivery address. It looks up the postal code for
        /// EstadoAlias, builds the address from the branch, and writes type 3, the branch name and
        /// the address into the order, creating the order if needed. It then refreshes the screen
        /// and returns true even when an error was logged.
        /// </summary>
        private async Task<bool> CambiarDireccionOcurre(SucursalOcurreDto sucursal)
        {
            try
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                var direccion = await AdministradorUsuarios.Instance.
                    ConsultarDireccionPorCodigoPostal(sucursal.CodigoPostal);

                // A null lookup result or an empty county list makes this or the next line throw.
                // The catch logs the error and the order is left unchanged.
                var codigoPostal = direccion.CondadosPorEstado.FirstOrDefault();
                var direccionEnvioDto = new DireccionDto()
                {
                    CodigoPostal = sucursal.CodigoPostal,
                    Calle = sucursal.Calle,
                    Ciudad = sucursal.Ciudad,
                    Estado = sucursal.Estado,
                    IsDireccionDefault = false,
                    ClavePais = AdministradorComun.Instance.PaisActualNumerico,
                    EstadoAlias = codigoPostal.EstadoAlias
                };

                administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega = direccionEnvioDto;

                OrdenCompraDto ordenCompraOcurre = null;
                if (AdministradorPedidos.Instance.PagoActual.OrdenCompra != null
                    && null != AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra)
                {
                    ordenCompraOcurre = AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra;
                }
                else
                {
                    // With no order yet, an empty response container is created. The new
                    // OrdenCompraDto is attached to it at 1269.
                    AdministradorPedidos.Instance.PagoActual.OrdenCompra = new GenerarOrdenCompraRespuestaDto();
                    ordenCompraOcurre = new OrdenCompraDto();
                }
                // TipoEnvioId 3 is the same value as the spinner's Ocurre entry.
                ordenCompraOcurre.TipoEnvioId = 3;
                ordenCompraOcurre.SucursalEnvio = sucursal.Nombre;
                ordenCompraOcurre.DireccionEnvioDetalle = direccionEnvioDto;

                AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra = ordenCompraOcurre;

                AdministradorPedidos.Instance.TipoEntregaAnterior = Enumerados.TipoEntrega.Ocurre;
                administradorPedidos.regresarAInicioDesdePickUp = false;
                administradorPedidos.regresarAInicio = false;
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                actualizarInformacion();

            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en DialogoSeleccionOcurre -> CambiarDireccion{ex.Message}");
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }

            return true;
        }

        /// <summary>
        /// Applies a pickup branch: it copies the branch's full address, sets the delivery type to
        /// pickup, and writes type 4, the branch name, a formatted address string and a padded
        /// branch id into the existing order. It then refreshes the screen.
        /// </summary>
        private bool CambiarDireccionPickUp(SucursalesPorCiudadDto sucursal)
        {
            try
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                DireccionDto direccion = new DireccionDto
                {
                    CodigoPostal = sucursal.Direccion.CodigoPostal,
                    Calle = sucursal.Direccion.Calle,
                    Ciudad = sucursal.Direccion.Ciudad,
                    Estado = sucursal.Direccion.Estado,
                    IsDireccionDefault = false,
                    ClaveCiudad = sucursal.Direccion.ClaveCiudad,
                    ClaveColonia = sucursal.Direccion.ClaveColonia,
                    ClaveEstado = sucursal.Direccion.ClaveEstado,
                    ClavePais = sucursal.Direccion.ClavePais,
                    Colonia = sucursal.Direccion.Colonia,
                    Numero = sucursal.Direccion.Numero,
                    NumeroInterior = sucursal.Direccion.NumeroInterior,
                    EstadoAlias = sucursal.Direccion.EstadoAlias,
                    Referencia = sucursal.Direccion.Referencia
                };

                administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega = direccion;

                administradorPedidos.TipoEntrega = Enumerados.TipoEntrega.pickup;
                administradorPedidos.TipoEntregaAnterior = Enumerados.TipoEntrega.pickup;

                string id = $"{sucursal.Id}";
                // Left-pads the branch id with zeros to at least four characters: Id 7 becomes
                // "0007", and 12345 stays "12345".
                while (id.Count() < 4)
                {
                    id = "0" + id;
                }
                // There is no null check here. If no order exists yet the access throws, the catch
                // logs it, and nothing else is updated.
                var ordenccompra = administradorPedidos.PagoActual.OrdenCompra.OrdenCompra;
                // Builds a single-line address such as "Norte 5, Centro. A, B 12345".
                ordenccompra.DireccionEnvio = $"{direccion.Calle} {direccion.Numero}, {direccion.Colonia}. {direccion.Ciudad}, {direccion.Estado} {direccion.CodigoPostal}";
                ordenccompra.TipoEnvioId = 4;
                ordenccompra.SucursalEnvio = sucursal.Nombre;
                ordenccompra.DireccionEnvioDetalle = direccion;
                ordenccompra.SucursalEnvioId = id;
                administradorPedidos.PagoActual.OrdenCompra.OrdenCompra = ordenccompra;
                administradorPedidos.PagoActual.DireccionEnvio.DomicilioEntrega = direccion;

                actualizarInformacion();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en DialogoSeleccionOcurre -> CambiarDireccion" + ex.Message);

            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }

            return true;
        }

        /// <summary>
        /// Builds a transparent, untitled dialog that lists the applied promotions in a vertical
        /// RecyclerView, with a close button.
        /// </summary>
        public void CrearDialogoPromo(List<PromocionAplicadaDto> promociones)
        {
            Android.App.Dialog dialog = new Android.App.Dialog(Activity);
            dialog.RequestWindowFeature((int)Android.Views.WindowFeatures.NoTitle);
            dialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent));
            dialog.SetContentView(Resource.Layout.CrearTriangulacion);
            TextView montoDescuento = dialog.FindViewById<TextView>(Resource.Id.tv_tituloCrearCategoria);
            RecyclerView recyclerView = dialog.FindViewById<RecyclerView>(Resource.Id.recycler_clasificacion);
            FloatingActionButton btnCerrar = dialog.FindViewById<FloatingActionButton>(Resource.Id.fabCerrarDialogoFraganciaPreferida);
            var adapter = new PromocionAdapter(promociones);
            var mLayoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
            recyclerView.SetLayoutManager(mLayoutManager);
            recyclerView.SetAdapter(adapter);
            // The header amount sums ImporteDescuento over the first promotion's details only.
            // Promotions with details 10 and 5, then 20, show 15; an empty list shows the numeric
            // default of zero.
            montoDescuento.Text = UtileriasDeTexto.FormatoDePrecio(promociones.Select(x => x.ListaDetallePromociones.Sum(y => y.ImporteDescuento)).FirstOrDefault().ToString());

            btnCerrar.Click += (s, e) =>
            {
                dialog.Dismiss();
            };

            dialog.Show();
        }

        /// <summary>
        /// Moves the spinner to its first entry. If that changes the selection, the ItemSelected
        /// handler runs and reloads the delivery data.
        /// </summary>
        public void ActualizarSpinnerUdns()
        {
            spnUdns.SetSelection(0);
        }
    }
}
