/*
 * Binds a list of AlternativasExistentesModel items to RecyclerView rows. OnCreateViewHolder
 * inflates alternativas_existentes_item and wraps it in AlternativasExistentesAdapterViewHolder,
 * which looks up the image and three text views once. OnBindViewHolder then fills those cached
 * views for each position. The adapter keeps a reference to the list it is given, so ItemCount and
 * binding reflect that list's current contents, and changes appear only after the RecyclerView is
 * notified.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorvaTor.Core.Negocio;

namespace CyvoMex.Utilerias.Clases
{
	public class AdaptadorAlternativasExistentes : RecyclerView.Adapter
	{
		List<AlternativasExistentesModel> lista;

		public AdaptadorAlternativasExistentes(List<AlternativasExistentesModel> lista)
		{
			this.lista = lista;
		}

		public override int ItemCount
		{
			get { return lista.Count; }
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var item = lista[position];
			var view = holder as AlternativasExistentesAdapterViewHolder;

			// The image file name comes from Code and overwrites Imagen on the model itself: Code
			// "AB123" yields "AB123pm.jpg", which is appended to the shared medium-size image URL.
			item.Imagen = item?.Code;
			string nombreImagen = string.Concat(item?.Imagen, "pm.jpg");
			var rutaImagen = string.Concat(AdministradorComun.Instance.urlImagenMEDIUM, nombreImagen);

			ImagesUtilities.DisplayImage(view.Image, rutaImagen, 250, Resource.Drawable.imagencargada, nombreImagen.EndsWith("pm.jpg"));
			view.Code.Text = item?.Code;
			view.Talla.Text = item?.Talla;
			view.Contacto.Text = item?.Contacto;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var itemView = LayoutInflater.From(parent.Context).Inflate(CyvoMex.Resource.Layout.alternativas_existentes_item, parent, false);
			return new AlternativasExistentesAdapterViewHolder(itemView);
		}
	}

	public class AlternativasExistentesAdapterViewHolder : RecyclerView.ViewHolder
	{
		public ImageView Image { get; private set; }
		public TextView Code { get; private set; }
		public TextView Talla { get; private set; }
		public TextView Contacto { get; private set; }

		public AlternativasExistentesAdapterViewHolder(View itemView) : base(itemView)
		{
			this.Image = itemView.FindViewById<ImageView>(CyvoMex.Resource.Id.ivAlternativa);
			this.Code = itemView.FindViewById<TextView>(CyvoMex.Resource.Id.tvCode);
			this.Talla = itemView.FindViewById<TextView>(CyvoMex.Resource.Id.tvTalla);
			this.Contacto = itemView.FindViewById<TextView>(CyvoMex.Resource.Id.tvContacto);
		}
	}
}
