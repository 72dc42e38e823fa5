/*
 * Lists subcategory entries in an Android list, one row each, showing the entry's title translated
 * by ObtenerTituloIdioma next to a fixed icon.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Datos;
using SectionedRecyclerView;
//using static NorvaTor.Core.Negocio.AdministradorAccesorios;

namespace CyvoMex
{
    public class AdapterSubCategoria : BaseAdapter<EstructuraItem>
    {

        //Lista que sera para cargar las subcategorias anidados
        private List<EstructuraItem> listSubcategorias = new List<EstructuraItem>();

        public AdapterSubCategoria(List<EstructuraItem> listSubCategoria)
        {
            this.listSubcategorias = listSubCategoria;
        }

        public override EstructuraItem this[int position]
        {
            get
            {
                return listSubcategorias[position];
            }
        }

        public override int Count
        {
            get
            {
                return listSubcategorias.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // New rows are inflated from the current activity with no parent. A reused row is
            // given its title and icon again on every call, so it never keeps the previous item's
            // text.
            if (convertView == null)
            {
                //Esto seria el contenedor del item de la lista
                convertView = LayoutInflater.From(ZalvazoApp.ActividadActual).Inflate(Resource.Layout.layout_item_accesorios_subcategorias, null);
            }

            //La informacion del titular
            convertView.FindViewById<TextView>(Resource.Id.tit_item_accesorio).Text= NorvaTor.Core.Utilerias.UtileriasDeTexto.ObtenerTituloIdioma(listSubcategorias[position].Titulo);
            convertView.FindViewById<ImageView>(Resource.Id.image_accesorio).SetImageResource(Resource.Drawable.btnshowdetail);


            return convertView;
        }

    }
}
