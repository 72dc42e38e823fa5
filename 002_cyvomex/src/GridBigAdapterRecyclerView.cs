/*
 * Feeds a RecyclerView grid of products in large cells, each showing an image, the consumer price
 * and, when it is higher, a struck-through base price. The fragment passes in the first list, and
 * AgregarProductoBigAdapter appends later pages, notifying only the new range. OnBindViewHolder
 * stores each row's position in the view's Tag, and the holder's click handlers parse it back to
 * tell the fragment which item was tapped. Binding also counts rows so it can request a background
 * garbage collection every 51 binds, and it animates a row only when its position is beyond any
 * animated before.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using AndroidX.RecyclerView.Widget;
using Java.Lang;

namespace CyvoMex
{
    public class GridBigAdapterRecycler : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {

        /// <summary>
        /// Counts the binds since the last collection request; it goes back to zero once it reaches
        /// limiteParaReciclar.
        /// </summary>
        int cantidadProductos;
        const int limiteParaReciclar = 51;
        public List<Producto> Productos { get; set; }
        public Java.Lang.Object GetItem(int position)
        {
            // Wraps the product so it can be handed out as a Java object; an out-of-range position
            // throws from the list indexer.
            return new JavaObjectHandler(Productos[position]);
        }

        public void AgregarProductoBigAdapter(List<Producto> productos)
        {
            try {
                //camputamos cantidad inicial de productos
                if (Productos == null)
                { Productos = new List<Producto>(); }
                // The count before appending is the index of the first new item. For example, with
                // 20 existing items and 10 new ones, it notifies positions 20 to 29.
                int contadorInicial = Productos.Count;
                Productos.AddRange(productos);
                // If productos is null, AddRange throws, the catch logs it, and no insertion is
                // notified.
                NotifyItemRangeInserted(contadorInicial, productos.Count);

            } catch (System.Exception ex) {
                System.Console.WriteLine("Error en AdapterListaProductosRecycler -> AgregarProducto: " + ex.Message);
            }


        }
        FragmentProductos FragProductos;
       

        /// <summary>
        /// Holds the highest position animated so far; starting at -1 lets position 0 animate on
        /// its first bind.
        /// </summary>
        int lastPosition = -1;
        public GridBigAdapterRecycler(List<Producto> productos, FragmentProductos FragProductos)
        {
            // Keeps the caller's list itself, not a copy, so later changes to it show up in
            // ItemCount and binding.
            this.Productos = productos;
            this.FragProductos = FragProductos;
         }



        // Obtiene la cantidad de elementos del recyclerview
        public override int ItemCount => Productos?.Count ?? 0;


        // Administra el contenido de cada renglon o elemento del recyclerview el cual fué creado previamente
        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder vh, int position)
        {
            GridBigAdapterRecycler.RecyclerViewHolder holder = (GridBigAdapterRecycler.RecyclerViewHolder)vh;
            Producto producto = Productos[position];
            // Set on every bind because holders are recycled; the click handlers read the position
            // from here at tap time.
            holder.view.Tag = position;
            if (producto != null)
            { 
                holder.view.Visibility = ViewStates.Visible;
                string url = AdministradorComun.Instance.urlImagenMEDIUM + producto.Imagen;
                ImagesUtilities.DisplayImage(holder.ImageView, url, 250, Resource.Drawable.progress_img, producto.esSMP.GetValueOrDefault(), null);
                Producto.ZonaDto zona = AdministradorProductos.Instance.ObtenerPreciosPorZona(producto);
                holder.Label.Text = UtileriasDeTexto.FormatoDePrecio(zona.PrecioConsumidor.ToString());

                // With a base price of 199 and a consumer price of 149, both prices show. With
                // equal prices, the base label becomes Invisible, which keeps its space so cells
                // stay aligned.
                if (zona.PrecioBase > zona.PrecioConsumidor)
                {
                    holder.LabelPrecioBase.Visibility = ViewStates.Visible;
                    holder.LabelPrecioBase.Text = UtileriasDeTexto.FormatoDePrecio(zona.PrecioBase.ToString());
                }
                else
                {
                    holder.LabelPrecioBase.Visibility = ViewStates.Invisible;
                }   
                // Only non-null products count toward the collection threshold.
                cantidadProductos++;
                if (cantidadProductos >= limiteParaReciclar)
                {
                    // On the 51st counted bind, GC.Collect(0) runs on a thread-pool thread and the
                    // counter resets right away without waiting for it.
                    Task.Run(() =>
                    {
                        GC.Collect(0); 
                    }); cantidadProductos = 0;
                }
            }
            else {
                    holder.view.Visibility = ViewStates.Gone;
            }

            // Aqui le indicamos a que tipo de animación y cuando la ejecutará
            if (position > lastPosition)
            {
                Animation animation = AnimationUtils.LoadAnimation(FragProductos.Activity, Resource.Animation.scalingfadein);
                holder.view.StartAnimation(animation);
                lastPosition = position;

            }
        }


        public void RecargarRecycler(int posicion)
        {
            try
            {
               
                // Announces an insertion at posicion, then invalidates every row, so all visible
                // rows rebind.
                NotifyItemInserted(posicion);
                NotifyDataSetChanged(); 
            } catch (System.Exception ex)
            {
                System.Console.WriteLine("Error en GridBigAdapterRecycler -> RecargarRecycler: " + ex.Message);
            }
            
        }

        // Crea cada fila o renglon de elementos del recyclerview que será llenado con datos personalizados en la función OnBindViewHolder
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Because the root is null, the inflater does not apply the row's top-level layout
            // parameters from the XML.
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_grid_big_recycler, null, false);
            return new GridBigAdapterRecycler.RecyclerViewHolder(view, FragProductos);
        }

        private Android.Graphics.Matrix createDefaultMatrix()
        {
            Android.Graphics.Matrix matrix = new Android.Graphics.Matrix();
            matrix.SetValues(new float[]
            {
        1.136f, 0, -17.204117f,
        0, 1.136f, 66.240776f,
        0, 0, 1
            });

            matrix.PostScale(1.1085270643263856f, 1.1085270643263856f, 198.08645629882812f, 304.41921997070312f);

            return matrix;
        }

        public class RecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
        {
            public Android.Widget.ImageView ImageView;
            public Android.Widget.TextView Label;
            public Android.Widget.TextView LabelPrecioBase;
            public Android.Views.View view;


            /// <summary>
            /// Looks up the views once per holder; the strikethrough flag stays on the base label
            /// across every rebind.
            /// </summary>
            public RecyclerViewHolder(View view, FragmentProductos FragProducto) : base(view)
            {
                this.view = view;
                LabelPrecioBase = view.FindViewById<TextView>(Resource.Id.lbl_precio_Base);
                ImageView = view.FindViewById<Android.Widget.ImageView>(Resource.Id.image);
                Label = view.FindViewById<Android.Widget.TextView>(Resource.Id.lbl_precio_prod);
                Label.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
                LabelPrecioBase.PaintFlags = LabelPrecioBase.PaintFlags | PaintFlags.StrikeThruText;

                view.Click += (sender, e) =>
                  {
                      // Parses the Tag written in OnBindViewHolder, so a tap reports the holder's
                      // current position, not the one it had when created.
                      int position = int.Parse(view.Tag.ToString());
                      FragProducto.ClicItemRecycler(view, null, position);
                  };
                ImageView.Click += (sender, e) =>
                {
                    int position = int.Parse(view.Tag.ToString());
                    FragProducto.ClicItemRecycler(view, null, position);
                };
            }
        }

    }
}
