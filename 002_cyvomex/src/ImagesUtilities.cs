/*
 * Displays images through Universal Image Loader's singleton. DisplayImage can rewrite a product
 * path to a country base address, builds DefaultImageOptions and falls back to the shared
 * mLoadListener. LoadListener ties a load to a progress bar and a zoom attacher, and ScaleImage
 * saves a 300×300 JPEG thumbnail of a local photo.
 */
using System;
using System.IO;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Views;
using Android.Widget;



using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Com.Nostra13.Universalimageloader.Core.Display;
using Com.Nostra13.Universalimageloader.Core.Listener;
using Com.Nostra13.Universalimageloader.Utils;
using Java.IO;
using Java.Lang;
using Xamarin.Essentials;
using XamarinAndroidPhotoViewer;
using NorvaTor.Core.Negocio;

namespace CyvoMex
{
	public static class ImagesUtilities
	{
		/// <summary>
		/// With esSMP the caller's placeholder is replaced and the view is set to FitCenter; the
		/// options always use the default Rgb565 config.
		/// </summary>
		public static void DisplayImage(ImageView view, string path, int fadeTime = 250, int defaultimg = Resource.Drawable.android_ImagenSMP, bool esSMP = false, SimpleImageLoadingListener listener = null)
		{
			if(esSMP)
            {
				defaultimg = Resource.Drawable.android_ImagenSMEmpty;
				view.SetScaleType(ImageView.ScaleType.FitCenter);
			}
			  

			// Without a listener the shared mLoadListener runs, which disposes the loaded bitmap
			// wrapper after display.
			ImageLoader.Instance.DisplayImage(ValidarRutaImagen(path, esSMP), view, DefaultImageOptions(null, fadeTime, defaultimg), listener ?? ImagesUtilities.mLoadListener.Instance);
		}

		/// <summary>
		/// Clears the key from both the disk and memory caches, so the next load of that exact
		/// string fetches again.
		/// </summary>
		public static void LimpiarImagenDeCache(string imagen) {

			Com.Nostra13.Universalimageloader.Utils.DiskCacheUtils.RemoveFromCache(imagen, Com.Nostra13.Universalimageloader.Core.ImageLoader.Instance.DiskCache);
			Com.Nostra13.Universalimageloader.Utils.MemoryCacheUtils.RemoveFromCache(imagen, Com.Nostra13.Universalimageloader.Core.ImageLoader.Instance.MemoryCache);
			System.Console.WriteLine("===============LIMPIA CACHE DE IMAGEN " + imagen);

		}

		/// <summary>
		/// These must stay above the two bases: static initializers run in text order, so a later r
		/// would still be null there and would always select the fallback.
		/// </summary>
		private static string r = AdministradorComun.Instance.ObtenerValorDeParametros("UrlImagenesSMPMX");
		private static string r2 = AdministradorComun.Instance.ObtenerValorDeParametros("UrlImagenesSMPUSA");
		/// <summary>
		/// An empty parameter selects the built-in fallback address; otherwise the parameter is
		/// read a second time.
		/// </summary>
		public static string RutaImagenSPIMX = string.IsNullOrEmpty(r) ? "http://pedidos.example/SPIMXPV3/Imagenes/Productos/" : AdministradorComun.Instance.ObtenerValorDeParametros("UrlImagenesSMPMX");
		public static string RutaImagenSPIUSA = string.IsNullOrEmpty(r2) ? "http://pedidos.example/SPIMXPV3/Imagenes/Productos/" : AdministradorComun.Instance.ObtenerValorDeParametros("UrlImagenesSMPUSA");

		/// <summary>
		/// For esSMP, the text from the last '/' on, slash included, goes after the Mexico base
		/// when PaisActualNumerico is 1 and after the USA base otherwise: "x/y/p.jpg" gives base +
		/// "/p.jpg". A path with no '/' makes Substring(-1) throw.
		/// </summary>
		public static string ValidarRutaImagen(string ruta, bool esSMP)
		{
			if(esSMP)
            {



				var lastIndex = ruta.LastIndexOf('/');
				string rutaImagen = AdministradorComun.Instance.PaisActualNumerico == 1 ? RutaImagenSPIMX : RutaImagenSPIUSA;
				string newPathNameImage = rutaImagen + ruta.Substring(lastIndex);
				return newPathNameImage;
			} else
            {
				return ruta;
            }
		}

		/// <summary>
		/// Decodes the file at ARGB8888 without density scaling, scales and center-crops it to
		/// 300×300, saves it as a quality-90 JPEG and returns the new path.
		/// </summary>
		public static string ScaleImage(string path)
		{
			var mediaFileName = Guid.NewGuid().ToString("N");

			Android.Graphics.Bitmap bitmap = BitmapFactory.DecodeFile(path, new BitmapFactory.Options
			{
				InPreferredConfig = Bitmap.Config.Argb8888,
				InScaled = false
			});

			var bitmapScaled = ThumbnailUtils.ExtractThumbnail(bitmap, 300, 300);

			var oldFile = new Java.IO.File(path);
			var searchFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "APPIMAGES");
			// The GUID prefix makes each name unique, for example thumb_<32 hex digits>foto.jpg,
			// so repeated calls never overwrite one another.
			var pathsearchFolder = System.IO.Path.Combine(searchFolder, $"thumb_{mediaFileName}{oldFile.Name}");

			var oldImage = new Java.IO.File(pathsearchFolder);
			if (oldImage.Exists())
            {
				oldImage.Delete();
			}

			if (!Directory.Exists(searchFolder))
			{
				Directory.CreateDirectory(searchFolder);
			}

			// CreateNew throws if the file exists, and the stream is closed before ExifInterface
			// opens the file.
			var fileStream = new FileStream(pathsearchFolder, FileMode.CreateNew);
			bitmapScaled.Compress(Bitmap.CompressFormat.Jpeg, 90, fileStream);
			fileStream.Close();

