/*
 * Feeds a RecyclerView grid of products in small cells that show only an image, with no price
 * labels. Products arrive through the constructor and AgregarProductoSmallAdapter, which notifies
 * only the appended range. OnBindViewHolder loads the medium image, stores the position in the
 * view's Tag and, like the large grid, requests a background collection every 51 binds. It
 * animates a row only when its position is beyond any animated before. Taps on a cell or its image
 * hand the row view to the fragment's ClicItemRecyclerChico.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using AndroidX.RecyclerView.Widget;
using Java.Lang;

namespace CyvoMex
{
    public class GridSmallAdapterRecycler : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {

        /// <summary>
        /// Counts binds since the last collection request; it goes back to zero on reaching
        /// limiteParaReciclar.
        /// </summary>
        int cantidadProductos;
        const int limiteParaReciclar = 51;
        public List<Producto> Productos;
        readonly Com.Nostra13.Universalimageloader.Core.ImageLoader imageloader = Com.Nostra13.Universalimageloader.Core.ImageLoader.Instance;
        readonly Com.Nostra13.Universalimageloader.Core.DisplayImageOptions options;
        FragmentProductos FragProductos;
        /// <summary>
        /// Starts at -1 so the first bind at position 0 animates.
        /// </summary>
        int lastPosition = -1;
        public GridSmallAdapterRecycler(List<Producto> productos, FragmentProductos FragProductos)
        {
            this.Productos = productos;
            options = ImagesUtilities.DefaultImageOptions(null, 250, Resource.Drawable.progress_img, true);
            this.FragProductos = FragProductos;
        }

        public void AgregarProductoSmallAdapter(List<Producto> productos)
        {
            try
            {
                //camputamos cantidad inicial de productos
                if (Productos == null)
                { Productos = new List<Producto>(); }
                // The old count is where the new block starts. For example, 40 existing items plus
                // 20 new ones notify positions 40 to 59.
                int contadorInicial = Productos.Count;
                Productos.AddRange(productos);
                // A null productos argument throws inside AddRange and is only logged, leaving the
                // list unchanged.
                NotifyItemRangeInserted(contadorInicial, productos.Count); 

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Error en AdapterListaProductosRecycler -> AgregarProducto: " + ex.Message);
            }


        }
        public Java.Lang.Object GetItem(int position)
        {
            return new JavaObjectHandler(Productos[position]);
        }
        // Obtiene la cantidad de elementos del recyclerview
        public override int ItemCount => Productos?.Count ?? 0;


        // Administra el contenido de cada renglon o elemento del recyclerview el cual fué creado previamente
        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder vh, int position)
        {
            GridSmallAdapterRecycler.RecyclerViewHolder holder = (GridSmallAdapterRecycler.RecyclerViewHolder)vh;
            // The position travels with the row view, which is the only thing the click handlers
            // pass to the fragment.
            holder.view.Tag = position;
            Producto producto = Productos[position];
            string url = "";
            url = AdministradorComun.Instance.urlImagenMEDIUM + producto.Imagen;
            // Every entry is bound as a product; this grid has no visibility branch.
            ImagesUtilities.DisplayImage(holder.ImageView, url, 250, Resource.Drawable.progress_img, producto.esSMP.GetValueOrDefault(), null);
            cantidadProductos++;
            if (cantidadProductos >= limiteParaReciclar)
            {
                // Every 51st bind starts GC.Collect(1), which collects generations 0 and 1, on a
                // thread-pool thread; the counter resets without waiting for it.
                Task.Run(() =>
                {
                    GC.Collect(1);
                }); cantidadProductos = 0;
            }
            // Aqui le indicamos a que tipo de animación y cuando la ejecutará
            if (position > lastPosition)
            {
                Animation animation = AnimationUtils.LoadAnimation(FragProductos.Activity, Resource.Animation.scalingfadein);
                holder.view.StartAnimation(animation);
                lastPosition = position;

            }
        }

        // Crea cada fila o renglon de elementos del recyclerview que será llenado con datos personalizados en la función OnBindViewHolder
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_grid_small_recycler, null, false);
            return new GridSmallAdapterRecycler.RecyclerViewHolder(view, FragProductos);
        }


        public void RecargarRecycler(int posicion)
        {
            try
            {
               
                // Announces an insertion at posicion, then forces every row to rebind.
                NotifyItemInserted(posicion); 
                NotifyDataSetChanged();
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Error en GridBigAdapterRecycler -> RecargarRecycler: " + ex.Message);
            }

        }

        public class RecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
        {
            public Android.Widget.ImageView ImageView;
            public Android.Widget.TextView Label;
            public Android.Views.View view;


            public RecyclerViewHolder(View view, FragmentProductos FragProducto) : base(view)
            {
                this.view = view;
                ImageView = view.FindViewById<Android.Widget.ImageView>(Resource.Id.image);
                // The image and the whole cell both report the tap, so a tap on the picture
                // reaches the fragment even if the image view consumes the click.
                ImageView.Click += (sender, e) =>
                {
                    FragProducto.ClicItemRecyclerChico(view);
                };
                view.Click += (sender, e) =>
                   {
                       FragProducto.ClicItemRecyclerChico(view);
                   };
            }
        }
    }
}
