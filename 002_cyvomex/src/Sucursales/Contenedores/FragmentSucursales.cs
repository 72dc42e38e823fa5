/*
 * Branch landing screen with two image buttons, one for the branch list and one for the branch
 * map; the map card is shown only when the current country is "MX". A tap disables both buttons to
 * block repeated taps and hands navigation to the hosting CatalogoActivity. The map path first
 * checks connectivity and, when offline, shows a dialog and re-enables the buttons. OnResume
 * re-enables them on return and sets the action bar title.
 */
using System;
using System.Threading.Tasks;

using NorvaTor.Core.Negocio;
using AndroidX.CardView.Widget;
using AndroidX.Fragment.App;
using Android.Locations;
using Android.Gms.Common;
using Android.OS;
using Android.Net;
using Android.Widget;

using CyvoMex.Utilerias.Clases;
using CyvoMex.Sucursales.Contenedores;
using NorvaTor.Core.Utilerias;
using AndroidX.AppCompat.App;
using CyvoMex.Sucursales.Localizador;
using CyvoMex.Utilerias.Singleton;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Object = Java.Lang.Object;
using Android.App;
using NorvaTor.Core.Negocio.AdministradorItems;
using CyvoMex.Utilerias.Contenedores;
using CyvoMex.DrawerMenu;

namespace CyvoMex.Sucursales.Contenedores
{
	public class FragmentSucursales : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "FragmentSucursales";
        Boolean reachable;
        private ImageView imgMapa;
        private ImageView imgLista;
        private ChecarPermisos verificadorPermisos;

        public FragmentSucursales()
        {
        }

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            HasOptionsMenu = true;
        }

        public override void OnSaveInstanceState(Bundle savedInstanceState)
        {
            base.OnSaveInstanceState(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.fragment_sucursales, null);
            verificadorPermisos = new ChecarPermisos();

            CardView cardMapa = view.FindViewById<CardView>(Resource.Id.cardMapa);
            string Pais = AdministradorComun.Instance.PaisActual;
            // Invisible keeps the card's space in the layout; any country other than "MX" hides
            // it.
            cardMapa.Visibility = Pais.Equals("MX") ? ViewStates.Visible : ViewStates.Invisible;

            imgLista = view.FindViewById<ImageView>(Resource.Id.imgLista);
            imgLista.Touch += ViewsUtils.ImageViewTint;
            imgLista.Click += IrListaSucursales;

            imgMapa = view.FindViewById<ImageView>(Resource.Id.imgMapa);
            imgMapa.Touch += ViewsUtils.ImageViewTint;
            // Sync is not awaited; it contains no await, so it runs to completion before the
            // handler returns.
            imgMapa.Click += (sender, e) =>
            {
                imgMapa.Enabled = false;
                imgLista.Enabled = false;

                Sync();
            };

            return view;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void IrListaSucursales(object Sender, System.EventArgs EA)
        {
            try
            {
                imgMapa.Enabled = false;
                imgLista.Enabled = false;
                reachable = ValidateConexionInternet.internet;

                // The list opens regardless of connectivity. If the host is not a
                // CatalogoActivity, nothing happens and the buttons stay disabled until OnResume.
                if (Activity is CatalogoActivity)
                {
                    (Activity as CatalogoActivity).MostrarListaSucursales();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("NorvaTor", "Error en IrListSucursales: " + ex.Message);
            }
        }

        protected async Task Sync()
        {
            reachable = ValidateConexionInternet.internet;
            // When offline, shows an error dialog whose OK handler does nothing further, then
            // re-enables the buttons. Without a current activity, it returns with the buttons
            // still disabled.
            if (!reachable)
            {
                if (ZalvazoApp.ActividadActual != null)
                {
                    string titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.CyvozoMovil);
                    string msg = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.SyncTituloError);
                    string btnOk = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.action_ok);
                    EventHandler<DialogClickEventArgs> btnEvetHandler = (object sender, DialogClickEventArgs e) =>
                    {
                        
                    };

                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoGenerico(titulo, msg, btnEvetHandler, null, null, btnOk, null, null);
                    imgMapa.Enabled = true;
                    imgLista.Enabled = true;
                }
                return;
            }
            else
            {
                if (Activity is CatalogoActivity)
                {
                    (Activity as CatalogoActivity).MostrarMapaSucursales();
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // The buttons are null before OnCreateView has run. Otherwise both are re-enabled for
            // a user coming back from the list or the map.
            if(imgMapa!=null && imgLista!=null)
            {
                imgMapa.Enabled = true;
                imgLista.Enabled = true;
            }

            // Falls back to the app's current activity when the fragment is detached; the exact
            // type match excludes subclasses of CatalogoActivity.
            if ((Activity ?? ZalvazoApp.ActividadActual).GetType() == typeof(CatalogoActivity))
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.title_nuestra_sucursal));
            }
        }
    }
}
