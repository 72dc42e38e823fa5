/*
 * Binds a list of ContactoDto to RecyclerView rows that show a photo, the name, a masked phone and
 * the email, with two modes chosen by selectAddress. In address-selection mode, a preselected
 * position passed to the constructor or a row tap writes that contact's address into the current
 * order held by AdministradorPedidos and highlights the chosen row. Otherwise, taps raise
 * ItemClicked, and checkbox changes set the contact's Checked flag, raise ItemCheck and call
 * seleccionarTodos. OnBindViewHolder writes each row's bound position into view.Tag, and the
 * handlers wired once in RecyclerViewHolder read it back to find the current contact.
 */
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.Utils;
using NorvaTor.Core.Negocio;
using AndroidX.RecyclerView.Widget;
using Com.Nostra13.Universalimageloader.Core;
using System;
using System.Collections.Generic;

namespace CyvoMex
{
    public class AdapterRecyclerContactos : RecyclerView.Adapter
    {
        // Event handler for item clicks:
        public event EventHandler<ClickArgs> ItemClicked;

        /// <summary>
        /// Raised after the contact's Checked flag has been updated, carrying the position and the
        /// new checked state.
        /// </summary>
        public event EventHandler<ClickArgs> ItemCheck;

        public List<ContactoDto> Contactos;

        public override int ItemCount
        {
            // A null list yields zero rows instead of throwing.
            get { return Contactos?.Count ?? 0; }
        }

        /// <summary>
        /// Index of the highlighted row, or -1 when none is selected; lastSelectedPosition keeps
        /// the previous one so both rows can be redrawn.
        /// </summary>
        public int selectedPosition = -1;
        public int lastSelectedPosition = -1;
        
        /// <summary>
        /// Invoked after every checkbox change, whether from the box itself or from its container.
        /// </summary>
        public Action seleccionarTodos;
        /// <summary>
        /// True selects address-selection mode, in which checkboxes are hidden and tapping a row
        /// picks the shipping address.
        /// </summary>
        public bool selectAddress;

        // Constructor para la lista de direcciones
        public AdapterRecyclerContactos(List<ContactoDto> contactos, bool selectAddress, int defaultPosition = -1) 
        {
            this.Contactos = contactos;
            this.selectAddress = selectAddress;
            this.selectedPosition = defaultPosition;

            // Preselection happens only in address mode and only when a non-negative default index
            // is given.
            if (selectAddress && defaultPosition > -1)
            {
                var postSeleccionado = ObtenerContactoActual(defaultPosition);

                AdministradorPedidos.Instance.PagoActual.DireccionEnvio.DomicilioEntrega = postSeleccionado.Direccion;
                AdministradorPedidos.Instance.PagoActual.DireccionEnvio.DomicilioEntrega = postSeleccionado.Direccion;
                
                OrdenCompraDto ordenCompra = null;

                // The existing order is reused only when both the wrapper and its inner order
                // exist; otherwise a new wrapper and a new order are created, and the new order is
                // attached below.
                if (AdministradorPedidos.Instance.PagoActual.OrdenCompra != null
                    && AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra != null)
                {
                    ordenCompra = AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra;
                }
                else
                {
                    AdministradorPedidos.Instance.PagoActual.OrdenCompra = new GenerarOrdenCompraRespuestaDto();
                    ordenCompra = new OrdenCompraDto();
                }

                // Marks the order for home delivery to the chosen contact's address.
                ordenCompra.TipoEnvioId = (int)TipoEnvio.EnvioDomicilio;
                ordenCompra.DireccionEnvioDetalle = postSeleccionado.Direccion;

                AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra = ordenCompra;

                // Clears the remembered pickup branch, the ocurre branch and the parcel address,
                // and records this address as direccionAnterior.
                AdministradorPedidos.Instance.sucursalAnteriorPickUp = null;
                AdministradorPedidos.Instance.sucursalAnteriorOcurre = null;
                AdministradorPedidos.Instance.direccionPaqueteriaAnterior = null;
                AdministradorPedidos.Instance.direccionAnterior = postSeleccionado.Direccion;
            }
        }

