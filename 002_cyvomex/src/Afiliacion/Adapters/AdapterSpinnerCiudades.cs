/*
 * Feeds a spinner with a list of city DTOs. Each row is drawn through AdapterSpinnerTexto.Vista
 * with the city's Nombre, and the DTO's Id is used as the row id.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using NorvaTor.Core.BL.Usuarios.Dto;

namespace CyvoMex.Afiliacion.Adapters
{
    /// <summary>
    /// Ciudades (municipios) del estado para el spinner de direccion; el elemento se entrega como JavaObjectHandler.
    /// </summary>
    public class AdapterSpinnerCiudades : Android.Widget.BaseAdapter<CiudadesPorEstadoDto>
    {
        public List<CiudadesPorEstadoDto> Ciudades { get; set; }
        Context Context { get; set; }

        public AdapterSpinnerCiudades(List<CiudadesPorEstadoDto> ciudades, Context context)
        {
            // A null list becomes an empty one, so Count reports 0 and no position is ever
            // requested from a missing list.
            Ciudades = ciudades ?? new List<CiudadesPorEstadoDto>();
            Context = context;
        }

        public override CiudadesPorEstadoDto this[int position] => Ciudades[position];

        public override int Count => Ciudades?.Count ?? 0;

        public override Java.Lang.Object GetItem(int position)
        {
            // GetItem must return a Java object, so the DTO is wrapped in JavaObjectHandler; the
            // typed DTO is reachable through the indexer instead.
            return new JavaObjectHandler(Ciudades[position]);
        }

        public override long GetItemId(int position)
        {
            return Ciudades[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return AdapterSpinnerTexto.Vista(Context, convertView, parent, Resource.Layout.ItemSpinner, Ciudades[position].Nombre);
        }
    }
}
