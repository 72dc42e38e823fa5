/*
 * Shows an OXXO Pay payment slip either as HTML in a WebView or as a stored image, and lets the
 * user save it as a JPEG and then open it. GenerarFicha, called from OnCreateView, picks the
 * source: a slip passed to the constructor, a fresh order confirmation from AdministradorPedidos,
 * or the HTML restored from saved state. The download button switches on abrirImagen. A press that
 * saves without error renders the WebView into a bitmap and writes it to the public Pictures
 * folder; later presses open that file. ficha_oxxo, abrirImagen, image_path, EsImagen and
 * Referencia survive recreation through the bundle written in OnSaveInstanceState and read back in
 * OnCreate.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using NorvaTor.Core;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using CyvoMex.Utilerias.Clases;
using AndroidX.Fragment.App;
using Google.Android.Material.Snackbar;
using Plugin.Permissions.Abstractions;
using System;
using System.IO;
using System.Threading.Tasks;

namespace CyvoMex.BolsaCompra.Pedido.Pago.OxxoPay.Contenedores
{
    public class FragmentOxxoPay : Fragment
    {
        WebView webView;
        ImageView imagen;
        Button btnAceptar;
        Button btnDescargar;
        /// <summary>
        /// False until a JPEG has been written; once true, the download button opens image_path
        /// instead of rendering again.
        /// </summary>
        bool abrirImagen;
        /// <summary>
        /// Full path of the saved JPEG; it is kept in saved state so the open action still finds
        /// the file after recreation.
        /// </summary>
        string image_path;
        Java.IO.File file;
        CrearOrdenOxxoPayRespuestaDto respuesta;
        /// <summary>
        /// HTML of the slip that is actually loaded into the WebView, after any viewport rewrite.
        /// </summary>
        string ficha_oxxo;
        /// <summary>
        /// Slip given by the caller: HTML markup when EsImagen is false, a file path to decode when
        /// it is true. It is not stored in the bundle, so it is null after recreation through the
        /// parameterless constructor.
        /// </summary>
        private string FichaConsulta;
        private bool EsImagen;
        /// <summary>
        /// Folio used in the JPEG file name when no respuesta DTO was passed.
        /// </summary>
        private String Referencia;

        /// <summary>
        /// Parameterless constructor Android uses when it recreates the fragment; the other fields
        /// then come only from the saved bundle.
        /// </summary>
        public FragmentOxxoPay()
        {
        }

        /// <summary>
        /// Shows an existing slip, where imagen tells GenerarFicha whether ficha is HTML or an
        /// image file path.
        /// </summary>
        public FragmentOxxoPay(string ficha, bool imagen = false, String referencia = "")
        {
            EsImagen = imagen;
            FichaConsulta = ficha;
            Referencia = referencia;
        }

        /// <summary>
        /// Used after creating an order: FichaConsulta stays empty, so GenerarFicha confirms the
        /// order with the server, and the DTO's Referencia names the saved JPEG.
        /// </summary>
        public FragmentOxxoPay(CrearOrdenOxxoPayRespuestaDto respuesta, bool imagen = false)
        {
            this.respuesta = respuesta;
            EsImagen = imagen;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            HasOptionsMenu = true;

            // The keys match those written in OnSaveInstanceState; on first creation the
            // constructor values stay in place.
            if (savedInstanceState != null)
            {
                ficha_oxxo = savedInstanceState.GetString("FichaOxxo");
                abrirImagen = savedInstanceState.GetBoolean("AbrirImagen");
                image_path = savedInstanceState.GetString("UrlImagen");
                EsImagen = savedInstanceState.GetBoolean("EsImagen");
                Referencia = savedInstanceState.GetString("Referencia");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var vista = inflater.Inflate(Resource.Layout.fragment_oxxopay, container, false);
            webView = (WebView) vista.FindViewById(Resource.Id.webView);
            btnAceptar = (Button) vista.FindViewById(Resource.Id.btnAceptarConfirmarOxxo);
            btnDescargar = (Button) vista.FindViewById(Resource.Id.btnDescargar);
            imagen = (ImageView) vista.FindViewById(Resource.Id.imgOxxo);

            var webSettings = webView.Settings;
            webSettings.JavaScriptEnabled = true;

            try
            {
                // GenerarFicha is async void, so it returns at its first await and handles its own
                // failures; the catch blocks below only see exceptions raised before that await or
                // while wiring the buttons.
                GenerarFicha(savedInstanceState);

                // Leaves the slip screen: clears the back stack and opens the order tracking list.
                btnAceptar.Click += (s, e) =>
                {
                    AdministradorConsultaPedidos.Instance.ListaEstatusPedidos = null; //PROVOCAR QUE ESTATUS SE VUELVAN A PEDIR

                    (ZalvazoApp.ActividadActual as CatalogoActivity).ClearBackStack();
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarConsultas(TipoConsulta.Seguimientos);
                };


                btnDescargar.Click += async (s, e) =>
                {
                    var permisosDispositivo = new ChecarPermisos();

                    // Without storage permission the press does nothing further.
                    bool tienePermiso = await permisosDispositivo.VerificarPermiso(Permission.Storage);

                    if (tienePermiso)
                    {
                        if (!abrirImagen)
                        {
                            try
                            {
                                // The ticket is saved in the shared public Pictures directory
                                // rather than in the app's private storage.
                                var pathFile = global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryPictures).ToString();
                                Java.IO.File file2 = new Java.IO.File(pathFile); // directorio donde se guardara el ticket

                                // Measuring with UNSPECIFIED specs lets the WebView report its
                                // desired size, unconstrained by the parent. Layout applies that
                                // size, so the bitmap below is created with it and Draw paints the
                                // slip into it.
                                webView.Measure(View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                                webView.Layout(0, 0, webView.MeasuredWidth, webView.MeasuredHeight);
                                webView.DrawingCacheEnabled = true;
                                webView.BuildDrawingCache();
                                // ARGB_8888 uses 4 bytes per pixel, so a 1080 by 3000 render needs
                                // 12,960,000 bytes, about 13 MB.
                                Bitmap bitmap = Bitmap.CreateBitmap(webView.MeasuredWidth, webView.MeasuredHeight, Bitmap.Config.Argb8888);
                                Canvas canvas = new Canvas(bitmap);
                                var paint = new Paint();
                                int iHeight = bitmap.Height;
                                canvas.DrawBitmap(bitmap, 0, iHeight, paint);
                                webView.Draw(canvas);

                                // A slip built from a DTO takes its folio from it; otherwise the
                                // Referencia passed in is used, so Referencia "A12" gives
                                // oxxo_pay_A12.jpeg.
                                var folio = respuesta == null ? Referencia : respuesta.Referencia;

                                image_path = System.IO.Path.Combine(pathFile, $"oxxo_pay_{folio}.jpeg");

                                file = new Java.IO.File(image_path);

                                if (file.Exists())
                                {
                                    // borrar el archivo anterior
                                    file.Delete();
                                }

                                // Creates the Pictures directory if the device lacks it, since
                                // FileStream does not create missing folders.
                                if (!Directory.Exists(pathFile))
                                {
                                    Directory.CreateDirectory(pathFile);
                                }

                                var stream = new FileStream(image_path, FileMode.Create);
                                // JPEG at quality 90 of 100; JPEG has no alpha channel, so
                                // transparent areas of the render are flattened.
                                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);

                                stream.Close();

                                Snackbar.Make(vista, GetString(Resource.String.snackbar_permiso_storage_ok), Snackbar.LengthLong).Show();
                                // Switches the button to open mode; with abrirImagen set, the next
                                // press takes the else branch.
                                btnDescargar.Text = this.Activity.GetString(Resource.String.abrir);
                                btnDescargar.SetCompoundDrawablesWithIntrinsicBounds(0, 0, Resource.Drawable.n_icono_abrir, 0);
                                abrirImagen = true;
                            }
                            catch (Exception ex)
                            {
                                // Any failure while rendering or writing leaves abrirImagen false,
                                // so the next press tries the save again.
                                Snackbar.Make(vista, this.Activity.GetString(Resource.String.snackbar_permiso_storage_error), Snackbar.LengthLong).Show();
                            }
                        }
                        else
                        {
                            try
                            {
                                Intent intent = new Intent();
                                intent.SetAction(Intent.ActionView);
                                StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().Build());
                                intent.SetDataAndType(global::Android.Net.Uri.FromFile(new Java.IO.File(image_path)), "image/*");
                                this.Activity.StartActivity(intent);
                            }
                            catch (Exception ex1)
                            {
                                // Failures to open the image, such as no app able to show it, are
                                // only logged.
                                global::Android.Util.Log.Info("INTENT_IMAGEN", ex1.Message);
                            }
                        }
                    }

                };

            }
            catch (ExcepcionLocal x)
            {
                // A local error carries a message meant for the user; after accepting, the user
                // returns to the banners screen.
                Console.WriteLine(x.Message);

                var actividad = ZalvazoApp.ActividadActual as CatalogoActivity;

                var titulo = actividad.GetString(Resource.String.atencion);
                EventHandler<DialogClickEventArgs> handlerAceptar = (senderClick, eClick) =>
                {
                    actividad.ClearBackStack();
                    actividad.MostrarBanners();
                };

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, x.Message, handlerAceptar);
            }
            catch (Exception ex)
            {
                // Any other error shows a generic server message and sends the user to the order
                // tracking list.
                Console.WriteLine(ex.Message);

                var actividad = ZalvazoApp.ActividadActual as CatalogoActivity;

                var titulo = actividad.GetString(Resource.String.atencion);
                var exception = actividad.GetString(Resource.String.error_servidor_mensaje);
                EventHandler<DialogClickEventArgs> handlerAceptar = (senderClick, eClick) =>
                {
                    actividad.ClearBackStack();
                    actividad.MostrarConsultas(TipoConsulta.Seguimientos);
                };

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, exception, handlerAceptar);
            }

            return vista;
        }

        /// <summary>
        /// Rasterizes the vector picture at its intrinsic size into an ARGB_8888 bitmap;
        /// CreateBitmap needs a positive width and height, so a drawable without an intrinsic size
        /// makes it throw.
        /// </summary>
        private static Android.Graphics.Bitmap pictureDrawable2Bitmap(Android.Graphics.Drawables.PictureDrawable pictureDrawable)
        {
            // Create Bitmap object out of the picture (vector) in the PictureDrawable object.
            Android.Graphics.Bitmap pdBmp = Android.Graphics.Bitmap.CreateBitmap(pictureDrawable.IntrinsicWidth, pictureDrawable.IntrinsicHeight, Android.Graphics.Bitmap.Config.Argb8888);
            Android.Graphics.Canvas pdCanvas = new Android.Graphics.Canvas(pdBmp);
            pdCanvas.DrawPicture(pictureDrawable.Picture);

            return pdBmp;
        }

        /// <summary>
        /// Writes the keys OnCreate reads back; respuesta and FichaConsulta are not stored.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString("FichaOxxo", ficha_oxxo);
            outState.PutBoolean("AbrirImagen", abrirImagen);
            outState.PutString("UrlImagen", image_path);
            outState.PutBoolean("EsImagen", EsImagen);
            outState.PutString("Referencia", Referencia);
        }

        /// <summary>
        /// Confirms the current order as paid through OxxoPay, passing the client name of the
        /// current payment's order and null or false for the other arguments.
        /// </summary>
        private Task<RegistroOrdenCompraRespuestaDto> confirmarPedidoMovil()
        {
            return AdministradorPedidos.Instance.ConfirmarPedidoPagadoMovil(null, null, AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra.NombreCliente, null, false, FormaPagoOrden.OxxoPay);
        }

        /// <summary>
        /// Decides where the slip comes from and shows it in the matching view; errors end in a
        /// dialog instead of propagating.
        /// </summary>
        private async void GenerarFicha(Bundle savedInstanceState)
        {
            try
            {
                // No slip was supplied by the caller, so the code either confirms the order now or
                // reuses the HTML restored from saved state.
                if (String.IsNullOrEmpty(FichaConsulta))
                {
                    // Only a first creation contacts the server; a recreated fragment reuses the
                    // restored HTML instead of confirming the order again.
                    if (savedInstanceState == null)
                    {

                        // Without a connection, only an informational dialog is shown and no order
                        // is confirmed.
                        if (ValidateConexionInternet.Validar())
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                            RegistroOrdenCompraRespuestaDto respuesta = await confirmarPedidoMovil();

                            if (respuesta != null)
                            {
                                // String.Replace matches exactly, so the viewport tag is rewritten
                                // only when the HTML contains it with this precise spelling and
                                // quoting; the new tag fixes the height to the device and disables
                                // user zoom.
                                this.ficha_oxxo = this.respuesta.HtmlFicha.Replace("<meta name='viewport' content='width=device-width, initial-scale=1'>", "<meta name='viewport' content='width=device-width, height=device-height, user-scalable=no'>");

                                webView.Visibility = ViewStates.Visible;
                                imagen.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                // A server message becomes an ExcepcionLocal so the user sees it;
                                // without one, a bare Exception leads to the generic server-error
                                // dialog.
                                if (!String.IsNullOrEmpty(AdministradorPedidos.UltimoMensajeError))
                                {
                                    throw new ExcepcionLocal(AdministradorPedidos.UltimoMensajeError);
                                }

                                throw new Exception();
                            }

                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                        }
                        else
                        {
                            var mensaje = this.GetString(Resource.String.alerta_sin_internet_general_mensaje);
                            var actividad = ZalvazoApp.ActividadActual as CatalogoActivity;
                            var titulo = this.GetString(Resource.String.alerta_sin_internet_general_titulo);

                            actividad.MostrarDialogoSoloAceptar(titulo, mensaje, null);
                        }
                    }
                    else
                    {
                        // Restored state: ficha_oxxo comes from the bundle and the button is given
                        // its open label and icon.
                        webView.Visibility = ViewStates.Visible;
                        imagen.Visibility = ViewStates.Gone;
                        btnDescargar.Text = this.Activity.GetString(Resource.String.abrir);
                        btnDescargar.SetCompoundDrawablesWithIntrinsicBounds(0, 0, Resource.Drawable.n_icono_abrir, 0);
                    }
                }
                else
                {
                    // EsImagen decides whether FichaConsulta is read as HTML or as an image file
                    // path.
                    if (!EsImagen)
                    {
                        ficha_oxxo = this.FichaConsulta;
                        webView.Visibility = ViewStates.Visible;
                        imagen.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        webView.Visibility = ViewStates.Gone;
                        imagen.Visibility = ViewStates.Visible;
                    }
                }

                if (!EsImagen)
                {
                    var webSettings = webView.Settings;
                    // Overview mode with a wide viewport fits the page to the view width; the
                    // initial scale of 10 percent and the minimum font size of 14 set how small
                    // the slip starts out.
                    webSettings.MinimumFontSize = 14;
                    webSettings.LoadWithOverviewMode = true;
                    webSettings.UseWideViewPort = true;
                    webSettings.JavaScriptEnabled = true;
                    webView.SetInitialScale(10);
                    webView.VerticalScrollBarEnabled = false;
                    webView.SetLayerType(LayerType.Software, null);
                    webView.Settings.LoadWithOverviewMode = true;
                    webView.Settings.UseWideViewPort = true;
                    // With a null base URL, relative links in the HTML have no base to resolve
                    // against; the text is read as UTF-8.
                    webView.LoadDataWithBaseURL(null, ficha_oxxo, "text/html", "UTF-8", null);
                }
                else
                {
                    // FichaConsulta is decoded as a file path, and the download button is disabled
                    // in this mode, so only an HTML slip can be saved.
                    var bitmap = Android.Graphics.BitmapFactory.DecodeFile(this.FichaConsulta);
                    imagen.SetImageBitmap(bitmap);
                    btnDescargar.Enabled = false;
                }
            }
            catch (ExcepcionLocal ex)
            {
                // The exception's message is shown under the no-internet title; accepting returns
                // to the banners screen.
                Console.WriteLine(ex.Message);

                var actividad = ZalvazoApp.ActividadActual as CatalogoActivity;

                var titulo = actividad.GetString(Resource.String.alerta_sin_internet_general_titulo);
                EventHandler<DialogClickEventArgs> handlerAceptar = (senderClick, eClick) =>
                {
                    actividad.ClearBackStack();
                    actividad.MostrarBanners();
                };

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, ex.Message, handlerAceptar);
            }
            catch (Exception ex)
            {
                // Other failures show the generic server error and lead to the order tracking
                // list.
                Console.WriteLine(ex.Message);

                var actividad = ZalvazoApp.ActividadActual as CatalogoActivity;

                var titulo = actividad.GetString(Resource.String.atencion);
                var exception = actividad.GetString(Resource.String.error_servidor_mensaje);
                EventHandler<DialogClickEventArgs> handlerAceptar = (senderClick, eClick) =>
                {
                    actividad.ClearBackStack();
                    actividad.MostrarConsultas(TipoConsulta.Seguimientos);
                };

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, exception, handlerAceptar);
            }
        }
    }
}