        /// <summary>
        /// Returns the contact at pos; an out-of-range index throws inside the try, is logged and
        /// yields null.
        /// </summary>
        public ContactoDto ObtenerContactoActual(int pos)
        {
            try
            {
                return Contactos[pos]; 
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en AdapterRecyclerListaDeseos -> ProductoActual: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Pads the text to at least 10 characters with spaces, keeps only word and whitespace
        /// characters, then splits exactly 10 into 3-3-4 groups. For example, "55-1234-5678" loses
        /// its dashes to give "5512345678", which becomes "(551) 234 5678".
        /// </summary>
        public string ApplyPhoneMask(string text) 
        {
            while(text.Length < 10)
            {
                text += " ";
            }

            System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(@"([\w\s])");
            System.Text.RegularExpressions.MatchCollection matched = rgx.Matches(text);

            string onlyNumbers = "";

            foreach (var match in matched)
            {
                onlyNumbers += match?.ToString();        
            }

            // Anchored at both ends, so it matches only when exactly 10 characters were kept. With
            // more, the match fails, every group is empty and the result is "()  ".
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"^([\w\s]{3})([\w\s]{3})([\w\s]{4})$");

            var temp = rx.Match(onlyNumbers);

            var groups = temp.Groups;

            return $"({groups[1]}) {groups[2]} {groups[3]}";
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The position is kept in Tag because the holder's handlers are wired only once, at
            // creation, and must find whichever contact the recycled row shows now.
            RecyclerViewHolder vh = (RecyclerViewHolder)holder;
           
            vh.view.Tag = position;

            ContactoDto cliente = Contactos[position];

            string path = null;
            var fotosContacto = AdministradorContactos.Instance.FotosContactos;
            var fotosPorEstrella = AdministradorUsuarios.Instance.FotosEstrella;

            // In address mode, tapping a row repeats the constructor's order update for that row's
            // contact, then stores the old and new selection and redraws both rows so the
            // highlight moves.
            vh.view.Click += (v, a) =>
            {
                if(selectAddress)
                {
                    // The position comes from the Tag written at bind time, not from the position
                    // captured by this lambda.
                    int posicion = int.Parse(vh.view.Tag.ToString());
                    var direccion = ObtenerContactoActual(posicion);
                    AdministradorPedidos.Instance.PagoActual.DireccionEnvio.DomicilioEntrega = direccion.Direccion;
                    AdministradorPedidos.Instance.PagoActual.DireccionEnvio.DomicilioEntrega = direccion.Direccion;

                    OrdenCompraDto ordenCompra = null;

                    if (AdministradorPedidos.Instance.PagoActual.OrdenCompra != null
                        && AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra != null)
                    {
                        ordenCompra = AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra;
                    }
                    else
                    {
                        AdministradorPedidos.Instance.PagoActual.OrdenCompra = new GenerarOrdenCompraRespuestaDto();
                        ordenCompra = new OrdenCompraDto();
                    }

                    ordenCompra.TipoEnvioId = (int)TipoEnvio.EnvioDomicilio;
                    ordenCompra.DireccionEnvioDetalle = direccion.Direccion;

                    AdministradorPedidos.Instance.PagoActual.OrdenCompra.OrdenCompra = ordenCompra;

                    AdministradorPedidos.Instance.sucursalAnteriorPickUp = null;
                    AdministradorPedidos.Instance.sucursalAnteriorOcurre = null;
                    AdministradorPedidos.Instance.direccionPaqueteriaAnterior = null;
                    AdministradorPedidos.Instance.direccionAnterior = direccion.Direccion;

                    lastSelectedPosition = selectedPosition;
                    selectedPosition = holder.AdapterPosition;

                    NotifyItemChanged(lastSelectedPosition);
                    NotifyItemChanged(selectedPosition);
                }

              
            };

            vh.CheckClientes.Checked = cliente.Checked;

            // A ClaveContacto of 0 takes the photo from FotosEstrella, keyed by the current user's
            // ClaveCliente. Other contacts look it up in FotosContacto by their key as a string.
            // If there is no entry, path stays null.
            if (cliente.ClaveContacto == 0)
            {
                string cve = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
                if (fotosPorEstrella.ContainsKey(cve)) path = fotosPorEstrella[cve];
            }
            else
            {
                if (fotosContacto != null) if (fotosContacto.ContainsKey(cliente.ClaveContacto.ToString())) path = fotosContacto[cliente.ClaveContacto.ToString()];
            }
            DisplayImageOptions defaultOptions = ImagesUtilities.DefaultImageOptions(null, 250, 2131230894, false);
            path = $"file://{ImagesUtilities.ImagePath(path)}";
            ImageLoader.Instance.DisplayImage(path, vh.Imagen, defaultOptions, new ImagesUtilities.LoadListener());
            vh.LabelNombre.Text = cliente.Nombre;

            // An empty or null phone leaves the label blank; any other value goes through
            // ApplyPhoneMask.
            if (!string.IsNullOrEmpty(cliente.Telefono))
            {
                vh.LabelTel.Text = ApplyPhoneMask(cliente.Telefono);
            }
            else
            {
                vh.LabelTel.Text = "";
            }

            vh.LabelCorreo.Text = cliente.Email;

            // Both branches set a color because a recycled row would otherwise keep the previous
            // item's highlight.
            if (selectedPosition == holder.AdapterPosition)
            {
                holder.ItemView.SetBackgroundColor(Color.DimGray);
            }
            else
            {
                holder.ItemView.SetBackgroundColor(Color.White);
            }

           

        }

        /// <summary>
        /// Inflates the row layout without attaching it and hands the adapter to the holder, so its
        /// handlers can reach the events, the contacts and selectAddress.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(CyvoMex.Resource.Layout.cell_recyler_deseos, null, false);
            return new RecyclerViewHolder(itemView, this);

        }

