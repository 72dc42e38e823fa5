/*
 * Dialog that shows the return policy and, on acceptance, either continues to photo upload or
 * registers the return. The policy link opens a country-specific URL in the browser, and cancel
 * hides the progress indicator and dismisses. Accept reads the reason id stored by
 * LayoutDialogoMotivoDevolucion: reason "3" opens the photo carousel dialog. Otherwise country 2
 * prepares the request with ProcesarConGuia true and moves to ConfirmacionTarjetaFragment, while
 * any other country sends it at once with ProcesarConGuia false and then shows the final dialog,
 * an alert with the service message, or the returns list. Request data comes from the
 * AdministradorPedidos and AdministradorUsuarios singletons, whose ProductosDevolucion and current
 * user must already be set.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using NorvaTor.Core.BL.Cambios.Dto;
using NorvaTor.Core.Negocio;
using CyvoMex.Seguimiento.Compras.Contenedores;
using Plugin.CurrentActivity;
using Xamarin.Essentials;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace CyvoMex
{
    public class LayoutDialogoPoliticaDevolucion : DialogFragment
    {
        public const string TAG = "LayoutDialogoPoliticaDevolucion";
        TextView tvPoliticas;
        TextView tvAceptar;
        TextView tvCancelar;

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            // Turns on the options-menu callbacks for this fragment.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.layout_dialogo_politicas_devolucion, null);            
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

            tvPoliticas = view.FindViewById<TextView>(Resource.Id.tvPoliticas);
            tvAceptar = view.FindViewById<TextView>(Resource.Id.tvAceptar);
            tvCancelar = view.FindViewById<TextView>(Resource.Id.tvCancelar);

            tvCancelar.Click += (a, b) =>
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                this.Dismiss();
            };

            // The handler is async so that the browser launch is awaited without blocking the UI
            // thread.
            tvPoliticas.Click += async (a, b) =>
            {                
                // Country code 1 picks the URL resource named for Mexico; every other value picks
                // the Colombia one.
                string url = AdministradorComun.Instance.PaisActualNumerico == 1 ? view.Resources.GetString(Resource.String.PoliticasDevolucionMexico) : view.Resources.GetString(Resource.String.PoliticasDevolucionColombia);
                try
                {                    
                    // SystemPreferred lets Xamarin.Essentials open an in-app browser tab where the
                    // device supports it; an invalid URL or launch failure is only logged.
                    await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
                }
                catch(System.Exception e)
                {
                    System.Console.WriteLine("Error en GuiaPedidoAdapterViewHolder -> OnClick:" + e.Message);
                }

            };

            //Al seleccionar la opción cambio
            tvAceptar.Click += (a, b) =>
            {
                // The id is the string stored from motivo.Id.ToString(), so this compares text,
                // not numbers.
                if (AdministradorPedidos.Instance.motivoDevolucionId == "3") // Cambio por Garantia
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                    //Mostrar en el dialogo, el modulo para la carga de imagenes
                    DialogoCarouselDevolucion dialogo = new DialogoCarouselDevolucion();
                    // The carousel is nested as a child dialog and made non-cancelable, with this
                    // dialog still open beneath it.
                    dialogo.Show(this.ChildFragmentManager, "Fotos");
                    dialogo.Cancelable = false;
                    
                }
                else
                {
                   
                    // Only country code 2 takes the card-confirmation path; every other code
                    // registers the return directly below.
                    if (AdministradorComun.Instance.PaisActualNumerico == 2) // COLOMBIA
                    {
                        //Agregar total a pagar para que no falle el cálculo en la tarjeta
                        if (AdministradorPedidos.Instance.PagoActual == null)
                        {
                            // Builds the PagoActual chain only when none exists, with a fixed
                            // TotalPorPagar of 17.99; an existing PagoActual keeps its own values.
                            AdministradorPedidos.Instance.PagoActual = new PagoGlobal();
                            AdministradorPedidos.Instance.PagoActual.OrdenCompra = new GenerarOrdenCompraRespuestaDto();
                            AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra = new OrdenCompraDto();
                            AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra.TotalPorPagar = (decimal)17.99;
                        }


                        //Llenar el objeto dto de solicitud de devolución
                        AdministradorPedidos.Instance.RegistrarDevolucionDto = new RegistrarDevolucionSolicitudDto()
                        {
                            ClienteId = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente,
                            ProcesarConGuia = true,
                            UDN = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente,
                            Productos = AdministradorPedidos.Instance.ProductosDevolucion
                        };

                        // Stamps the chosen reason on every product: motivoDevolucionId "5", for
                        // example, becomes MotivoCambioId 5. Convert.ToInt32 throws on a
                        // non-numeric id and returns 0 for null.
                        for(int i = 0; i < AdministradorPedidos.Instance.ProductosDevolucion.Count; i++)
                        {
                            AdministradorPedidos.Instance.ProductosDevolucion[i].MotivoCambioId = Convert.ToInt32(AdministradorPedidos.Instance.motivoDevolucionId);
                        }

                        // Copies the current customer's address into PagoActual's shipping
                        // address; this dereferences DireccionEnvio, so it must be non-null at
                        // this point.
                        AdministradorPedidos.Instance.PagoActual.DireccionEnvio.DomicilioEntrega = AdministradorUsuarios.Instance.UsuarioActual.Datos.DomicilioCliente;
                        //Mostrar en el dialogo, el modulo de tarjeta
                        FragmentTransaction transaction = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                        transaction.SetCustomAnimations(Resource.Animation.abc_slide_in_bottom, Resource.Animation.abc_slide_out_bottom, Resource.Animation.abc_slide_in_top, Resource.Animation.abc_slide_out_top);
                        // The back-stack entry lets back navigation return to whatever
                        // frameFragment showed before.
                        transaction.AddToBackStack(null);

                        ConfirmacionTarjetaFragment frag = new ConfirmacionTarjetaFragment();
                        // The card fragment replaces the content of the activity's frameFragment
                        // container and is tagged with its TAG for later lookup.
                        transaction.Replace(Resource.Id.frameFragment, frag, ConfirmacionTarjetaFragment.TAG);
                        transaction.Commit();                        
                    }
                    else
                    {

                        //Llenar el objeto dto de solicitud de devolución
                         AdministradorPedidos.Instance.RegistrarDevolucionDto = new RegistrarDevolucionSolicitudDto()
                         {
                             ClienteId = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente,
                             ProcesarConGuia = false,
                             UDN = AdministradorUsuarios.Instance.UsuarioActual.UdnCliente,
                             Productos = AdministradorPedidos.Instance.ProductosDevolucion,
                             DatosTarjeta = null
                         };

                        // Same reason stamping as in the card path, done before the request is
                        // sent; this request has ProcesarConGuia false and no card data.
                        for(int i = 0; i < AdministradorPedidos.Instance.ProductosDevolucion.Count; i++)
                        {
                            AdministradorPedidos.Instance.ProductosDevolucion[i].MotivoCambioId = Convert.ToInt32(AdministradorPedidos.Instance.motivoDevolucionId);
                        }

                        (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                        //Consultar servicio de registro de devolución 
                        AdministradorPedidos.Instance.RegistrarDevolucion(AdministradorPedidos.Instance.RegistrarDevolucionDto).ContinueWith((x) => 
                        {
                            (ZalvazoApp.ActividadActual as CatalogoActivity).RunOnUiThread(() =>
                            {
                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                            });

                            //Si viene mensaje de Alerta indicarlo
                            RegistrarDevolucionRespuestaDto respuestaDevolucion = x.Result;

                            // A non-null response with MensajeProceso null counts as success, and
                            // any message is shown as an alert; a null response sends the user to
                            // the returns list instead.
                            if (respuestaDevolucion != null)
                            {
                                //Si el proceso fue correcto mostrar mensaje de proceso final
                                if (respuestaDevolucion.MensajeProceso == null)
                                {
                                    (ZalvazoApp.ActividadActual as CatalogoActivity).RunOnUiThread(() =>
                                    {
                                        // Runs on the UI thread so the final dialog can be shown;
                                        // an error while showing it is logged and the indicator
                                        // hidden.
                                        try
                                        {
                                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

                                            //Mostrar dialogo de información sobre la devolución finalizada
                                            LayoutDialogoFinalDevolucion dialogoCambioRealizado = new LayoutDialogoFinalDevolucion();
                                            // The final dialog is nested in this one and made
                                            // non-cancelable right after Show.
                                            dialogoCambioRealizado.Show(this.ChildFragmentManager, "Final");
                                            dialogoCambioRealizado.Cancelable = false;

                                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                        }
                                        catch (Exception e)
                                        {
                                            System.Console.WriteLine("Error en FragmentComprasMensuales -> OnCreateView: " + e.Message);
                                            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                        }
                                    });

                                }
                                else // De lo contrario, mostrar alerta
                                {
                                    // Any non-null MensajeProceso, even an empty string, takes
                                    // this branch and is shown in the alert.
                                    string Titulo = (ZalvazoApp.ActividadActual as CatalogoActivity).Resources.GetString(Resource.String.IDS_TITLE_ALERT);
                                    string Mensaje = respuestaDevolucion.MensajeProceso;
                                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(Titulo, Mensaje, null);
                                }

                            }
                            else
                            {
                                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                // With no response the user is moved to FragmentDevoluciones in
                                // frameFragment, again with a back-stack entry.
                                FragmentTransaction transaction = (Activity ?? ZalvazoApp.ActividadActual).SupportFragmentManager.BeginTransaction();
                                transaction.SetCustomAnimations(Resource.Animation.abc_slide_in_bottom, Resource.Animation.abc_slide_out_bottom, Resource.Animation.abc_slide_in_top, Resource.Animation.abc_slide_out_top);
                                transaction.AddToBackStack(null);

                                FragmentDevoluciones frag = new FragmentDevoluciones();
                                transaction.Replace(Resource.Id.frameFragment, frag, nameof(FragmentDevoluciones));
                                transaction.Commit();
                          
                            }
                        });
                    }
                }                                             
             };


            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            // The indicator turned on at the start of OnCreateView is switched off before the view
            // is returned; the direct-registration path turns it on again while the request runs.
            return view;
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

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            base.OnOptionsItemSelected(item);
            // Always returns false, leaving menu selections to other handlers.
            return false;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The title is set only when the current activity is a BaseDrawerActivity.
            if (ZalvazoApp.ActividadActual is BaseDrawerActivity baseDrawerActivity)
            {
                baseDrawerActivity.SetActionBarTitle(Resource.String.TituloDevolverProducto);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
        }
    }
}
