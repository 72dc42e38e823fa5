/*
 * Shows the user's membership card with its number, full name, expiry date, terms text and a call
 * button. OnCreateView hides the card sections, shows the progress indicator and starts two
 * independent asynchronous loads. obtenerTerminos fills the terms text, while cargarConfig reads
 * the contact phone and then calls obtenerDatos. obtenerDatos hides the progress indicator and
 * either reveals the card, call button and terms, or shows the membresia panel with the
 * msgDescuent image when no client key comes back. A null configuration also shows that panel.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using NorvaTor.Core.BL.Membresia;
using CyvoMex.Membresia.Contenedores;
using Google.Android.Material.FloatingActionButton;
using AndroidX.CardView.Widget;
using NorvaTor.Core.iOS.BL.Membresia.Dto;
using Android.Graphics;
using System.Globalization;
using NorvaTor.Core.Negocio;

namespace CyvoMex.Membresia.Contenedores
{
    [Activity(Label = "MiMembresia")]
    public class MiMembresia : AndroidX.Fragment.App.Fragment
    {
        public const string TAG = "MiMembresia";
        private ImageView logo, imMembresia;
        private LinearLayout membresia, lytTarjeta;
        private TextView numero, nombre, fecha,  terminos, contacto;
        private CardView btnLlamar;
        private string telefono;

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var fragmentHnh = inflater.Inflate(Resource.Layout.layout_mymembership, null);
          
                ((BaseDrawerActivity)Activity).SetActionBarTitle(Resources.GetString(Resource.String.EstatusMembresia));
                ((BaseDrawerActivity)Activity).toolbar.Subtitle = "";

                logo = fragmentHnh.FindViewById<ImageView>(Resource.Id.tarjeta_logo);
                numero = fragmentHnh.FindViewById<TextView>(Resource.Id.txtNumero);
                nombre = fragmentHnh.FindViewById<TextView>(Resource.Id.txtNombOficial);
                fecha = fragmentHnh.FindViewById<TextView>(Resource.Id.txtFecha);
                btnLlamar = fragmentHnh.FindViewById<CardView>(Resource.Id.callBtn);
                terminos = fragmentHnh.FindViewById<TextView>(Resource.Id.txtTerminos);
                lytTarjeta = fragmentHnh.FindViewById<LinearLayout>(Resource.Id.linearTarjeta);
                membresia = fragmentHnh.FindViewById<LinearLayout>(Resource.Id.lytMembresia);
                imMembresia = fragmentHnh.FindViewById<ImageView>(Resource.Id.imMembresia);
                contacto = fragmentHnh.FindViewById<TextView>(Resource.Id.textView5);
                (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                // SrcIn keeps the logo's alpha shape and replaces its colors with white.
                logo.SetImageResource(Resource.Drawable.logotipo_oscuro);
                logo.SetColorFilter(Color.White, PorterDuff.Mode.SrcIn);

                // The card sections stay hidden until obtenerDatos confirms a membership.
                membresia.Visibility = ViewStates.Gone;
                btnLlamar.Visibility = ViewStates.Gone;
                terminos.Visibility = ViewStates.Gone;
                lytTarjeta.Visibility = ViewStates.Gone;

                // Both loads run without awaiting, so the terms text may arrive before or after
                // the card data. It stays hidden until obtenerDatos reveals it either way.
                cargarConfig();
                obtenerTerminos();

        
                // Dials the phone that cargarConfig stored, after removing spaces and hyphens,
                // through the dialer rather than a direct call.
                btnLlamar.Click += (sender, args) => {
                    string phoneNumber = "tel:" + telefono.Replace(" ", "").Replace("-", "").Trim();
                    var dialIntent = new Intent(Intent.ActionDial, Android.Net.Uri.Parse(phoneNumber));
                    StartActivity(dialIntent);

                };

            return fragmentHnh;
        }

        /// <summary>
        /// On a null configuration the fallback panel appears but obtenerDatos never runs, so the
        /// progress indicator is not hidden on this path.
        /// </summary>
        private async void cargarConfig()
        {
            var result = await AdministradorMembresia.Instance.cargarConfig();

            if (result != null)
            {
                telefono = result.telefonoRedDescuentos;
                obtenerDatos();
            }
            else
            {
                membresia.Visibility = ViewStates.Visible;
                imMembresia.SetImageResource(Resource.Drawable.msgDescuent);
            }
        }

        /// <summary>
        /// A null response leaves the terms text as it was in the layout.
        /// </summary>
        private async void obtenerTerminos()
        {
            DtoTerminos datos;
            datos = await AdministradorMembresia.Instance.obtenerTerminos();

            if (datos != null)
            {
                terminos.Text = datos.Descripcion;
            }

        }
        private async void obtenerDatos()
        {
            string idTarjeta = AdministradorUsuarios.Instance.UsuarioActual.ClaveCliente;
            var result = await AdministradorMembresia.Instance.ObtenerDatosMembresia(idTarjeta);
            (ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

            // A response without ccliclave is handled the same as no response and shows the
            // fallback panel.
            if (result != null && result.ccliclave != null)
            {
                btnLlamar.Visibility = ViewStates.Visible;
                terminos.Visibility = ViewStates.Visible;
                lytTarjeta.Visibility = ViewStates.Visible;

                numero.Text = result.ccliclave;
                // The name comes from the current user rather than the response, joining first
                // name and both surnames with single spaces.
                nombre.Text = AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.Nombre + " " +
                              AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.ApellidoPaterno + " " +
                              AdministradorUsuarios.Instance.UsuarioActual.Datos.DatosCliente.ApellidoMaterno;
                // FormatearFecha throws if fechaVigencia does not match its exact pattern, and the
                // exception ends this method before the contact text is set.
                fecha.Text = FormatearFecha(result.fechaVigencia);
                contacto.Text = Resources.GetString(Resource.String.txtContactoM);
            }
            else
            {
                membresia.Visibility = ViewStates.Visible;
                imMembresia.SetImageResource(Resource.Drawable.msgDescuent);
            }
        }

        /// <summary>
        /// Parses a strict 12-hour day/month/year pattern under es-ES and reformats it with the
        /// full Spanish month name, so a month of 03 is written as marzo. Null or differently
        /// shaped input makes ParseExact throw.
        /// </summary>
        public static string FormatearFecha(string fechaOriginal)
        {
            DateTime fecha = DateTime.ParseExact(fechaOriginal, "dd/MM/yyyy hh:mm:ss tt", new CultureInfo("es-ES"));
            string fechaFormateada = fecha.ToString("dd/MMMM/yyyy", CultureInfo.CreateSpecificCulture("es-ES"));
            return fechaFormateada;
        }

    }
}
