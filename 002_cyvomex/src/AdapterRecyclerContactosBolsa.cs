/*
 * Binds ContactoBolsa entries to RecyclerView rows showing an image, the upper-cased name, an item
 * count with a singular or plural word, a formatted total and a selection checkbox.
 * OnBindViewHolder stores the row position in the row view's Tag. The click handlers, wired once
 * in RecyclerViewHolder, parse that Tag back to find the contact, write the checkbox state into
 * its Checked flag and then call the seleccionarTodos callback. The list is held by reference, so
 * those Checked updates land on the caller's own objects.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorvaTor.Core.Negocio;           
using NorvaTor.Core.Utilerias;
using AndroidX.RecyclerView.Widget;              
using DK.Ostebaronen.Droid.ViewPagerIndicator;
using Java.Lang;
using Solnetra;

namespace CyvoMex
{
    public class AdapterRecyclerContactosBolsa: RecyclerView.Adapter
    {
        /// <summary>
        /// The caller's list, not a copy, so row clicks change Checked on the caller's objects.
        /// </summary>
        public List<ContactoBolsa> contactos;
        /// <summary>
        /// Invoked after every checkbox change from either click handler; when it is null the call
        /// is skipped.
        /// </summary>
        public Action seleccionarTodos;

        public AdapterRecyclerContactosBolsa(List<ContactoBolsa> contactos)
        {
            this.contactos = contactos;

        }

        /// <summary>
        /// Wraps the contact so it can be passed as a Java object; an out-of-range position throws.
        /// </summary>
        public Java.Lang.Object GetItem(int position)
        {
            return new JavaObjectHandler(contactos[position]);
        }

        /// <summary>
        /// A null list shows zero rows instead of throwing.
        /// </summary>
        public override int ItemCount => contactos != null ? contactos.Count : 0;

        /// <summary>
        /// Returns null instead of throwing for a bad position and logs the message to the console;
        /// the click handlers then fall back to the first contact.
        /// </summary>
        public ContactoBolsa ObtenerContactoActual(int pos)
        {
            try
            {
                return contactos[pos];
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Error en AdapterRecyclerListaDeseos -> ProductoActual: " + ex.Message);
            }
            return null;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vholder = holder as RecyclerViewHolder;

            // The holder's click handlers read this Tag to find the contact the row shows, so it
            // has to be refreshed on every bind when rows are recycled.
            vholder.view.Tag = position;

            var contacto = contactos[position];

            if (contacto.ClaveContacto != 0)
            {
                vholder.Estrella.Visibility = ViewStates.Invisible;
            }


            var options = ImagesUtilities.DefaultImageOptions(null, 250, Resource.Drawable.sin_imagen_bolsa, false);

            string uri = "file://" + ImagesUtilities.ImagePath(contacto.ImagePath);

            Com.Nostra13.Universalimageloader.Core.ImageLoader.Instance.DisplayImage(uri, vholder.Imagen, options, new ImagesUtilities.LoadListener());

            vholder.Label.Text = contacto?.Nombre?.ToUpper();

            vholder.Count.Text = string.Format("{0}", contacto.Cantidad);
            // A Cantidad of exactly 1 takes the singular word, and 0 or anything above 1 takes the
            // plural, so 3 shows "3 " followed by the plural text.
            vholder.Count.Text += " " + (contacto.Cantidad == 1 ? FragmentListadeClientes.singular : FragmentListadeClientes.plural);

            vholder.Total.Text = UtileriasDeTexto.FormatoDePrecio(contacto.Total.ToString());

            vholder.Check.Checked = contacto.Checked;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                   Inflate(Resource.Layout.item_row_recycler_contactos, null, false);


            return new RecyclerViewHolder(itemView, this);
        }

        public class RecyclerViewHolder: RecyclerView.ViewHolder
        {
            public ImageView Imagen;

            public TextView Label;

            public TextView Count;

            public TextView Total;

            public ImageView Estrella;

            public CheckBox Check;

            public LinearLayout LinearCheck;

            public View view;

            public RecyclerViewHolder(View view, AdapterRecyclerContactosBolsa actividad) : base(view)
            {
                this.view = view;

                Imagen = view.FindViewById<ImageView>(Resource.Id.ImageRowContacto);
                Label = view.FindViewById<TextView>(Resource.Id.labelContacto); 
                Count = view.FindViewById<TextView>(Resource.Id.countContacto);
                Total = view.FindViewById<TextView>(Resource.Id.totalContacto);
                Estrella = view.FindViewById<ImageView>(Resource.Id.img_estrella_detalle);
                Check = view.FindViewById<CheckBox>(Resource.Id.checkRowContacto);
                LinearCheck = view.FindViewById<LinearLayout>(Resource.Id.linear_check_contacto);

                Label.SetTypeface(ZalvazoApp.opensanslight, TypefaceStyle.Normal);
                Count.SetTypeface(ZalvazoApp.opensanslight, TypefaceStyle.Normal);
                Total.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);

                // A tap on the surrounding layout flips the checkbox by hand, then stores the new
                // state the same way a direct tap on the checkbox does.
                LinearCheck.Click += (sender, e) =>
                {
                    Check.Checked = !Check.Checked;
                    var pos = int.Parse(view.Tag.ToString());
                    var ischeked = Check.Checked;
                    var contactoSeleccionado = actividad.ObtenerContactoActual(pos) ?? actividad.contactos[0];
                    contactoSeleccionado.Checked = ischeked;
                    actividad?.seleccionarTodos?.Invoke();
                };

                // When Click fires, the CheckBox has already toggled itself, so Checked is read as
                // it is and not inverted again.
                Check.Click += (sender, e) =>
                {
                    var pos = int.Parse(view.Tag.ToString());
                    var ischeked = Check.Checked;
                    var contactoSeleccionado = actividad.ObtenerContactoActual(pos) ?? actividad.contactos[0];
                    contactoSeleccionado.Checked = ischeked;
                    actividad?.seleccionarTodos?.Invoke();
                };
            }
        }
    }
}