			// The source's orientation tag is copied so the thumbnail rotates like the original
			// when it is loaded with ConsiderExifParams.
			ExifInterface oldExif = new ExifInterface(path);
			string oldOrientation = oldExif.GetAttribute(ExifInterface.TagOrientation);

			ExifInterface newExif = new ExifInterface(pathsearchFolder);
			newExif.SetAttribute(ExifInterface.TagOrientation, oldOrientation);
			newExif.SaveAttributes();

			return pathsearchFolder;
		}

		public static string ImagePath(string path)
		{
			return path;
		}


		/// <summary>
		/// A null config becomes Rgb565. The same drawable shows while loading and on failure,
		/// images are cached in memory and on disk, and they fade in over fadeInTime ms.
		/// </summary>
		public static DisplayImageOptions DefaultImageOptions(Bitmap.Config config = null, int fadeInTime = 250, int no_image = Resource.Drawable.android_ImagenSMP, bool scale = false)
		{
			if (config == null)
			{
				config = Bitmap.Config.Rgb565;
			}
			ImageScaleType defaultType = ImageScaleType.Exactly;
			// Only scale decides the type: true gives Exactly, false gives None.
			defaultType = scale ? ImageScaleType.Exactly : ImageScaleType.None;

			DisplayImageOptions options = new DisplayImageOptions.Builder().ShowImageOnLoading(no_image)
			.ShowImageOnFail(no_image)
			.CacheInMemory(true)
			.CacheOnDisk(true)
			.ConsiderExifParams(true)
            .ImageScaleType(defaultType)
            .BitmapConfig(config)
			 .Displayer(new FadeInBitmapDisplayer(fadeInTime)).Build();

			return options;
		}

		/// <summary>
		/// Shows a placeholder only while loading, sets no failure image and rounds corners with
		/// radius 1000.
		/// </summary>
		public static DisplayImageOptions RoundImageOptions()
		{
			DisplayImageOptions options = new DisplayImageOptions.Builder().ShowImageOnLoading(Resource.Drawable.android_ImagenSMP)
				.CacheInMemory(true)
				.CacheOnDisk(true)
				.ConsiderExifParams(true)
				.BitmapConfig(Bitmap.Config.Rgb565)
				.Displayer(new RoundedBitmapDisplayer(1000))
				.Build();
			return options;
		}

		/// <summary>
		/// Lazy singleton built with double-checked locking; volatile keeps other threads from
		/// seeing a half-built instance.
		/// </summary>
		public sealed class mLoadListener : SimpleImageLoadingListener
		{
			private static volatile mLoadListener instance;
			private static object syncRoot = new object();
			private static object lockObject = new object();

			private mLoadListener()
			{
			}
			public static mLoadListener Instance
			{
				get
				{
					if (instance == null)
					{
						lock (syncRoot)
						{
							if (instance == null)
								instance = new mLoadListener();
						}
					}

					return instance;
				}
			}
			public override void OnLoadingComplete(string p0, View p1, Android.Graphics.Bitmap p2)
			{
				base.OnLoadingComplete(p0, p1, p2);
				lock (mLoadListener.lockObject)
				{
					// Setting p2 to null only clears the local parameter.
					if (p2 != null)
					{
						p2.Dispose();
						p2 = null;
					}
				}
			}
		}

		/// <summary>
		/// Per-load listener that shows the optional progress bar from start until completion,
		/// cancel or failure, and on failure puts back the bitmap shown before.
		/// </summary>
		public class LoadListener : SimpleImageLoadingListener
		{
			private ProgressBar _progresBar;
			private Bitmap _previousImage;
			private PhotoViewAttacher _attacher;

			public LoadListener()
			{
				_progresBar = null;
			}

			public LoadListener(ProgressBar progress)
			{
				_progresBar = progress;
			}

			public LoadListener(PhotoViewAttacher attacher)
			{
				_attacher = attacher;
			}

			public LoadListener(ProgressBar progress, PhotoViewAttacher attacher)
			{
				_progresBar = progress;
				_attacher = attacher;
			}

			public override void OnLoadingComplete(string p0, View p1, Android.Graphics.Bitmap p2)
			{
				base.OnLoadingComplete(p0, p1, p2);

				if (_progresBar != null)
				{
					_progresBar.Visibility = ViewStates.Gone;
				}

				if (_attacher != null)
				{
					_attacher.Update();
				}

				if (p2 != null)
				{
					p2.Dispose();
					p2 = null;
				}
			}

			public override void OnLoadingStarted(string p0, View p1)
			{
				base.OnLoadingStarted(p0, p1);

				try
				{
					// A null view or drawable, or a drawable that is not a bitmap, lands in the
					// catch and keeps any bitmap an earlier load stored.
					_previousImage = ((p1 as ImageView).Drawable as BitmapDrawable).Bitmap;
				}
				catch
				{
					/*NO HAY IMAGEN PREVIA*/
				}

				if (_progresBar != null)
				{
					_progresBar.Visibility = ViewStates.Visible;
				}
			}

			public override void OnLoadingCancelled(string p0, View p1)
			{
				base.OnLoadingCancelled(p0, p1);

				if (_progresBar != null)
				{
					_progresBar.Visibility = ViewStates.Gone;
				}
			}

			public override void OnLoadingFailed(string p0, View p1, FailReason p2)
			{
				base.OnLoadingFailed(p0, p1, p2);

				if (_previousImage != null)
				{
					(p1 as ImageView).SetImageBitmap(_previousImage);
				}

				if (_progresBar != null)
				{
					_progresBar.Visibility = ViewStates.Gone;
				}
			}
		}


	}
}
