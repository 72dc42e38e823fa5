/*
 * Adapter that shows order rows from ProductosEncabezado, all using one header layout, and reacts
 * to taps on them. OnCreateViewHolder always builds a RecyclerViewHolderHeader, and
 * OnBindViewHolder fills it from the item at the same position. Tapping the row opens a dialog
 * listing the ProductosDetalle items with the same NumeroPedido. Tapping the reference of a
 * 14-character order number opens FragmentOxxoPay, using a saved image if one exists or slip HTML
 * fetched online. ProductosEncabezado is the shared state that every position-based member
 * indexes, and SeleccionarHeader changes selection flags in it and then redraws.
 */
using NorvaTor.Core.Comun;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using CyvoMex.BolsaCompra.Pedido.Pago.OxxoPay.Contenedores;
using CyvoMex.Utilerias.Clases;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyvoMex
{
    public class AdapterRecyclerSeguimientoPedidosOxxo : RecyclerView.Adapter
    {
        #region Variables
        /// <summary>
        /// Indexed by adapter position in ItemCount, GetItemViewType, OnBindViewHolder and OnClick,
        /// so any replacement must be followed by a notify call before rows are redrawn.
        /// </summary>
        public List<ItemProductoConsultas> ProductosEncabezado;
        /// <summary>
        /// Never indexed by row position; OnClick only filters it by NumeroPedido to build the
        /// dialog list.
        /// </summary>
        public List<ItemProductoConsultas> ProductosDetalle;
        private int clave;
        private Context contexto;
        private string codigo;
        public static View CollapseView;
        public static bool Collapse;

        public Activity activity;
        #endregion
        #region Propiedades
        public override int ItemCount
        {
            // A null list yields zero rows instead of throwing.
            get { return ProductosEncabezado?.Count ?? 0; }
        }
        #endregion
        #region Constructor
        public AdapterRecyclerSeguimientoPedidosOxxo(List<ItemProductoConsultas> productosEncabezado, List<ItemProductoConsultas> productosDetalle, int clave, Context contexto)
        {
            ProductosEncabezado = productosEncabezado;
            ProductosDetalle = productosDetalle;
            this.clave = clave;
            this.contexto = contexto;
            activity = activity;
        }
        #endregion
        #region Metodos
        #region Eventos

        /// <summary>
        /// Returns null instead of throwing when pos is outside the list or the list is null,
        /// because the exception is caught and only logged.
        /// </summary>
        public ItemProductoConsultas ObtenerProductoActualEncabezado(int pos)
        {
            try
            {
                var producto = ProductosEncabezado[pos];
                return producto;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdapterRecyclerSeguimientoPedidos -> ProductoActual: " + ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Same lookup as ObtenerProductoActualEncabezado, but over ProductosDetalle.
        /// </summary>
        public ItemProductoConsultas ObtenerProductoActual(int pos)
        {
            try
            {
                var producto = ProductosDetalle[pos];
                return producto;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdapterRecyclerSeguimientoPedidos -> ProductoActual: " + ex.Message);
            }
            return null;
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // OnCreateViewHolder always creates this holder type, so every row binds through this
            // branch.
            if (holder is RecyclerViewHolderHeader)
            {
                var vhHeader = (RecyclerViewHolderHeader)holder;
                var producto = ProductosEncabezado[position];
                vhHeader.view.Tag = position;
                // DateTime.Parse runs outside any try block, so an unparsable FechaCancelacion
                // throws during binding; the result is the formatted date followed by
                // HoraCancelacion.
                vhHeader.Fecha.Text = $"{UtileriasDeTexto.FormatoFechaEstandar(DateTime.Parse(producto.FechaCancelacion))} {producto.HoraCancelacion}";
                vhHeader.Referencia.Text = $"{producto.NumeroPedido}";
                vhHeader.PrecioHeader.Text = UtileriasDeTexto.FormatoDePrecio(producto.PrecioCF);


                // Only 14-character order numbers, for example "12345678901234", get the
                // underlined reference; OnClick applies the same length test before opening the
                // slip.
                if (producto.NumeroPedido.Length == 14)
                {
                    vhHeader.Referencia.PaintFlags = PaintFlags.UnderlineText;
                    vhHeader.Imagen.SetImageResource(Resource.Drawable.Persona_catalogo);
                    vhHeader.Imagen.SetScaleType(ImageView.ScaleType.Center);
                }
                else
                {
                    // Resetting the flags matters because recycled views keep the underline from a
                    // previous 14-character row.
                    vhHeader.Referencia.PaintFlags = 0;
                    vhHeader.Imagen.SetImageResource(Resource.Drawable.LogoSinZalvazo);
                    // LayoutParameters sizes are in pixels, so the logo is 100 by 100 px whatever
                    // the screen density.
                    vhHeader.Imagen.LayoutParameters.Width = 100;
                    vhHeader.Imagen.LayoutParameters.Height = 100;
                    vhHeader.Imagen.SetScaleType(ImageView.ScaleType.FitCenter);
                }
            }
        }

        public void SeleccionarHeader(int posicion)
        {
            try
            {
                // Returns null for a bad position; prod.FechaCancelacion below then throws, and
                // the catch block logs it.
                var prod = ObtenerProductoActualEncabezado(posicion);
                // The manager call is asynchronous and replaces ProductosEncabezado only when its
                // result is non-null; the steps below do not wait for it and work on the list as
                // it is now.
                AdministradorConsultaPedidos.Instance.ObtenerProductosSeleccionados(ProductosEncabezado, prod).ContinueWith(obj =>
                {
                    if (obj.Result != null)
                    {
                        ProductosEncabezado = obj.Result;
                    }
                });
                // Groups items by equal FechaCancelacion; All on an empty group returns true, so a
                // header with no detail rows ends up selected.
                var productosDetalleSeleccionados = ProductosEncabezado.Where(z => z.FechaCancelacion == prod.FechaCancelacion && !z.Encabezado).ToList();
                if (productosDetalleSeleccionados.All(z => z.Seleccionado == true))
                {
                    // Select is lazy; ToList forces it to run so each matching header really gets
                    // Seleccionado assigned.
                    ProductosEncabezado.Where(x => x.FechaCancelacion == prod.FechaCancelacion && x.Encabezado == true)
                        .Select(z => z.Seleccionado = true).ToList();
                }
                else
                {
                    ProductosEncabezado.Where(x => x.FechaCancelacion == prod.FechaCancelacion && x.Encabezado == true)
                        .Select(z => z.Seleccionado = false).ToList();
                }
                // Redraws every row, because the group's header and detail flags may both have
                // changed.
                NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdapterRecyclerSeguimientoPedido -> SeleccionarHeader: " + ex.Message);
            }
        }

        public override int GetItemViewType(int position)
        {
            base.GetItemViewType(position);
            // Returns 0 for items marked Encabezado and 1 otherwise; OnCreateViewHolder ignores
            // this value, so both kinds get the same layout.
            if (ProductosEncabezado[position].Encabezado)
            {
                return 0;
            }
            return 1;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            LayoutInflater inflater = LayoutInflater.From(parent.Context);
            // Inflated without a parent, so the root's layout attributes from XML are not applied
            // against the RecyclerView.
            View view = inflater.Inflate(Resource.Layout.ItemRecyclerHeaderEncabezadoPedido, null, false);
            RecyclerViewHolderHeader viewHolderHeader = new RecyclerViewHolderHeader(view, this);

            return viewHolderHeader;
        }

        /// <summary>
        /// ViewHolder con el nuevo XML creado
        /// </summary>
        public class RecyclerViewHolderHeader : RecyclerView.ViewHolder, View.IOnClickListener
        {
            public TextView Referencia;
            public TextView Fecha;
            public TextView PrecioHeader;
            public CheckBox CheckBoxCabecera;
            public View view;
            public ImageView Imagen;
            private AdapterRecyclerSeguimientoPedidosOxxo adapter;

            public RecyclerViewHolderHeader(View view, AdapterRecyclerSeguimientoPedidosOxxo mAdapter) : base(view)
            {
                this.view = view;
                Referencia = (TextView)view.FindViewById(Resource.Id.txtReferenciaPedido);
                Fecha = (TextView)view.FindViewById(Resource.Id.txtFechaHoraCompra);                
                PrecioHeader = (TextView)view.FindViewById(Resource.Id.txtCostoProductoCatalogo);
                Imagen = (ImageView)view.FindViewById(Resource.Id.imgProductoCatalogo);
                adapter = mAdapter;
                
                // Both the reference text and the whole row use this holder as their listener, so
                // OnClick tells them apart by view type and Id.
                Referencia.SetOnClickListener(this);
                view.SetOnClickListener(this);
            }

            public async void OnClick(View v)
            {
                // A holder whose row is being removed or rebound has no position, and indexing
                // with it would fail.
                if (AdapterPosition == RecyclerView.NoPosition)
                    return;
                var vtype = v.GetType();
                var vId = v.Id;
                // Exact type comparison: only a view whose runtime type is exactly RelativeLayout
                // enters here, so the Referencia TextView click skips this branch.
                if (vtype == typeof(RelativeLayout))
                {
                    //Obtener el elemento actual a mostrar en el diálogo
                    var recyclerViewHolderHeader = adapter.ProductosEncabezado[AdapterPosition];
                    var todosLosProductosDetalle = adapter.ProductosDetalle.Where(x => x.NumeroPedido == recyclerViewHolderHeader.NumeroPedido)?.ToList();
                    //Crear una lista con un modelo de datos del tipo del \n adaptador para poder mostrar la lista dentro del cuadro de diálogo
                    var alternativasPedidasDialog = new List<AlternativasExistentesModel>();
                    //Añadir a la lista alternativasPedidasDialog todos los modelos de datos que se van a mostrar en el diálogo de pedido existente
                    foreach (var item in todosLosProductosDetalle)
                    {
                        // The quantity is shown with an "x" prefix, so CantidadTotalUnidades 3
                        // becomes "x3".
                        alternativasPedidasDialog.Add(new AlternativasExistentesModel(item.Imagen, item.Code, item.DescripcionTalla, "x"+item.CantidadTotalUnidades));
                    }
                    //Mostrar el dialogo personalizado con la lista obtenida anteriormente
                    var titleExiste = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.oos_dialogoExisteTitulo_1).Replace("{0}",recyclerViewHolderHeader.NumeroPedido);
                    var cancelExiste = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.lblDialogRegresar);
                    var acceptExiste = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.oos_dialogoExisteAceptar);
                    var catalogoActivity = ZalvazoApp.ActividadActual as CatalogoActivity;
                    catalogoActivity.CrearDialogoPersonalizadoExistente(alternativasPedidasDialog, null, null, titleExiste, cancelExiste, acceptExiste);                    
                }
                // This check is separate from the row branch above, so a click enters at most one
                // of the two branches.
                if (vId == Resource.Id.txtReferenciaPedido)
                {
                    var actual = adapter.ProductosEncabezado[AdapterPosition];
                    if (actual.NumeroPedido.Length == 14)
                    {
                        ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);
                        CrearOrdenOxxoPayRespuestaDto result = null;

                        // Saved slips are looked up as Pictures/oxxo_pay_<reference>.jpeg; for
                        // reference 12345678901234 that is oxxo_pay_12345678901234.jpeg.
                        // Referencia.Text holds the NumeroPedido set during binding.
                        string externalPicturesDirectory = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).ToString();
                        string carpeta = "oxxo_pay_" + Referencia.Text  +".jpeg";
                        string destinationPath = System.IO.Path.Combine(
                        externalPicturesDirectory,
                        carpeta);
                        Java.IO.File file = new Java.IO.File(destinationPath);
                        var html = string.Empty;
                        bool EsImagen = false;
                        // A saved file takes priority and passes its path with EsImagen true.
                        // Otherwise the slip HTML is fetched when online. With no saved file and
                        // no connection, a message is shown and the method returns without
                        // navigating.
                        if (file.Exists())
                        {
                            html = file.AbsolutePath;
                            EsImagen = true;
                        }
                        else if (ValidateConexionInternet.Validar())
                        {
                            result = await AdministradorFormasPagoOxxoPay.Instance.ObtenerFichaOxxoPay(Referencia.Text, true);
                            html = result.HtmlFicha;
                        }
                        else
                        {
                            var catalogoActivity = ZalvazoApp.ActividadActual as CatalogoActivity;
                            string mensaje1 = catalogoActivity.GetString(Resource.String.ventanaConexionSinInternetText);
                            string mensaje2 = catalogoActivity.GetString(Resource.String.ventanaCancelarPedido_CerrarVentana);
                            catalogoActivity.MostrarDialogoSoloAceptar(mensaje1, mensaje2);
                            catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                            return;
                        }

                        ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
                        ((CatalogoActivity)ZalvazoApp.ActividadActual).ClearBackStack();

                        FragmentTransaction transaction = ((FragmentActivity)(ZalvazoApp.ActividadActual as CatalogoActivity)).SupportFragmentManager.BeginTransaction();
                        // The four animations are used in order for enter, exit, pop-enter and
                        // pop-exit.
                        transaction.SetCustomAnimations(Resource.Animation.slide_up, Resource.Animation.slide_down, Resource.Animation.slide_up_no_overlap, Resource.Animation.slide_down_no_oberlap);
                        // Adding to the back stack lets Back pop the slip fragment and restore the
                        // previous content.
                        transaction.AddToBackStack(null);
                        // html holds either a file path or HTML markup, and EsImagen tells
                        // FragmentOxxoPay which of the two it received.
                        FragmentOxxoPay fragmentOxxo = new FragmentOxxoPay(html, EsImagen, Referencia.Text);
                        transaction.Replace(Resource.Id.contenedor_principal,fragmentOxxo , ConfirmacionTarjetaFragment.TAG);
                        transaction.Commit();
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
