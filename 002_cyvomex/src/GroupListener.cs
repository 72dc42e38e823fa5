/*
 * Handles taps on banner groups of an ExpandableListView. Each tap fades the row in. A group with
 * zero or one child is logged to analytics and opened on the CatalogoActivity; other groups toggle
 * open and closed so only one stays expanded. Banner data comes from the MainBannersFragment given
 * to the constructor, and grupoAnterior remembers the last expanded group between taps.
 */
using System;
using System.Linq;
using Android.Animation;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Datos;
using CyvoMex.Utilerias.Clases;
using Firebase.Analytics;

namespace CyvoMex
{
    public class GroupListener : Java.Lang.Object, ExpandableListView.IOnGroupClickListener
    {
        private Handler handler = new Handler();
        private AnimatorSet set = new AnimatorSet();
        /// <summary>
        /// Starts at 0, so the first expansion of any other group also collapses group 0.
        /// </summary>
        private int grupoAnterior;
        private FirebaseAnalytics mFirebaseAnalitics;

        MainBannersFragment fragment;

        /// <summary>
        /// With this constructor fragment stays null, so taps only toggle expansion and log
        /// nothing.
        /// </summary>
        public GroupListener()
        {

        }
        public GroupListener(MainBannersFragment fragment, FirebaseAnalytics mFirebaseAnalitics)
        {
            this.fragment = fragment;
            this.mFirebaseAnalitics = mFirebaseAnalitics;
        }

        public bool OnGroupClick(ExpandableListView parent, Android.Views.View clickedView, int groupPosition, long id)
        {
            ZalvazoApp.RestaurarLista = false;
            var opacity = ObjectAnimator.OfFloat(clickedView, "alpha", 0.7f, 1.0f);
            var smooth = new LayoutSmooth((Android.App.Activity)ZalvazoApp.ActividadActual);
            set.Play(opacity);
            set.SetDuration(500);
            set.Start();
            if (fragment != null)
            {
                EstructuraItem item = fragment.itemsBanner[groupPosition];
                // The child count chooses the path: 1 opens that child directly, 0 downloads
                // products for the group itself, and more than 1 only expands. A null Items list
                // counts as 0.
                var size = fragment.itemsBanner[groupPosition]?.Items?.Count ?? 0;
                var bundle = ZalvazoApp.AnaliticsFirebase;
                bundle.PutString("item_id", item.idMenu);
                // Category and name use the title translation whose Idioma is "1".
                bundle.PutString("item_category", item.Titulo.Where(x => x.Idioma == "1").FirstOrDefault().Traduccion);
                bundle.PutString("content_type", "Banner");
                ZalvazoApp.AnaliticsFirebase = bundle;
                if (size == 1)
                {
                    ZalvazoApp.AnaliticsFirebase.PutString("item_name", item.Titulo.Where(x => x.Idioma == "1").FirstOrDefault().Traduccion);
                    mFirebaseAnalitics.LogEvent("SelectOptionBanner", ZalvazoApp.AnaliticsFirebase);
                    ZalvazoApp.AnaliticsFirebase = null;
                    EstructuraItem subItem = fragment.itemsBanner[groupPosition].Items[0];
                    // If the single child has no children of its own, its product package is
                    // downloaded; otherwise its subcategories are shown. Both push onto the
                    // navigation stack.
                    if ((subItem?.Items?.Count ?? 0) == 0)
                        ((fragment.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)
                            .DescargarPaqueteProductos(subItem, agregarAPila: true);
                    else
                        ((fragment.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)
                            .MostrarSubCategorias(subItem, agregarPila: true);

                    // Returning here skips expansion because the single child is shown directly.
                    return true;
                }
                else if (size <= 0)
                {
                    // The zero-child case logs no item_name and does not return, so the group also
                    // goes through the expand/collapse logic below.
                    mFirebaseAnalitics.LogEvent("SelectOptionBanner", ZalvazoApp.AnaliticsFirebase);
                    ZalvazoApp.AnaliticsFirebase = null;
                    ((fragment.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);

                    ((fragment.Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity)
                        .DescargarPaqueteProductos(fragment.itemsBanner[groupPosition], agregarAPila: true);
                }
            }

            if (parent.IsGroupExpanded(groupPosition))
            {
                parent.CollapseGroup(groupPosition);
            }
            else
            {
                //Si el grupo que expando es distinto del anterior, cierralo
                if (grupoAnterior != groupPosition)
                {
                    // Collapsing the previous group keeps at most one group open at a time.
                    parent.CollapseGroup(grupoAnterior);
                    grupoAnterior = groupPosition;
                }
                parent.ExpandGroup(groupPosition, true);

                // The 250 ms delay lets the expansion start before the group is scrolled to 1
                // pixel below the top of the list.
                handler.PostDelayed(() =>
                {
                    int scrollSpace = (int)clickedView.PivotY - clickedView.Height;
                    parent.SmoothScrollToPositionFromTop(groupPosition, 1);
                }, 250);
            }
            // Always consuming the click stops ExpandableListView from toggling the group a second
            // time after the code above.
            return true;
        }
    }
}
