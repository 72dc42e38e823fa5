/*
 * Binds a list of catalog items to RecyclerView rows. OnCreateViewHolder inflates one row layout
 * into an ImageAdapterViewHolder. OnBindViewHolder fills that holder with the item's image, its
 * upper-cased title and a category header. The header shows only on the first row of each run of
 * neighbouring items that share a category, so the list should arrive grouped by category.
 */
using System;
using System.Collections.Generic;



using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using CyvoMex.Catalogos;

namespace CyvoMex
{
	public class AdapterListaCatalogos : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
	{
		private List<ItemCatalogo> items;
		private Context contexto;
        private readonly LayoutInflater _inflater;
		public override int ItemCount
		{
			get
			{
				return  items.Count;
			}
		}

		public AdapterListaCatalogos(Context contexto, List<ItemCatalogo> items) : base()
		{
			this.items = items;
			this.contexto = contexto;
            _inflater = LayoutInflater.From(contexto);
        }

		public AdapterListaCatalogos() {}

		public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder, int position)
		{
			var productoActual = items[position];
			// The cast assumes every holder came from OnCreateViewHolder, which only ever builds
			// ImageAdapterViewHolder instances.
			var imageAdapterViewHolder = viewHolder as ImageAdapterViewHolder;		
			imageAdapterViewHolder.setCatalogItem(productoActual);
			imageAdapterViewHolder.setCatalogoHolder(imageAdapterViewHolder);
			imageAdapterViewHolder.titulo.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            string url = productoActual.Imagen;
            ImagesUtilities.DisplayImage(imageAdapterViewHolder.ImageView, url, 250, Resource.Drawable.ic_no_img, false, null);

			imageAdapterViewHolder.titulo.Text = productoActual.Titulo.ToUpper();

			// A new group starts at position 0 or wherever the category differs from the row
			// above. For categories A, A, B, headers show at positions 0 and 2 and are hidden at
			// 1. Both branches set Visibility because RecyclerView reuses holders, and a reused
			// holder may still show an earlier row's header.
			if (position == 0 || items[position - 1].Categoria != items[position].Categoria)
			{
				imageAdapterViewHolder.tituloCategoria.Text = productoActual.Categoria;
				imageAdapterViewHolder.tituloCategoria.Visibility = ViewStates.Visible;
			}
			else
			{
				imageAdapterViewHolder.tituloCategoria.Visibility = ViewStates.Gone;
			}
		}

		public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var itemResource = Resource.Layout.catalogo_list_item_v1;
			var catalogListItem = LayoutInflater.From(parent.Context).Inflate(itemResource, parent, false);
			return new ImageAdapterViewHolder(catalogListItem);
		}
	}
}
