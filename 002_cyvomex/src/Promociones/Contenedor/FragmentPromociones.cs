/*
 * Shows a list of promotions as swipeable pages and lets the user share the image of the page on
 * screen. When the view is built, IniciarVista asynchronously gets the promotion document, either
 * restored from the saved-state bundle or downloaded. It filters the list and binds it to the
 * pager through AdaptadorPromociones. OnSaveInstanceState writes the document back to the bundle
 * as JSON so the next OnCreateView can rebuild without downloading. OnPageSelected keeps
 * postionViePager current, and CompartirPromocion uses that index into lista when the share menu
 * item is clicked.
 */
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using System;
using System.Collections.Generic;
using NorvaTor.Core.Datos;
using Newtonsoft.Json;
using NorvaTor.Core.Negocio;
using System.Threading.Tasks;
using Android.Views;
using Android.Runtime;
using Android.Content;
using Android.Widget;
using CyvoMex.Promociones.Adaptador;
using DK.Ostebaronen.Droid.ViewPagerIndicator;
using System.Linq;
using Plugin.CurrentActivity;
using System.Net.Http;
using CyvoMex.Utilerias.Clases;
using Plugin.Permissions.Abstractions;

namespace CyvoMex.Promociones.Contenedor
{
    public class FragmentPromociones : Fragment, ViewPager.IOnPageChangeListener, IMenuItemOnMenuItemClickListener
    {
        public static string TAG = "FragmentPromociones";
        ViewPager viewPager;
        LinearLayout sliderDotspanel;
        int dotscount;
        private ImageView[] dots;
        List<PromocionalDto> lista;
        public int postionViePager;
        private AdaptadorPromociones viewPagerAdapter;
        View view;
        public List<bool> listaImagenesCargadas;
        /// <summary>
        /// One-shot selector: a value above zero makes the next load keep only the promotion with
        /// that IdPromocion, then it is reset to 0 so later loads show the whole list.
        /// </summary>
        public static int ClavePromocion { get; set; }
        CirclePageIndicator indicador;
        DocumentoPromociones promo;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Needed so OnCreateOptionsMenu is called and the share item is added to the toolbar.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle saved)
        {
            base.OnCreateView(inflater, container, saved);
            view = inflater.Inflate(Resource.Layout.FragmentPromociones, null);
            indicador = view.FindViewById<CirclePageIndicator>(Resource.Id.indicator);
            // The view is returned at once while the promotions load; the pager gets its adapter
            // only after the await in IniciarVista finishes.
            Activity.RunOnUiThread(async () =>
            {
                await IniciarVista(view, saved);
            });
            return view;
        }

