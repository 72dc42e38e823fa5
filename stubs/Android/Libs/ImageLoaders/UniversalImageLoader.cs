// Stand-in for Universal Image Loader (Com.Nostra13.Universalimageloader): ImageLoader.DisplayImage with options, listeners and caches.
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Cache.Disc;
using Com.Nostra13.Universalimageloader.Cache.Memory;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Com.Nostra13.Universalimageloader.Core.Display;
using Com.Nostra13.Universalimageloader.Core.Listener;

namespace Com.Nostra13.Universalimageloader.Cache.Disc
{
    public interface IDiskCache
    {
        Java.IO.File Directory { get; }
        Java.IO.File Get(string imageUri);
        bool Remove(string imageUri);
    }

    internal sealed class CacheEnDisco : Java.Lang.Object, IDiskCache
    {
        public CacheEnDisco(string carpeta)
        {
            Directory = new Java.IO.File(carpeta);
        }

        public Java.IO.File Directory { get; }

        public Java.IO.File Get(string imageUri) => new Java.IO.File(Directory, Core.CargaImagenes.NombreEnCache(imageUri));

        public bool Remove(string imageUri) => Get(imageUri).Delete();
    }
}

namespace Com.Nostra13.Universalimageloader.Cache.Memory
{
    public interface IMemoryCache
    {
        Bitmap Remove(string key);
    }

    internal sealed class CacheEnMemoria : Java.Lang.Object, IMemoryCache
    {
        public readonly Dictionary<string, Bitmap> Mapa = new Dictionary<string, Bitmap>();

        public Bitmap Remove(string key)
        {
            lock (Mapa)
            {
                if (Mapa.TryGetValue(key, out var b))
                {
                    Mapa.Remove(key);
                }
                return b;
            }
        }
    }
}

namespace Com.Nostra13.Universalimageloader.Core.Assist
{
    public sealed class ImageScaleType : Java.Lang.Object
    {
        private ImageScaleType(string nombre)
        {
            Name = nombre;
        }

        public static readonly ImageScaleType None = new ImageScaleType("NONE");
        public static readonly ImageScaleType Exactly = new ImageScaleType("EXACTLY");

        public string Name { get; }
    }

    public class FailReason : Java.Lang.Object
    {
        public FailReason(string type, string cause)
        {
            Type = type;
            Cause = cause;
        }

        public string Type { get; }
        public string Cause { get; }

        public override string ToString() => Type + ": " + Cause;
    }
}

namespace Com.Nostra13.Universalimageloader.Core.Display
{
    public interface IBitmapDisplayer
    {
    }

    public class FadeInBitmapDisplayer : Java.Lang.Object, IBitmapDisplayer
    {
        public FadeInBitmapDisplayer(int durationMillis)
        {
            DurationMillis = durationMillis;
        }

        public int DurationMillis { get; }
    }

    public class RoundedBitmapDisplayer : Java.Lang.Object, IBitmapDisplayer
    {
        public RoundedBitmapDisplayer(int cornerRadiusPixels)
        {
            CornerRadius = cornerRadiusPixels;
        }

        public int CornerRadius { get; }
    }
}

namespace Com.Nostra13.Universalimageloader.Core.Listener
{
    public interface IImageLoadingListener
    {
        void OnLoadingStarted(string imageUri, View view);
        void OnLoadingFailed(string imageUri, View view, FailReason failReason);
        void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage);
        void OnLoadingCancelled(string imageUri, View view);
    }

    public class SimpleImageLoadingListener : Java.Lang.Object, IImageLoadingListener
    {
        public virtual void OnLoadingStarted(string p0, View p1)
        {
        }

        public virtual void OnLoadingFailed(string p0, View p1, FailReason p2)
        {
        }

        public virtual void OnLoadingComplete(string p0, View p1, Bitmap p2)
        {
        }

        public virtual void OnLoadingCancelled(string p0, View p1)
        {
        }
    }
}

namespace Com.Nostra13.Universalimageloader.Core
{
    public class DisplayImageOptions : Java.Lang.Object
    {
        private DisplayImageOptions()
        {
        }

