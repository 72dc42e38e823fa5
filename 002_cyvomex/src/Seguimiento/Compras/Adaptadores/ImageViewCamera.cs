/*
 * Fragment that shows one image in the View_Fotos_Devolucion layout, taken from either a content
 * Uri or a Bitmap.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidX.Fragment.App;
using Java.Lang;

namespace CyvoMex.Seguimiento.Compras.Adaptadores
{
    public class ImageViewDevolucion : Fragment
    {
		Android.Net.Uri uriImage;
		Bitmap bitmapImage;

		public ImageViewDevolucion()
		{
		}

		/// <summary>
		/// The Uri is also stored in Arguments, so it can be restored after the fragment is
		/// recreated through the empty constructor.
		/// </summary>
		public ImageViewDevolucion(Android.Net.Uri uri)
		{
            this.uriImage = uri;
            Bundle args = new Bundle();
            args.PutParcelable("uriImage", uri);
            Arguments = args;
		}

		/// <summary>
		/// The Bitmap is kept only in the field and is not put into Arguments.
		/// </summary>
		public ImageViewDevolucion(Bitmap bitmapImage)
		{
			this.bitmapImage = bitmapImage;
		}

		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
		{
            Android.Views.View view = inflater.Inflate(Resource.Layout.View_Fotos_Devolucion, container, false);

            var imageView = (ImageView)view.FindViewById(Resource.Id.imagenProducto);

            // Recovers the Uri from Arguments when the field is empty.
            if (uriImage == null && Arguments != null)
                uriImage = Arguments.GetParcelable("uriImage")?.JavaCast<Android.Net.Uri>();

            if (uriImage != null)
                imageView.SetImageURI(uriImage);

            // If both a Uri and a Bitmap are set, the Bitmap is applied last and is what shows.
            if (bitmapImage != null)
                imageView.SetImageBitmap(bitmapImage);

            return view;
		}
    }
}