		/// <summary>
		/// Este método guarda automaticamente el estado actual de la vista antes de 
		/// matar el fragment y la recupera en el oncreateview o en cualquier otro metodo
		/// sin tener que pasarle por parametro ningun dato
		/// </summary>
		/// <param name="save"></param>
		public override void OnSaveInstanceState(Bundle save)
        {
            base.OnSaveInstanceState(save);
            // Saves the loaded document under "promo" with the same settings MostrarPromociones
            // uses to read it back, so type names and object references survive the round trip.
            save.PutString("promo", JsonConvert.SerializeObject(promo, serializationSettings));


        }
        public override void OnResume()
        {
            base.OnResume();
            (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.context_menu_option_promotions));
            (Activity as BaseDrawerActivity).toolbar.Subtitle = (ZalvazoApp.ActividadActual as CatalogoActivity).nombreSucursal;
        }

        public async Task IniciarVista(View view, Bundle bundle)
        {
            try
            {
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                // Starts at the first page because a new adapter is attached and the pager opens
                // at position 0.
                postionViePager = 0;
                await MostrarPromociones(bundle);
                viewPager = view.FindViewById<ViewPager>(Resource.Id.viewpager);
                viewPagerAdapter = new AdaptadorPromociones(ChildFragmentManager, lista);
                viewPager.Adapter = viewPagerAdapter;
                viewPager.AddOnPageChangeListener(this);
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
            catch (Exception ex)
            {
                // On any failure the spinner is hidden and the hosting activity is asked to show
                // promotions again.
                Console.WriteLine("Error: Promociones -> " + ex.Message);
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarPromociones();
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.menu_share, menu);
            var item = menu.FindItem(Resource.Id.action_share);
            // The fragment itself receives the click through its IMenuItemOnMenuItemClickListener
            // implementation.
            item.SetOnMenuItemClickListener(this);
        }
        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            // Always reports the item as not handled; the share item is served by OnMenuItemClick
            // instead.
            return false;
        }
        #region Listeners

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {

        }

        public void OnPageSelected(int position)
        {
            // Keeps the visible page index so sharing picks the matching entry in lista.
            postionViePager = position;
        }

        public void OnPageScrollStateChanged(int state)
        {

        }

        public bool OnMenuItemClick(IMenuItem item)
        {

            // A builder with no detections yields an empty VM policy, so VM-level StrictMode
            // checks, such as the one on exposing file URIs to other apps, are not enforced while
            // sharing.
            StrictMode.VmPolicy.Builder builder = new StrictMode.VmPolicy.Builder();
            StrictMode.SetVmPolicy(builder.Build());

            // Sharing runs only once the app flag says the image is loaded; otherwise the user
            // gets a notice dialog with a single accept button.
            if (ZalvazoApp.ImagenCargada)
            {
                Task.Run(() =>
                {
                    CompartirPromocion();
                });
            }
            else
            {
                string titulo = Activity.Resources.GetString(Resource.String.txt_aviso);
                string mensaje = Activity.Resources.GetString(Resource.String.toast_error_wait);

                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, mensaje, null);
            }
            // Returning true marks the click as consumed.
            return true;
        }




        /// <summary>
        /// Shared by save and restore: ISO round-trip dates, embedded type names and preserved
        /// references, with deserialized collections replacing any defaults.
        /// </summary>
        private Newtonsoft.Json.JsonSerializerSettings serializationSettings = new Newtonsoft.Json.JsonSerializerSettings()
        {
            DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat,
            DateParseHandling = Newtonsoft.Json.DateParseHandling.DateTime,
            DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.RoundtripKind,
            DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include,
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All,
            PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects,
            ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace,
            ConstructorHandling = Newtonsoft.Json.ConstructorHandling.AllowNonPublicDefaultConstructor
        };
        private async Task MostrarPromociones(Bundle bundle)
        {

            // Cleared first so a failed download or restore leaves it null and leads to the retry
            // dialog below.
            promo = null;
            if (bundle == null)
            {
                // Fresh start: the download key joins the prefix and the numeric country, for
                // example country 52 gives "Promociones_52".
                promo = await AdministradorComun.Instance.ValidarDescargaGZ<DocumentoPromociones>(string.Format("{0}_{1}", "Promociones", AdministradorComun.Instance.PaisActualNumerico), 1, true);
            }
            else
            {
                promo = JsonConvert.DeserializeObject<DocumentoPromociones>(bundle.GetString("promo"), serializationSettings);
            }
            if (promo != null)
            {
                lista = promo.Promociones;
                // The raw list is replaced by the filtered one from AdministradorComun before any
                // selection by key.
                lista = AdministradorComun.Instance.ObtenerPromocionesFiltradas(lista);


                if (ClavePromocion > 0)
                {
                    lista = lista.Where(x => x.IdPromocion == ClavePromocion).ToList();
                    ClavePromocion = 0;
                }
                foreach (var promo in lista)
                {
                    // Logs the image name for language id 1 of each promotion; the
                    // null-conditional prints an empty value when that language has no entry.
                    Console.WriteLine("Promos -> " + promo.NombreImagen.Where(x => x.IdiomaId == 1).FirstOrDefault()?.Imagen);
                }
            }
            else
            {
                // With no document, a no-internet dialog is shown; accepting shows the spinner for
                // 1.5 seconds, retries with the same bundle and, if a list now exists, replaces
                // the pager's adapter. Cancelling does nothing.
                EventHandler<DialogClickEventArgs> aceptar = async delegate (object sender, DialogClickEventArgs e)
                {
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    await Task.Delay(1500);
                    (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    await MostrarPromociones(bundle);
                    if (lista != null)
                    {
                        viewPagerAdapter = new AdaptadorPromociones(ChildFragmentManager, lista);
                        viewPager.Adapter = viewPagerAdapter;
                    }
                };
                EventHandler<DialogClickEventArgs> cancelar = delegate (object sender, DialogClickEventArgs e)
                {
                };
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSinInternetConfirmar(aceptar, cancelar, "Internet");
            }

        }
        public async Task CompartirPromocion()
        {
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
            var permiso = await new ChecarPermisos().VerificarPermiso(Permission.Storage);
            // Shares only when storage permission is granted and the current page has an image
            // whose IdiomaId equals the numeric country.
            if (permiso && lista[postionViePager].NombreImagen.Any(x => x.IdiomaId == AdministradorComun.Instance.PaisActualNumerico))
            {
                var nombrePromo = AdministradorComun.Instance.ImagenesPromo + lista[postionViePager].NombreImagen.Where(x => x.IdiomaId == AdministradorComun.Instance.PaisActualNumerico).FirstOrDefault().Imagen;
                // Carriage returns are removed from the built path before it is handed to the
                // sharer.
                var nombrePromocion = nombrePromo.Replace("\r", "");
                CompartirEnRedesSociales compartir = new CompartirEnRedesSociales("", "", true, nombrePromocion, (ZalvazoApp.ActividadActual as CatalogoActivity));
                await compartir.CompartirImagen();
            }

            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
        }


        #endregion
    }
}
