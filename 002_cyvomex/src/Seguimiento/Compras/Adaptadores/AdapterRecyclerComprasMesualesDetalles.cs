/*
 * Shows a list of purchase lines (VentasPorPeriodoDto) as cards, each with a return checkbox and a
 * radio group of change motives built from motivosCambio. The DTOs in compras hold all selection
 * state (IsSelected, Motivo, Defecto), and the views are redrawn from them in OnBindViewHolder.
 * User input is handled in the view holder. Checkbox clicks go through ChangeCheckBox, which
 * updates the DTO, toggles the fragment's save button and then calls ValidarCheckProductos to
 * rebind the row. Radio choices go through RadioGroupChanged, which stops motive 3 from being
 * mixed with motives 1 or 2 among the selected rows. Every handler finds its row from the position
 * stored in the card's Tag during binding.
 */
using CyvoMex.Seguimiento.Compras.Contenedores;
using CyvoMex.Seguimiento.Compras.Dialogos;
using NorvaTor.Core.BL.ConsultaPedidos.Dto;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using System.Linq;
using static Android.App.Assist.AssistStructure;
using NorvaTor.Core.BL.Cambios.Dto;
using Android.Util;
using Android.Graphics;
using Android.Content;

namespace CyvoMex.Seguimiento.Compras.Adaptadores
{
    public class AdapterRecyclerComprasMensualesDetalles : RecyclerView.Adapter
    {
        /// <summary>
        /// Items shown by the adapter. Handlers index into this list by the position parsed from a
        /// card's Tag, and its IsSelected, Motivo and Defecto fields are the only record of what
        /// the user picked.
        /// </summary>
        public List<VentasPorPeriodoDto> compras;
        /// <summary>
        /// Owner fragment. It supplies the save button, the IsBusy flag and, through Activity, the
        /// CatalogoActivity used for confirmation dialogs.
        /// </summary>
        public FragmentDevoluciones fragmentDevoluciones;
        /// <summary>
        /// Motive catalogue. Each entry becomes a RadioButton whose view Id is the motive Id, so
        /// radio ids, CheckedId and Motivo.Id can be compared directly.
        /// </summary>
        public List<ConsultarMotivosCambioDto> motivosCambio;
        public int SelectedIndex { get; set; }
        public Action recargarCheckbox;
        /// <summary>
        /// While true, picking motive 3 still stores the motive and shows the defect icon, but
        /// skips opening the photo carousel dialog.
        /// </summary>
        public bool isRecargandoCheckbox = false;
        public AdapterRecyclerComprasMensualesDetalles(List<VentasPorPeriodoDto> compras, FragmentDevoluciones fragment, List<ConsultarMotivosCambioDto> motivos)
        {
            this.compras = compras;
            this.fragmentDevoluciones = fragment;
            motivosCambio = motivos;
        }

