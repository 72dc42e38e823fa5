/*
 * Holds one catalogue row's views and the catalogue item to open. Clicks on the cover image or on
 * the title call AbrirCatalogo, which passes the item's RutaCatalogo, upper-cased Titulo and
 * EsIPaper to CatalogoActivity.MostrarWeb.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Datos;

namespace CyvoMex.Catalogos
{
    /// <summary>
    /// Renglon de la lista de catalogos: portada, titulo y encabezado de categoria; al tocarlo abre el catalogo.
    /// </summary>
    public class ImageAdapterViewHolder : RecyclerView.ViewHolder
    {
        public ImageView ImageView { get; private set; }
        public TextView titulo { get; private set; }
        public TextView tituloCategoria { get; private set; }

        private ItemCatalogo catalogo;
        private ImageAdapterViewHolder catalogoHolder;

        public ImageAdapterViewHolder(View itemView) : base(itemView)
        {
            ImageView = itemView.FindViewById<ImageView>(Resource.Id.image);
            titulo = itemView.FindViewById<TextView>(Resource.Id.titulo_catalogo);
            tituloCategoria = itemView.FindViewById<TextView>(Resource.Id.titulo_categoria);
            // Both handlers are attached once per holder, so rebinding the row only needs
            // setCatalogItem.
            ImageView.Click += AbrirCatalogo;
            titulo.Click += AbrirCatalogo;
        }

        public void setCatalogItem(ItemCatalogo item)
        {
            catalogo = item;
        }

        public void setCatalogoHolder(ImageAdapterViewHolder holder)
        {
            catalogoHolder = holder;
        }

        private void AbrirCatalogo(object sender, EventArgs e)
        {
            // If another holder was linked through setCatalogoHolder, that holder's item takes
            // precedence over this one's; with neither set, the click does nothing.
            var item = catalogoHolder?.catalogo ?? catalogo;
            if (item == null)
            {
                return;
            }
            (ZalvazoApp.ActividadActual as CatalogoActivity)?.MostrarWeb(item.RutaCatalogo, item.Titulo?.ToUpper(), true, item.EsIPaper);
        }
    }
}
