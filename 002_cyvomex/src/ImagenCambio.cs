/*
 * Swaps two views by showing and fully revealing the second, then hiding the first, and can load
 * an image into a detail view; any exception is only logged.
 */
using System;
using Android.Views;
using Android.Widget;

namespace CyvoMex
{
	public static class ImagenCambio
	{
		public static void CambiarLayout(View VistaInicial, View VistaSecundaria, bool ValidaLayout, string UrlImagen, ImageView ImageViewDetalle)
		{
			try
			{
				VistaSecundaria.Visibility = ViewStates.Visible;
				VistaInicial.Alpha = 0;
				VistaSecundaria.Alpha = 1;
				VistaInicial.Visibility = ViewStates.Gone;

                if (ValidaLayout)
				{
					// Only runs when ValidaLayout is set, with a 250 ms fade and the standard
					// placeholder.
					ImagesUtilities.DisplayImage(ImageViewDetalle, UrlImagen, 250, Resource.Drawable.android_ImagenSMP);
				}
			}
			catch (Exception ex)
			{
				Android.Util.Log.Debug("NorvaTor", "Error en CambiarLayout: " + ex.Message);
			}
		}
	}
}
