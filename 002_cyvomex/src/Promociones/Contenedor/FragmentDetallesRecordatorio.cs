/*
 * Lets the user create or edit a reminder with a title, content, date and time, adds it to the
 * device calendar, then sends it to the notifications manager. OnCreateView fills the form from
 * the current moment or from the reminder given to the constructor, and wires up the pickers and
 * buttons. The date and time pickers write formatted text back into the two labels.
 * GuardarRecordatorio later parses that label text, so the formats set by OnCreateView, OnDateSet
 * and OnTimeSet must stay "MMM dd, yyyy" and "HH:mm". When the reply is "OK", the fragment pops
 * itself off the back stack.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using NorvaTor.Core.BL.Notificaciones;
using NorvaTor.Core.BL.Notificaciones.Dto;
using NorvaTor.Core.Negocio;
using CyvoMex.App;
using CyvoMex.Recordatorios.Utilerias;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace CyvoMex.Promociones.Contenedor
{
    public class FragmentDetallesRecordatorio : Fragment
    {
        View view;
        TextView txtDateReminder, txtHourReminder;
        EditText txtTitulo, txtContenido;
        Button btnCancelar, btnAceptar;
        /// <summary>
        /// Only the date dialog reads this field, to preselect the last picked day. It starts at
        /// the moment the fragment is constructed.
        /// </summary>
        DateTime selectedDate = DateTime.Now;
        public static string TAG = "FragmentDetallesRecordatorio";

        /// <summary>
        /// Decides whether OnCreateView fills the form from rdto and whether GuardarRecordatorio
        /// updates rdto or registers a new reminder. Only the constructors set it.
        /// </summary>
        bool isEdit;
        RecordatorioDto rdto;
        CalendarManager cm;
        CatalogoActivity catalogoActivity;
        Android.App.Activity Actividad;

        /// <summary>
        /// Used for a new reminder: rdto stays null, so isEdit must stay false.
        /// </summary>
        public FragmentDetallesRecordatorio()
        {
            isEdit = false;
        }

        /// <summary>
        /// Used to edit an existing reminder. rdto is kept by reference and its fields are
        /// overwritten on save.
        /// </summary>
        public FragmentDetallesRecordatorio(RecordatorioDto recordatorio)
        {
            isEdit = true;
            rdto = recordatorio;
        }

        /// <summary>
        /// Evento del ciclo de vida de fragmento
        /// </summary>
        /// <param name="savedInstanceState"></param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Needed so that OnCreateOptionsMenu is called for this fragment.
            HasOptionsMenu = true;
        }

        /// <summary>
        /// Evento del ciclo de vida de fragmento
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="saved"></param>
        /// <returns></returns>

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle saved)
        {
            base.OnCreateView(inflater, container, saved);

            view = inflater.Inflate(Resource.Layout.activity_detalles_recordatorio, null);
            txtDateReminder = view.FindViewById<TextView>(Resource.Id.txtDateReminder);
            txtHourReminder = view.FindViewById<TextView>(Resource.Id.txtHourReminder);
            txtTitulo = view.FindViewById<EditText>(Resource.Id.textTitulo);
            txtContenido = view.FindViewById<EditText>(Resource.Id.textContenido);
            btnAceptar = view.FindViewById<Button>(Resource.Id.btnAceptar);
            btnCancelar = view.FindViewById<Button>(Resource.Id.btnCancelar);
            // Falls back to the app's current activity when the fragment has no Activity.
            // catalogoActivity is null if that activity is not a CatalogoActivity.
            Actividad = Activity ?? ZalvazoApp.ActividadActual;
            catalogoActivity = Actividad as CatalogoActivity;

            btnCancelar.Text = ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).GetString(Resource.String.cancelar).ToUpper();
            txtDateReminder.Text = DateTime.Now.Date.ToString("MMM dd, yyyy");
            // Pads hour and minute to two digits by hand, so 9 h 5 min becomes "09:05". This is
            // the same HH:mm form that OnTimeSet writes and that the save parses.
            txtHourReminder.Text = (DateTime.Now.Hour.ToString().Length != 1 ? DateTime.Now.Hour.ToString() : "0" + DateTime.Now.Hour.ToString()) + ":" + (DateTime.Now.Minute.ToString().Length != 1 ? DateTime.Now.Minute.ToString() : "0" + DateTime.Now.Minute.ToString());

            if (isEdit)
            {
                // FechaRecordatorio is parsed with the current culture. Reminders saved by this
                // fragment store it as "yyyy/MM/dd HH:mm".
                var fechaRecordatorio = DateTime.Parse(rdto.FechaRecordatorio);
                txtDateReminder.Text = fechaRecordatorio.ToString("MMM dd, yyyy");
                txtHourReminder.Text = fechaRecordatorio.ToString("HH:mm");
                txtTitulo.Text = rdto.Titulo;
                txtContenido.Text = rdto.Contenido;
            }

            txtDateReminder.Click += TxtDateReminder_Click;
            txtHourReminder.Click += TxtHourReminder_Click;
            // Progress is shown before the save starts. The finally block in GuardarRecordatorio
            // hides it on every return path.
            btnAceptar.Click += async (s, e) =>
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                await GuardarRecordatorio();
            };
            btnCancelar.Click += BtnCancelar_Click;

            /// Relacion de la actividad con el calendario
            cm = new CalendarManager(Context, Activity as BaseDrawerActivity);
            // Asks for calendar read and write permissions with request code 0 before any save
            // tries to add an event.
            cm.checkPermission(0, new string[] { Android.Manifest.Permission.ReadCalendar, Android.Manifest.Permission.WriteCalendar });

            return view;
        }

        /// <summary>
        /// Cancel goes back through the host's PresionarBack, so Activity must be a
        /// CatalogoActivity here.
        /// </summary>
        private void BtnCancelar_Click(object sender, EventArgs e)
        {
            (Activity as CatalogoActivity).PresionarBack();
        }

        /// <summary>
        /// Validates the form, adds a calendar event, then registers or updates the reminder. Each
        /// failure ends at a dialog and leaves the fragment open.
        /// </summary>
        async Task GuardarRecordatorio()
        {
            try
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                // Both title and content are required. Empty text shows a dialog and returns
                // before anything is written.
                if (string.IsNullOrEmpty(txtTitulo.Text) || string.IsNullOrEmpty(txtContenido.Text))
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar(Resources.GetString(Resource.String.txt_recordatorio), Resources.GetString(Resource.String.ingrese_todos_los_campos), null);
                    return;
                }

                var fecha = "";
                // Reads the label back using the current culture's month names, then rewrites it
                // as day/month/year with the invariant culture and splits it into three parts.
                var aux = DateTime.ParseExact(txtDateReminder.Text, "MMM dd, yyyy", CultureInfo.CurrentCulture).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture).Split('/');
                for (int i = 0; i < aux.Length; i++)
                {
                    // Each part is prepended, so ["dd","MM","yyyy"] becomes "/dd", then "/MM/dd",
                    // then "yyyy/MM/dd". Only the last part gets no leading slash.
                    fecha = (i < aux.Length - 1 ? "/" : "") + aux[i] + fecha;
                }

                // This local hides the field of the same name. It joins "yyyy/MM/dd" with the
                // "HH:mm" label and is parsed with the current culture.
                DateTime selectedDate = DateTime.Parse(fecha + " " + txtHourReminder.Text);

                /// Google Calendar
                bool success = cm.AgregarEventoCalendario(Context, txtTitulo.Text, txtContenido.Text, selectedDate);
                // If the calendar event cannot be added, nothing is sent to the notifications
                // manager.
                if (!success)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar(Resources.GetString(Resource.String.txt_recordatorio), Resources.GetString(Resource.String.vacio), null);
                    return;
                }
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                DtoRespuesta res;

                // Edit mode writes the new values into the passed-in DTO before sending it, so
                // that object holds them whatever the reply is.
                if (isEdit)
                {
                    rdto.Contenido = txtContenido.Text;
                    rdto.Titulo = txtTitulo.Text;
                    rdto.FechaRecordatorio = fecha + " " + txtHourReminder.Text;
                    res = await AdministradorNotificaciones.Instance.ActualizarRecordatorio(rdto);
                }
                else
                    res = await AdministradorNotificaciones.Instance.RegistrarRecordatorio(fecha + " " + txtHourReminder.Text, txtTitulo.Text, txtContenido.Text);
                // A null reply shows the same missing-fields message as the validation step.
                if (res != null)
                {
                    // Any process message other than "OK" is shown to the user as is, and the form
                    // stays open.
                    if (res.MensajeProceso != "OK")
                    {

                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar(Resources.GetString(Resource.String.txt_recordatorio), res.MensajeProceso, null);
                        return;
                    }
                    // Pops through the current app activity's fragment manager, not through this
                    // fragment's own.
                    FragmentManager fragmentManager = ZalvazoApp.ActividadActual.SupportFragmentManager;
                    fragmentManager.PopBackStack();
                }
                else
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).MostrarDialogoSoloAceptar(Resources.GetString(Resource.String.txt_recordatorio), Resources.GetString(Resource.String.ingrese_todos_los_campos), null);
                    return;
                }
            }
            catch (Exception err)
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                // The exception is only logged by message. The finally block hides progress again
                // afterwards.
                Console.WriteLine("Error en FragmentDetallesRecordatorios ->BtnAceptar_Click: " + err.Message);
            }
            finally
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
            }
        }

        private void TxtHourReminder_Click(object sender, EventArgs e)
        {
            // Opens at the current time, not at the label's time. Passing false selects the
            // 12-hour dial, while HourOfDay still arrives as 0 to 23.
            Android.App.TimePickerDialog timePickerDialog = new Android.App.TimePickerDialog(Context, OnTimeSet, DateTime.Now.Hour, DateTime.Now.Minute, false);
            timePickerDialog.Show();
        }

        void OnTimeSet(object sender, Android.App.TimePickerDialog.TimeSetEventArgs e)
        {
            // Same two-digit padding as OnCreateView, so 14 h 7 min becomes "14:07".
            txtHourReminder.Text = (e.HourOfDay.ToString().Length == 1 ? "0" + e.HourOfDay.ToString() : e.HourOfDay.ToString()) + ":" + (e.Minute.ToString().Length == 1 ? "0" + e.Minute.ToString() : e.Minute.ToString());
        }

        private void TxtDateReminder_Click(object sender, EventArgs e)
        {
            // DatePickerDialog months are zero-based, hence Month - 1. The next line replaces this
            // starting date with selectedDate.
            Android.App.DatePickerDialog datePickerDialog = new Android.App.DatePickerDialog(Context, OnDateSet, DateTime.Today.Year, DateTime.Today.Month - 1, DateTime.Today.Day);
            datePickerDialog.DatePicker.DateTime = selectedDate;
            datePickerDialog.SetTitle("");
            datePickerDialog.Show();
        }

        void OnDateSet(object sender, Android.App.DatePickerDialog.DateSetEventArgs e)
        {
            // This day/month/year text is replaced two lines below. Only the "MMM dd, yyyy" form
            // stays, which is the format GuardarRecordatorio parses.
            txtDateReminder.Text = (e.Date.Day.ToString().Length == 1 ? "0" + e.Date.Day.ToString() : e.Date.Day.ToString()) + "/" + (e.Date.Month.ToString().Length == 1 ? "0" + e.Date.Month.ToString() : e.Date.Month.ToString()) + "/" + e.Date.Year.ToString();
            // Kept so that the next date dialog opens on this day.
            selectedDate = e.Date;
            txtDateReminder.Text = selectedDate.ToString("MMM dd, yyyy");
        }

        /// <summary>
        /// Guarda todos los datos de la actividad y del fragmento previo a la eliminacion de la actividad.
        /// </summary>
        /// <param name="save">Bundle que contiene datos salvados</param>
        public override void OnSaveInstanceState(Bundle save)
        {
            base.OnSaveInstanceState(save);
        }

        /// <summary>
        /// Cambiar el título del fragmento
        /// </summary>
        public override void OnResume()
        {
            // Runs on every return to this fragment, so the reminder title is put back after other
            // screens change it.
            base.OnResume();
            (Activity as BaseDrawerActivity).SetActionBarTitle(Resources.GetString(Resource.String.txt_recordatorio));
        }

        /// <summary>
        /// Delegado para la creacion del menú de la actividad
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="inflater"></param>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            // Inflate the menu; this adds items to the action bar if it is present.
            inflater.Inflate(Resource.Menu.menu_paqueteriacomponenteprimario, menu);

            // This item from the shared menu resource is hidden on this screen.
            var cotPromoPrinItem = menu.FindItem(Resource.Id.menu__cotizador_promociones_item);
            cotPromoPrinItem.SetVisible(false);
        }

        /// <summary>
        /// Delegado para arranque de la actividad antes de mostrar el menú
        /// </summary>
        /// <param name="menu"></param>

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Evento que se manda a llamar cuando se elige una opcion del actionbar
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // Returning false leaves every item unhandled here, so normal menu handling goes on.
            return false;
        }
    }
}
