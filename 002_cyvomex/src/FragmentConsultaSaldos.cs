/*
 * Shows a summary of balance documents with a count and an amount for each of four status groups,
 * and opens the matching detail list when a group is tapped. OnCreateView inflates the layout,
 * takes the shared AdministradorConsultaPedidos instance and calls InitiViews. InitiViews sets
 * every counter to zero, wires the four tap handlers and starts ConsultarSaldosFavor, which
 * requests the summary and writes each returned status into its pair of TextViews. MostrarDetalle
 * replaces the content frame with a FragmentConsultaSaldoDetalle for the tapped status. Both
 * methods check the connection flag first, and when offline they offer a dialog whose accept
 * button waits briefly and then retries.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;

namespace CyvoMex
{
    public class FragmentConsultaSaldos : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "FragmentConsultaSaldos";

        private Android.App.Dialog _progressDialog;

        /// <summary>
        /// Root view kept so InitiViews can look up the child views after OnCreateView has inflated
        /// it.
        /// </summary>
        private Android.Views.View rootView;

        TextView cantidadDisponible;
        TextView cantidadAplicado;
        TextView cantidadCancelado;
        TextView cantidadPromocion;

        TextView montoDispobible;
        TextView montoAplicado;
        TextView montoCancelado;
        TextView montoPromocion;

        /// <summary>
        /// Shared summary client; it is assigned in OnCreateView, before InitiViews starts the
        /// query that uses it.
        /// </summary>
        private AdministradorConsultaPedidos client;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // rootView must be set before InitiViews runs, because every child view is found
            // through it.
            rootView = inflater.Inflate(Resource.Layout.fragment_reporte_my_orden, null);

            client = AdministradorConsultaPedidos.Instance;

            InitiViews();

            return rootView;
        }

        /// <summary>
        /// Sets zero defaults first, so any status missing from the response keeps showing 0 and a
        /// formatted 0.00. It then links each panel to its status code and starts the summary query
        /// last, once all the TextViews the query writes to are assigned.
        /// </summary>
        private void InitiViews()
        {
            cantidadDisponible = rootView.FindViewById<TextView>(Resource.Id.cantidadSaldoDisponible);
            cantidadDisponible.Text = "0";

            cantidadAplicado = rootView.FindViewById<TextView>(Resource.Id.cantidadSaldoAplicado);
            cantidadAplicado.Text = "0";

            cantidadCancelado = rootView.FindViewById<TextView>(Resource.Id.cantidadSaldoCancelado);
            cantidadCancelado.Text = "0";

            cantidadPromocion = rootView.FindViewById<TextView>(Resource.Id.cantidadSaldoPromos);
            cantidadPromocion.Text = "0";

            montoDispobible = rootView.FindViewById<TextView>(Resource.Id.montoSaldoDisponible);
            montoDispobible.Text = UtileriasDeTexto.FormatoDePrecio("0.00");

            montoAplicado = rootView.FindViewById<TextView>(Resource.Id.montoSaldoAplicado);
            montoAplicado.Text = UtileriasDeTexto.FormatoDePrecio("0.00");

            montoCancelado = rootView.FindViewById<TextView>(Resource.Id.montoSaldoCancelado);
            montoCancelado.Text = UtileriasDeTexto.FormatoDePrecio("0.00");

            montoPromocion = rootView.FindViewById<TextView>(Resource.Id.montoSaldoPromos);
            montoPromocion.Text = UtileriasDeTexto.FormatoDePrecio("0.00");

            Android.Widget.LinearLayout linearDisponibles = rootView.FindViewById<LinearLayout>(Resource.Id.linearDisponibles);
            // The D, A, N and PROMO codes passed here are the values FragmentConsultaSaldoDetalle
            // switches on for its title, and the ones the summary switch matches against
            // EstatusClave.
            linearDisponibles.Click += (object sender, EventArgs e) => { MostrarDetalle("D"); };

            Android.Widget.LinearLayout linearAplicados = rootView.FindViewById<LinearLayout>(Resource.Id.linearAplicados);
            linearAplicados.Click += (object sender, EventArgs e) => { MostrarDetalle("A"); };

            Android.Widget.LinearLayout linearCancelados = rootView.FindViewById<LinearLayout>(Resource.Id.linearCancelados);
            linearCancelados.Click += (object sender, EventArgs e) => { MostrarDetalle("N"); };

            Android.Widget.LinearLayout linearPromocion = rootView.FindViewById<LinearLayout>(Resource.Id.linearPromocion);
            linearPromocion.Click += (object sender, EventArgs e) => { MostrarDetalle("PROMO"); };

            ConsultarSaldosFavor();

        }

        /// <summary>
        /// Opens the detail list for one status or, when offline, asks the user to retry.
        /// </summary>
        private void MostrarDetalle(string estatus)
        {
            // Falls back to the application's current activity when this fragment is not attached
            // to one.
            FragmentActivity mContext = this.Activity ?? ZalvazoApp.ActividadActual;

            if (ValidateConexionInternet.internet == false)
            {
                // The activity is used as a CatalogoActivity; the handlers below use it for the
                // progress indicator and the dialog.
                var acitivity = mContext as CatalogoActivity;

                // Accepting shows the progress indicator for 1500 ms, hides it and calls
                // MostrarDetalle again, which re-reads the connection flag and may show the dialog
                // once more.
                EventHandler<Android.Content.DialogClickEventArgs> oknHandler = async (sender, e) => {
                
                    acitivity.SetProgressVisibility(ViewStates.Visible);
                    await Task.Delay(1500);
                    acitivity.SetProgressVisibility(ViewStates.Gone);
                    MostrarDetalle(estatus);
                };

                // Cancelling does nothing and leaves the summary on screen.
                EventHandler<Android.Content.DialogClickEventArgs> cancell = (sender, e) => {
                
                };
                acitivity.MostrarDialogoSinInternetConfirmar(oknHandler, cancell, "Internet");
                return;
            }
            
            {
                // The detail fragment replaces whatever is in content_frame, and the transaction
                // is added to the back stack, so Back returns to this summary.
                var fragmentManager = mContext.SupportFragmentManager;
                var fragmentTransaction = fragmentManager.BeginTransaction();
                var fragmentFacturas = new FragmentConsultaSaldoDetalle(estatus);
                fragmentTransaction.AddToBackStack(null);
                fragmentTransaction.Replace(Resource.Id.content_frame, fragmentFacturas, FragmentConsultaSaldoDetalle.TAG);
                fragmentTransaction.Commit();
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            BaseDrawerActivity child = this.Activity as BaseDrawerActivity;
            if (child != null)
            {
                // Sets the lblCompras string as the title while this fragment is shown.
                child.SetActionBarTitle(Resource.String.lblCompras);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it, and every exception is handled inside.
        /// The offline branch returns before the try, so the progress indicator is neither shown
        /// nor hidden on that path.
        /// </summary>
        private async void ConsultarSaldosFavor()
        {
            FragmentActivity mContext = this.Activity ?? ZalvazoApp.ActividadActual;

            if (ValidateConexionInternet.internet == false)
            {
                var acitivity = mContext as CatalogoActivity;

                EventHandler<Android.Content.DialogClickEventArgs> oknHandler = async (sender, e) => {

                    acitivity.SetProgressVisibility(ViewStates.Visible);
                    await Task.Delay(1500);
                    acitivity.SetProgressVisibility(ViewStates.Gone);

                    // Repeats the whole check, so a device that is still offline gets the dialog
                    // again.
                    ConsultarSaldosFavor();
                };

                EventHandler<Android.Content.DialogClickEventArgs> cancell = (sender, e) => {

                };
                acitivity.MostrarDialogoSinInternetConfirmar(oknHandler, cancell, "Internet");
                
                return;
            }
            
            try
            {
                ((CatalogoActivity)(ZalvazoApp.ActividadActual))
                    .SetProgressVisibility(ViewStates.Visible);

                // Started from the UI thread, so the code after this await resumes there and can
                // set the TextViews directly.
                ResumenSaldoRespuestaDto respuesta = await client.ConsultarResumenSaldos(90);
                
                // A response with no ResumenSaldos list and no stored error message leaves the
                // zero defaults in place.
                if (respuesta?.ResumenSaldos != null)
                {
                    foreach (var s in respuesta.ResumenSaldos)
                    {
                        // Each known status code fills its own count and amount. Unknown codes are
                        // ignored, and a repeated code overwrites the earlier values.
                        switch (s.EstatusClave)
                        {
                            case "A":
                            {
                                cantidadAplicado.Text = s.CantidadDocumentos.ToString();
                                montoAplicado.Text = UtileriasDeTexto.FormatoDePrecio(s.ImporteDocumentos.ToString());
                                break;
                            }
                            case "N":
                            {
                                cantidadCancelado.Text = s.CantidadDocumentos.ToString();
                                montoCancelado.Text = UtileriasDeTexto.FormatoDePrecio(s.ImporteDocumentos.ToString());
                                break;
                            }
                            case "D":
                            {
                                cantidadDisponible.Text = s.CantidadDocumentos.ToString();
                                montoDispobible.Text = UtileriasDeTexto.FormatoDePrecio(s.ImporteDocumentos.ToString());
                                break;
                            }
                            case "PROMO":
                            {
                                cantidadPromocion.Text = s.CantidadDocumentos.ToString();
                                montoPromocion.Text = UtileriasDeTexto.FormatoDePrecio(s.ImporteDocumentos.ToString());
                                break;
                            }
                        }
                        
                    }

                    // Once a summary arrives, the promotions amount is made Invisible, while its
                    // count stays visible.
                    montoPromocion.Visibility = ViewStates.Invisible;
                    
                }
                else if (respuesta == null && !String.IsNullOrEmpty(AdministradorConsultaPedidos.UltimoMensajeError))
                {
                    // Thrown inside the try so that the handler below shows the stored message in
                    // a dialog.
                    throw new NorvaTor.Core.ExcepcionLocal(AdministradorConsultaPedidos.UltimoMensajeError);
                }

            }
            catch (NorvaTor.Core.ExcepcionLocal ex)
            {
                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.lblAdvert);

                ((CatalogoActivity)(ZalvazoApp.ActividadActual))
                    .MostrarDialogoSoloAceptar(titulo, ex.Message, null);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("Error en FragmentConsultaSaldos -> ConsultarSaldosFavor: " + ex.Message);

                string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.lblAdvert);
                string msg = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.dialog_error_conection);

                ((CatalogoActivity)(ZalvazoApp.ActividadActual))
                    .MostrarDialogoSoloAceptar(titulo, msg, null);
            }
            finally
            {
                ((CatalogoActivity)(ZalvazoApp.ActividadActual))
                    .SetProgressVisibility(ViewStates.Gone);
            }
        }
    }
}
