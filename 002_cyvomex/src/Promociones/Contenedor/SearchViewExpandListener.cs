/*
 * Provides the search behaviour for FragmentListadoProductosAEntregar: a listener that resets the
 * filter when the search item collapses, and a Filter that matches sales by text. FlitroClientes
 * searches the fragment's ventasCompletas and wraps the matches as Java objects in FilterResults.
 * PublishResults unwraps them, sorts them by ProductoId and gives them to the fragment as ventas.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using NorvaTor.Core.Negocio;
using System.Collections.Generic;
using CyvoMex.App;

namespace CyvoMex.Promociones.Contenedor
{

    internal class SearchViewExpandListener : Java.Lang.Object, IMenuItemOnActionExpandListener
    {
        private readonly IFilterable _adapter;
        public SearchViewExpandListener(IFilterable adapter)
        {
            _adapter = adapter;
        }

        /// <summary>
        /// This constructor leaves _adapter null, so a collapse would then fail.
        /// </summary>
        public SearchViewExpandListener() { }

        /// <summary>
        /// Every string contains "", so the empty constraint matches every sale and the full list
        /// comes back. Returning true lets the item collapse.
        /// </summary>
        public bool OnMenuItemActionCollapse(IMenuItem item)
        {
            // Filtrar con cadena en blanco, devuelvo el valor original a la lista.
            _adapter.Filter.InvokeFilter("");
            return true;
        }

        public bool OnMenuItemActionExpand(IMenuItem item)
        {
            // Returning true lets the search item expand.
            return true;
        }
    }

    // Realiza el filtro en la lista de productos
    // Filtrar con el constraint que nos llega por parámetro
    internal class FlitroClientes : Android.Widget.Filter
    {
        /// <summary>
        /// The fragment whose ventasCompletas is searched and whose ventas and list are replaced.
        /// </summary>
        private readonly FragmentListadoProductosAEntregar _adapter;
        // para evitar realizar el filtro dos veces con el mismo parámetro.
        string last_constraint;
        public FlitroClientes() { }
        public FlitroClientes(FragmentListadoProductosAEntregar adapter) : base()
        {
            this._adapter = adapter;
        }

        /// <summary>
        /// Android calls this off the UI thread. The work runs in a task that is waited on, and
        /// returnObj is filled inside it and returned afterwards.
        /// </summary>
        protected override FilterResults PerformFiltering(ICharSequence constraint)
        {
            FilterResults returnObj = new FilterResults();

            System.Threading.Tasks.Task tarea = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    var results = new List<ConsultaVentasPorContactoDto>();
                    if (constraint == null)
                    {
                        // A null constraint leaves Values unset, so PublishResults ignores the
                        // result.
                        return returnObj;
                    }
                    if (_adapter.ventasCompletas != null)
                    {
                        if (_adapter.ventasCompletas.Any())
                        {
                            // A sale matches when any of the six fields contains the text,
                            // ignoring case. For example, "abc" matches a ProductoDescripcion
                            // containing "ABC".
                            results.AddRange(_adapter.ventasCompletas.Where(
                                delegate (ConsultaVentasPorContactoDto Cliente)
                                {
                                    return
                                        Cliente.CodeId.ToUpper().Contains(constraint.ToString().ToUpper())
                                        || Cliente.FolioVenta.ToString().ToUpper().Contains(constraint.ToString().ToUpper())
                                        || Cliente.TallaDescripcion.ToString().ToUpper().Contains(constraint.ToString().ToUpper())
                                        || Cliente.ProductoDescripcion.ToString().ToUpper().Contains(constraint.ToString().ToUpper())
                                        || Cliente.ProductoColorMaterial.ToString().ToUpper().Contains(constraint.ToString().ToUpper())
                                            || Cliente.NombreContacto.ToString().ToUpper().Contains(constraint.ToString().ToUpper())
                                    ;
                                }));

                        }
                    }

                    returnObj.Values = Java.Lang.Object.FromArray(results.Select(r => r.ToJavaObject()).ToArray());
                    returnObj.Count = results.Count;
                    constraint.Dispose();
                    return returnObj;
                }
                catch (System.Exception e)
                {
                    // On an exception, whatever was set on returnObj so far is returned.
                    return returnObj;
                }
            });
            tarea.Wait();
            return returnObj;

        }

        protected override void PublishResults(ICharSequence constraint, FilterResults results)
        {
            if (results.Values != null)
            {
                // Skips an empty query while no search has been published yet, because the list is
                // still complete. After any text, an empty query goes on and restores every sale.
                if (constraint.Length() == 0 && last_constraint == null)
                {
                    // No ha cambiado nada - no filtrar
                    return;
                }
                // Matches are unwrapped and ordered by ProductoId, so the displayed order can
                // differ from the loaded order.
                var resultList = results.Values.ToArray<Java.Lang.Object>().Select(r => r.ToNetObject<ConsultaVentasPorContactoDto>()).ToList().OrderBy(x => x.ProductoId).ToList();
                _adapter.ventas = resultList;
                // Rebuilds the adapter from the new ventas.
                _adapter.NotifyDataSetChanged();
                // Remembered so that a later empty query is recognised as clearing a search.
                last_constraint = constraint.ToString();
                constraint.Dispose();
                results.Dispose();
            }
        }
    }
}
