/*
 * Bridges a card-payment web page to the native order flow: the page calls ConfirmarPago with a
 * JSON payment result, or Cancelar, and the class turns that into an order confirmation and a
 * summary screen. ConfirmarPago parses the payload and, for an accepted authorization key, runs
 * generarFolio on the UI thread, which calls confirmarPedido; on failure it falls back to
 * verificarPagoBanorte for Banorte payments or goes straight to the summary for pay-later.
 * confirmarPedido submits the order through AdministradorPedidos and ends in mostrarResumenPago,
 * which picks the dialog or fragment to show. The steps share state through AdministradorPedidos,
 * ZalvazoApp.ActividadActual and the static FragmentPagoTarjetaWeb.FormaPago, and each network
 * step offers a retry dialog when there is no connection.
 */
using Android.Content;
using Android.Webkit;
using NorvaTor.Core;
using NorvaTor.Core.Datos;
using static NorvaTor.Core.Datos.DocumentoBancosDto;
using static NorvaTor.Core.Datos.DocumentoMensualidades;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using Android.App;
using Android.Graphics;
using Android.Views;
using AndroidX.Fragment.App;
using Java.Interop;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyvoMex.BolsaCompra.Pedido.Pago.Tarjeta.Contenedores
{
    /// <summary>
    /// Extends Java.Lang.Object so an instance can be registered with a WebView as a JavaScript
    /// interface; members marked with both [JavascriptInterface] and [Export] are the ones the page
    /// can call.
    /// </summary>
    class MyJSInterface : Java.Lang.Object
    {
        Context context;
        /// <summary>
        /// Used only to parse the payload in ConfirmarPago: ISO dates are read as local DateTime
        /// values, embedded type names are honored where present, and reference ids are preserved.
        /// </summary>
        JsonSerializerSettings serializationSettings = new JsonSerializerSettings
        {
            DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat,
            DateParseHandling = Newtonsoft.Json.DateParseHandling.DateTime,
            DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Local,
            DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include,
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto,
            PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects,
            ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };


        public MyJSInterface(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Called from page script, which Android runs on a WebView background thread rather than
        /// the UI thread; that is why every UI step below goes through RunOnUiThread. Being async
        /// void, nothing awaits it, and its own catch handles failures.
        /// </summary>
        [JavascriptInterface]
        [Export]
        public async void ConfirmarPago(string json)
        {
            EstructuraPago obj = null;
            RespuestaDto respuestaServicio = new RespuestaDto();

            try
            {
                // An empty payload yields null and malformed JSON throws; either way control ends
                // in the catch, the null case through the obj dereference two lines below.
                obj = JsonConvert.DeserializeObject<EstructuraPago>(json, serializationSettings);
                // In a development configuration the key is forced to "1234", which matches no
                // failure case and so reaches the success branch; otherwise the page's key is
                // used.
                string clave = ConfiguracionLocal.Instance.Configuracion.EsDesarrollo ? "1234" : obj?.ClaveAutorizacion;

                respuestaServicio.CodigoAutorizacion = obj.ClaveAutorizacion;
                respuestaServicio.Mensaje = obj.Mensaje;

                // The four listed keys are treated as failures by throwing into the catch; any
                // other key counts as accepted.
                switch (clave)
                {
                    case "00":
                        throw new Exception();
                    case "01":
                        throw new Exception();
                    case "-1":
                        throw new Exception();
                    case "ERROR":
                        throw new Exception();
                    default:
                        respuestaServicio.Clave = 1;
                        respuestaServicio.RequiereRevisionManual = false;

                        // For Banorte, the installment plan, bank and card brand chosen on the
                        // page are stored in AdministradorPedidos before the order is confirmed;
                        // any brand other than "VISA" becomes Mastercard.
                        if (FragmentPagoTarjetaWeb.FormaPago == TipoPago.Banorte)
                        {
                            AdministradorPedidos.Instance.MensualidadActual = obj.Mensualidad;
                            AdministradorPedidos.Instance.BancoActual = obj.Banco;
                            AdministradorPedidos.Instance.TarjetaSeleccionada = obj.TipoTarjeta == "VISA" ? TipoTarjeta.Visa : TipoTarjeta.Mastercard; // Se le asigna el tipo de la tarjeta ya que al ser vacio se marcaba error
                        }


                        // An empty or null key, reachable only outside development mode, is a
                        // failure too. A non-empty one starts folio generation on the UI thread
                        // with the progress indicator shown; the lambda is not awaited, so
                        // ConfirmarPago returns before the order is confirmed.
                        if (!string.IsNullOrEmpty(clave))
                        {
                            (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(async () =>
                            {
                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                                await generarFolio(respuestaServicio, obj);
                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                return;
                            });
                        }
                        else
                        {
                            throw new Exception();
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                // Failures branch on the payment form: Banorte asks the bank service whether the
                // payment went through, pay-later goes straight to the summary with the page's
                // message, and any other form is only logged.
                Console.WriteLine($"Error en ConfirmacionTarjetaFragment -> generarPagoMexico: { ex.Message }");
                if (FragmentPagoTarjetaWeb.FormaPago == TipoPago.Banorte)
                {
                    await verificarPagoBanorte(obj);
                }
                else if (FragmentPagoTarjetaWeb.FormaPago == TipoPago.PagarDespues)
                {

                    (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(() =>
                    {
                        mostrarResumenPago(respuestaServicio, respuestaServicio.Mensaje);
                    });
                }

            }
        }

        /// <summary>
        /// Asks the user to confirm leaving the payment. Confirming clears the back stack and,
        /// unless the order is pay-later, replaces the catalog frame with the order history;
        /// declining leaves everything as it is.
        /// </summary>
        [JavascriptInterface]
        [Export]
        public void Cancelar()
        {
            var actividadActual = ZalvazoApp.ActividadActual;
            var catalogo = actividadActual as CatalogoActivity;
            var titulo = actividadActual.Resources.GetString(Resource.String.cancelar_pago);
            var mensaje = actividadActual.Resources.GetString(Resource.String.cancelar_pago_mensaje);
            var btnAceptar = actividadActual.Resources.GetString(Resource.String.aceptar);
            var btnCancelar = actividadActual.Resources.GetString(Resource.String.cancelar);

            var onConfirmButtonTap = new EventHandler<DialogClickEventArgs>((senderClick, eClick) =>
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                if (!AdministradorPedidos.Instance.EsPagarDespues)
                {
                    var transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();

                    transaction.SetCustomAnimations(Resource.Animation.slide_in_away, Resource.Animation.slide_out_away,
                                                    Resource.Animation.slide_back_in_left, Resource.Animation.slide_back_out_left);

                    var fragConsultaPedidos = new FragmentConsultasPedidos();

                    // No AddToBackStack here, so pressing back does not return to the payment page
                    // once the stack has been cleared.
                    transaction.Replace(Resource.Id.FrameCatalogo, fragConsultaPedidos, "FragmentConsultasPedidos");

                    transaction.Commit();

                }
            });

            var onCancelzButtonTap = new EventHandler<DialogClickEventArgs>((senderClick, eClick) =>
            {
                //nada
            });

            // The dialog is shown on the UI thread because this method is invoked from the
            // WebView's script thread.
            actividadActual.RunOnUiThread(() => catalogo.MostrarDialogoGenerico(titulo, mensaje, onConfirmButtonTap, onCancelzButtonTap, null, btnAceptar, btnCancelar));
        }

        /// <summary>
        /// Asks the bank service whether the Banorte payment was authorized after the page reported
        /// a failure. With an authorization code it confirms the order; with none it shows the
        /// summary with the page's message, or the generic error_edicion text if the page sent no
        /// message.
        /// </summary>
        async Task verificarPagoBanorte(EstructuraPago obj)
        {
            RespuestaDto respuestaVerificacion = null;

            try
            {
                var actividadActual = ZalvazoApp.ActividadActual;
                var catalogoActivity = actividadActual as CatalogoActivity;

                // Offline, the user gets a retry dialog: confirming re-enters this method with the
                // same payload, cancelling pops every fragment; either way this call returns
                // without verifying.
                if (!ValidateConexionInternet.internet)
                {
                    var accionDialogoConfirmar = new EventHandler<DialogClickEventArgs>(async (sender, e) =>
                    {
                        catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                        
                        await verificarPagoBanorte(obj);
                    });

                    var accionDialogoCancelar = new EventHandler<DialogClickEventArgs>((sender, e) =>
                    {
                        catalogoActivity.PopAll(true);
                    });
                    
                    catalogoActivity.RunOnUiThread(() =>
                    {
                        catalogoActivity.MostrarDialogoSinInternetConfirmar(accionDialogoConfirmar, accionDialogoCancelar);
                        catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                    });
                    return;
                }



                //Datos para pago banorte
                string mes = obj.Mes;
                string year = obj.Year;
                string fecha = string.Format("{0}/{1}", mes, year);
                string monto = UtileriasDeTexto.FormatoDePrecioNumero( AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar.ToString());
                monto = monto.Replace(",", "");
                
                string tarjeta = obj.Tarjeta;
                
                // Only the platform is passed; whether the result carries an authorization code
                // decides between confirming the order and showing an error.
                respuestaVerificacion = await AdministradorFormasPagoTarjeta.Instance.VerificacionBanorte(PlataformaMovil.Android);
                if (!string.IsNullOrEmpty(respuestaVerificacion?.CodigoAutorizacion))
                {
                    // confirmarPedido touches views, so it runs on the UI thread, and a
                    // TaskCompletionSource carries its completion or exception back so this method
                    // can await it and route any error to the catches below.
                    var confirmacion = new TaskCompletionSource<bool>();
                    (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(async () =>
                    {
                        try
                        {
                            await confirmarPedido(respuestaVerificacion, obj);
                            confirmacion.SetResult(true);
                        }
                        catch (Exception error)
                        {
                            confirmacion.SetException(error);
                        }
                    });
                    await confirmacion.Task;
                }
                else
                {
                    // A message from the page becomes ExcepcionLocal so the user sees that
                    // message; without one the generic exception leads to the error_edicion text.
                    if (!string.IsNullOrEmpty(obj.Mensaje))
                    {
                        throw new ExcepcionLocal();
                    }

                    throw new Exception();
                }
            }
            catch (ExcepcionLocal ex)
            {
                Console.WriteLine($"Error en ConfirmacionTarjetaFragment -> generarPagoMexico: { ex.Message }");
                (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(() => 
                {
                    mostrarResumenPago(respuestaVerificacion, obj.Mensaje);
                });
            }
            
            catch (Exception ex)
            {
                Console.WriteLine($"Error en ConfirmacionTarjetaFragment -> verificarPagoBanorte: { ex.Message }");
                string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_edicion);
                (ZalvazoApp.ActividadActual as Activity).RunOnUiThread(() =>
                {
                    mostrarResumenPago(respuestaVerificacion, mensaje);
                });
            }

        }

        /// <summary>
        /// Second step after an accepted page result, entered on the UI thread, which is why its
        /// dialogs are shown directly. Offline it offers the same retry and cancel dialog as the
        /// other steps; online it hands over to confirmarPedido.
        /// </summary>
        private async Task generarFolio(RespuestaDto respuestaServicio, EstructuraPago obj)
        {
            var administradorPedidos = AdministradorPedidos.Instance;
            var actividadActual = ZalvazoApp.ActividadActual;
            var catalogoActivity = actividadActual as CatalogoActivity;
            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    var accionDialogoConfirmar = new EventHandler<DialogClickEventArgs>(async (sender, e) =>
                    {
                        catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                       
                        await generarFolio(respuestaServicio, obj);
                    });

                    var accionDialogoCancelar = new EventHandler<DialogClickEventArgs>((sender, e) =>
                    {
                        catalogoActivity.PopAll(true);
                    });

                    catalogoActivity.MostrarDialogoSinInternetConfirmar(accionDialogoConfirmar, accionDialogoCancelar);
                    
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                    return;
                }

                await confirmarPedido(respuestaServicio, obj);
            }
            catch (ExcepcionLocal ex)
            {
                Console.WriteLine($"Error en ConfirmacionTarjetaFragment -> generarFolio: { ex.Message }");
                (catalogoActivity as Activity).RunOnUiThread(() => 
                {
                    // ExcepcionLocal here shows AdministradorPedidos.UltimoMensajeError rather
                    // than the exception's own text.
                    mostrarResumenPago(null, AdministradorPedidos.UltimoMensajeError);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en ConfirmacionTarjetaFragment -> generarFolio: { ex.Message }");
                string mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_edicion);
                (catalogoActivity as Activity).RunOnUiThread(() =>
                {
                    mostrarResumenPago(null, mensaje);
                });
            }
        }

        /// <summary>
        /// Submits the order with the payment data and opens the summary. Offline it shows the
        /// retry dialog and returns; otherwise it builds the holder name, clears coupons and calls
        /// ConfirmarPedidoPagadoMovil for the current payment form, storing the result on
        /// PagoActual. Any failure becomes an error summary with retry enabled, and the finally
        /// block hides the progress indicator on every exit.
        /// </summary>
        private async Task confirmarPedido(RespuestaDto respuestaServicio, EstructuraPago obj)
    {
            var actividadActual = ZalvazoApp.ActividadActual;
            var catalogoActivity = actividadActual as CatalogoActivity;
            var administradorPedidos = AdministradorPedidos.Instance;

            try
            {
                if (!ValidateConexionInternet.internet)
                {
                    var accionDialogoConfirmar = new EventHandler<DialogClickEventArgs>(async (sender, e) =>
                    {
                        catalogoActivity.SetProgressVisibility(ViewStates.Visible);
                        await confirmarPedido(respuestaServicio, obj);
                    });

                    var accionDialogoCancelar = new EventHandler<DialogClickEventArgs>((sender, e) =>
                    {
                        catalogoActivity.PopAll(true);
                    });

                    catalogoActivity.MostrarDialogoSinInternetConfirmar(accionDialogoConfirmar, accionDialogoCancelar);
                    
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                    return;
                }

                catalogoActivity.SetProgressVisibility(ViewStates.Visible);

                // First name, paternal and maternal surname of the signed-in customer joined by
                // single spaces; used only when the page sent no full name.
                string nombreTitular = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.Nombre + " " +
                                       AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.ApellidoPaterno + " " +
                                       AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.ApellidoMaterno;
                string nombreCompleto = string.IsNullOrEmpty(obj.NombreCompleto) ? nombreTitular : obj.NombreCompleto;

                // Limpiar lista de cupones
                if (AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra.ListaPromocionesCupones?.Count > 0)
                {
                    // Applied coupons are replaced with an empty list before submitting; a null or
                    // already empty list is left untouched.
                    AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra.ListaPromocionesCupones = new List<BeneficioCuponDto>();
                }

                if (FragmentPagoTarjetaWeb.FormaPago == TipoPago.Banorte)
                {
                    // Security code, year, month and card number from the page are each passed
                    // through Rijndael.Decrypt before the card DTO is built.
                    TarjetaBancariaDto datosTarjeta = administradorPedidos.ObtenerDatosTarjeta(Rijndael.Decrypt(obj.CodigoSeguridad), Rijndael.Decrypt(obj.Year), Rijndael.Decrypt(obj.Mes), Rijndael.Decrypt(obj.Tarjeta));

                    // Commission amount, percentage and total reported by the page are recorded on
                    // the order manager before the confirmation call.
                    administradorPedidos.AsignarDatosComisionBancaria(obj.importeComision, obj.porcentajeComision, obj.montoTotal);

                    PagoGlobal pago = administradorPedidos.PagoActual;

                    var pedido = await administradorPedidos.ConfirmarPedidoPagadoMovil(
                                    respuestaServicio.CodigoAutorizacion,
                                    datosTarjeta,
                                    nombreCompleto,
                                    respuestaServicio.TipoTarjeta,
                                    respuestaServicio.RequiereRevisionManual,
                                    Enumerados.FormaPagoOrden.TarjetaCredito);
                    pago.RespuestaConfirmarPedidoMovil = pedido;
                }
                else if (FragmentPagoTarjetaWeb.FormaPago == TipoPago.PagarDespues)
                {
                    PagoGlobal pago = administradorPedidos.PagoActual;
                    // Pay-later sends no card data, no card type and no manual-review flag, only
                    // the authorization code and the holder name.
                    var pedido = await administradorPedidos.ConfirmarPedidoPagadoMovil(
                                    respuestaServicio.CodigoAutorizacion,
                                    null,
                                    nombreCompleto,
                                    null,
                                    false,
                                    Enumerados.FormaPagoOrden.PagarDespues);
                    pago.RespuestaConfirmarPedidoMovil = pedido;
                }


                // A null response means no order came back; the manager's last error message, if
                // any, becomes ExcepcionLocal so its text reaches the user.
                if (AdministradorPedidos.Instance.PagoActual.RespuestaConfirmarPedidoMovil == null)
                {
                    catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                    if (!string.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                    {
                        throw new ExcepcionLocal(AdministradorPedidos.UltimoMensajeError);
                    }

                    throw new Exception();
                }

                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                mostrarResumenPago(respuestaServicio, null);
            }
            catch (ExcepcionLocal ex)
            {
                Console.WriteLine($"Error en ConfirmacionTarjetaFragment -> generarPagoMexico: { ex.Message }");
                string foliosGenerados = string.Empty;
                if (administradorPedidos?.PagoActual?.Folios != null)
                {
                    foliosGenerados = string.Join(",", administradorPedidos.PagoActual.Folios);
                }

                // The error_al_confirmar_pedido text is filled with the authorization code, the
                // folios generated so far joined by commas (folios 10 and 11 give "10,11") and the
                // exception message; retry is enabled on the summary.
                string mensaje = string.Format(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_al_confirmar_pedido), respuestaServicio.CodigoAutorizacion, foliosGenerados, ex.Message);
                (catalogoActivity as Activity).RunOnUiThread(() => {
                    mostrarResumenPago(respuestaServicio, mensaje, true);
                });
                
                return;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en ConfirmacionTarjetaFragment -> confirmarPedido: { ex.Message }");
                string foliosGenerados = string.Empty;
                if (administradorPedidos?.PagoActual?.Folios != null)
                {
                    foliosGenerados = string.Join(",", administradorPedidos.PagoActual.Folios);
                }

                // Same message as the ExcepcionLocal case, built with the generic exception's
                // text.
                string mensaje = string.Format(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_al_confirmar_pedido), respuestaServicio.CodigoAutorizacion, foliosGenerados, ex.Message);
                
                (catalogoActivity as Activity).RunOnUiThread(() => {
                    mostrarResumenPago(respuestaServicio, mensaje, true);
                });
                
                return;
            }
            finally
            {
                // Runs on every exit, including the offline return and both catches.
                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
            }
        }

        /// <summary>
        /// Chooses the screen after payment. With no error, a card order with entries in
        /// RespuestaConfirmar opens DialogConfirmarPedido, a card order without them opens
        /// FragmentConfirmarPago, and a pay-later order opens FragmentConfirmarPago with retry off.
        /// With an error message, FragmentConfirmarPago shows it with the given reintentar flag.
        /// Exceptions here are only logged.
        /// </summary>
        public void mostrarResumenPago(RespuestaDto respuestaServicio, string mensajeError, bool reintentar = false)
        {
            try
            {
                // Banorte maps to credit card; every other payment form maps to pay later.
                Enumerados.FormaPagoOrden formaPago = FragmentPagoTarjetaWeb.FormaPago == Enumerados.TipoPago.Banorte ?
                                                                                         Enumerados.FormaPagoOrden.TarjetaCredito :
                                                                                         Enumerados.FormaPagoOrden.PagarDespues;
                
                if (string.IsNullOrEmpty(mensajeError))
                {
                    if (!AdministradorPedidos.Instance.EsPagarDespues)
                    {
                        if (AdministradorPedidos.Instance.PagoActual.RespuestaConfirmar.Count > 0)
                        {
                            AndroidX.Fragment.App.FragmentTransaction transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                            var dialog = new DialogConfirmarPedido(true, respuestaServicio, Enumerados.FormaPagoOrden.TarjetaCredito);
                            dialog.Show(transaction, DialogConfirmarPedido.TAG);
                        }
                        else
                        {
                            AppPreferences preferences = new AppPreferences(ZalvazoApp.ActividadActual);
                            // The threshold comes from a server parameter and defaults to "3" when
                            // empty; a stored order count of 4 is above 3 and is reset to 0. A
                            // non-numeric parameter makes int.Parse throw into the outer catch.
                            string cantidadPedidos = string.IsNullOrEmpty(AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad")) ? "3" : AdministradorComun.Instance.ObtenerValorDeParametros("MostrarComentariosPedidosCantidad");
                            if (preferences.NumeroPedidos > int.Parse(cantidadPedidos))
                            {
                                preferences.NumeroPedidos = 0;
                            }
                            var transaction = (ZalvazoApp.ActividadActual as CatalogoActivity).SupportFragmentManager.BeginTransaction();

                            transaction.SetCustomAnimations(Resource.Animation.slide_in_away, Resource.Animation.slide_out_away,
                                                            Resource.Animation.slide_back_in_left, Resource.Animation.slide_back_out_left);

                            transaction.AddToBackStack(null);

                            var fragConfirmarPago = new FragmentConfirmarPago(respuestaServicio, Enumerados.FormaPagoOrden.TarjetaCredito, null);

                            transaction.Replace(Resource.Id.FrameCatalogo, fragConfirmarPago, FragmentConfirmarPago.TAG);

                            transaction.Commit();
                        }
                    }
                    else
                    {
                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                        var transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();

                        var fragmento = new FragmentConfirmarPago(respuestaServicio, formaPago, mensajeError, false);

                        transaction.SetCustomAnimations(Resource.Animation.slide_in_away, Resource.Animation.slide_out_away,
                                                        Resource.Animation.slide_back_in_left, Resource.Animation.slide_back_out_left);
                        transaction.AddToBackStack(null);

                        transaction.Replace(Resource.Id.FrameCatalogo, fragmento, FragmentConfirmarPago.TAG);
                        // CommitAllowingStateLoss lets the transaction go through even after the
                        // activity has saved its state, where Commit would throw.
                        transaction.CommitAllowingStateLoss();
                    }
                }
                else
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                    var transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();

                    var fragmento = new FragmentConfirmarPago(respuestaServicio, formaPago, mensajeError, reintentar);

                    transaction.SetCustomAnimations(Resource.Animation.slide_in_away, Resource.Animation.slide_out_away,
                                                    Resource.Animation.slide_back_in_left, Resource.Animation.slide_back_out_left);
                    transaction.AddToBackStack(null);

                    transaction.Replace(Resource.Id.FrameCatalogo, fragmento, FragmentConfirmarPago.TAG);

                    transaction.CommitAllowingStateLoss();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error en FragmentPagoTarjetaWeb -> mostrarResumenPago: { ex.Message }");
            }
        }
    }

    /// <summary>
    /// Payload shape the web page sends to ConfirmarPago. Card number, month, year and security
    /// code are decrypted in confirmarPedido, and the lowercase commission properties still bind
    /// because Newtonsoft matches property names regardless of case.
    /// </summary>
    public class EstructuraPago
    {
        public string ClaveAutorizacion { get; set; }
        public string NombreCompleto { get; set; }
        public string CodigoSeguridad { get; set; }
        public string Year { get; set; }
        public string Mes { get; set; }
        public string Tarjeta { get; set; }
        public string TipoTarjeta { get; set; }
        public string Mensaje { get; set; }
        public BancoDto Banco { get; set; }
        public MensualidadBancoDto Mensualidad { get; set; }


        public decimal importeComision { get; set; }
        public decimal porcentajeComision { get; set; }
        public decimal montoTotal { get; set; }

    }

    public class DatosDto
    {
        public string NumeroAfiliacion { get; set; }
        public string UdnCliente { get; set; }
        public string FolioPago { get; set; }
        public string Plataforma { get; set; }
        public string NombreCliente { get; set; }
        public decimal PagoTotal { get; set; }
        public bool PromoActiva { get; set; }
        public List<BancoDto> ListaBancos { get; set; }
        public List<MensualidadBancoDto> MSIConfigurados { get; set; }
    }
}
