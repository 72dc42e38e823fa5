/*
 * Shows the discount network screen, with content that depends on the user's membership.
 * OnCreateView hides every content section, shows the progress indicator and calls cargarConfig.
 * cargarConfig loads the configured phone, campaign, coordinates and web URL, then calls
 * obtenerDatos with the campaign and the user's client key. obtenerDatos hides the progress
 * indicator and reveals one of three layouts, chosen by the nullable clubDescuentos flag. The call
 * and map handlers read the fields that cargarConfig fills, so they depend on that load having
 * finished.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using NorvaTor.Core.BL.Membresia;
using NorvaTor.Core.Negocio;
using CyvoMex.Membresia.Contenedores;
using CyvoMex.Notificaciones.Contenedores;
using Google.Android.Material.FloatingActionButton;

namespace CyvoMex.Membresia.Contenedores
{
    [Activity(Label = "DescuentosFragment")]
    public class DescuentosFragment : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "DescuentosFragment";
        private ImageButton btnWeb;
        private Button btnMapa;
        private LinearLayout lblRed, llamarDesc, uno, textDesc, btnMap, membresia;
        private TextView txtRed, txtAcceder, txtActiva, txtLlama, tvCallNumber, txtRedD;
        private ImageView imgMembresia;
        /// <summary>
        /// Filled by cargarConfig from the configuration response, and null until it arrives.
        /// </summary>
        private string telefono, latitud, longitud, url;
        /// <summary>
        /// Parsed from the configuration's campania string and passed to VerMembresia.
        /// </summary>
        private int campania;
        private FragmentLogin fragment;

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var fragmentHnh = inflater.Inflate(Resource.Layout.layout_redDescuentos_view, null);           
            ((BaseDrawerActivity)Activity).SetActionBarTitle(Resources.GetString(Resource.String.CatalogoRedDescuentos));
            ((BaseDrawerActivity)Activity).toolbar.Subtitle = "";
            
            btnWeb = fragmentHnh.FindViewById<ImageButton>(Resource.Id.btnWeb);
            btnMapa = fragmentHnh.FindViewById<Button>(Resource.Id.btnMapa);
            llamarDesc = fragmentHnh.FindViewById<LinearLayout>(Resource.Id.llamarDesc);
            lblRed = fragmentHnh.FindViewById<LinearLayout>(Resource.Id.lblRed);
            uno = fragmentHnh.FindViewById<LinearLayout>(Resource.Id.uno);
            textDesc = fragmentHnh.FindViewById<LinearLayout>(Resource.Id.textDesc);
            btnMap = fragmentHnh.FindViewById<LinearLayout>(Resource.Id.btnMap);
            membresia = fragmentHnh.FindViewById<LinearLayout>(Resource.Id.membresia);            
            txtRed = fragmentHnh.FindViewById<TextView>(Resource.Id.txtRed);            
            txtAcceder = fragmentHnh.FindViewById<TextView>(Resource.Id.txtAcceder);
            txtActiva = fragmentHnh.FindViewById<TextView>(Resource.Id.txtActiva);
            txtLlama = fragmentHnh.FindViewById<TextView>(Resource.Id.txtLlama);
            tvCallNumber = fragmentHnh.FindViewById<TextView>(Resource.Id.tvCallNumber);      
            txtRedD = fragmentHnh.FindViewById<TextView>(Resource.Id.txtRedD);
            imgMembresia = fragmentHnh.FindViewById<ImageView>(Resource.Id.btnImMembresia);
                        
            // Every section starts hidden so nothing shows until obtenerDatos decides which layout
            // applies.
            lblRed.Visibility = ViewStates.Gone;
            uno.Visibility = ViewStates.Gone;
            llamarDesc.Visibility = ViewStates.Gone;
            textDesc.Visibility = ViewStates.Gone;
            btnMap.Visibility = ViewStates.Gone;
            membresia.Visibility = ViewStates.Gone;
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

            // Not awaited, so the click handlers below are attached before the configuration has
            // loaded.
            cargarConfig();
            // Opens the dialer with the configured discount phone after removing spaces and
            // hyphens, so "12 34-56" dials "tel:123456".
            llamarDesc.Click += (sender, args) => {                
                string phoneNumber = "tel:" + telefono.Replace(" ", "").Replace("-", "").Trim();
                var dialIntent = new Intent(Intent.ActionDial, Android.Net.Uri.Parse(phoneNumber));
                StartActivity(dialIntent);

            };
            // Replaces the parent container's content with a DescuentosWeb page built from the
            // configured coordinates and URL. AddToBackStack lets the back button return to this
            // screen.
            btnMapa.Click += delegate {
                AndroidX.Fragment.App.FragmentTransaction transaction = FragmentManager.BeginTransaction();
                var detailsFrag = new DescuentosWeb(latitud, longitud, url);
                transaction.Replace(Resource.Id.contenedoresPadre, detailsFrag);
                transaction.AddToBackStack(null);
                transaction.Commit();

            };
            return fragmentHnh;
        }
        /// <summary>
        /// A null configuration ends here without calling obtenerDatos, so the progress indicator
        /// stays visible and every section stays hidden.
        /// </summary>
        private async void cargarConfig() {           
            var result = await AdministradorMembresia.Instance.cargarConfig();

            if (result!= null)
            {
                telefono = result.telefonoRedDescuentos;
                // int.Parse throws if campania is null or not a whole number, and then the load
                // stops before obtenerDatos runs.
                campania = int.Parse(result.campania);
                latitud = result.Latitud;
                longitud = result.Longitud;
                url = result.webViewUrl;
                obtenerDatos();
            }
            
        }

        private async void obtenerDatos()
        {
            string idTarjeta = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
            var result = await AdministradorMembresia.Instance.VerMembresia(campania, idTarjeta);           
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            // Three-way branch on a nullable bool: null shows only the membresia panel, while both
            // false and true first reveal the uno section.
            if (result.clubDescuentos != null)
            {
                uno.Visibility = ViewStates.Visible;
                // false reveals the descriptive text and the call section, and tvCallNumber shows
                // the configured number exactly as stored, with spaces and hyphens kept.
                if (result.clubDescuentos == false)
                {
                    textDesc.Visibility = ViewStates.Visible;
                    llamarDesc.Visibility = ViewStates.Visible;

                    txtRed.Text = Resources.GetString(Resource.String.CatalogoRedDescuentos);
                    txtAcceder.Text = Resources.GetString(Resource.String.txtAcceder);
                    txtActiva.Text = Resources.GetString(Resource.String.txtActiva);
                    txtLlama.Text = Resources.GetString(Resource.String.txtLlama);
                    tvCallNumber.Text = telefono;

                }
                else
                {
                    // true reveals the map button section and labels btnMapa with the Acceder
                    // string.
                    btnMap.Visibility = ViewStates.Visible;
                    lblRed.Visibility = ViewStates.Visible;

                    txtRedD.Text = Resources.GetString(Resource.String.CatalogoRedDescuentos);
                    btnMapa.Text = Resources.GetString(Resource.String.Acceder);
                }
            }
            else
            {
                // null shows the membresia panel with the msgDescuent image instead of any
                // discount content.
                membresia.Visibility = ViewStates.Visible;
                imgMembresia.SetImageResource(Resource.Drawable.msgDescuent);
            }
        } 
    }
}
