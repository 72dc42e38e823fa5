/*
 * Shows one order item with its image, code, quantity and size, and lets the user pick either a
 * suggested size or a similar product to reserve in its place. OnCreateView fills the header, then
 * initData builds one button per size in pager and one row per similar in pager2, and each click
 * clears the other choices by writing the TallaSeleccionada, Seleccionado and UltimoSeleccionado
 * flags on productoPedido. The cancel, Reservar and dialog handlers compare those flags with the
 * order's Similares list held by AdministradorPedidos.Instance, restore the flags from the stored
 * entry and close the screen by popping the back stack.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using System.Linq;
using NorvaTor.Core.Negocio;
using Android.Graphics;
using Android.Graphics.Drawables;
using System;
using Android.Media;
using Plugin.CurrentActivity;
using Plugin.Media.Abstractions;
using Android.Content.Res;
using SectionedRecyclerview.Droid;
//using static CyvoMex.BolsaCompra.ItemConsignacionAdapter;
using CyvoMex.Comunes.Tutorial;

namespace CyvoMex.BolsaCompra.Pedido.Contenedores
{
    /// <summary>
    /// The handlers and OnResume cast ZalvazoApp.ActividadActual to CatalogoActivity and the
    /// hosting activity to BaseDrawerActivity without checks, so the fragment needs to run inside
    /// activities of those types.
    /// </summary>
    public class FragmentProductoSimilar : AndroidX.Fragment.App.Fragment
    {

        public const string TAG = "FragmentProductoSimilar";
        private LayoutInflater inflater;
        List<View> list = new List<View>();
        private int state;
        /// <summary>
        /// pager holds one button per suggested size and pager2 one row per similar product; click
        /// handlers walk their children to reset styles and find buttons by tag.
        /// </summary>
        private LinearLayout pager;
        private LinearLayout pager2;
        /// <summary>
        /// The order item being edited; every handler reads and writes its selection flags
        /// directly, so other holders of the same instance see the changes.
        /// </summary>
        private ItemProductoPedido productoPedido;
        private Button cancelar, Reservar;
        private LinearLayout layoutTalla;
        private LinearLayout layoutSimilar;
        private TextView lblOBien;
        private ItemProductoPedido item;
        private List<ItemProductoPedido> productosTalla;
        private TextView lblCode, lblCantidad, lblTalla;
        private ItemProductoPedido similarSeleccionado;
        /// <summary>
        /// True when the order already had a last-selected Similares entry for this item's product,
        /// contact and size when the view was built; it picks which confirmation message Reservar
        /// shows.
        /// </summary>
        private bool previoSeleccionado;


        /// <summary>
        /// Parameterless constructor for when the framework recreates the fragment; productoPedido
        /// is then rebuilt from Arguments in OnCreate.
        /// </summary>
        public FragmentProductoSimilar()
        {
        }

        /// <summary>
        /// Keeps the item and also stores it as JSON under the "producto" argument, so OnCreate can
        /// rebuild it if the fragment is recreated through the empty constructor.
        /// </summary>
        public FragmentProductoSimilar(ItemProductoPedido item)
        {
            productoPedido = item;
            Bundle args = new Bundle();
            args.PutString("producto", Newtonsoft.Json.JsonConvert.SerializeObject(item));
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Deserializes only when the field is still null, so a fragment made with the item
            // constructor keeps the caller's instance; after recreation productoPedido is a new
            // object built from JSON rather than that instance.
            if (productoPedido == null && Arguments != null && Arguments.GetString("producto") != null)
                productoPedido = Newtonsoft.Json.JsonConvert.DeserializeObject<ItemProductoPedido>(Arguments.GetString("producto"));
            // Resets the shared static flag each time the fragment is created; OnCreateView resets
            // it again.
            ZalvazoApp.CambiarFragmentReservado = false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ZalvazoApp.CambiarFragmentReservado = false;
            // Inflated without a parent, so the root's layout parameters from the XML are not
            // resolved against the container.
            View view = inflater.Inflate(Resource.Layout.fragment_producto_similar_temporal, null);

            pager = view.FindViewById<LinearLayout>(Resource.Id.pager);
            pager2 = view.FindViewById<LinearLayout>(Resource.Id.pager2);
            var imagen = view.FindViewById<ImageView>(Resource.Id.imagen);
            cancelar = view.FindViewById<Button>(Resource.Id.cancelar);
            Reservar = view.FindViewById<Button>(Resource.Id.reservar);
            layoutTalla = view.FindViewById<LinearLayout>(Resource.Id.layoutTalla);
            layoutSimilar = view.FindViewById<LinearLayout>(Resource.Id.layoutSimilar);
            lblOBien = view.FindViewById<TextView>(Resource.Id.lblOBien);
            lblCode = view.FindViewById<TextView>(Resource.Id.lblCode);
            lblCantidad = view.FindViewById<TextView>(Resource.Id.lblCantidad);
            lblTalla = view.FindViewById<TextView>(Resource.Id.lblTalla);

            // The header shows the code, the requested quantity as "x 2" for a CantidadSolicitada
            // of 2, and the size description.
            lblCode.Text = productoPedido.Code;
            lblCantidad.Text = "x " + productoPedido.CantidadSolicitada;
            lblTalla.Text = productoPedido.DescripcionTalla;

            // The image URL is the medium-size base URL with the file name appended; the flag
            // passed to DisplayImage is true only when Imagen ends in "pm.jpg", and a null Imagen
            // gives false through ?. and == true.
            string urlImage = string.Format("{0}{1}", AdministradorComun.Instance.urlImagenMEDIUM, productoPedido.Imagen);
            ImagesUtilities.DisplayImage(imagen, urlImage, 250, Resource.Drawable.sin_foto, productoPedido.Imagen?.EndsWith("pm.jpg") == true, null);
            productosTalla = new List<ItemProductoPedido>();

            // Looks for the Similares entry marked last selected for the same base product,
            // contact and size; only whether one exists is kept, in previoSeleccionado.
            var productoPredido = AdministradorPedidos.Instance.PedidoActual.Similares.Where(x => x.UltimoSeleccionado && x.ClaveProductoBase == productoPedido.ClaveProducto && x.ClaveContacto == productoPedido.ClaveContacto && x.ClaveTalla == productoPedido.ClaveTalla).FirstOrDefault();

            if (productoPredido != null)
            {
                previoSeleccionado = true;
            }
            else
            {
                previoSeleccionado = false;
            }

            // Opens the zoom dialog for the main image, anchored 10 pixels right of the image's X
            // and at the fragment view's top plus half the image height; with a top of 0 and a
            // height of 301 the anchor Y is 150 by integer division.
            imagen.Click += delegate
            {
                ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);

                float x = imagen.GetX() + 10;
                int height = imagen.Height;
                int width = imagen.Width;

                int top = view.Top;

                int desiredY = top + (height / 2);

                // precioArticulo joins price, color, material and model code with ", "; color
                // joins color and material with " - " and then the model code after a space.
                string precioArticulo = productoPedido.PrecioCF + ", " + productoPedido.Color + ", " + productoPedido.Material + ", " + productoPedido.CodeModelo;
                string color = productoPedido.Color + " - " + productoPedido.Material + " " + productoPedido.CodeModelo;

                ((CatalogoActivity)ZalvazoApp.ActividadActual).CrearDialogoZoomImagen(productoPedido.Vistas, null, precioArticulo, color, productoPedido.EsSMP, imagen, x, desiredY, width, height);
            };


            // Cancel restores the selection flags from what the order already stores, then closes
            // this screen and refreshes the order list fragment.
            cancelar.Click += delegate
            {
                ItemProductoPedido tieneSimilar = null;

                // Scans every Similares entry against each suggested size and each similar: a size
                // matches on Indice, IndiceBase equal to IndicePadreBase, size key, product and
                // contact, and a similar matches on Indice, IndiceBase, contact and base product.
                // tieneSimilar is overwritten on each match, so the last matching entry in list
                // order wins, and it stays null when nothing matches.
                AdministradorPedidos.Instance.PedidoActual.Similares.ForEach(obj =>
                {
                    if (productoPedido?.TallasSugeridas != null)
                    {
                        foreach (var item in productoPedido?.TallasSugeridas)
                        {
                            if (obj.Indice == item.Indice && obj.IndiceBase == productoPedido?.IndicePadreBase && item.TallaId == obj.ClaveTalla)
                            {
                                if (obj.ClaveProducto == productoPedido?.ClaveProducto && (obj.ClaveContacto == productoPedido?.ClaveContacto && item.Indice == obj.Indice))
                                {
                                    tieneSimilar = obj;
                                }
                            }
                        }
                    }

                    if (productoPedido.ProductosSimilares != null)
                    {
                        foreach (var item in productoPedido?.ProductosSimilares)
                        {
                            if (obj.Indice == item.Indice && obj.IndiceBase == productoPedido?.IndicePadreBase && (obj.ClaveContacto == productoPedido?.ClaveContacto && obj.ClaveProductoBase == productoPedido.ClaveProducto))
                            {
                                tieneSimilar = obj;
                            }
                        }
                    }
                });

                // With no stored entries at all, every size and similar flag is cleared so nothing
                // appears chosen.
                if (AdministradorPedidos.Instance.PedidoActual.Similares.Count == 0)
                {
                    productoPedido.ProductosSimilares?.ForEach(x =>
                    {
                        x.UltimoSeleccionado = false;
                        x.Seleccionado = false;
                    });
                    productoPedido.TallasSugeridas?.ForEach(x =>
                    {
                        x.TallaSeleccionada = false;
                    });
                }

                // A stored BASE entry means a size was reserved: only the size whose TallaId
                // equals its ClaveTalla is flagged and all similars are cleared. When no entry
                // matched, neither branch runs and the flags keep their current values unless the
                // empty-list reset above applied.
                if (tieneSimilar?.TipoProducto == NorvaTor.Core.Negocio.Enumerados.EnumTipoProducto.BASE)
                {
                    productoPedido.TallasSugeridas?.ForEach(x =>
                    {
                        x.TallaSeleccionada = false;
                    });
                    // TallasSugeridas is used here without a null check, so a stored BASE entry
                    // expects the item to have a size list containing that ClaveTalla.
                    var talla = productoPedido.TallasSugeridas.Where(x => x.TallaId == tieneSimilar.ClaveTalla).FirstOrDefault();
                    talla.TallaSeleccionada = true;

                    productoPedido.ProductosSimilares?.ForEach(x =>
                    {
                        x.UltimoSeleccionado = false;
                        x.Seleccionado = false;
                    });
                }

                // A stored SIMILAR entry means a similar product was reserved: the similar with
                // the same ClaveProducto gets both flags set and every size is cleared.
                if (tieneSimilar?.TipoProducto == NorvaTor.Core.Negocio.Enumerados.EnumTipoProducto.SIMILAR)
                {
                    var similar = productoPedido.ProductosSimilares.Where(x => x.ClaveProducto == tieneSimilar.ClaveProducto).FirstOrDefault();
                    similar.UltimoSeleccionado = true;
                    similar.Seleccionado = true;

                    productoPedido.TallasSugeridas?.ForEach(x =>
                    {
                        x.TallaSeleccionada = false;
                    });
                }

                var manager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                var transaction = manager.BeginTransaction();
                // PopBackStack is queued rather than run at once, so this fragment is removed
                // after the handler returns.
                manager.PopBackStack();

                // Detaches and re-attaches the fragment tagged "FragmentEstadosPedidos2" so its
                // view is torn down and rebuilt from the current flags.
                AndroidX.Fragment.App.Fragment fr = manager.FindFragmentByTag("FragmentEstadosPedidos2");
                var ft = manager.BeginTransaction();
                ft.Detach(fr);
                ft.Attach(fr);
                ft.Commit();
            };


            // Reservar needs a chosen size or similar; otherwise it only shows a one-button dialog
            // asking the user to pick one.
            Reservar.Click += delegate {
                // A size counts as chosen by TallaSeleccionada and a similar by
                // UltimoSeleccionado, not by Seleccionado.
                var tallaSeleccionada = productoPedido.TallasSugeridas?.Where(x => x.TallaSeleccionada)?.FirstOrDefault();

                var similarSeleccionado = productoPedido?.ProductosSimilares?.Where(x => x.UltimoSeleccionado)?.FirstOrDefault();

                if (tallaSeleccionada != null || similarSeleccionado != null)
                {
                    AndroidX.Fragment.App.FragmentManager manager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                    AndroidX.Fragment.App.FragmentTransaction transaction = manager.BeginTransaction();

                    // One of the two dialog handlers: it adds the item through AgregarASimilares,
                    // marks the matching stored entry as EsSimilar and the item as
                    // MostrarCheckSimilar, then restores the flags with the same rules as cancel.
                    EventHandler<DialogClickEventArgs> action = delegate (object s3, DialogClickEventArgs e3) {
                        try
                        {
                            AdministradorPedidos.Instance.AgregarASimilares(productoPedido);

                            // Takes the first stored entry for this base product and contact,
                            // whatever its size.
                            var similarEnPedido = AdministradorPedidos.Instance.PedidoActual.Similares.Where(x => x.ClaveProductoBase == productoPedido.ClaveProducto && x.ClaveContacto == productoPedido.ClaveContacto).FirstOrDefault();

                            similarEnPedido.EsSimilar = true;
                            productoPedido.MostrarCheckSimilar = true;

                            ItemProductoPedido tieneSimilar = null;

                            AdministradorPedidos.Instance.PedidoActual.Similares.ForEach(obj =>
                            {
                                if (productoPedido?.TallasSugeridas != null)
                                {
                                    foreach (var item in productoPedido?.TallasSugeridas)
                                    {
                                        if (obj.Indice == item.Indice && obj.IndiceBase == productoPedido?.IndicePadreBase && item.TallaId == obj.ClaveTalla)
                                        {
                                            if (obj.ClaveProducto == productoPedido?.ClaveProducto && (obj.ClaveContacto == productoPedido?.ClaveContacto && item.Indice == obj.Indice))
                                            {
                                                tieneSimilar = obj;
                                            }
                                        }
                                    }
                                }

                                if (productoPedido.ProductosSimilares != null)
                                {
                                    foreach (var item in productoPedido?.ProductosSimilares)
                                    {
                                        if (obj.Indice == item.Indice && obj.IndiceBase == productoPedido?.IndicePadreBase && (obj.ClaveContacto == productoPedido?.ClaveContacto && obj.ClaveProductoBase == productoPedido.ClaveProducto))
                                        {
                                            tieneSimilar = obj;
                                        }
                                    }
                                }
                            });

                            if (AdministradorPedidos.Instance.PedidoActual.Similares.Count == 0)
                            {
                                productoPedido.ProductosSimilares?.ForEach(x =>
                                {
                                    x.UltimoSeleccionado = false;
                                    x.Seleccionado = false;
                                });
                                productoPedido.TallasSugeridas?.ForEach(x =>
                                {
                                    x.TallaSeleccionada = false;
                                });
                            }

                            if (tieneSimilar?.TipoProducto == NorvaTor.Core.Negocio.Enumerados.EnumTipoProducto.BASE)
                            {
                                productoPedido.TallasSugeridas?.ForEach(x =>
                                {
                                    x.TallaSeleccionada = false;
                                });
                                var talla = productoPedido.TallasSugeridas.Where(x => x.TallaId == tieneSimilar.ClaveTalla).FirstOrDefault();
                                talla.TallaSeleccionada = true;

                                productoPedido.ProductosSimilares?.ForEach(x =>
                                {
                                    x.UltimoSeleccionado = false;
                                    x.Seleccionado = false;
                                });
                            }

                            if (tieneSimilar?.TipoProducto == NorvaTor.Core.Negocio.Enumerados.EnumTipoProducto.SIMILAR)
                            {
                                var similar = productoPedido.ProductosSimilares.Where(x => x.ClaveProducto == tieneSimilar.ClaveProducto).FirstOrDefault();
                                similar.UltimoSeleccionado = true;
                                similar.Seleccionado = true;

                                productoPedido.TallasSugeridas?.ForEach(x =>
                                {
                                    x.TallaSeleccionada = false;
                                });
                            }

                            // Publishes the item through ZalvazoApp.ProductoSeleccionado before
                            // closing this screen and refreshing the list fragment the same way as
                            // cancel.
                            ZalvazoApp.ProductoSeleccionado = productoPedido;
                            manager.PopBackStack();
                            AndroidX.Fragment.App.Fragment fr = manager.FindFragmentByTag("FragmentEstadosPedidos2");
                            var ft = manager.BeginTransaction();
                            ft.Detach(fr);
                            ft.Attach(fr);
                            ft.Commit();
                        }
                        catch (Exception)
                        {
                            // Any exception in the steps above lands here and shows a one-button
                            // message; changes made before the exception stay in place.
                            string mensaj = Activity.Resources.GetString(Resource.String.PROBLEMAS_AGREGAR_SIMILAR);
                            string mensaj2 = Activity.Resources.GetString(Resource.String.DATOS_INCOGNITA);
                            ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(mensaj, mensaj2, null);
                        }

                    };


                    // The other dialog handler: it restores the flags from the stored entry with
                    // the same matching rules but without the empty-list reset, and only pops this
                    // fragment, leaving the list fragment as it is.
                    EventHandler<DialogClickEventArgs> negativ = delegate (object s3, DialogClickEventArgs e3) {

                        var obj = AdministradorPedidos.Instance.PedidoActual?.Similares?.Where(x => x.UltimoSeleccionado)?.FirstOrDefault();
                        ItemProductoPedido tieneSimilar = null;

                        AdministradorPedidos.Instance.PedidoActual.Similares.ForEach(similarEnPedido =>
                        {
                            if (productoPedido?.TallasSugeridas != null)
                            {
                                foreach (var item in productoPedido?.TallasSugeridas)
                                {
                                    if (similarEnPedido.Indice == item.Indice && similarEnPedido.IndiceBase == productoPedido?.IndicePadreBase && item.TallaId == similarEnPedido.ClaveTalla)
                                    {
                                        if (similarEnPedido.ClaveProducto == productoPedido?.ClaveProducto && (similarEnPedido.ClaveContacto == productoPedido?.ClaveContacto && item.Indice == similarEnPedido.Indice))
                                        {
                                            tieneSimilar = similarEnPedido;
                                        }
                                    }
                                }
                            }

                            if (productoPedido.ProductosSimilares != null)
                            {
                                foreach (var item in productoPedido?.ProductosSimilares)
                                {
                                    if (similarEnPedido.Indice == item.Indice && similarEnPedido.IndiceBase == productoPedido?.IndicePadreBase && (similarEnPedido.ClaveContacto == productoPedido?.ClaveContacto && similarEnPedido.ClaveProductoBase == productoPedido.ClaveProducto))
                                    {
                                        tieneSimilar = similarEnPedido;
                                    }
                                }
                            }
                        });

                        // The BASE branch here sets the matching size's flag without first
                        // clearing the other sizes.
                        if (tieneSimilar?.TipoProducto == NorvaTor.Core.Negocio.Enumerados.EnumTipoProducto.BASE)
                        {
                            var talla = productoPedido.TallasSugeridas.Where(x => x.TallaId == tieneSimilar.ClaveTalla)?.FirstOrDefault();
                            talla.TallaSeleccionada = true;

                            productoPedido.ProductosSimilares?.ForEach(x =>
                            {
                                x.UltimoSeleccionado = false;
                                x.Seleccionado = false;
                            });
                        }
                        if (tieneSimilar?.TipoProducto == NorvaTor.Core.Negocio.Enumerados.EnumTipoProducto.SIMILAR)
                        {
                            var similar = productoPedido.ProductosSimilares.Where(x => x.ClaveProducto == tieneSimilar.ClaveProducto).FirstOrDefault();
                            similar.UltimoSeleccionado = true;
                            similar.Seleccionado = true;

                            productoPedido.TallasSugeridas?.ForEach(x =>
                            {
                                x.TallaSeleccionada = false;
                            });
                        }

                        manager.PopBackStack();
                    };


                    var tallasSeleccionada = productoPedido.TallasSugeridas?.Where(x => x.TallaSeleccionada)?.FirstOrDefault();
                    var similaresSeleccionado = productoPedido?.ProductosSimilares?.Where(x => x.UltimoSeleccionado)?.FirstOrDefault();

                    // Quantity for the message: a size's UnidadesReservadas when only a size is
                    // chosen, otherwise the similar's CantidadReservada, so with both chosen the
                    // similar's value is used.
                    int cantidad = tallasSeleccionada != null && similaresSeleccionado == null ? tallasSeleccionada.UnidadesReservadas : similaresSeleccionado.CantidadReservada;

                    // previoSeleccionado picks between two message resources; a template with
                    // "{0}" and a quantity of 3 gets 3 in that spot, and because Replace is used
                    // rather than string.Format, other braces in the text stay as they are.
                    string mensaje = previoSeleccionado == false ? Resources.GetString(Resource.String.MULTIPLOS_MENSAJE_SIMILAR) : Resources.GetString(Resource.String.MULTIPLOS_MENSAJE_SIMILAR2);
                    string mensaje2 = mensaje.Replace("{0}", cantidad.ToString());

                    ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoGenerico(Resources.GetString(Resource.String.TITULO_DETERMINADA_SIMILAR), mensaje2, action, negativ, null, Resources.GetString(Resource.String.CLIENTE_LISTA_CANCELAR), Resources.GetString(Resource.String.CLIENTE_LISTA_ACEPTAR), null);
                }
                else
                {
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(Resources.GetString(Resource.String.PREGUNTAR_TALLA_SIMILAR), Resources.GetString(Resource.String.TIENDA_SIMILARES_MENSAJE3), null);
                }
            };

            // initData builds the buttons before the visibility rules below run and leaves
            // Reservar hidden until a click shows it.
            initData(inflater, productoPedido);

            // Each section shows only when its list has items; a null list counts as empty because
            // null ?.Count > 0 is false.
            if (productoPedido?.TallasSugeridas?.Count > 0)
            {
                layoutTalla.Visibility = ViewStates.Visible;
            }
            else
            {
                layoutTalla.Visibility = ViewStates.Gone;
            }

            if (productoPedido?.ProductosSimilares?.Count > 0)
            {
                layoutSimilar.Visibility = ViewStates.Visible;
            }
            else
            {
                layoutSimilar.Visibility = ViewStates.Gone;
            }

            // The label between the two sections is shown only when both lists exist and both have
            // items.
            if (productoPedido?.TallasSugeridas != null && productoPedido?.ProductosSimilares != null)
            {
                if (productoPedido?.TallasSugeridas.Count > 0 && productoPedido?.ProductosSimilares?.Count > 0)
                {
                    lblOBien.Visibility = ViewStates.Visible;
                }
                else
                {
                    lblOBien.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                lblOBien.Visibility = ViewStates.Gone;
            }

            // With no size list and an empty similar list Reservar is hidden again; when
            // ProductosSimilares is null this condition is false, but initData has already hidden
            // the button.
            if (productoPedido?.TallasSugeridas == null && productoPedido?.ProductosSimilares?.Count == 0)
            {
                Reservar.Visibility = ViewStates.Gone;
            }

            ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Gone);
            return view;
        }

        /// <summary>
        /// Sets the drawer activity's title and toolbar subtitle each time the fragment resumes.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            ((BaseDrawerActivity)Activity).SetActionBarTitle(Resources.GetString(Resource.String.TITULO_PEDIDOS_SIMILARES));
            ((BaseDrawerActivity)Activity).toolbar.Subtitle = Resources.GetString(Resource.String.OPCIONES);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Returning false leaves menu item handling to the activity or other fragments.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        /// <summary>
        /// Builds the size buttons into pager and the similar rows into pager2 from the given
        /// item's lists, drawing already reserved choices in dark red with white text; the attached
        /// click handlers act on the productoPedido field, which is the same item when called from
        /// OnCreateView.
        /// </summary>
        private void initData(LayoutInflater inflater, ItemProductoPedido productos)
        {
            try
            {
                // Reservar starts hidden and is shown only by a click on a choice that differs
                // from the stored reservation.
                Reservar.Visibility = ViewStates.Gone;

                var ListaTallas = productos.TallasSugeridas;

                var ProductosSimilares = productos.ProductosSimilares;

                if (ListaTallas?.Count > 0)
                {
                    foreach (TallasDisponiblesDto item in ListaTallas)
                    {
                        var view = inflater.Inflate(Resource.Layout.boton_item, null);
                        var buttonTalla = view.FindViewById<Button>(Resource.Id.talla_container);
                        buttonTalla.Text = item.TallaDescripcion;
                        // The tag equals the size description so the similar handlers can find
                        // this button with FindViewWithTag; if two sizes share a description, the
                        // first one found is returned.
                        buttonTalla.Tag = item.TallaDescripcion;

                        // Declared per iteration, so each click handler captures its own value; it
                        // is set only when the size was already flagged selected and a stored BASE
                        // entry exists for this size, base product and contact.
                        ItemProductoPedido tallaUltimaSeleccionada = null;
                        if (item.TallaSeleccionada)
                        {
                            tallaUltimaSeleccionada = AdministradorPedidos.Instance?.PedidoActual?.Similares?.Where(x => x.TipoProducto == NorvaTor.Core.Negocio.Enumerados.EnumTipoProducto.BASE && x.ClaveTalla == item.TallaId && x.ClaveProductoBase == productos.ClaveProducto && x.ClaveContacto == productos.ClaveContacto)?.FirstOrDefault();
                        }

                        // A size whose stored entry is the last selection is drawn as selected and
                        // kept flagged, with Reservar left hidden.
                        if (tallaUltimaSeleccionada?.UltimoSeleccionado == true)
                        {
                            buttonTalla.SetBackgroundColor(Color.DarkRed);
                            buttonTalla.SetTextColor(Color.ParseColor("#FFFFFF"));
                            item.TallaSeleccionada = true;
                            Reservar.Visibility = ViewStates.Gone;
                        }

                        // A size click clears every size and similar, both flags and button
                        // styles, before deciding how to draw this size.
                        buttonTalla.Click += delegate
                        {
                            // Resets each child in pager to the outlined style; each child is
                            // expected to contain a talla_container button.
                            int childs = pager.ChildCount;
                            View button = null;
                            for (int i = 0; i < childs; i++)
                            {
                                button = pager.GetChildAt(i);
                                Button a = button.FindViewById<Button>(Resource.Id.talla_container);
                                a.SetTextColor(Color.ParseColor("#a71818"));
                                a.SetBackgroundResource(Resource.Drawable.base_corner_bordered);
                            }

                            if (productoPedido?.ProductosSimilares != null)
                            {
                                foreach (var productoSimilar in productoPedido?.ProductosSimilares)
                                {
                                    productoSimilar.Seleccionado = false;
                                    productoSimilar.UltimoSeleccionado = false;
                                    // Similar buttons are found by tag, which is Code, or
                                    // CodeModelo when Code is null, matching how the tags are set
                                    // when the rows are built.
                                    Button codes = (Button)pager2.FindViewWithTag(productoSimilar.Code == null ? productoSimilar.CodeModelo : productoSimilar.Code);
                                    codes.SetTextColor(Color.ParseColor("#a71818"));
                                    codes.SetBackgroundResource(Resource.Drawable.base_corner_bordered);
                                }
                            }

                            productoPedido.TallasSugeridas?.ForEach(z =>
                            {
                                if (z.TallaSeleccionada)
                                {
                                    z.TallaSeleccionada = false;
                                }
                            });

                            // item is one of productoPedido's sizes and its flag was just cleared
                            // above, so this lookup is skipped and the comparison below uses the
                            // entry captured when the button was built.
                            if (item.TallaSeleccionada)
                            {
                                tallaUltimaSeleccionada = AdministradorPedidos.Instance?.PedidoActual?.Similares?.Where(x => x.TipoProducto == NorvaTor.Core.Negocio.Enumerados.EnumTipoProducto.BASE && x.ClaveTalla == item.TallaId && x.ClaveProductoBase == productoPedido.ClaveProducto && x.ClaveContacto == productoPedido.ClaveContacto)?.FirstOrDefault();
                            }

                            // A size other than the stored reservation becomes the choice and
                            // shows Reservar; tapping the reserved size draws it selected but
                            // leaves its flag false and Reservar hidden. For example, with M
                            // reserved and flagged when built, tapping L shows Reservar and
                            // tapping M hides it.
                            if (tallaUltimaSeleccionada?.ClaveTalla != item.TallaId)
                            {
                                buttonTalla.SetBackgroundColor(Color.DarkRed);
                                buttonTalla.SetTextColor(Color.ParseColor("#FFFFFF"));
                                item.TallaSeleccionada = true;
                                Reservar.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                buttonTalla.SetBackgroundColor(Color.DarkRed);
                                buttonTalla.SetTextColor(Color.ParseColor("#FFFFFF"));
                                item.TallaSeleccionada = false;
                                Reservar.Visibility = ViewStates.Gone;
                            }

                            productoPedido.TallasSugeridas = ListaTallas;
                        };



                        pager.AddView(view);
                    }
                }

                if (ProductosSimilares?.Count > 0)
                {
                    foreach (ItemProductoPedido similar in ProductosSimilares)
                    {
                        var viewCodes = inflater.Inflate(Resource.Layout.boton_item_respuesta, null);
                        var buttonCodes = viewCodes.FindViewById<Button>(Resource.Id.codes_container);
                        var imagen2 = viewCodes.FindViewById<ImageView>(Resource.Id.imagen2);

                        string urlImage = string.Format("{0}{1}", AdministradorComun.Instance.urlImagenMEDIUM, similar?.Imagen);
                        // esPm is null when the similar or its image is null, and
                        // GetValueOrDefault turns that into false.
                        var esPm = similar?.Imagen?.EndsWith("pm.jpg");
                        var e = esPm.GetValueOrDefault();
                        ImagesUtilities.DisplayImage(imagen2, urlImage, 250, Resource.Drawable.sin_foto, e, null);

                        // Falls back to CodeModelo when Code is null, for both the label and the
                        // tag the size handlers look up.
                        buttonCodes.Text = similar?.Code == null ? similar.CodeModelo : similar?.Code;
                        buttonCodes.Tag = similar?.Code == null ? similar?.CodeModelo : similar?.Code;

                        // Same lookup as in OnCreateView, the last-selected stored entry for the
                        // base product, contact and size; the similar with the same ClaveProducto
                        // is drawn as reserved.
                        var simReservado = AdministradorPedidos.Instance.PedidoActual.Similares.Where(x => x.UltimoSeleccionado && x.ClaveProductoBase == productos.ClaveProducto && x.ClaveContacto == productos.ClaveContacto && x.ClaveTalla == productos.ClaveTalla).FirstOrDefault();

                        if (similar?.ClaveProducto == simReservado?.ClaveProducto)
                        {
                            buttonCodes.SetBackgroundColor(Color.DarkRed);
                            buttonCodes.SetTextColor(Color.ParseColor("#FFFFFF"));
                        }

                        // A similar click resets all similar buttons, clears every size flag and
                        // size button, and clears UltimoSeleccionado on all similars; Seleccionado
                        // on the others is left as it was.
                        buttonCodes.Click += delegate
                        {
                            int childs = pager2.ChildCount;
                            View button = null;
                            for (int i = 0; i < childs; i++)
                            {
                                button = pager2.GetChildAt(i);
                                Button a = button.FindViewById<Button>(Resource.Id.codes_container);
                                a.SetTextColor(Color.ParseColor("#a71818"));
                                a.SetBackgroundResource(Resource.Drawable.base_corner_bordered);
                            }

                            if (productoPedido?.TallasSugeridas != null)
                            {
                                foreach (var item in productoPedido?.TallasSugeridas)
                                {
                                    item.TallaSeleccionada = false;
                                    Button bn = (Button)pager.FindViewWithTag(item.TallaDescripcion);
                                    bn.SetTextColor(Color.ParseColor("#a71818"));
                                    bn.SetBackgroundResource(Resource.Drawable.base_corner_bordered);
                                }
                            }

                            productoPedido.ProductosSimilares?.ForEach(z =>
                            {
                                if (z.UltimoSeleccionado)
                                {
                                    z.UltimoSeleccionado = false;
                                }
                            });

                            // Toggles this similar on its own Seleccionado flag; the check below
                            // then overrides the result.
                            if (similar.Seleccionado == false)
                            {
                                buttonCodes.SetBackgroundColor(Color.DarkRed);
                                buttonCodes.SetTextColor(Color.ParseColor("#FFFFFF"));
                                similar.Seleccionado = true;
                                similar.UltimoSeleccionado = true;
                            }
                            else
                            {
                                buttonCodes.SetTextColor(Color.ParseColor("#a71818"));
                                buttonCodes.SetBackgroundResource(Resource.Drawable.base_corner_bordered);
                                similar.Seleccionado = false;
                                similar.UltimoSeleccionado = false;
                            }

                            // A similar other than the stored one always ends selected with
                            // Reservar shown, so a second tap does not deselect it: Seleccionado
                            // goes true, then false in the toggle, then true again here. Tapping
                            // the stored one draws it selected with Reservar hidden and keeps the
                            // toggled flags.
                            if (similar?.ClaveProducto != simReservado?.ClaveProducto)
                            {
                                buttonCodes.SetBackgroundColor(Color.DarkRed);
                                buttonCodes.SetTextColor(Color.ParseColor("#FFFFFF"));
                                similar.Seleccionado = true;
                                similar.UltimoSeleccionado = true;
                                Reservar.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                buttonCodes.SetBackgroundColor(Color.DarkRed);
                                buttonCodes.SetTextColor(Color.ParseColor("#FFFFFF"));
                                Reservar.Visibility = ViewStates.Gone;
                            }
                        };

                        // Zoom for a similar's image is anchored at the code button's X plus 10
                        // and at the row's top plus half the button height.
                        imagen2.Click += delegate
                        {
                            ((CatalogoActivity)ZalvazoApp.ActividadActual).SetProgressVisibility(ViewStates.Visible);
                            float x = buttonCodes.GetX() + 10;
                            int height = buttonCodes.Height;
                            int width = buttonCodes.Width;

                            int top = viewCodes.Top;

                            int desiredY = top + (height / 2);

                            string precioArticulo = similar.PrecioCF + ", " + similar.Color + ", " + similar.Material + ", " + similar.CodeModelo;
                            string color = similar.Color + " - " + similar.Material + " " + similar.CodeModelo;

                            ((CatalogoActivity)ZalvazoApp.ActividadActual).CrearDialogoZoomImagen(similar.Vistas, null, precioArticulo, color, similar.EsSMP, imagen2, x, desiredY, width, height);
                        };

                        pager2.AddView(viewCodes);
                    }
                }
            }
            catch (Exception e)
            {

                // Any exception stops the build: rows added so far stay in the layout, the rest
                // are skipped, and only the message is written to the console.
                Console.WriteLine("Error -> " + e.Message);
            }
        }

        /// <summary>
        /// Clears UltimoSeleccionado on the stored entry for the item's current choice: for a
        /// selected size, the first entry with the same base product, contact and item.ClaveTalla
        /// (the item's own size, not the selected size's TallaId); for a last-selected similar, the
        /// first entry with the same base product and contact regardless of size. Both checks run
        /// independently, so both may clear an entry.
        /// </summary>
        public void checarSimilar(ItemProductoPedido item)
        {

            var talla = item.TallasSugeridas?.FirstOrDefault(c => c.TallaSeleccionada == true);
            ItemProductoPedido sim = item.ProductosSimilares?.FirstOrDefault(z => z.UltimoSeleccionado == true);

            if (talla != null)
            {
                var tieneSimilar = AdministradorPedidos.Instance.PedidoActual.Similares.Where(x => x.ClaveProductoBase == item.ClaveProducto && x.ClaveTalla == item.ClaveTalla && x.ClaveContacto == item.ClaveContacto).FirstOrDefault();

                if (tieneSimilar != null)
                {
                    tieneSimilar.UltimoSeleccionado = false;
                }
            }

            if (sim != null)
            {
                var tieneSimilar = AdministradorPedidos.Instance.PedidoActual.Similares.Where(x => x.ClaveProductoBase == item.ClaveProducto && x.ClaveContacto == item.ClaveContacto).FirstOrDefault();

                if (tieneSimilar != null)
                {
                    tieneSimilar.UltimoSeleccionado = false;
                }
            }
        }

        /// <summary>
        /// Pager adapter over a fixed list of already built views; each page's key object is the
        /// view itself.
        /// </summary>
        public class Adaptador : AndroidX.ViewPager.Widget.PagerAdapter
        {
            List<View> lista;

            public Adaptador(List<View> lista)
            {
                this.lista = lista;
            }

            public override int Count
            {
                get
                {
                    return lista.Count;
                }
            }

            /// <summary>
            /// Identity comparison works because InstantiateItem returns the page view as its key.
            /// </summary>
            public override bool IsViewFromObject(View view, Java.Lang.Object @object)
            {
                return view == @object;
            }

            /// <summary>
            /// Casts the container to ViewPager, so the adapter works only when hosted by one; the
            /// view at that list position is added and returned as the key.
            /// </summary>
            public override Java.Lang.Object InstantiateItem(View container, int position)
            {
                ((AndroidX.ViewPager.Widget.ViewPager)container).AddView(lista[position]);
                return lista[position];
            }

            /// <summary>
            /// Removes the view from the pager but keeps it in the list, so it can be added again
            /// when the page comes back.
            /// </summary>
            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
            {
                ((AndroidX.ViewPager.Widget.ViewPager)container).RemoveView(lista[position]);
            }
        }
    }
}
