/*
 * Shows a row of image thumbnails, one per VistaDto, and marks exactly one as selected. The
 * constructor turns each view into an ItemIndicador whose Index is its position and whose
 * Seleccionado flag is true only for the first. GetView reuses rows through a
 * ViewHolderItemIndicator kept in the view's Tag and draws the selected state. SeleccionarItem
 * moves the selection and asks the host list to redraw.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Datos;
using static NorvaTor.Core.Datos.Producto;
using NorvaTor.Core.Negocio;

namespace CyvoMex
{
    public class AdapterIndicadorVistas : BaseAdapter<ItemIndicador>
    {
        /// <summary>
        /// Built once by the second constructor; SeleccionarItem changes the Seleccionado flags of
        /// these same objects in place.
        /// </summary>
        List<ItemIndicador> listaItemsIndicator;
        LayoutInflater inflater;
        Context contexto;

        /// <summary>
        /// Leaves every field null; only the other constructor fills the list and the inflater that
        /// Count and GetView read.
        /// </summary>
        public AdapterIndicadorVistas()
        {

        }
            
        public AdapterIndicadorVistas(Context contexto, List<VistaDto> listaImagenes)
        {
            this.contexto = contexto;
            listaItemsIndicator = new List<ItemIndicador>();
            inflater = LayoutInflater.From(contexto);

            // Counter for the position of each view: for three views the items get Index 0, 1 and
            // 2, and only index 0 starts selected.
            var index = 0;
            foreach (VistaDto imagen in listaImagenes)
            {
                listaItemsIndicator.Add(new ItemIndicador() { Seleccionado = index == 0, Imagen = imagen.Vista, Index = index });
                index++;
            }
        }

        public override ItemIndicador this[int position]
        {
            get
            {
                return listaItemsIndicator[position];
            }
        }

        public override int Count
        {
            get
            {
                return listaItemsIndicator.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderItemIndicator viewHolder;
            View view = convertView;
            // A null convertView means a new row: inflate it and cache its child lookups in Tag,
            // so a reused row skips FindViewById.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.layout_item_indicator, parent, false);
                viewHolder = new ViewHolderItemIndicator();
                viewHolder.ImageView = view.FindViewById<ImageView>(Resource.Id.iv_item_layout_indicator);
                viewHolder.LayerIndicator = view.FindViewById<TextView>(Resource.Id.tv_indicator_layer);
                viewHolder.view = view.FindViewById<FrameLayout>(Resource.Id.fl_rootview_item_indicator);
                view.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolderItemIndicator)view.Tag;
            }

            ItemIndicador item = listaItemsIndicator[position];

            // Both branches set the overlay and the background because a reused row still shows
            // the last item's state.
            if (item.Seleccionado)
            {
                viewHolder.LayerIndicator.Visibility = ViewStates.Gone;
                viewHolder.view.Background = contexto.Resources.GetDrawable(Resource.Drawable.rectanguloborderindicator);
            }
            else
            {
                viewHolder.LayerIndicator.Visibility = ViewStates.Visible;
                // An alpha byte of 00 makes this fully transparent, which removes the selection
                // border.
                viewHolder.view.SetBackgroundColor(Android.Graphics.Color.ParseColor("#00FF0000"));
            }
            //Parseo la imagen
            string urlImage = AdministradorComun.Instance.urlImagenMEDIUM + item.Imagen;

            //Cargo la imagen
            ImagesUtilities.DisplayImage(viewHolder.ImageView, urlImage, 250);
            return view;
        }

        /// <summary>
        /// Leaves exactly one item selected; an index outside the list makes the List indexer throw
        /// after every flag has already been cleared.
        /// </summary>
        public void SeleccionarItem(int index) {

            //Coloco todos en no seleccionados
            listaItemsIndicator.ForEach(x => {
                x.Seleccionado = false;
            });
            //Seleccionamos el item con el indica
            listaItemsIndicator[index].Seleccionado = true;
            // Makes the host view redraw every row so the new selection appears.
            this.NotifyDataSetInvalidated();
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object because View.Tag only stores Java objects.
    /// </summary>
    public class ViewHolderItemIndicator : Java.Lang.Object
    {
        public ImageView ImageView;
        public TextView LayerIndicator;
        public FrameLayout view;
    }
}
