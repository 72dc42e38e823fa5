/*
 * Lists reminder DTOs in a RecyclerView with their title and date, and turns a row tap into
 * navigation to a detail fragment for that reminder. RemoveRecordatorio asks the notifications
 * manager to delete a reminder and removes it from the shared list only once the result reports
 * success. On any other status it shows an error dialog instead. Both the navigation and the
 * dialog go through ZalvazoApp.ActividadActual, so they act on whichever activity is current at
 * that moment.
 */
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.Notificaciones;
using NorvaTor.Core.BL.Notificaciones.Dto;
using NorvaTor.Core.Negocio;
using CyvoMex.Notificaciones.Utilerias.CustomHUD;
using CyvoMex.Promociones.Contenedor;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;

namespace CyvoMex.Sucursales.Adaptadores
{
    public class AdapterRecordatorios : RecyclerView.Adapter
    {
        public List<RecordatorioDto> Recordatorios;

        public AdapterRecordatorios(List<RecordatorioDto> Recordatorios)
        {
            this.Recordatorios = Recordatorios;
        }

        public class RecyclerViewHolder : RecyclerView.ViewHolder
        {
            public TextView Titulo;
            public TextView Fecha;
            private View view;
            public RecyclerViewHolder(View view) : base(view)
            {
                this.view = view;
                Titulo = this.view.FindViewById<TextView>(Resource.Id.TipoEvento);
                Fecha = this.view.FindViewById<TextView>(Resource.Id.FechaRecordatorio);
            }
        }

        public override int ItemCount => Recordatorios == null ? 0 : Recordatorios.Count == 0 ? 0 : Recordatorios.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var h = (RecyclerViewHolder)holder;
            var mRecordatorio = Recordatorios[position];

            h.Titulo.Text = mRecordatorio.Titulo;
            h.Fecha.Text = mRecordatorio.FechaRecordatorio;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ItemRow_Recordatorio, parent, false);

            var holder = new RecyclerViewHolder(itemView);
            // The handler is attached once per holder and reads AdapterPosition at tap time, so a
            // recycled row opens the reminder it currently shows. A negative position means the
            // row is no longer bound to an item, and the tap is ignored.
            holder.ItemView.Click += (sender, e) =>
            {
                if (holder.AdapterPosition >= 0)
                    EditarRecordatorio(holder.AdapterPosition);
            };
            return holder;
        }

        public void EditarRecordatorio(int position)
        {
            var transaction = ZalvazoApp.ActividadActual.SupportFragmentManager.BeginTransaction();
            transaction.SetCustomAnimations(Resource.Animation.enter_right_to_left, Resource.Animation.exit_right_to_left, Resource.Animation.pop_left_to_right, Resource.Animation.pop_right_to_left);
            // Adding to the back stack lets Back undo the replace and return to the list.
            transaction.AddToBackStack(null);

            FragmentDetallesRecordatorio _f = new FragmentDetallesRecordatorio(Recordatorios[position]);
            transaction.Replace(Resource.Id.FrameLayoutCatalogo, _f, FragmentDetallesRecordatorio.TAG);
            transaction.Commit();
        }

        public async void RemoveRecordatorio(int position)
        {
            // This runs inside async void, so callers cannot await it or catch its exceptions.
            DtoRespuesta _res = await AdministradorNotificaciones.Instance.EliminarRecordatorio(Recordatorios[position]);

            if (_res.EstatusProceso == EstatusProceso.PasoSatisfactorio)
            {
                Recordatorios.RemoveAt(position);
                NotifyDataSetChanged();
                NotifyItemChanged(position);
            }
            else
            {
                var actividad = ZalvazoApp.ActividadActual;
                // The cast requires the current activity to be a CatalogoActivity.
                CatalogoActivity catalogo = (CatalogoActivity)actividad;
                var titulo = actividad.Resources.GetString(Resource.String.Text_Validacion_Recordatorio_Guardado_Tittle);
                var mensaje = actividad.Resources.GetString(Resource.String.Text_Error);
                catalogo.MostrarDialogoSoloAceptar(titulo, mensaje);
            }
        }
    }
}
