/*
 * Shows one product image in a zoomable TouchImageView. The image comes from the disk cache when a
 * large version is stored there, or else from a medium-size URL. The first zoom loads the large
 * version once. The current product is kept in a static holder for the parameterless constructor
 * and in the saved-state bundle as JSON. Zoom state drives the parent fragment's pager lock.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using static NorvaTor.Core.Datos.Producto;
using NorvaTor.Core.Negocio;
using AndroidX.Fragment.App;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Java.IO;
using Com.Nostra13.Universalimageloader.Utils;
using NorvaTor.Core.Utilerias;
using Android.Graphics.Drawables;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using Android.Util;
using Newtonsoft.Json;
using Android.Media;
namespace CyvoMex
{
    public class FragmentProducto : Fragment
    {
        public const string TAG = "FragmentProducto";

        FragmentDetalleProducto _fragment;
        VistaDto _product;
        ProgressBar _progressbar;
        bool reachable;
        bool imageFound = false;
        bool loaded = false;

        public FragmentProducto()
        {
            // Used when Android recreates the fragment; takes the product last stored by the other
            // constructor.
            _product = SavedInstance.Instance.Product;
        }
        public FragmentProducto(VistaDto product, FragmentDetalleProducto fragment = null)
        {
            _fragment = fragment;
            if (_fragment != null)
                _progressbar = _fragment.ProgressBar;
            this._product = product;
            SavedInstance.Instance.Product = product;
        }

        public override void OnCreate(Bundle saveInstance)
        {
            base.OnCreate(saveInstance);
            if (saveInstance != null)
            {
                // When a bundle exists, the JSON saved in OnSaveInstanceState replaces the product
                // taken from the static holder.
                _product = Newtonsoft.Json.JsonConvert.DeserializeObject<VistaDto>(saveInstance.GetString("producto"));
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            try
            {

                TouchImageView view = new TouchImageView(this.Activity);
                view.InvertTouch = true;
                view.SetScaleType(Android.Widget.ImageView.ScaleType.FitCenter);

                // LockPager gets false while zoomed and true otherwise. The large image is
                // requested only on a zoom where no cached large file was shown and no earlier
                // request was made.
                view.StateChanged += (object sender, TouchImageView.StateChangedArgs e) =>
                {
                    if (view.IsZoomed())
                    {
                        if(_fragment != null)
                            _fragment.LockPager(false);
                        if (!imageFound && !loaded)
                            ImageHighResolution(view);
                    }
                    else {
                        if (_fragment != null)
                            _fragment.LockPager(true);
                    }
                };

				string url = string.Empty;

				// Contains matches anywhere in the name, but only the first character is replaced,
				// e.g. "L_123.jpg" becomes "M_123.jpg".
				if (_product.Vista.Contains("M_") || _product.Vista.Contains("L_") || _product.Vista.Contains("S_"))
				{
					url = "M" + _product.Vista.Substring(1, _product.Vista.Length-1);
				}
				else if (!_product.Vista.EndsWith("pm.jpg"))
				{
					// Also rewrites _product.Vista itself, so "123.jpg" becomes "M_123.jpg" in
					// both the URL and the product.
					url = _product.Vista = "M_" + _product.Vista;
				}
                else
                {
                    url = _product.Vista;
                }


                // The cache key drops the first character, e.g. "M_123.jpg" gives urlImagenLARGE +
                // "_123.jpg". This is the same URL that ImageHighResolution requests.
                var uri = AdministradorComun.Instance.urlImagenLARGE + _product.Vista.Substring(1, _product.Vista.Length - 1);
                var diskpath = DiskCacheUtils.FindInCache(uri, ImageLoader.Instance.DiskCache);
                if (diskpath != null && diskpath.Exists())
                {
                    url = ImagesUtilities.ImagePath(diskpath.AbsolutePath);
                    url = "file://" + url;
                    // Marks the large image as already shown, so zooming will not fetch it again.
                    imageFound = true;
                }
                else
                {
                    url = AdministradorComun.Instance.urlImagenMEDIUM + url;
                }

                ImagesUtilities.DisplayImage(view, url, 250, Resource.Drawable.FondoIconos, _product.Vista.EndsWith("pm.jpg"), null);

                view.SetBackgroundColor(Color.White);

                return view;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Log.Error("ZALVAZO", ex.Message);

                // Any failure while building the view yields an empty placeholder view instead of
                // an exception.
                var templateVw = new View(Android.App.Application.Context);


                return templateVw;
            }
        }

        /// <summary>
        /// Lazily created, process-wide holder of the last product passed to the two-argument
        /// constructor.
        /// </summary>
        class SavedInstance
        {
            static SavedInstance _instance;

            public static SavedInstance Instance
            {
                get
                {
                    if (_instance == null)
                        _instance = new SavedInstance();
                    return _instance;
                }
            }

            protected SavedInstance()
            {
            }

            public VistaDto Product { get; set; }
        }

        public override void OnSaveInstanceState(Bundle saveInstance)
        {
            base.OnSaveInstanceState(saveInstance);
            // Serialized with reference preservation, so an object that is referenced more than
            // once is written once and then referred to by id.
            saveInstance.PutString("producto", Newtonsoft.Json.JsonConvert.SerializeObject(_product, new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects }));

        }

        protected async void ImageHighResolution(ImageView view)
        {
            
            // Set before the connectivity check, so an attempt made while offline is not repeated
            // on later zooms.
            loaded = true;
            reachable = ValidateConexionInternet.internet;
            if (reachable)
            {
                var url = string.Empty;
				if (_product.Vista.EndsWith("pm.jpg"))
				{
					// Names ending in "pm.jpg" are used directly as a path with a leading slash.
					// Other names use the large URL that matches the cache key in OnCreateView.
					url = "/" + _product.Vista;
				}
				else
				{
					url = AdministradorComun.Instance.urlImagenLARGE + _product.Vista.Substring(1, _product.Vista.Length - 1);
				}
                
                ImagesUtilities.DisplayImage(view, url, 250, Resource.Drawable.FondoIconos, _product.Vista.EndsWith("pm.jpg"), new ImagesUtilities.LoadListener(_progressbar));
            }
        }
    }
}
