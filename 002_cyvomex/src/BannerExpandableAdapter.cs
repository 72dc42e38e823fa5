/*
 * Feeds a two-level expandable list in which each group is an EstructuraItem shown with a
 * translated title and a banner image, and its children are the entries of that item's Items list,
 * shown as text rows. Group and child rows keep their inflated views in holder objects stored in
 * View.Tag, so recycled views are filled again without another FindViewById. Banner images load
 * from AdministradorComun.Instance.urlBanners joined with the item's Imagen, with a fallback
 * drawable from ZalvazoApp.ImagenesDefaultCategorias keyed by the item's id. The Activity passed
 * to the constructor supplies the layout inflater and the screen metrics.
 */
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace CyvoMex
{
    public class BannerExpandableAdapter : BaseExpandableListAdapter
    {
        private List<EstructuraItem> items;
        /// <summary>
        /// This constructor leaves both context and items null; GroupCount then reports 0.
        /// </summary>
        public BannerExpandableAdapter() { }
        private Activity context;

        public BannerExpandableAdapter(Activity newContext, List<EstructuraItem> categorias)
        {
            context = newContext;
            items = categorias;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            ParentViewHolder holder = null;
            View view = convertView;

            try
            {
                // A recycled view is reused only when its Tag holds a ParentViewHolder; any other
                // view is replaced by a fresh inflation.
                if (view != null) holder = view.Tag as ParentViewHolder;
                if (holder == null)
                {
                    holder = new ParentViewHolder();
                    view = context.LayoutInflater.Inflate(Resource.Layout.Dialog_BannerParentLayout, null);
                    holder.Titulo = view.FindViewById<TextView>(Resource.Id.titleItemExpandibleView);
                    holder.Titulo.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
                    holder.Imagen = view.FindViewById<ImageView>(Resource.Id.iconExpandableView);
                    DisplayMetrics displaymetrics = context.Resources.DisplayMetrics;
                    // Banner height follows the screen height: a 1920 px tall display gives
                    // (int)(1920 / 2.6) = 738 px.
                    holder.Imagen.LayoutParameters.Height = (int)(displaymetrics.HeightPixels / 2.6);
                    view.Tag = holder;
                }

                // Title and image are set outside the holder block because a recycled view may
                // have shown a different group.
                holder.Titulo.Text = UtileriasDeTexto.ObtenerTituloIdioma(items[groupPosition].Titulo);

                var urlCategoria = AdministradorComun.Instance.urlBanners + items[groupPosition].Imagen;
                ImagesUtilities.DisplayImage(holder.Imagen, urlCategoria, 0, SeleccionarImagenDefaultCategoria(items[groupPosition].ItemId));
            }
            catch (Exception e)
            {
                // Any failure is only logged, and the method still returns the view it had
                // reached.
                Console.WriteLine("Error en BannerExpandableAdapter -> GetGroupView:" + e.Message);
            }

            return view;
        }

        /// <summary>
        /// Derives the category key from the id: "Cate_12_3" loses "Cate_" to become "12_3", is
        /// split on '_', and "12" is looked up. A key not in the map falls back to the entry "0"; a
        /// null id or a missing "0" entry is logged and gives 0.
        /// </summary>
        private int SeleccionarImagenDefaultCategoria(string idCategoria)
        {
            try
            {
                var sinPrefijo = idCategoria.Replace("Cate_", "");
                var sinSufijo = sinPrefijo.Split('_');

                var idPrincipalCategoria = sinSufijo[0];

                var existe = ZalvazoApp.ImagenesDefaultCategorias.ContainsKey(idPrincipalCategoria);

                if (existe)
                {
                    var imagen = ZalvazoApp.ImagenesDefaultCategorias[idPrincipalCategoria];
                    return imagen;
                }
                else
                {
                    var imagen = ZalvazoApp.ImagenesDefaultCategorias["0"];

                    return imagen;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error en BannerExpandableAdapter -> SeleccionarImagenDefaultCategoria: "+e.Message);
            }

            return 0;
        }

        /// <summary>
        /// No try block here, so a bad group or child index throws to the caller.
        /// </summary>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            ChildViewHolder holder = null;
            View view = convertView;
            if (view != null)
                holder = view.Tag as ChildViewHolder;
            if (holder == null)
            {
                holder = new ChildViewHolder();
                view = context.LayoutInflater.Inflate(Resource.Layout.Dialog_BannerChildrenLayout, null);
                holder.Subtitulo = view.FindViewById<TextView>(Resource.Id.itemViewExpandible);
                view.Tag = holder;
            }

            holder.Subtitulo.Text = UtileriasDeTexto.
                ObtenerTituloIdioma(items[groupPosition].Items[childPosition].Titulo);
            return view;
        }

        public override int GroupCount
        {
            get { return items == null ? 0 : items.Count; }
        }

        /// <summary>
        /// Ids are reported stable, while both id methods return plain positions.
        /// </summary>
        public override bool HasStableIds
        {
            get { return true; }
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // The item is wrapped in JavaObjectHandler because this override must return a
            // Java.Lang.Object.
            return new JavaObjectHandler(items[groupPosition].Items[childPosition]);
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // The child id is the position inside its group, so the same ids repeat in every
            // group.
            return childPosition;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // A group whose Items list is null counts as having no children.
            return items[groupPosition].Items == null ? 0 : items[groupPosition].Items.Count;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectHandler(items[groupPosition]);
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
    }

    /// <summary>
    /// Holders derive from Java.Lang.Object so they can be stored in View.Tag.
    /// </summary>
    public class ParentViewHolder : Java.Lang.Object
    {
        public ImageView Imagen { get; set; }
        public TextView Titulo { get; set; }
    }
    public class ChildViewHolder : Java.Lang.Object
    {
        public TextView Subtitulo { get; set; }
    }
}
