/*
 * Feeds a list of agenda contacts into an Android list, inflating one support-option row per item
 * and reusing rows through a ViewHolder kept in the row's Tag. Each row shows the contact name
 * plus either the phone or, when there is no phone, the email. It also stores name, phone and
 * email as keyed tags on the row's parent layout, so code reading a tapped row can get all three
 * without going back to the list.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using Java.Lang;
using System.Collections.Generic;
using System.Linq;

namespace CyvoMex
{
    [Activity(Label = "AdaptadorListaContactos")]
    public class AdaptadorListaContactos : BaseAdapter
    {
        /// <summary>
        /// Set only by the list constructor; Count, GetItem and GetView all index it directly.
        /// </summary>
        List<ItemContactoAgenda> ListaAgenda;

        private LayoutInflater LayoutPrincipal;

        public AdaptadorListaContactos(List<ItemContactoAgenda> ListaAgenda)
        {
            this.ListaAgenda = ListaAgenda;
        }

        public AdaptadorListaContactos()
        {
        }

        public override int Count
        {
            get
            {
                return ListaAgenda.Count();
            }
        }

        public override Object GetItem(int position)
        {
            // The item is wrapped in JavaObjectHandler because the adapter has to return a Java
            // object rather than the C# contact.
            return new JavaObjectHandler(ListaAgenda[position]);
        }

        public override long GetItemId(int position)
        {
            // The row's position is also its id.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View oView = convertView;
            ViewHolder vh;

            // A null convertView means no recycled row is available, so a new one is inflated and
            // its lookups are cached; otherwise the cached holder is reused.
            if (oView == null)
            {
                LayoutInflater inflater = (LayoutInflater)ZalvazoApp.ActividadActual.GetSystemService(Android.Content.Context.LayoutInflaterService);

                oView = inflater.Inflate(CyvoMex.Resource.Layout.opcionesSoporte, null);

                vh = new ViewHolder();

                vh.TvNombre = (TextView)oView.FindViewById(CyvoMex.Resource.Id.tvTextoListaSoporte);
                vh.TvDatos = (TextView)oView.FindViewById(CyvoMex.Resource.Id.tvTextoListaSoporte2);

                vh.LayoutPadre = (LinearLayout)oView.FindViewById(CyvoMex.Resource.Id.linearLayoutOpcionSoporte);

                // Caching the holder in Tag lets recycled rows skip the FindViewById calls.
                oView.Tag = vh;

            }
            else
            {
                vh = (ViewHolder)oView.Tag;
            }

            // Tags are keyed by string resource ids and rewritten on every bind, because a
            // recycled row still carries the previous contact's tags.
            vh.LayoutPadre.SetTag(CyvoMex.Resource.String.nombreContactoSoporte, ListaAgenda[position].NombreContacto);

            vh.TvNombre.Text = ListaAgenda[position].NombreContacto;

            // With phone "5551234567" and no email, the row shows the phone and the email tag
            // becomes "". With no phone, it shows the email and the phone tag becomes "".
            if (!string.IsNullOrEmpty(ListaAgenda[position].TelefonoContacto))
            {
                vh.TvDatos.Text = ListaAgenda[position].TelefonoContacto;
                vh.LayoutPadre.SetTag(CyvoMex.Resource.String.telefonoContactoSoporte, ListaAgenda[position].TelefonoContacto);
                if (string.IsNullOrEmpty(ListaAgenda[position].EmailContacto))
                {
                    vh.LayoutPadre.SetTag(CyvoMex.Resource.String.correoContactoSoporte, "");
                }
                else
                {
                    vh.LayoutPadre.SetTag(CyvoMex.Resource.String.correoContactoSoporte, ListaAgenda[position].EmailContacto);
                }
            }
            else
            {
                vh.TvDatos.Text = ListaAgenda[position].EmailContacto;
                vh.LayoutPadre.SetTag(CyvoMex.Resource.String.correoContactoSoporte, ListaAgenda[position].EmailContacto);
                vh.LayoutPadre.SetTag(CyvoMex.Resource.String.telefonoContactoSoporte, "");
            }
            return oView;
        }
    }
    /// <summary>
    /// Derives from Java.Lang.Object so that it can be stored in View.Tag.
    /// </summary>
    internal class ViewHolder : Java.Lang.Object
    {
        public TextView TvNombre;
        public TextView TvDatos;
        public LinearLayout LayoutPadre;
    }
}