        /// <summary>
        /// Position is always filled; Seleccionado is set only for check events.
        /// </summary>
        public class ClickArgs : EventArgs
        {
            public int Position { get; set; }

            public bool Seleccionado { get; set; }
        }

        /// <summary>
        /// Caches the row's child views and wires its click handlers once per created holder.
        /// </summary>
        public class RecyclerViewHolder : RecyclerView.ViewHolder
        {
            public ImageView Imagen;
            public TextView LabelNombre;
            public TextView LabelTel;
            public TextView LabelCorreo;
            public ImageView BorrarImg;
            public View view;
            public LinearLayout Contenedor;
            public LinearLayout ContenedorCheck;
            public CheckBox CheckClientes;

            public RecyclerViewHolder(View view, AdapterRecyclerContactos actividad) : base(view)
            {
                this.view = view;

                // Locate and cache view references:
                Imagen = view.FindViewById<ImageView>(CyvoMex.Resource.Id.imageViewProductoDeseo);
                Contenedor = view.FindViewById<LinearLayout>(CyvoMex.Resource.Id.linearProducto);

                LabelNombre = view.FindViewById<TextView>(CyvoMex.Resource.Id.nombreContacto);
                LabelTel = view.FindViewById<TextView>(CyvoMex.Resource.Id.telContacto);
                LabelCorreo = view.FindViewById<TextView>(CyvoMex.Resource.Id.correoContacto);
                BorrarImg = view.FindViewById<ImageView>(CyvoMex.Resource.Id.btnBorrarDesdeLista);
                ContenedorCheck = view.FindViewById<LinearLayout>(CyvoMex.Resource.Id.layCheckContacto);
                CheckClientes = view.FindViewById<CheckBox>(CyvoMex.Resource.Id.cbSeleccionarContacto);

                // Detect user clicks on the item view and report which item
                // was clicked (by position) to the listener:

                // Si no es la actividad que abre la lista de direcciones
                if (!actividad.selectAddress)
                {
                    view.Click += (sender, e) =>
                    {
                        if (actividad?.ItemClicked != null)
                            actividad.ItemClicked(this, new ClickArgs() { Position = int.Parse(view.Tag.ToString()) });
                    };

                    // Reads the box's new state, copies it to the contact so rebinding shows it,
                    // then notifies listeners.
                    CheckClientes.Click += (sender, e) =>
                    {
                        bool ck = CheckClientes.Checked;

                        int posicion = int.Parse(view.Tag.ToString());

                        actividad.ObtenerContactoActual(posicion).Checked = ck;

                        if (actividad.ItemCheck != null)
                            actividad.ItemCheck(this, new ClickArgs() { Position = posicion, Seleccionado = ck });

                        actividad?.seleccionarTodos?.Invoke();
                    };
                }
                else
                {
                    // Address mode hides the checkbox, and no item-click or checkbox handler is
                    // attached.
                    CheckClientes.Visibility = ViewStates.Gone;
                }

                // A tap on the container flips the checkbox in code and then follows the same
                // steps. It is wired in both modes, so in address mode it still toggles the
                // contact's Checked flag even though the box is hidden.
                ContenedorCheck.Click += (sender, e) =>
                {
                    CheckClientes.Checked = ! CheckClientes.Checked;

                    bool ck = CheckClientes.Checked;

                    int posicion = int.Parse(view.Tag.ToString());

                    actividad.ObtenerContactoActual(posicion).Checked = ck;

                    if (actividad.ItemCheck != null)
                        actividad.ItemCheck(this, new ClickArgs() { Position = posicion, Seleccionado = ck });

                    actividad?.seleccionarTodos?.Invoke();
                };
            }
        }
    }      
}
