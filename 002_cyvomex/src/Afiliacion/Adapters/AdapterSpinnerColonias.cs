/*
 * Backs an autocomplete field with neighbourhood DTOs. AllItems holds the full list and MatchItems
 * holds the subset on screen, and the nested filter rebuilds MatchItems from AllItems with a
 * case-insensitive substring match on Nombre. Every position-based member reads MatchItems, so a
 * position refers to the filtered list and not to AllItems. Setting AllItems resets MatchItems to
 * the whole list and refreshes the view.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.BL.Usuarios.Dto;
using CyvoMex.Utilerias.Clases;

namespace CyvoMex.Afiliacion.Adapters
{
    /// <summary>
    /// Colonias de la ciudad para el autocompletado de direccion: AllItems son todas, MatchItems las que coinciden con lo escrito.
    /// </summary>
    public class AdapterSpinnerColonias : BaseAdapter<ColoniasPorCiudadDto>, IFilterable
    {
        private List<ColoniasPorCiudadDto> allItems;

        public List<ColoniasPorCiudadDto> AllItems
        {
            get
            {
                return allItems;
            }
            set
            {
                allItems = value ?? new List<ColoniasPorCiudadDto>();
                // ToList makes a separate list, so MatchItems and AllItems never share one
                // instance.
                MatchItems = allItems.ToList();
                NotifyDataSetChanged();
            }
        }

        public List<ColoniasPorCiudadDto> MatchItems { get; set; }
        Context Context { get; set; }

        public AdapterSpinnerColonias(List<ColoniasPorCiudadDto> colonias, Context context)
        {
            Context = context;
            // Assigning through the setter means a null argument also becomes an empty list, and
            // MatchItems starts out holding every colonia.
            AllItems = colonias;
        }

        public override ColoniasPorCiudadDto this[int position] => MatchItems[position];

        public override int Count => MatchItems?.Count ?? 0;

        public override Java.Lang.Object GetItem(int position)
        {
            return new JavaObjectHandler(MatchItems[position]);
        }

        public override long GetItemId(int position)
        {
            return MatchItems[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return AdapterSpinnerTexto.Vista(Context, convertView, parent, Resource.Layout.ItemSpinnerAutoComplete, MatchItems[position].Nombre);
        }

        /// <summary>
        /// Each read creates a new FiltroColonias bound to this adapter.
        /// </summary>
        public Filter Filter => new FiltroColonias(this);

        private class FiltroColonias : Filter
        {
            private readonly AdapterSpinnerColonias adapter;

            public FiltroColonias(AdapterSpinnerColonias adapter)
            {
                this.adapter = adapter;
            }

            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                // A null constraint becomes the empty string, and IndexOf of an empty string
                // returns 0, so clearing the text matches every colonia. For example, "san"
                // matches both "San Juan" and "Lomas de San Pedro".
                string texto = constraint?.ToString() ?? string.Empty;
                var encontradas = adapter.AllItems
                    .Where(x => (x.Nombre ?? string.Empty).IndexOf(texto, System.StringComparison.OrdinalIgnoreCase) >= 0)
                    .ToList();
                return new FilterResults { Values = new JavaHolder(encontradas), Count = encontradas.Count };
            }

            public override Java.Lang.ICharSequence ConvertResultToStringFormatted(Java.Lang.Object resultValue)
            {
                // ObjectTypeHelper.Cast turns the chosen Java object back into the DTO; if that
                // yields null, the field gets empty text.
                return new Java.Lang.String(ObjectTypeHelper.Cast<ColoniasPorCiudadDto>(resultValue)?.Nombre ?? string.Empty);
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                // Any result other than a JavaHolder holding a colonias list leaves MatchItems
                // empty, so the dropdown shows no rows rather than the previous ones.
                adapter.MatchItems = (results?.Values as JavaHolder)?.Instance as List<ColoniasPorCiudadDto> ?? new List<ColoniasPorCiudadDto>();
                adapter.NotifyDataSetChanged();
            }
        }
    }
}
