/*
 * Records a charge or payment against one contact from a date field and an amount field. The
 * contact reaches the fragment through its constructor, which also stores it as JSON in the
 * fragment arguments; OnCreate reads it back from there when the fragment was built without it.
 * OnCreateView prefills the date and wires the buttons. The add button shows a progress indicator,
 * then guardarRegistro validates the input, signs the amount by the selected radio button and
 * sends it to AdministradorContactos. On success the hosting CatalogoActivity navigates back;
 * otherwise it shows an error dialog.
 */
using System; using System.Collections.Generic; using System.Linq; using System.Threading.Tasks; using Java.Lang; using Android.App; using Android.Content; using Android.Gms.Analytics; using Android.OS; using Android.Runtime; using Android.Util; using Android.Views; using Android.Widget; using AndroidX.ViewPager.Widget; using AndroidX.Fragment.App; using NorvaTor.Core.Negocio; using NorvaTor.Core.Utilidades; using static Android.Views.View; using CyvoMex.Promociones.Contenedor;
namespace CyvoMex {
    public class FragmentManagementRegistros : AndroidX.Fragment.App.Fragment, Android.Views.IMenuItemOnMenuItemClickListener { View rootView;
        EditText txtFecha, txtImporte; RadioButton rbtCargo, rbtAbono; Button btnCancelar, btnAgregar;
        /// <summary>
        /// Storing the contact as JSON under "contacto" lets the parameterless constructor's
        /// instance get it back in OnCreate.
        /// </summary>
        ContactoDto contacto; public const string TAG = "FragmentManagementRegistros"; bool isInAfterTextChanged; public FragmentManagementRegistros() { } public FragmentManagementRegistros(ContactoDto contacto) { this.contacto = contacto; Bundle args = new Bundle(); args.PutString("contacto", Newtonsoft.Json.JsonConvert.SerializeObject(contacto)); Arguments = args; }
        /// <summary>
        /// The contact is read from Arguments only when no constructor value is present. The screen
        /// name is sent to the analytics tracker every time the fragment is created.
        /// </summary>
        public override void OnCreate(Bundle savedState) { base.OnCreate(savedState); if (contacto == null && Arguments != null && Arguments.GetString("contacto") != null) contacto = Newtonsoft.Json.JsonConvert.DeserializeObject<ContactoDto>(Arguments.GetString("contacto")); HasOptionsMenu = true; Tracker zalvazoTracker = ((ZalvazoApp)Application.Context).AppTracker; string screenName = "contactos:detalle_contacto"; zalvazoTracker.SetScreenName(screenName); }
        /// <summary>
        /// The date field starts as today's date in dd/MM/yyyy form, which matches the
        /// day/month/year order guardarRegistro splits on.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { base.OnCreateView(inflater, container, savedInstanceState); rootView = inflater.Inflate(Resource.Layout.ContactoManagementRegistros, null); txtFecha = rootView.FindViewById<EditText>(Resource.Id.edtFechaVenta_view_detalle_registros); txtImporte = rootView.FindViewById<EditText>(Resource.Id.edtMontoPago_view_detalle_registros); rbtAbono = rootView.FindViewById<RadioButton>(Resource.Id.rbtAbonoMontoPago_view_detalle_registros); rbtCargo = rootView.FindViewById<RadioButton>(Resource.Id.rbtCargoMontoPago_view_detalle_registros); btnAgregar = rootView.FindViewById<Button>(Resource.Id.btnAgregar_view_detalle_registros); btnCancelar = rootView.FindViewById<Button>(Resource.Id.btnCancelar_view_detalle_registros); txtFecha.Text = DateTime.Now.ToString("dd/MM/yyyy"); btnCancelar.Click += BtnCancelar_Click; btnAgregar.Click += BtnAgregar_Click; return rootView; }
        /// <summary>
        /// guardarRegistro is started without being awaited, so this handler returns while the save
        /// is still running. The progress indicator shown here is hidden by every exit path of
        /// guardarRegistro.
        /// </summary>
        private void BtnAgregar_Click(object sender, EventArgs e) { ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible); guardarRegistro(); }
        /// <summary>
        /// Both fields are checked twice: first for emptiness, then for format. The date must split
        /// into exactly three parts and parse as d/M/yyyy in invariant culture, so an input such as
        /// "31/02/2024" is rejected here instead of throwing when the DateTime is built. The amount
        /// is parsed with the current culture.
        /// </summary>
        private async Task guardarRegistro() { if (string.IsNullOrEmpty(txtFecha.Text) || string.IsNullOrEmpty(txtImporte.Text)) { ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone); var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.text_errormensajes); var texto = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_todos_los_datos); (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, texto); return; } var fechaSplit = txtFecha.Text.Split('/'); if (fechaSplit.Length != 3 || !DateTime.TryParseExact(txtFecha.Text, "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _) || !decimal.TryParse(txtImporte.Text, out _)) { ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone); var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.text_errormensajes); var texto = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_todos_los_datos); (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, texto); return; }

            // The DateTime is built from the split parts in year, month, day order. Abono forces
            // the amount negative and Cargo forces it positive, so 150 with Abono becomes -150 and
            // -150 with Cargo becomes 150. If neither radio button is checked, the error dialog is
            // shown and nothing is sent.
            DateTime date = new DateTime(Convert.ToInt32(fechaSplit[2]), Convert.ToInt32(fechaSplit[1]), Convert.ToInt32(fechaSplit[0])); decimal importe = Convert.ToDecimal(txtImporte.Text); if (rbtAbono.Checked) importe = importe < 0 ? importe : importe * -1; else if (rbtCargo.Checked) importe = importe < 0 ? importe * -1 : importe; else { ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone); var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.text_errormensajes); var texto = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_todos_los_datos); (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, texto); return; }
            // ClaveContacto is cast to int for the call. On failure the dialog shows the message
            // returned by the process if there is one, otherwise a server-connection error text.
            var proceso = await AdministradorContactos.Instance.RegistrarVentaContacto((int)contacto.ClaveContacto, date, importe, ""); if (proceso?.EstatusProceso == EstatusProceso.Exitoso) { ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone); (Activity as CatalogoActivity).PresionarBack(); } else { ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone); Console.WriteLine("Error en FragmentManagementRegistros -> guardarRegistro"); var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.text_errormensajes); var texto = proceso?.MensajeProceso ?? ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.error_establecer_conexion_servidor); (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(titulo, texto); }
            ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone); }
        /// <summary>
        /// Cancel saves nothing and only asks the host activity to go back.
        /// </summary>
        private void BtnCancelar_Click(object sender, EventArgs e) { (Activity as CatalogoActivity).PresionarBack(); }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.menuEditar, menu);
            // This fragment is registered as the click listener for the settings item, so clicks
            // on it are routed to OnMenuItemClick.
            var item = menu.FindItem(Resource.Id.action_settings); item.SetOnMenuItemClickListener(this); Log.Verbose("FragmentProductos", "OnCreateOptionsMenu");
        }
        /// <summary>
        /// Returns true for any item, which marks the selection as handled without doing anything.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item) {
            return true;
        }
        public bool OnMenuItemClick(IMenuItem item) {
            return OnOptionsItemSelected(item);
        }

        /// <summary>
        /// These page-change callbacks have empty bodies, so calling them has no effect.
        /// </summary>
        public void OnPageScrollStateChanged(int state) { }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }

        public void OnPageSelected(int position) { }
    }
}
