/*
 * Feeds promotion pages to a view pager: each position builds a FragmentPromocion from the
 * matching PromocionalDto, and the page title is that promotion's title in the current language.
 * The page count starts at the list size and can be changed later through SetCount.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Java.Lang;
using System.Collections.Generic;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using AndroidX.Fragment.App;

namespace CyvoMex.Promociones.Adaptador
{
	public class AdaptadorPromociones : FragmentPagerAdapter
	{
		private List<PromocionalDto> lista;
		private int mCount;

		public AdaptadorPromociones(AndroidX.Fragment.App.FragmentManager p0, List<PromocionalDto> lista) : base(p0)
		{
			this.lista = lista;
			mCount = lista.Count;
		}

        public override int Count
		{
			get { return mCount; }
		}

		public override AndroidX.Fragment.App.Fragment GetItem(int position)
		{
			var promocion = lista[position];
			return new Contenedor.FragmentPromocion(promocion);
		}

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int p0)
        {
			// Picks the title whose IdiomaId equals the current language code parsed as an
			// integer; if none matches, FirstOrDefault yields null and reading Titulo throws.
			return new Java.Lang.String(lista[p0].Titulo.Where(x => x.IdiomaId == int.Parse(AdministradorComun.Instance.CodigoLenguajeActual)).FirstOrDefault().Titulo);
        }

        /// <summary>
        /// Accepts only values from 1 to 5 and then refreshes the pager; any other value is
        /// ignored. GetItem indexes lista directly, so the count must not exceed the list size.
        /// </summary>
        public void SetCount(int count)
		{
			if (count > 0 && count <= 5)
			{
				mCount = count;
				NotifyDataSetChanged();
			}
		}

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            base.SetPrimaryItem(container, position, @object);
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            base.DestroyItem(container, position, @object);
        }
    }
}
