/*
 * Handles calendar permissions and writes reminders directly into the device calendar through the
 * events content provider. checkPermission requests only permissions not yet granted and does
 * nothing without an activity. AgregarEventoCalendario inserts a one-hour event into calendar id 1
 * and reports success by whether the insert returned a URI. Any exception is logged and turned
 * into false, so the calendar permissions need to be granted first.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace CyvoMex.Recordatorios.Utilerias
{
    /// <summary>
    /// Permisos del calendario y alta de los recordatorios como eventos del calendario del dispositivo.
    /// </summary>
    public class CalendarManager
    {
        /// <summary>
        /// One hour in milliseconds: 60 × 60 × 1000 = 3,600,000.
        /// </summary>
        private const long DuracionEventoMs = 60 * 60 * 1000;

        // Proveedor de eventos del calendario (CalendarContract.Events) y sus columnas.
        private const string UriEventos = "content://com.android.calendar/events";
        private const string ColumnaCalendario = "calendar_id";
        private const string ColumnaTitulo = "title";
        private const string ColumnaDescripcion = "description";
        private const string ColumnaInicio = "dtstart";
        private const string ColumnaFin = "dtend";
        private const string ColumnaZonaHoraria = "eventTimezone";

        private readonly Context contexto;
        private readonly BaseDrawerActivity actividad;

        public CalendarManager(Context contexto, BaseDrawerActivity actividad)
        {
            this.contexto = contexto;
            this.actividad = actividad;
        }

        /// <summary>
        /// Pide los permisos que falten.
        /// </summary>
        public void checkPermission(int codigoSolicitud, string[] permisos)
        {
            // Keeps only the permissions still not granted; an empty result means there is nothing
            // to request.
            var faltantes = permisos.Where(p => ContextCompat.CheckSelfPermission(contexto, p) != Permission.Granted).ToArray();
            if (faltantes.Length > 0 && actividad != null)
            {
                ActivityCompat.RequestPermissions(actividad, faltantes, codigoSolicitud);
            }
        }

        /// <summary>
        /// Agrega un evento de una hora al calendario principal; regresa false si no se pudo.
        /// </summary>
        public bool AgregarEventoCalendario(Context contexto, string titulo, string contenido, DateTime fecha)
        {
            try
            {
                // Converts to UTC and counts milliseconds since the Unix epoch, which is the form
                // dtstart takes. For example, 00:00:01 UTC on the epoch day gives 1000. A Local or
                // Unspecified DateTime is treated as local time by ToUniversalTime.
                long inicio = (long)(fecha.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

                var evento = new ContentValues();
                // Every event goes to the calendar with id 1.
                evento.Put(ColumnaCalendario, 1);
                evento.Put(ColumnaTitulo, titulo);
                evento.Put(ColumnaDescripcion, contenido);
                evento.Put(ColumnaInicio, inicio);
                // The end is always the start plus exactly one hour.
                evento.Put(ColumnaFin, inicio + DuracionEventoMs);
                // The zone id comes from .NET's local time zone.
                evento.Put(ColumnaZonaHoraria, TimeZoneInfo.Local.Id);

                // Inserts through the contexto parameter, not the context given to the
                // constructor.
                var uri = contexto.ContentResolver.Insert(Android.Net.Uri.Parse(UriEventos), evento);
                return uri != null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en CalendarManager -> AgregarEventoCalendario: " + ex.Message);
                return false;
            }
        }
    }
}