        public int ImageResOnLoading { get; private set; }
        public int ImageResOnFail { get; private set; }
        public bool IsCacheInMemory { get; private set; }
        public bool IsCacheOnDisk { get; private set; }
        public bool IsConsiderExifParams { get; private set; }
        public Assist.ImageScaleType ScaleType { get; private set; } = Assist.ImageScaleType.None;
        public Bitmap.Config Config { get; private set; } = Bitmap.Config.Argb8888;
        /// <summary>
        /// The displayer, scale type, bitmap config and EXIF flag are only stored; DisplayImage
        /// never passes them on, whereas the library applies them when decoding and showing the
        /// image.
        /// </summary>
        public IBitmapDisplayer Displayer { get; private set; }

        internal static readonly DisplayImageOptions Simple = new DisplayImageOptions();

        public class Builder : Java.Lang.Object
        {
            private readonly DisplayImageOptions o = new DisplayImageOptions();

            public Builder ShowImageOnLoading(int imageRes)
            {
                o.ImageResOnLoading = imageRes;
                return this;
            }

            public Builder ShowImageOnFail(int imageRes)
            {
                o.ImageResOnFail = imageRes;
                return this;
            }

            public Builder CacheInMemory(bool cacheInMemory)
            {
                o.IsCacheInMemory = cacheInMemory;
                return this;
            }

            public Builder CacheOnDisk(bool cacheOnDisk)
            {
                o.IsCacheOnDisk = cacheOnDisk;
                return this;
            }

            public Builder ConsiderExifParams(bool considerExifParams)
            {
                o.IsConsiderExifParams = considerExifParams;
                return this;
            }

            public Builder ImageScaleType(Assist.ImageScaleType imageScaleType)
            {
                o.ScaleType = imageScaleType;
                return this;
            }

            public Builder BitmapConfig(Bitmap.Config bitmapConfig)
            {
                o.Config = bitmapConfig;
                return this;
            }

            public Builder Displayer(IBitmapDisplayer displayer)
            {
                o.Displayer = displayer;
                return this;
            }

            /// <summary>
            /// Build hands out the builder's own object, so later builder calls still change
            /// options already built, unlike the library's Builder, which creates a new
            /// DisplayImageOptions on each build.
            /// </summary>
            public DisplayImageOptions Build() => o;
        }
    }

    public class ImageLoader : Java.Lang.Object
    {
        private readonly CacheEnMemoria memoria = new CacheEnMemoria();

        private ImageLoader()
        {
            DiskCache = new CacheEnDisco(Path.Combine(CargaImagenes.CarpetaDatos, "cache", "uil-images"));
        }

        /// <summary>
        /// The instance is ready without Init here, whereas the library throws
        /// IllegalStateException from DisplayImage until the loader has been initialised with a
        /// configuration.
        /// </summary>
        public static ImageLoader Instance { get; } = new ImageLoader();

        public IDiskCache DiskCache { get; }
        public IMemoryCache MemoryCache => memoria;

        public void DisplayImage(string uri, ImageView imageView) => DisplayImage(uri, imageView, null, null);

        public void DisplayImage(string uri, ImageView imageView, DisplayImageOptions options, IImageLoadingListener listener)
        {
            var o = options ?? DisplayImageOptions.Simple;
            CargaImagenes.Cargar(new PeticionImagen
            {
                Uri = uri,
                Vista = imageView,
                EnCarga = o.ImageResOnLoading,
                EnFallo = o.ImageResOnFail,
                CacheDisco = o.IsCacheOnDisk,
                CacheMemoria = o.IsCacheInMemory,
                CarpetaCache = DiskCache.Directory.Path,
                Memoria = memoria.Mapa,
                Iniciada = () => listener?.OnLoadingStarted(uri, imageView),
                Completada = b => listener?.OnLoadingComplete(uri, imageView, b),
                Fallida = e => listener?.OnLoadingFailed(uri, imageView, new FailReason(e != null && e.Contains("decoded") ? "DECODING_ERROR" : "IO_ERROR", e)),
                Cancelada = () => listener?.OnLoadingCancelled(uri, imageView),
            });
        }
    }
}

namespace Com.Nostra13.Universalimageloader.Utils
{
    public static class DiskCacheUtils
    {
        public static Java.IO.File FindInCache(string imageUri, IDiskCache diskCache)
        {
            var archivo = diskCache.Get(imageUri);
            return archivo != null && archivo.Exists() ? archivo : null;
        }

        public static bool RemoveFromCache(string imageUri, IDiskCache diskCache) => diskCache.Remove(imageUri);
    }

    public static class MemoryCacheUtils
    {
        public static void RemoveFromCache(string imageUri, IMemoryCache memoryCache)
        {
            memoryCache.Remove(imageUri);
        }
    }
}