        public override int ItemCount
        {
            get { return compras.Count; }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ComprasViewHolder viewHolder = holder as ComprasViewHolder;

            var compras = this.compras[position];

            // Recycled holders move between rows, so the position must be written on every bind.
            // Click, touch and radio handlers parse it back with int.Parse(Tag.ToString()) to find
            // their DTO.
            viewHolder.view.Tag = position;

            // A null entry skips all of the binding below.
            if (compras != null)
            {
                var placeholder = ZalvazoApp.ActividadActual.GetString(Resource.String.placeholder_no_disponible);
                var defaultBitmapImage = ZalvazoApp.ActividadActual.GetString(Resource.String.reprocesos_default_image);

                // Gives the abbreviated month, two-digit day and four-digit year, upper-cased. The
                // month abbreviation follows the current culture.
                viewHolder.Fecha.Text = compras.FechaVenta.ToString("MMM dd, yyyy").ToUpper();
                viewHolder.SKU.Text = compras.ProductoDescripcion;
                // Concatenating with an empty string turns the folio into text.
                viewHolder.NumPedido.Text = compras.FolioVenta + "";
                viewHolder.Cliente.Text = compras.NombreContacto;
                // For example, a Cantidad of 2 is shown as "x2".
                viewHolder.lblCantidad.Text = string.Format("x{0}", compras.Cantidad);
                viewHolder.lblTalla.Text = compras.TallaDescripcion ?? "";
                viewHolder.lblDescripcion.Text = compras.ProductoColorMaterial;

                // The image name is appended to the medium-size base URL. The blank catalog
                // drawable is passed as the loader's fallback and is also used directly when there
                // is no image name.
                if (!string.IsNullOrEmpty(compras.Imagen))
                {
                    string url = AdministradorComun.Instance.urlImagenMEDIUM + compras.Imagen;
                    ImagesUtilities.DisplayImage(viewHolder.imagenProducto, url, 0, Resource.Drawable.blank_image_catalog, false);
                }
                else
                {
                    viewHolder.imagenProducto.SetImageResource(Resource.Drawable.blank_image_catalog);
                }

                // Returned, reprocessed and cancelled rows each get a padded status badge with
                // their own text colour and border, and their checkbox is hidden so they cannot be
                // selected. Any other status shows the checkbox only when PermiteDevolucion is
                // true.
                if (compras.EstatusDevolucion == EnumEstatusDevolucion.Devuelto)
                {
                    viewHolder.lblEstatus.Text = "  " + ZalvazoApp.ActividadActual.GetString(Resource.String.consulta_pedidos_tab_pedidos_devuelto) + "  ";
                    viewHolder.lblEstatus.SetTextColor(Color.ParseColor("#DC3545"));
                    viewHolder.lblEstatus.SetBackgroundResource(Resource.Drawable.borde_seguimiento_pedidos_estatus_devuelto);

                    viewHolder.checkDevolucion.Visibility = ViewStates.Gone;
                }
                else if (compras.EstatusDevolucion == EnumEstatusDevolucion.Reprocesado)
                {
                    viewHolder.lblEstatus.Text = " " + ZalvazoApp.ActividadActual.GetString(Resource.String.consulta_pedidos_tab_pedidos_reprocesado) + "  ";
                    viewHolder.lblEstatus.TextAlignment = TextAlignment.Center;
                    viewHolder.lblEstatus.SetTextColor(Color.ParseColor("#FFC107"));
                    viewHolder.lblEstatus.SetBackgroundResource(Resource.Drawable.borde_seguimiento_pedidos_estatus_reprocesado);

                    viewHolder.checkDevolucion.Visibility = ViewStates.Gone;
                }
                else if (compras.EstatusDevolucion == EnumEstatusDevolucion.Cancelado)
                {
                    viewHolder.lblEstatus.Text = "  " + ZalvazoApp.ActividadActual.GetString(Resource.String.consulta_pedidos_tab_pedidos_cancelado) + "  ";
                    viewHolder.lblEstatus.SetTextColor(Color.ParseColor("#198754"));
                    viewHolder.lblEstatus.SetBackgroundResource(Resource.Drawable.borde_seguimiento_pedidos_estatus_cancelado);
                    viewHolder.checkDevolucion.Visibility = ViewStates.Gone;
                }
                else
                {
                    if (compras.PermiteDevolucion)
                    {
						viewHolder.checkDevolucion.Visibility = ViewStates.Visible;
					}
                    else
                    {
						viewHolder.checkDevolucion.Visibility = ViewStates.Gone;
					}

                    // Clears the badge text and uses a white background so a recycled card does
                    // not keep the previous row's status badge.
                    viewHolder.lblEstatus.Text = "";
                    viewHolder.lblEstatus.SetBackgroundColor(Color.White);
                }

                viewHolder.lblEstatus.TextAlignment = TextAlignment.Center;

                // Setting Checked in code does not raise Click, so binding does not re-enter the
                // checkbox handler.
                viewHolder.checkDevolucion.Checked = compras.IsSelected;

                // Every programmatic ClearCheck or Check below is wrapped in detaching and
                // reattaching RadioGroupChanged, so restoring the stored motive does not re-run
                // the motive rules or open dialogs.
                if (compras.IsSelected)
                {
                    if(compras.Motivo == null)
                    {
                        viewHolder.radioGroup.CheckedChange -= viewHolder.RadioGroupChanged;
                        viewHolder.radioGroup.ClearCheck();
                        viewHolder.radioGroup.CheckedChange += viewHolder.RadioGroupChanged;
                        viewHolder.imagenDefecto.Visibility = ViewStates.Gone;
                    }

                    viewHolder.linearMotivos.Visibility = ViewStates.Visible;

                    if (compras.Motivo != null)
                    {
                        // Motive Id 3 is the one motive that shows the defect image icon.
                        if (compras.Motivo.Id == 3)
                        {
                            viewHolder.imagenDefecto.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            viewHolder.imagenDefecto.Visibility = ViewStates.Gone;
                        }

                        viewHolder.radioGroup.CheckedChange -= viewHolder.RadioGroupChanged;
                        // This works only because OnCreateViewHolder gave each radio button its
                        // motive Id as view Id.
                        viewHolder.radioGroup.Check(compras.Motivo.Id);
                        viewHolder.radioGroup.CheckedChange += viewHolder.RadioGroupChanged;
                    }
                }
                else
                {
                    // An unselected row loses its stored motive on bind and its motive panel is
                    // hidden. Defecto is left as it is here.
                    compras.Motivo = null;

                    viewHolder.radioGroup.CheckedChange -= viewHolder.RadioGroupChanged;
                    viewHolder.radioGroup.ClearCheck();
                    viewHolder.radioGroup.CheckedChange += viewHolder.RadioGroupChanged;
                    viewHolder.imagenDefecto.Visibility = ViewStates.Gone;
                    viewHolder.linearMotivos.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Sets IsSelected on every entry that is the same object as compras[posicion]; the
        /// comparison is by reference, not by value. It then rebinds only that position. Any
        /// exception, such as an out-of-range index, is caught and written to the console.
        /// </summary>
        public void ValidarCheckProductos(int posicion, bool seleccionado)
        {
            try
            {
                var producto = compras[posicion];

                for (int i = 0; i < compras.Count; i++)
                {
                    if(compras[i] == producto)
                    {
                        compras[i].IsSelected = seleccionado;
                    }
                }
                NotifyItemChanged(posicion);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdapterRecyclerSeguimientoPedidos -> ValidarCheckProductos: " + ex.Message);
            }
        }

        /// <summary>
        /// The radio buttons are built once per holder, one per motive in list order. Bound rows
        /// reuse these buttons and change only which one is checked.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.View_Card_Compras_Mensuales_Detalles, parent, false);

            var viewHolder = new ComprasViewHolder(view, this);

            foreach (var l in motivosCambio)
            {
                RadioButton radioButton = new RadioButton(viewHolder.view.Context)
                {
                    Text = l.Nombre,
                    Id = l.Id,
                };
                viewHolder.radioGroup.AddView(radioButton);
            }

            return viewHolder;
        }

        /// <summary>
        /// Looks up the card's views and attaches the checkbox, image and radio handlers once, at
        /// creation. Because the holder is recycled, each handler reads its current row from
        /// view.Tag when it fires, not when it is attached.
        /// </summary>
        public class ComprasViewHolder : RecyclerView.ViewHolder
        {
            public View view;
            public TextView Fecha;
            public TextView SKU;
            public TextView NumPedido;
            public TextView Cliente;
            public CheckBox checkDevolucion;
            public ImageView imagenEstrella;
            public ImageView imagenDefecto;
            public ImageView imagenProducto;
            public RadioGroup radioGroup;
            public TextView lblTalla;
            public TextView lblCantidad;
            public TextView lblEstatus;
            public TextView lblDescripcion;
            public LinearLayout linearMotivos;
            public Action<object, CompoundButton.CheckedChangeEventArgs> actionChecked;

            /// <summary>
            /// Used by every handler to reach compras, motivosCambio and the owner fragment.
            /// </summary>
            AdapterRecyclerComprasMensualesDetalles adapter;

            public ComprasViewHolder(View view, AdapterRecyclerComprasMensualesDetalles adapter) : base(view)
            {
                this.view = view;

				Fecha = this.view.FindViewById<TextView>(Resource.Id.lblFecha);
				SKU = this.view.FindViewById<TextView>(Resource.Id.lblSKU);
				NumPedido = this.view.FindViewById<TextView>(Resource.Id.lblNumPedido);
				Cliente = this.view.FindViewById<TextView>(Resource.Id.lblCliente);
				checkDevolucion = this.view.FindViewById<CheckBox>(Resource.Id.checkDevolucion);
				imagenEstrella = this.view.FindViewById<ImageView>(Resource.Id.imagenEstrella);
                imagenDefecto = this.view.FindViewById<ImageView>(Resource.Id.imagenDefecto);
				radioGroup = this.view.FindViewById<RadioGroup>(Resource.Id.radioGroup);
				lblTalla = this.view.FindViewById<TextView>(Resource.Id.lblTalla);
				lblCantidad = this.view.FindViewById<TextView>(Resource.Id.lblCantidad);
				lblEstatus = this.view.FindViewById<TextView>(Resource.Id.lblEstatus);
				imagenProducto = this.view.FindViewById<ImageView>(Resource.Id.imagenProducto);
				linearMotivos = this.view.FindViewById<LinearLayout>(Resource.Id.LinearMotivos);
				lblDescripcion = this.view.FindViewById<TextView>(Resource.Id.lblDescripcion);

                lblEstatus.TextAlignment = TextAlignment.Center;


                this.adapter = adapter;

                // When Click fires, Checked already holds the new state. Checking, or unchecking a
                // row that has no Defecto, applies at once through ChangeCheckBox. Unchecking a
                // row with a Defecto first asks for confirmation. The first callback applies the
                // uncheck. The second marks the row selected again and rebinds it, which sets the
                // checkbox back to checked.
                checkDevolucion.Click += delegate
                {
                    int pos = int.Parse(view.Tag.ToString());
                    bool isChecked = checkDevolucion.Checked;
                    var item = ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[pos];

                    if (!isChecked)
                    {
                        if (item.Defecto != null)
                        {
                            // Falls back to the app's current activity when the fragment has no
                            // Activity, then casts it to CatalogoActivity for the dialog.
                            var actividad = adapter.fragmentDevoluciones.Activity ?? ZalvazoApp.ActividadActual;

                            CatalogoActivity catalogoActivity = (actividad as CatalogoActivity);
                            catalogoActivity.MostrarDialogoGenerico("", catalogoActivity.Resources.GetString(Resource.String.mensaje_cancelar_defecto), (sender, args) =>
                            {
                                catalogoActivity.SetProgressVisibility(ViewStates.Gone);

                                item.IsSelected = isChecked;
                                ChangeCheckBox(pos, isChecked);
                            },
                            (sender, args) =>
                            {
                                catalogoActivity.SetProgressVisibility(ViewStates.Gone);
                                ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[pos].IsSelected = true;
                                ((AdapterRecyclerComprasMensualesDetalles)adapter).ValidarCheckProductos(pos, true);
                            },
                            null,
                            catalogoActivity.Resources.GetString(Resource.String.cancelar_defecto),
                            catalogoActivity.Resources.GetString(Resource.String.mensaje_reproceso_parcial_regresar_btn),
                            null);
                        }
                        else
                        {
                            item.IsSelected = isChecked;
                            ChangeCheckBox(pos, isChecked);
                        }
                    }
                    else
                    {
                        item.IsSelected = isChecked;
                        ChangeCheckBox(pos, isChecked);
                    }
                };

                // Touch fires for each event of a gesture, such as down, move and up. IsBusy is
                // set before the dialog is built, so the later events of the same gesture return
                // at the guard instead of opening more carousel dialogs.
                imagenDefecto.Touch += delegate (object sender, View.TouchEventArgs e)
                {
                    if (((AdapterRecyclerComprasMensualesDetalles)adapter).fragmentDevoluciones.IsBusy)
                        return;

                    ((AdapterRecyclerComprasMensualesDetalles)adapter).fragmentDevoluciones.IsBusy = true;

                    int pos = int.Parse(view.Tag.ToString());
                    FragmentTransaction ft = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                    DialogoCarouselDevolucion dialog_seleccionarImagenDefectos = new DialogoCarouselDevolucion(pos, ((AdapterRecyclerComprasMensualesDetalles)adapter).fragmentDevoluciones);
                    // Making the carousel dialog non-cancelable means it cannot be dismissed with
                    // back or an outside tap.
                    dialog_seleccionarImagenDefectos.Cancelable = false;
                    dialog_seleccionarImagenDefectos.Show(ft, "Fotos");
                };
                // This is the same method instance that bind code and the handlers detach and
                // reattach around programmatic changes.
                radioGroup.CheckedChange += RadioGroupChanged;

                // The motive panel and defect icon start hidden; OnBindViewHolder shows them for
                // selected rows.
                linearMotivos.Visibility = ViewStates.Gone;
                imagenDefecto.Visibility = ViewStates.Gone;
            }

            /// <summary>
            /// Only ids 1, 2 and 3 are acted on. ClearCheck reports a CheckedId of -1, and any
            /// other motive id does nothing. A blocked or pending choice stays visible on the radio
            /// group until a dialog callback restores the stored motive.
            /// </summary>
            public void RadioGroupChanged(object sender, RadioGroup.CheckedChangeEventArgs args)
            {
                try
                {
                    int pos = int.Parse(view.Tag.ToString());
                    int id = args.CheckedId;

                    if (id == 1 || id == 2 || id == 3)
                    {
                        var continuar = true;
                        var item = ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[pos];

                        // Other selected rows that already have a motive; the current row is left
                        // out so that re-picking its own motive is never treated as a conflict.
                        var itemsSeleccionados = ((AdapterRecyclerComprasMensualesDetalles)adapter).compras.Where(x => x.IsSelected && x.Motivo != null && x != item).ToList();

                        if (itemsSeleccionados.Count > 0)
                        {
                            // Motive 3 cannot join selected rows that have motive 1 or 2. For
                            // example, if another selected row has motive 2 and the user taps 3,
                            // this dialog opens and the row's Motivo is left unchanged.
                            if (itemsSeleccionados.Any(x => x.Motivo.Id == 1 || x.Motivo.Id == 2) && id == 3)
                            {
                                continuar = false;
                                FragmentTransaction ft4 = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                                // Closing the dialog hides the progress indicator and puts the
                                // radio group back to the row's stored motive, or clears it, with
                                // the handler detached.
                                DialogoConfirmarDevolucion dialog_confirmar = new DialogoConfirmarDevolucion(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.generico_dialogo_motivo_defecto), () => {
                                    ((adapter.fragmentDevoluciones.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                    radioGroup.CheckedChange -= RadioGroupChanged;

                                    if (item.Motivo != null)
                                    {
                                        radioGroup.Check(item.Motivo.Id);
                                    }
                                    else
                                    {
                                        radioGroup.ClearCheck();
                                    }
                                    radioGroup.CheckedChange += RadioGroupChanged;
                                }, false);

                                dialog_confirmar.Cancelable = false;
                                dialog_confirmar.Show(ft4, "DialogoConfirmar");
                            }

                            // The reverse rule: motive 1 or 2 cannot join selected rows that
                            // already have motive 3.
                            if (itemsSeleccionados.Any(x => x.Motivo.Id == 3) && id != 3)
                            {
                                continuar = false;
                                FragmentTransaction ft4 = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                                DialogoConfirmarDevolucion dialog_confirmar = new DialogoConfirmarDevolucion(ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.generico_dialogo_motivo_defecto), () => {
                                    ((adapter.fragmentDevoluciones.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                                    radioGroup.CheckedChange -= RadioGroupChanged;

                                    if (item.Motivo != null)
                                    {
                                        radioGroup.Check(item.Motivo.Id);
                                    }
                                    else
                                    {
                                        radioGroup.ClearCheck();
                                    }
                                    radioGroup.CheckedChange += RadioGroupChanged;
                                }, false);

                                dialog_confirmar.Cancelable = false;
                                dialog_confirmar.Show(ft4, "DialogoConfirmar");
                            }

                        }

                        // When a rule blocks the choice, the row's stored Motivo is not touched.
                        if(!continuar)
                        {
                            return;
                        }

                        // FirstOrDefault yields null if the catalogue has no motive with this id.
                        // The carousel opens for this row unless a checkbox reload is in progress.
                        if (id == 3)
                        {
                            ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[pos].Motivo = ((AdapterRecyclerComprasMensualesDetalles)adapter).motivosCambio.Where(x => x.Id == id).FirstOrDefault();
                            imagenDefecto.Visibility = ViewStates.Visible;

                            if (!((AdapterRecyclerComprasMensualesDetalles)adapter).isRecargandoCheckbox)
                            {
                                FragmentTransaction ft = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
                                DialogoCarouselDevolucion dialog_seleccionarImagenDefectos = new DialogoCarouselDevolucion(pos, ((AdapterRecyclerComprasMensualesDetalles)adapter).fragmentDevoluciones);
                                dialog_seleccionarImagenDefectos.Cancelable = false;
                                dialog_seleccionarImagenDefectos.Show(ft, "Fotos");
                            }
                        }
                        else
                        {
                            // Covers motives 1 and 2.
                            var productosSeleccionados = ((AdapterRecyclerComprasMensualesDetalles)adapter).compras.Where(x => x.IsSelected).ToList();

                            if (productosSeleccionados.Count > 0 && item.Motivo != null)
                            {
                                // Moving away from motive 3 when a Defecto has been captured asks
                                // for confirmation. The first callback drops the Defecto and
                                // stores the new motive. The second puts the radio group and
                                // Motivo back to 3 and shows the icon again.
                                if(item?.Motivo.Id == 3 && id != 3 && item.Defecto != null)
                                {
                                    var actividad = adapter.fragmentDevoluciones.Activity ?? ZalvazoApp.ActividadActual;

                                    CatalogoActivity catalogoActivity = (actividad as CatalogoActivity);
                                    catalogoActivity.MostrarDialogoGenerico("", catalogoActivity.Resources.GetString(Resource.String.mensaje_cancelar_defecto), (s, e) =>
                                    {
                                        ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[pos].Defecto = null;
                                        imagenDefecto.Visibility = ViewStates.Gone;
                                        ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[pos].Motivo = ((AdapterRecyclerComprasMensualesDetalles)adapter).motivosCambio.Where(x => x.Id == id).FirstOrDefault();
                                    },
                                    (s, e) =>
                                    {
                                        catalogoActivity.SetProgressVisibility(ViewStates.Gone);

                                        radioGroup.CheckedChange -= RadioGroupChanged;
                                        radioGroup.Check(3);
                                        ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[pos].Motivo = ((AdapterRecyclerComprasMensualesDetalles)adapter).motivosCambio.Where(x => x.Id == 3).FirstOrDefault();
                                        radioGroup.CheckedChange += RadioGroupChanged;

                                        imagenDefecto.Visibility = ViewStates.Visible;
                                    },
                                    null,
                                    catalogoActivity.Resources.GetString(Resource.String.cancelar_defecto),
                                    catalogoActivity.Resources.GetString(Resource.String.mensaje_reproceso_parcial_regresar_btn),
                                    null);
                                }
                                else
                                {
                                    ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[pos].Motivo = ((AdapterRecyclerComprasMensualesDetalles)adapter).motivosCambio.Where(x => x.Id == id).FirstOrDefault();
                                    ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[pos].Defecto = null;
                                    imagenDefecto.Visibility = ViewStates.Gone;
                                }
                            }
                            else
                            {
                                ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[pos].Motivo = ((AdapterRecyclerComprasMensualesDetalles)adapter).motivosCambio.Where(x => x.Id == id).FirstOrDefault();
                                ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[pos].Defecto = null;
                                // The row had no motive yet, or no rows were selected: the new
                                // motive is stored directly and any Defecto is dropped.
                                imagenDefecto.Visibility = ViewStates.Gone;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions in the motive rules are written to the console, and the event is
                    // otherwise ignored.
                    Console.WriteLine("Error en AdapterRecyclerSeguimientoPedidos -> RadioGroupChanged" + ex.Message);
                }
            }

            /// <summary>
            /// Writes IsSelected for the row. Unchecking also clears the radio group with the
            /// handler detached, hides the icon, and drops both Defecto and Motivo. The save button
            /// is enabled with the rounded style while any row is still selected, for example after
            /// unchecking one of two. It is disabled once none are. The row is then rebound through
            /// ValidarCheckProductos.
            /// </summary>
            public void ChangeCheckBox(int position, bool ischecked)
            {
                try
                {
                    ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[position].IsSelected = ischecked;

                    if(!ischecked)
                    {
                        radioGroup.CheckedChange -= RadioGroupChanged;
                        radioGroup.ClearCheck();
                        radioGroup.CheckedChange += RadioGroupChanged;
                        imagenDefecto.Visibility = ViewStates.Gone;

                        ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[position].Defecto = null;
                        ((AdapterRecyclerComprasMensualesDetalles)adapter).compras[position].Motivo = null;
                    }

                    if (((AdapterRecyclerComprasMensualesDetalles)adapter).compras.Any(x => x.IsSelected))
                    {
                        ((AdapterRecyclerComprasMensualesDetalles)adapter).fragmentDevoluciones.btnGuardar.Enabled = true;
                        ((AdapterRecyclerComprasMensualesDetalles)adapter).fragmentDevoluciones.btnGuardar.SetBackgroundResource(Resource.Drawable.background_button_border_round_seguimiento);
                    }
                    else
                    {
                        ((AdapterRecyclerComprasMensualesDetalles)adapter).fragmentDevoluciones.btnGuardar.Enabled = false;
                        ((AdapterRecyclerComprasMensualesDetalles)adapter).fragmentDevoluciones.btnGuardar.SetBackgroundResource(Resource.Drawable.border_button_seguimiento);
                    }

                    ((AdapterRecyclerComprasMensualesDetalles)adapter).ValidarCheckProductos(position, ischecked);
                }
                catch (Exception ex)
                {
                    // Failures are only logged, so the button state and the row may be left partly
                    // updated.
                    Console.WriteLine("Error en AdapterRecyclerComprasMensualesDetalles -> ChangeCheckBox: " + ex.Message);
                }
            }
        }
    }
}
