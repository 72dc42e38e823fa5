/*
 * Receives Firebase Cloud Messaging pushes and routes each one by whether the app's activity is
 * visible. When it is visible, the payload is handled on the main looper: the data map is copied
 * into a JObject and either shown as an in-app dialog on the current CatalogoActivity, or, while
 * an order or a payment is in progress, stored in the notification history without interrupting
 * the user. A "u" field carries a link whose text AbrirFragmentDeNotificacion decodes to pick a
 * screen, catalog, promotion or product search. When the activity is not visible, a system
 * notification is posted on the CHANNEL_ID channel and the message is also added to the history.
 * The fields actividad and managerCompat are filled only when a CatalogoActivity is current, and
 * every later step reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorvaTor.Core.BL.Notificaciones;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using NorvaTor.Core.Negocio;
using CyvoMex.Catalogo.Contenedores;
using CyvoMex.Promociones.Contenedor;
using NorvaTor.Core.Datos;
using CyvoMex.Utilerias.Clases;
using NorvaTor.Core;
using AndroidX.Core.App;
using Firebase.Messaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AndroidX.Annotations;

namespace CyvoMex
{
    /// <summary>
    /// Exported = false limits the service to in-app intents, and the intent filter on the
    /// messaging event is how the Firebase library hands each incoming message to this class.
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";
        // The builder and the channel must use the same id: on API 26 and above a notification
        // posted to an id with no registered channel is not shown.
        internal static readonly string CHANNEL_ID = "NorvaTor";
        // Serves both as the PendingIntent request code and as the notify id, so each new push
        // replaces the previous system notification instead of stacking beside it.
        internal static readonly int NOTIFICATION_ID = 100;
        // Last visible CatalogoActivity, captured in OnMessageReceived; AlertaDialogo's history
        // branch builds a NotificationManagerCompat from it.
        CatalogoActivity actividad;
        // Stays null until a visible CatalogoActivity has been seen; every CancelAll goes through
        // ?. so those calls are skipped while it is null.
        NotificationManagerCompat managerCompat;
        // Search text set by the "4" screen code when it carries a single value, then read by
        // EjecutarBusqueda.
        public string? ultimaBusqueda { get; set; }
        // Entry point for each push. It logs the sender, marks a notification as active, and then
        // chooses between in-app handling and a system notification according to
        // IsActivityVisible.
        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);
            Log.Debug(TAG, "Notification Message Body: " + message.GetNotification());
            // Set on every message; only the Accept button of the link dialog in AlertaDialogo
            // sets it back to false.
            ZalvazoApp.NotificacionActiva = true;

            if (ZalvazoApp.IsActivityVisible())
            {
                // The activity and its notification manager are refreshed only when the current
                // activity is a CatalogoActivity; otherwise the values from an earlier message
                // stay in place.
                if (ZalvazoApp.ActividadActual is CatalogoActivity catalogoActivity)
                {
                    actividad = (CatalogoActivity)ZalvazoApp.ActividadActual;
                    managerCompat = NotificationManagerCompat.From(actividad);
                }

                // With both an order and a payment in progress, pending system notifications are
                // cleared right away, before the posted handler runs.
                if (AdministradorPedidos.Instance.PedidoActual != null && AdministradorPedidos.Instance.PagoActual != null)
                {
                    managerCompat?.CancelAll();
                }

                // Dialogs and fragment changes must run on the UI thread, so the handling is
                // posted to the main looper rather than run inline in this callback.
                Handler mainHandler = new Handler(ApplicationContext.MainLooper);
                mainHandler.Post(() =>
                {
                    // Cancelling before and after HandlePush clears any system notification around
                    // the in-app dialog, so the same message is not also shown in the tray.
                    this.managerCompat?.CancelAll();
                    this.HandlePush(message.Data);
                    this.managerCompat?.CancelAll();
                });

            }
            else
            {
                // App in the background: the message goes to the tray and into the history instead
                // of a dialog.
                SendNotification(message.Data);
            }
        }

        // Wraps IniciarAlerta so that no exception escapes the runnable posted to the main thread.
        // It returns false on every path.
        [MainThread]
        bool HandlePush(IDictionary<string, string> message)
        {
            try
            {
                this.managerCompat?.CancelAll();
                IniciarAlerta(message);
                this.managerCompat?.CancelAll();

            }
            catch (Exception e)
            {
                this.managerCompat?.CancelAll();
                System.Console.WriteLine("Error notificación: " + e.Message);
            }
            return false;
        }

        void SendNotification(IDictionary<string, string> data)
        {
            try
            {

                // ClearTop reuses an existing CatalogoActivity instead of stacking a new one, and
                // each data pair travels as a string extra so the activity can read the payload
                // when the notification is tapped.
                var intent = new Intent(this, typeof(CatalogoActivity));
                intent.AddFlags(ActivityFlags.ClearTop);

                foreach (var key in data.Keys)
                {
                    intent.PutExtra(key, data[key]);
                }

                // UpdateCurrent replaces the extras of an earlier pending intent that has the same
                // request code; Immutable is the mutability flag that newer Android versions
                // require.
                PendingIntent pendingIntent = PendingIntent.GetActivity(this, FirebaseService.NOTIFICATION_ID, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

                JObject? json = obtenerJson(data);
                // obtenerJson never returns null, so only the keys are checked; a missing "header"
                // or "title" falls back to a fixed text.
                string header = !json.ContainsKey("header") ? "Zalvazo" : json.GetValue("header").ToString();
                string title = !json.ContainsKey("title") ? "Zalvazo" : json.GetValue("title").ToString();

                // Returns null below API 26, and in that case no channel is registered before
                // notifying.
                NotificationChannel channel = CreateNotificationChannel();

                var notificationBuilder2 = new NotificationCompat.Builder(this, CHANNEL_ID)
                    .SetSmallIcon(Resource.Drawable.ic_push_not_icon)
                    .SetContentTitle(header)
                    .SetContentText(title)
                    .SetStyle(new NotificationCompat.BigTextStyle().BigText(title))
                    .SetAutoCancel(true)
                    .SetContentIntent(pendingIntent);

                NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
                if (channel != null)
                {
                    notificationManager.CreateNotificationChannel(channel);
                }

                notificationManager.Notify(NOTIFICATION_ID, notificationBuilder2.Build());

                //Agregar la notificación al historial
                var url = string.Empty;
                // A missing "u" key makes GetValue return null, and ?. then leaves url null rather
                // than throwing.
                var obj = json;

                try
                {
                    url = (string?)obj?.GetValue("u")?.ToString();
                }
                catch (Exception)
                {
                    url = string.Empty;
                }

                Android.Net.Uri? action = null;

                // Only a non-blank link is parsed; for example " " fails IsNullOrWhiteSpace, and
                // action stays null.
                if (!string.IsNullOrEmpty(url) && !string.IsNullOrWhiteSpace(url))
                {
                    action = !url.Equals("") ? Android.Net.Uri.Parse(url) : null;
                }

                // History entry: a 7-character random id, the local date as dd/MM/yyyy and the
                // time as HH:mm, the title as content, and the header as both title and subtitle.
                var notificacion = new NotificacionModel();
                notificacion.IdNotificacion = new RandomString(7).GetRandomString();
                notificacion.ContenidoNotificacion = title;
                notificacion.FechaNotificacion = DateTime.Now.ToString("dd/MM/yyyy");
                notificacion.HoraNotificacion = DateTime.Now.ToString("HH:mm");
                notificacion.AccionNotificacion = action != null ? action.ToString() : null;
                notificacion.TituloNotificacion = header;
                notificacion.SubTituloNotificacion = header;

                AdministradorNotificaciones.Instance.AgregarNotificacion(notificacion);

            }
            catch (Exception e)
            {
                // Any failure above, including a failed history insert after the notification was
                // shown, is logged here and does not escape.
                this.managerCompat?.CancelAll();
                System.Console.WriteLine("Zalvazo Movil", "Error: " + e.Message);
            }

        }

        // Notification channels exist only from API 26, so older versions get null and the caller
        // skips registration. The channel is only built here; SendNotification registers it.
        public NotificationChannel CreateNotificationChannel()
        {
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                NotificationChannel channel = new NotificationChannel(CHANNEL_ID, "FCM Notifications", NotificationImportance.Default)
                {
                    Description = "Firebase Cloud Messages appear in this channel"
                };

                return channel;
            }
            else
            {
                return null;
            }
        }

        // Converts the data map to a JObject and passes it to MostrarAlerta. Since the conversion
        // always returns an object, the null check passes whenever the conversion succeeds.
        public void IniciarAlerta(IDictionary<string, string> data)
        {
            try
            {

                JObject? json = obtenerJson(data);

                this.managerCompat?.CancelAll();
                if (json != null)
                {
                    try
                    {
                        this.managerCompat?.CancelAll();
                        MostrarAlerta(json);
                        this.managerCompat?.CancelAll();

                    }
                    catch (Exception e)
                    {
                        this.managerCompat?.CancelAll();
                        System.Console.WriteLine("NorvaTor", "Error en IniciarAlerta: " + e.Message);
                    }
                }

            }
            catch (Exception e)
            {
                this.managerCompat?.CancelAll();
                System.Console.WriteLine("Zalvazo Movil", "Error: " + e.Message);
            }
        }

        // Reads header and title and opens the dialog on the current activity. A missing "header"
        // makes ToString throw on null, which the inner catch turns into the fallback text; a
        // missing "title" has no such guard, so the outer catch logs it and no dialog appears.
        public void MostrarAlerta(JObject json)
        {

            try
            {
                string header;

                try
                {
                    header = json?.GetValue("header").ToString();
                }
                catch
                {
                    header = "Zalvazo";
                }


                AlertaDialogo(header,
                              json?.GetValue("title").ToString(),
                              ZalvazoApp.ActividadActual as CatalogoActivity,
                              json);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("NorvaTor", "Error en MostrarAlerta: " + e.Message);
            }
        }

        // Decides what the user sees for an in-app push: a plain dialog, a dialog that follows the
        // link, or, while an order or payment exists, only a history entry. sid is the whole
        // payload and is read only for its "u" link.
        public void AlertaDialogo(string header, string body, Android.App.Activity context, JObject sid)
        {
            Android.Net.Uri? ruta = null;

            try
            {

                var url = string.Empty;

                try
                {
                    // A missing "u" gives null from GetValue, and ToString then throws; the catch
                    // turns that into an empty link.
                    url = sid.GetValue("u").ToString();
                }
                catch (Exception)
                {
                    url = string.Empty;
                }


                if (!string.IsNullOrEmpty(url) && !string.IsNullOrWhiteSpace(url))
                {
                    ruta = !url.Equals("") ? Android.Net.Uri.Parse(url) : null;
                }

                // Blank header or body text is replaced by the fixed fallback text before it is
                // shown.
                string? textoTitulo = "Zalvazo";
                string? textoBody = "Zalvazo";

                if (!string.IsNullOrEmpty(header) && !string.IsNullOrWhiteSpace(header))
                {
                    textoTitulo = header;
                }

                if (!string.IsNullOrEmpty(body) && !string.IsNullOrWhiteSpace(body))
                {
                    textoBody = body;

                }

                System.Console.WriteLine("Link de notificación: " + ruta?.ToString());

                // Visibility is checked again because this runs later on the main looper; if the
                // activity has gone to the background by then, nothing is shown or stored.
                var estaCatalogando = ZalvazoApp.IsActivityVisible();

                if (estaCatalogando)
                {
                    // A dialog is shown only when neither an order nor a payment is in progress,
                    // so a push never interrupts checkout.
                    if (AdministradorPedidos.Instance.PedidoActual == null && AdministradorPedidos.Instance.PagoActual == null)
                    {

                        // Without a link there is nothing to open, so a single-button dialog shows
                        // the header and body.
                        if (ruta == null)
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(
                                titulo: textoTitulo,
                                mensaje: textoBody,
                                btnAceptar: null
                            );
                        }
                        else
                        {
                            // With a link, the dialog title comes from a string resource instead
                            // of the header. Accept dismisses it, clears NotificacionActiva and
                            // opens the linked screen; the Cancel handler does nothing.
                            var titulo = (ZalvazoApp.ActividadActual as CatalogoActivity)
                                             .Resources.GetString(Resource.String.notificacion_titulo);
                            var mensaje = textoBody;
                            EventHandler<DialogClickEventArgs> onAceptar = (object sender, DialogClickEventArgs e) =>
                            {
                                (sender as Android.App.AlertDialog)?.Dismiss();
                                ZalvazoApp.NotificacionActiva = false;
                                AbrirFragmentDeNotificacion(ruta);
                            };

                            EventHandler<DialogClickEventArgs> onCancelar = (object sender, DialogClickEventArgs e) =>
                            {
                            };

                            var aceptar = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.ver);
                            var cancelar = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.cancel);

                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(
                                titulo: titulo,
                                mensaje: mensaje,
                                botonAceptar: onAceptar,
                                botonCancelar: onCancelar,
                                botonNeutral: null,
                                textoBotonAceptar: aceptar,
                                textoBotonCancelar: cancelar,
                                textoBotonNeutral: null
                            );
                        }

                    }
                    else
                    {
                        // During an order or payment the push is only stored. Here the raw body is
                        // saved even when it is blank, while the title uses the fallback text.
                        NotificacionModel notificacion = new NotificacionModel();
                        notificacion.IdNotificacion = new RandomString(7).GetRandomString();
                        notificacion.ContenidoNotificacion = body;
                        notificacion.FechaNotificacion = DateTime.Now.ToString("dd/MM/yyyy");
                        notificacion.HoraNotificacion = DateTime.Now.ToString("HH:mm");
                        notificacion.AccionNotificacion = ruta?.ToString();
                        notificacion.TituloNotificacion = textoTitulo;
                        notificacion.SubTituloNotificacion = textoTitulo;
                        AdministradorNotificaciones.Instance.AgregarNotificacion(notificacion);

                        // This uses the activity captured in OnMessageReceived, not the local
                        // context, to clear the tray.
                        var managerCompat = NotificationManagerCompat.From(this.actividad);
                        managerCompat.CancelAll();
                    }
                }

            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error", e.Message);
            }
        }
        // Copies each pair into a string property, so a "u" value that holds JSON stays plain text
        // until AbrirFragmentDeNotificacion parses it. A new object is returned every time, empty
        // for an empty map.
        private JObject? obtenerJson(IDictionary<string, string> data)
        {
            var json = new JObject();

            foreach (var key in data.Keys)
            {
                json.Add(key, data[key]);
            }

            return json;
        }

        // Parses the link text as JSON. For example {"Pantalla":"2","Valor":"15"} sets
        // ClavePromocion to 15 and opens promotions. Text that is not JSON throws JsonException
        // and leaves the object null, and then the link's path picks the screen instead.
        public async void AbrirFragmentDeNotificacion(Android.Net.Uri uri)
        {
            JObject? _object = null;
            try
            {
                _object = JObject.Parse(uri.ToString());
            }
            catch (JsonException)
            {
                _object = null;
            }
            // A missing key gives null from GetValue, and ?. keeps pantalla or valor null; a
            // present token becomes its text.
            string pantalla = ((object)_object?.GetValue("Pantalla"))?.ToString();
            string valor = ((object)_object?.GetValue("Valor"))?.ToString();

            if (pantalla != null)
            {
                // Named codes open query screens of the matching TipoConsulta. The codes "1" to
                // "4" open a catalog, a promotion, branches or products. Unknown codes do nothing.
                switch (pantalla)
                {
                    case "datos_pers":
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarConsultas(TipoConsulta.DatosPersonales);
                            break;
                        }
                    case "notify_pedidos":
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarConsultas(TipoConsulta.Seguimientos);
                            break;
                        }
                    case "notify_cargos":
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarConsultas(TipoConsulta.Cargos);
                            break;
                        }
                    case "cpras_mensuales":
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarConsultas(TipoConsulta.Compras);
                            break;
                        }
                    case "saldo_favor":
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarConsultas(TipoConsulta.Saldos);
                            break;
                        }
                    case "1":
                        {//abrir catalogo
                            // ConsultarCatalogos loads the catalogs and fills the static
                            // catalogoSeleccionado; only when it is set is the spinner shown and
                            // the catalog opened in the web view. Without a value the catalog list
                            // opens.
                            if (!string.IsNullOrEmpty(valor))
                            {
                                await FuncionesCatalogo.Instance.ConsultarCatalogos(valor);
                                var catalogoSeleccionado = FuncionesCatalogo.catalogoSeleccionado;
                                if (catalogoSeleccionado != null)
                                {
                                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(Android.Views.ViewStates.Visible);
                                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarWeb(catalogoSeleccionado.RutaCatalogo, catalogoSeleccionado.Titulo.ToUpper(), true, false);
                                }
                            }
                            else
                            {
                                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarListaCatalogos();
                            }

                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(Android.Views.ViewStates.Invisible);
                            break;
                        }
                    case "2":
                        {
                            //abrir promocion
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(Android.Views.ViewStates.Visible);
                            if (!string.IsNullOrEmpty(valor))
                            {
                                // A non-numeric value makes int.Parse throw here, so the
                                // promotions screen does not open and the spinner stays visible.
                                FragmentPromociones.ClavePromocion = int.Parse(valor);
                                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarPromociones();
                            }
                            else
                            {
                                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarPromociones();
                            }

                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(Android.Views.ViewStates.Invisible);
                            break;
                        }
                    case "3":
                        {
                            //abrir sucursales
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarListaSucursales();
                            break;

                        }
                    case "4":
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(Android.Views.ViewStates.Visible);
                            if (!string.IsNullOrEmpty(valor))
                            {
                                // Example: "A1, B2,C3" splits into three trimmed codes and opens
                                // those products. "A1" has no comma, gives a single element and
                                // runs a text search.
                                var valores = valor.Split(',');

                                List<string> listValores = new List<string>();
                                if (valores != null && valores.Length > 1)
                                {
                                    for (int i = 0; i < valores.Length; i++)
                                    {
                                        listValores.Add(valores[i].Trim());
                                    }

                                    if (listValores?.Count > 0)
                                    {
                                        await FuncionesCatalogo.Instance.NavegarAProductos(
                                        codes: listValores);
                                    }
                                }
                                else
                                {
                                    ultimaBusqueda = valor;
                                    // EjecutarBusqueda is not awaited, so the spinner is hidden
                                    // below before the search ends; its own finally hides it
                                    // again.
                                    EjecutarBusqueda();
                                }
                            }
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(Android.Views.ViewStates.Invisible);
                            break;
                        }
                    default:
                        break;
                }

            }
            else
            {
                // Fallback when the link is not JSON: its path chooses the screen. A tracking link
                // opens only for a logged-in user, and otherwise the session toggle is shown.
                switch (uri.Path)
                {
                    case "/catalogo":
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarListaCatalogos();
                        break;
                    case "/bolsa":
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarBolsaCompras();
                        break;
                    case "/seguimiento":
                        if (AdministradorUsuarios.Instance.Autenticado)
                            (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarConsultas(TipoConsulta.Seguimientos);
                        else
                            (ZalvazoApp.ActividadActual as CatalogoActivity).ToggleSession();
                        break;
                    default:
                        break;
                }
            }

            // Cleared after any route, including unknown codes and paths.
            ZalvazoApp.Shortcuts_notification = null;
        }

        // Runs page 1 of the main product search for ultimaBusqueda with the current price zone,
        // country and language. One result opens that product directly, and several open the
        // result list, both after clearing the back stack. Failures become dialogs, and the
        // finally always hides the spinner and turns main-search paging back on.
        private async void EjecutarBusqueda()
        {
            AdministradorProductos administradorProductos = AdministradorProductos.Instance;

            try
            {
                string zonaPrecios = AdministradorComun.Instance.ZonaPreciosActual;
                int codigoPais = AdministradorComun.Instance.PaisActualNumerico;
                // A language code that is not numeric throws FormatException here; the general
                // catch then shows the no-connection text.
                int codigoLenguaje = int.Parse(AdministradorComun.Instance.CodigoLenguajeActual);

                administradorProductos.PaginaActualBusquedaPrincipal = 1;

                // Marks this as the main search, not the secondary one, before the request is
                // made.
                administradorProductos.EsBusquedaPrincipal = true;
                administradorProductos.EsBusquedaSecundaria = false;

                var result = await administradorProductos.BusquedaProductos(ultimaBusqueda, 
                                                                            zonaPrecios, 
                                                                            codigoPais, 
                                                                            codigoLenguaje, 
                                                                            administradorProductos.PaginaActualBusquedaPrincipal, null, null);
                var productosResultado = result;

                if (productosResultado?.Count > 0)
                {
                    if (productosResultado?.Count == 1)
                    {
                        var producto = productosResultado?.FirstOrDefault();
                        administradorProductos.UltimoProductoConsultado = producto;
                        (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProducto(producto, producto.Id);
                    }
                    else
                    {
                        (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                        (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarProductos(productosResultado, ultimaBusqueda, null, true, true);
                    }
                }
                else
                {
                    // A null result with a stored error message shows that message as it is; an
                    // empty list shows the not-found text; any other case throws a generic error
                    // that becomes the no-connection text.
                    if (productosResultado == null && !string.IsNullOrEmpty(AdministradorProductos.UltimoMensajeError))
                    {
                        throw new ExcepcionLocal(AdministradorProductos.UltimoMensajeError);
                    }
                    else if (productosResultado?.Count == 0)
                    {
                        throw new Exception(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.busqueda_no_encontrada));
                    }
                    else
                    {
                        throw new Exception("Error");
                    }
                }
            }
            catch (ExcepcionLocal e)
            {
                var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_name);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(
                    titulo: titulo,
                    mensaje: e.Message,
                    null
                );
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error en MainBannersFragment -> EjecutarBusqueda: " + e.Message);

                string textoAMostrar = string.Empty;
                // The not-found case is recognised only by comparing the message with the same
                // resource string; every other message is replaced by the no-connection text.
                if (e.Message == ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.busqueda_no_encontrada))
                {
                    textoAMostrar = e.Message;
                }
                else
                {
                    textoAMostrar = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.sin_conexion);
                }

                var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.app_name);

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(
                    titulo: titulo,
                    mensaje: textoAMostrar,
                    null
                );
            }
            finally
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(Android.Views.ViewStates.Invisible);
                ZalvazoApp.PaginacionBusquedaPrincipal = true;
            }
        }
    }
}
