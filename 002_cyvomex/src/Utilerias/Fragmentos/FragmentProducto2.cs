/*
 * Shows one product view image in a zoomable PhotoView, placed inside a DialogoProductoVistas
 * pager when one is given. The image comes from the disk-cached large file if one exists and
 * otherwise from the medium-size URL. The first zoom past scale 1 then loads the large image once.
 * The zoom level also switches the parent's pager and zoom locks. The product outlives recreation
 * through a JSON string in the saved-state bundle and through the static SavedInstance.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using NorvaTor.Core.Negocio;
using CyvoMex.Promociones.Contenedor;
using NorvaTor.Core.Utilerias;
using CyvoMex.Utilerias.Dialogos;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using XamarinAndroidPhotoViewer;
using Android.Graphics;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using CyvoMex.Utilerias;
using NorvaTor.Core;

namespace CyvoMex.Utilerias.Fragmentos
{
    public class FragmentProducto2 : AndroidX.Fragment.App.Fragment, PhotoViewAttacher.IOnMatrixChangedListener
    {
        private CyvoMex.Utilerias.Dialogos.DialogoProductoVistas _fragment;
        private NorvaTor.Core.Datos.Producto.VistaDto _product;
        private ProgressBar _progressbar;
        public const string TAG = "FragmentProducto";
        PhotoView view;
        PhotoViewAttacher attacher;
        PhotoView view2;
        RectF mWindowRect;

        /// <summary>
        /// Lazily created single instance holding a product, read by the parameterless constructor.
        /// </summary>
        private class SavedInstance
        {
            private static SavedInstance _instance;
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
            { }

            public NorvaTor.Core.Datos.Producto.VistaDto Product { get; set; }
        }
        /// <summary>
        /// Android recreates fragments through the public parameterless constructor; the product
        /// then comes from SavedInstance, and OnCreate replaces it from the bundle when one is
        /// given.
        /// </summary>
        public FragmentProducto2()
        {
            _product = SavedInstance.Instance.Product;
        }

        /// <summary>
        /// The progress bar is taken from the dialog so that the high-resolution load can report
        /// progress on it.
        /// </summary>
        public FragmentProducto2(NorvaTor.Core.Datos.Producto.VistaDto product, CyvoMex.Utilerias.Dialogos.DialogoProductoVistas fragment = null)
        {
            _fragment = fragment;
            if(_fragment != null)
            {
                _progressbar = _fragment.ProgressBar;
            }
            _product = product;
        }

        public override void OnCreate(Bundle saveInstance)
        {
            base.OnCreate(saveInstance);
            if (saveInstance != null)
            {
                // Restores the product from the JSON written in OnSaveInstanceState.
                _product = JsonConvert.DeserializeObject<NorvaTor.Core.Datos.Producto.VistaDto >(saveInstance.GetString("producto"));
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            bool onlyFit = false;
            // Names ending in "pm.jpg" are shown fitted to the center with no zoom listener; other
            // names make the parent view fill the screen and react to zoom.
            if (!_product.Vista.EndsWith("pm.jpg"))
            {
                DisplayMetrics metrics = new DisplayMetrics();
                (ZalvazoApp.ActividadActual as CatalogoActivity).WindowManager.DefaultDisplay.GetMetrics(metrics);

                if (_fragment != null)
                {
                    _fragment.View.LayoutParameters.Height = metrics.HeightPixels;
                    _fragment.View.LayoutParameters.Width = metrics.WidthPixels;
                }
            }
            else
            {
                onlyFit = true;
            }

            try
            {
                view = new PhotoView(ZalvazoApp.ActividadActual as CatalogoActivity);
                if (onlyFit)
                    view.SetScaleType(ImageView.ScaleType.FitCenter);
                else
                    view.SetOnMatrixChangeListener(this);

                string imgName = string.Empty;
                // Example: "S_abc.jpg" becomes "M_abc.jpg" by swapping the first character. A name
                // without a prefix, such as "abc.jpg", is rewritten in _product.Vista itself to
                // "M_abc.jpg", and every later lookup uses that new name.
                if (_product.Vista.Contains("M_") || _product.Vista.Contains("L_") || _product.Vista.Contains("S_")) {
                    imgName = "M" + _product.Vista.Substring(1, _product.Vista.Length - 1);
                }
                else if (!_product.Vista.EndsWith("pm.jpg")) {
                    imgName = _product.Vista = "M_" + _product.Vista;
                }
                else {
                    imgName = _product.Vista;
                }

                // The large URL appends Vista without its first character, for example "_abc.jpg"
                // for "M_abc.jpg".
                var urlImgLarge = AdministradorComun.Instance.urlImagenLARGE + _product.Vista.Substring(1, _product.Vista.Length - 1);
                var file = Com.Nostra13.Universalimageloader.Utils.DiskCacheUtils.FindInCache(urlImgLarge, Com.Nostra13.Universalimageloader.Core.ImageLoader.Instance.DiskCache);
                if (file != null && file.Exists())
                {
                    imgName = ImagesUtilities.ImagePath(file.AbsolutePath);
                    imgName = "file://" + imgName;
                    // Once the large file is found on disk, imageFound stops OnMatrixChanged from
                    // downloading it again.
                    imageFound = true;
                }
                else
                {
                    imgName = AdministradorComun.Instance.urlImagenMEDIUM + imgName;
                }

                ImagesUtilities.DisplayImage(view, imgName, 250, Resource.Drawable.no_disponible, _product.Vista.EndsWith("pm.jpg"), null);

                view.SetBackgroundColor(Color.White);

                return view;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Android.Util.Log.Error("ZALVAZO", e.Message);
                // On failure an empty view is returned, so the fragment still has a view to
                // attach.
                return new View(Application.Context);
            }
        }

        bool reachable;
        bool imageFound;
        bool loaded;
        /// <summary>
        /// At scale 1 or below, LockPager(true) and LockZoom(false) are called and the image matrix
        /// is recomputed. When zoomed in, the opposite locks are set and the large image is fetched
        /// once, unless it was already cached.
        /// </summary>
        public void OnMatrixChanged(RectF rect)
        {
            float currentScale = view.GetScale();

            if (currentScale <= 1f)
            {
                _fragment?.LockPager(true);
                _fragment?.LockZoom(false);
                view.recomputeImgMatrix();
            }
            else{
                _fragment?.LockPager(false);
                _fragment?.LockZoom(true);
                if (!imageFound && !loaded)
                {
                    ImageHighResolution(view);
                }

            }
        }

        public override void OnSaveInstanceState(Bundle saveInstance)
        {
            base.OnSaveInstanceState(saveInstance);
            // PreserveReferencesHandling.Objects writes $id and $ref markers, so objects shared
            // inside the product are saved once.
            saveInstance.PutString("producto", JsonConvert.SerializeObject(_product, new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects }));
        }

        /// <summary>
        /// loaded is set before the connectivity check, so a device that is offline at the first
        /// zoom never retries. A "pm.jpg" name is loaded by a relative path, and any other name
        /// from the large-image base URL.
        /// </summary>
        protected async void ImageHighResolution(ImageView view)
        {
            loaded = true;
            reachable = ValidateConexionInternet.internet;
            if (reachable)
            {
                string imgName = string.Empty;
                if (_product.Vista.EndsWith("pm.jpg"))
                {
                    imgName = "/" + _product.Vista;
                }
                else
                {
                    imgName = AdministradorComun.Instance.urlImagenLARGE + _product.Vista.Substring(1, _product.Vista.Length - 1);
                }
                ImagesUtilities.DisplayImage(view, imgName, 250, Resource.Drawable.no_disponible, _product.Vista.EndsWith("pm.jpg"),new ImagesUtilities.LoadListener(_progressbar));
            }
        }
    }

}
