/*
 * Shows a list of notification DTOs in a RecyclerView, each row with title, subtitle, date, a
 * collapsible body and an envelope button for read state. At bind time each row view stores its
 * position as a string in its Tag, and the holder's click handlers parse it back to find the item
 * in the adapter's shared list. Clicks change a DTO flag and then call NotifyItemChanged, so
 * OnBindViewHolder redraws the row from the DTO. RemoveItem and markReadUnreadNotification take a
 * position from outside and send a status update through AdministradorNotificaciones before
 * touching the list, showing a dialog on the current activity when the response is null.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.Notificaciones;
using NorvaTor.Core.BL.Notificaciones.Dto;
using NorvaTor.Core.Negocio;
using CyvoMex.Notificaciones.Utilerias.CustomHUD;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyvoMex.Sucursales.Adaptadores
{
    public class AdapterNotificaciones : RecyclerView.Adapter
    {
        /// <summary>
        /// Kept by reference, not copied, so the caller and this adapter see the same removals,
        /// inserts and flag changes; holders reach it through their adapter reference.
        /// </summary>
        public List<MNotificacionDto> Notificaciones;

        public AdapterNotificaciones(List<MNotificacionDto> Notificaciones)
        {
            this.Notificaciones = Notificaciones;
        }


        /// <summary>
        /// Finds its child views once at creation and wires the expand and envelope clicks, which
        /// read the row's position from the view Tag each time, so a recycled holder acts on
        /// whatever item it was last bound to.
        /// </summary>
        public class RecyclerViewHolder : RecyclerView.ViewHolder
        {
            public TextView Titulo;
            public TextView Subtitulo;
            public TextView Contenido;
            public TextView Fecha;
            public ImageView TipoNotificacion;
            public ImageView Expandir;
            public View view;
            public ImageButton EmailNotificacion;
            /// <summary>
            /// The same object as the adapter parameter; the handlers use both interchangeably to
            /// read and update the shared list.
            /// </summary>
            private AdapterNotificaciones _adapter;
            public RecyclerViewHolder(View view, AdapterNotificaciones adapter) : base(view)
            {
                this.view = view;
                Titulo = this.view.FindViewById<TextView>(Resource.Id.NTituloNotificacion);
                Subtitulo = this.view.FindViewById<TextView>(Resource.Id.NSubtituloNotificacion);
                Contenido = this.view.FindViewById<TextView>(Resource.Id.NContenido);
                Fecha = this.view.FindViewById<TextView>(Resource.Id.NFecha);
                TipoNotificacion = this.view.FindViewById<ImageView>(Resource.Id.NTipoNotificacion);
                Expandir = this.view.FindViewById<ImageView>(Resource.Id.NExpandir);
                EmailNotificacion = this.view.FindViewById<ImageButton>(Resource.Id.NEmailNotificacion);
                _adapter = adapter;

                // Toggles IsExpanded on the DTO. Collapsed limits title and body to 3 lines and
                // hides the body; expanded allows 10 title lines and 20 body lines and shows it.
                Expandir.Click += (s, e) =>
                {
                    try
                    {
                        var pos = int.Parse(view.Tag.ToString());
                        var _not = adapter.Notificaciones[pos];
                        if (_not.IsExpanded)
                        {
                            Expandir.SetBackgroundResource(Resource.Drawable.iconExpand);
                            Titulo.SetMaxLines(3);
                            Contenido.SetMaxLines(3);
                            Contenido.Visibility = ViewStates.Gone;
                            _adapter.Notificaciones[pos].IsExpanded = false;
                        }
                        else
                        {
                            Expandir.SetBackgroundResource(Resource.Drawable.iconExpandUp);
                            Titulo.SetMaxLines(10);
                            Contenido.SetMaxLines(20);
                            Contenido.Visibility = ViewStates.Visible;
                            _adapter.Notificaciones[pos].IsExpanded = true;
                        }
                        // Rebinding redraws the icon and body visibility from IsExpanded; the
                        // max-line limits are set only here, not in OnBindViewHolder.
                        _adapter.NotifyItemChanged(pos);
                    }
                    catch (Exception Ex)
                    {
                        System.Console.WriteLine("Error en AdapterNotificaciones -> RecyclerViewHolder -> Expandir.Click: " + Ex.Message);
                    }
                };

                EmailNotificacion.Click += async (s, e) =>
                {
                    try
                    {
                        var pos = int.Parse(view.Tag.ToString());
                        var _not = adapter.Notificaciones[pos];
                        // Toggle rule: status 1 becomes 2 and any other value becomes 1, so 2
                        // gives 1 and 1 gives 2.
                        var estatus = _not.EstatusNotificacionId == 1 ? 2 : 1;
                        DtoRespuesta _response = await AdministradorNotificaciones.Instance.ActualizarEstatus(_not.Id.ToString(), estatus.ToString());
                        // The DTO is updated only after a non-null server response, so a failed
                        // call leaves the row's bold style and icon as they were.
                        if (_response != null)
                        {
                            _adapter.Notificaciones[pos].EstatusNotificacionId = estatus;
                            _adapter.NotifyItemChanged(pos);
                        }
                        else
                        {
                            var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Validacion_Notificacion_Actualizar_Estatus_Error);
                            // Prefers the last error text recorded by AdministradorNotificaciones
                            // and falls back to the generic unknown-error string when it is null
                            // or empty.
                            var mensaje = !string.IsNullOrEmpty(AdministradorNotificaciones.UltimoMensajeError) ? AdministradorNotificaciones.UltimoMensajeError : ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Error_Desconocido);
                            ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje);
                        }
                    }
                    catch (Exception Ex)
                    {
                        System.Console.WriteLine("Error en AdapterNotificaciones -> RecyclerViewHolder -> EmailNotificacion.Click: " + Ex.Message);
                        var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Validacion_Notificacion_Actualizar_Estatus_Error);
                        var mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Error_Desconocido);
                        ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje);
                    }
                };
            }
        }

        /// <summary>
        /// A null list counts as zero rows; otherwise this is simply the list's Count.
        /// </summary>
        public override int ItemCount => Notificaciones == null ? 0 : Notificaciones.Count == 0 ? 0 : Notificaciones.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var h = (RecyclerViewHolder)holder;
            var not = Notificaciones[position];

            // The holder's click handlers parse this string back to an int, so the Tag must be
            // rewritten on every bind to stay in step with inserts and removals.
            h.view.Tag = position.ToString();
            h.Titulo.Text = not.Titulo;
            h.Subtitulo.Text = not.Subtitulo;
            h.Contenido.Text = not.Contenido;
            // Parses FechaRegistro with the current culture and shows an abbreviated month,
            // two-digit day and four-digit year.
            h.Fecha.Text = DateTime.Parse(not.FechaRegistro).ToString("MMM dd, yyyy");

            // The expand arrow is hidden when there is no body text, so a row with empty or
            // whitespace content can't be expanded from the UI.
            if (string.IsNullOrWhiteSpace(not.Contenido))
            {
                h.Expandir.Visibility = ViewStates.Gone;
            }
            else
            {
                h.Expandir.Visibility = ViewStates.Visible;
            }

            // Both branches must set the icon and body visibility, because holders are recycled
            // and would otherwise keep the previous item's state.
            if (!not.IsExpanded)
            {
                h.Expandir.SetBackgroundResource(Resource.Drawable.iconExpand);
                h.Contenido.Visibility = ViewStates.Gone;
            }
            else
            {
                h.Expandir.SetBackgroundResource(Resource.Drawable.iconExpandUp);
                h.Contenido.Visibility = ViewStates.Visible;
            }
            // Status 1 is drawn in bold with the Email drawable; every other status is drawn
            // normal with EmailOpen.
            if (not.EstatusNotificacionId == 1)
            {
                h.Titulo.SetTypeface(null, TypefaceStyle.Bold);
                h.Subtitulo.SetTypeface(null, TypefaceStyle.Bold);
                h.Contenido.SetTypeface(null, TypefaceStyle.Bold);
                h.EmailNotificacion.SetBackgroundResource(Resource.Drawable.Email);
            }
            else
            {
                h.Titulo.SetTypeface(null, TypefaceStyle.Normal);
                h.Subtitulo.SetTypeface(null, TypefaceStyle.Normal);
                h.Contenido.SetTypeface(null, TypefaceStyle.Normal);
                h.EmailNotificacion.SetBackgroundResource(Resource.Drawable.EmailOpen);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflated without attaching to parent, since RecyclerView adds the row itself.
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ItemRow_Notification, parent, false);

            // Passes this adapter so the holder's handlers can read the list and call
            // NotifyItemChanged.
            return new RecyclerViewHolder(itemView,this);
        }

        /// <summary>
        /// Sends status "3" for the item and removes the row only on a non-null response, then
        /// shows a toast whose callback can put it back.
        /// </summary>
        public async Task RemoveItem(int position)
        {
            try
            {
                var notificacion = Notificaciones[position];
                // The local notificacion keeps the DTO with its original EstatusNotificacionId,
                // which the callback below uses to restore it.
                var _res = await AdministradorNotificaciones.Instance.ActualizarEstatus(notificacion.Id.ToString(), "3");
                if (_res != null)
                {
                    Notificaciones.RemoveAt(position);
                    NotifyDataSetChanged();
                    NotifyItemChanged(position);
                    // When HUD runs this callback, the previous status is sent again and, on
                    // success, the same DTO is reinserted at its old index; on failure the row
                    // stays removed and an error dialog is shown. The last two arguments go to
                    // HUD.MakeToast as given.
                    HUD.MakeToast(ZalvazoApp.ActividadActual, ZalvazoApp.ActividadActual.GetString(Resource.String.Text_Validacion_Notificacion_Actualizar_Estatus_Success), MaskType.None, async () =>
                    {
                        var _resRestaurar = await AdministradorNotificaciones.Instance.ActualizarEstatus(notificacion.Id.ToString(), notificacion.EstatusNotificacionId.ToString());
                        if (_resRestaurar != null)
                        {
                            Notificaciones.Insert(position, notificacion);
                            NotifyDataSetChanged();
                            HUD.Dismiss();
                        }
                        else
                        {
                            HUD.Dismiss();
                            var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Validacion_Notificacion_Actualizar_Estatus_Error_Tittle);
                            var mensaje = !string.IsNullOrEmpty(AdministradorNotificaciones.UltimoMensajeError) ? AdministradorNotificaciones.UltimoMensajeError : ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Error_Desconocido);
                            ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje);
                        }
                    }, false, 3000);
                }
                else
                {
                    var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Validacion_Notificacion_Actualizar_Estatus_Error_Tittle);
                    var mensaje = !string.IsNullOrEmpty(AdministradorNotificaciones.UltimoMensajeError) ? AdministradorNotificaciones.UltimoMensajeError : ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Error_Desconocido);
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje);
                }
            }
            catch (Exception Ex)
            {
                // The HUD is dismissed before the dialog so no toast is left on screen; this path
                // also catches an out-of-range position.
                HUD.Dismiss();
                System.Console.WriteLine("Error en AdapterNotificaciones -> RemoveItem: " + Ex.Message);
                var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Validacion_Notificacion_Actualizar_Estatus_Error_Tittle);
                var mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Error_Desconocido);
                ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
        }

        /// <summary>
        /// Works like the envelope button in the holder, with the same 1↔2 toggle, but is called
        /// from outside with an explicit position and uses the error title resource ending in
        /// Tittle.
        /// </summary>
        public async Task markReadUnreadNotification(int position)
        {
            try
            {
                var notificacion = Notificaciones[position];
                var estatus = notificacion.EstatusNotificacionId == 1 ? 2 : 1;
                DtoRespuesta _response = await AdministradorNotificaciones.Instance.ActualizarEstatus(notificacion.Id.ToString(), estatus.ToString());
                if (_response != null)
                {
                    // Changed only after a non-null response, so a failed or thrown call leaves
                    // the list unchanged.
                    Notificaciones[position].EstatusNotificacionId = estatus;
                    NotifyDataSetChanged();
                    NotifyItemChanged(position);
                }
                else
                {
                    var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Validacion_Notificacion_Actualizar_Estatus_Error_Tittle);
                    var mensaje = !string.IsNullOrEmpty(AdministradorNotificaciones.UltimoMensajeError) ? AdministradorNotificaciones.UltimoMensajeError : ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Error_Desconocido);
                    ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje);
                }
            }
            catch (Exception Ex)
            {
                System.Console.WriteLine("Error en AdapterNotificaciones -> markReadUnreadNotification: " + Ex.Message);
                var titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Validacion_Notificacion_Actualizar_Estatus_Error_Tittle);
                var mensaje = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.Text_Error_Desconocido);
                ((CatalogoActivity)ZalvazoApp.ActividadActual).MostrarDialogoSoloAceptar(titulo, mensaje);
            }
        }
    }
}
