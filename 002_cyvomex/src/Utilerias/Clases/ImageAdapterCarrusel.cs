/*
 * Pages a product's images in a ViewPager. Each page is a zoomable PhotoView created on demand,
 * loaded from urlsImage and added to the pager, then removed when the pager discards it. The page
 * view itself serves as the key object, which is why IsViewFromObject compares references. The
 * adapter also handles touches on every page.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using static NorvaTor.Core.Datos.Producto;

namespace CyvoMex.Utilerias.Clases
{
	public class ImageAdapterCarrusel : PagerAdapter, View.IOnTouchListener
	{
		Context context;
		Android.Widget.ImageView[] listaImagenes;
		string[] urlsImage;
		string[] vistas;
		List<VistaDto> productoVistas;
		bool imageFound = false;
		bool loaded = false;
		bool reachable = false;

		ProgressBar _progressbar;

		public ImageAdapterCarrusel(Context context, Android.Widget.ImageView[] listaImagenes, string[] urlsImage, string[] vistas, List<VistaDto> productoVistas)
		{
			this.context = context;
			this.listaImagenes = listaImagenes;
			this.urlsImage = urlsImage;
			this.vistas = vistas;
			this.productoVistas = productoVistas;
		}

		/// <summary>
		/// The page count comes from listaImagenes, but each page reads urlsImage and vistas at the
		/// same index, so both arrays must be at least that long.
		/// </summary>
		public override int Count
		{
			get
			{
				return listaImagenes.Length;
			}
		}

		public override bool IsViewFromObject(View view, Java.Lang.Object objectValue)
		{
			return view == objectValue;
		}

		public override Java.Lang.Object InstantiateItem(View container, int position)
		{
			var mImageView = new XamarinAndroidPhotoViewer.PhotoView(container.Context);
			mImageView.SetScaleType(Android.Widget.ImageView.ScaleType.FitCenter);

			mImageView.SetOnTouchListener(this);

			ImagesUtilities.DisplayImage(mImageView, urlsImage[position], 250, Resource.Drawable.imagencargada, vistas[position].EndsWith("pm.jpg"));

			((ViewPager)container).AddView(mImageView, 0);

			return mImageView;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectV)
		{
			((ViewPager)container).RemoveView((XamarinAndroidPhotoViewer.PhotoView)objectV);
		}

		/// <summary>
		/// Every path returns true, so this listener marks each touch event on a page as consumed;
		/// when the view is scaled on both axes, events other than Move and Down are logged.
		/// </summary>
		public bool OnTouch(View v, MotionEvent e)
		{
			MotionEventActions action = e.Action;
			if (v.ScaleX != 1 && v.ScaleY != 1)
			{
				if (action != MotionEventActions.Move && action != MotionEventActions.Down)
				{
					Console.WriteLine("Entra al zoom __________________ " + v.Matrix + " , " + v.ScaleX + " , " + v.ScaleY + " , " + v.MeasuredWidthAndState);
				}

				return true;
			}

			return true;
		}
	}
}
