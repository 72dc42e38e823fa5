/*
 * Shows the member benefits screen. The fragment inflates a layout containing a ViewPager, turns
 * on the host activity's progress indicator and starts an asynchronous fetch of the benefits. When
 * the fetch completes, the progress indicator is hidden, the response DTOs are mapped to
 * Beneficios records, and a new BeneficiosAdapter is attached to the pager. A null response leaves
 * the pager without an adapter, so no pages appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using NorvaTor.Core.BL.Membresia;
using NorvaTor.Core.BL.Membresia.Dto;
using CyvoMex.Membresia.Adaptadores;
using Java.Lang;
using Google.Android.Material.FloatingActionButton;
using Object = Java.Lang.Object;

namespace CyvoMex.Membresia.Contenedores
{
    [Activity (Label = "BeneficiosFragment")]
    public class BeneficiosFragment : AndroidX.Fragment.App.Fragment
    {
        private ViewPager _viewPager;
        private BeneficiosAdapter _adapter;
        private List<Adaptadores.Beneficios> _beneficios;

        public BeneficiosFragment()
        {
        }

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var fragmentHnh = inflater.Inflate(Resource.Layout.layout_beneficios, null);
            ((BaseDrawerActivity)Activity).SetActionBarTitle(Resources.GetString(Resource.String.Beneficios));
            ((BaseDrawerActivity)Activity).toolbar.Subtitle = "";
            
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

            _viewPager = fragmentHnh.FindViewById<ViewPager>(Resource.Id.viewPagerBeneficios);
            // The fetch is started without awaiting, so the view is returned at once and the pager
            // receives its adapter later.
            obtenerBeneficios();
            return fragmentHnh;
        }
        
        public async void obtenerBeneficios()
        {
            List<DtoRespuestaBeneficios> listaDto;
            // The progress indicator is hidden after the await whether or not any data came back.
            listaDto = await AdministradorMembresia.Instance.ObtenerBeneficios();
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            if (listaDto != null)
            {
                List<Adaptadores.Beneficios> listaBeneficios = ConvertirDtoABeneficios(listaDto);

                // A fresh adapter is built from the fragment's Context on every completed fetch
                // and replaces any earlier one on the pager.
                _adapter = new BeneficiosAdapter(Context, listaBeneficios);
                _viewPager.Adapter = _adapter;
            }
        }
        /// <summary>
        /// Copies each DTO field one to one into a Beneficios record, taking the subtitle from the
        /// DTO's mBeSutitulo property. An empty input list gives an empty result, which produces a
        /// pager with no pages.
        /// </summary>
        public List<Adaptadores.Beneficios> ConvertirDtoABeneficios(List<DtoRespuestaBeneficios> dtoLista)
        {
            List<Adaptadores.Beneficios> lista = dtoLista.Select(dto => new Adaptadores.Beneficios
            {
                mBeTitulo = dto.mBeTitulo,
                mBeSubtitulo = dto.mBeSutitulo,
                mBeDescripcion = dto.mBeDescripcion,
                mBeTelefono = dto.mBeTelefono,
                mBeImagen = dto.mBeImagen,
            }).ToList();
            return lista;
        }
    }
    public class DtoBeneficios
    {
        public string mBeTitulo { get; set; }
        public string mBeSubtitulo { get; set; }
        public string mBeDescripcion { get; set; }
        public string mBeTelefono { get; set; }
        public string mBeImagen { get; set; }
    }
}
