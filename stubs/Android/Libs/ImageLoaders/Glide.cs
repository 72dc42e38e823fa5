// Stand-in for Glide (Com.Bumptech.Glide): Glide.With(...).Load(url).Apply(options).Into(imageView), loaded by CargaImagenes.
using System.IO;
using Android.Widget;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Request;
using Com.Nostra13.Universalimageloader.Core;

namespace Com.Bumptech.Glide.Load.Engine
{
    public sealed class DiskCacheStrategy : Java.Lang.Object
    {
        private DiskCacheStrategy(bool guarda)
        {
            CachesData = guarda;
        }

        public static readonly DiskCacheStrategy None = new DiskCacheStrategy(false);
        public static readonly DiskCacheStrategy Automatic = new DiskCacheStrategy(true);

        public bool CachesData { get; }
    }
}

namespace Com.Bumptech.Glide.Request
{
    public class RequestOptions : Java.Lang.Object
    {
        public int PlaceholderId { get; private set; }
        public int ErrorId { get; private set; }
        public DiskCacheStrategy DiskCacheStrategy { get; private set; } = DiskCacheStrategy.Automatic;
        public string Transformation { get; private set; }

        public RequestOptions Placeholder(int resourceId)
        {
            PlaceholderId = resourceId;
            return this;
        }

        public RequestOptions Error(int resourceId)
        {
            ErrorId = resourceId;
            return this;
        }

        public RequestOptions InvokeDiskCacheStrategy(DiskCacheStrategy strategy)
        {
            DiskCacheStrategy = strategy;
            return this;
        }

        public RequestOptions FitCenter()
        {
            Transformation = "fitCenter";
            return this;
        }

        /// <summary>
        /// FitCenter and OptionalFitCenter record the same name, and Into never reads
        /// Transformation, so no scaling is applied here, unlike Glide, which transforms the image.
        /// </summary>
        public RequestOptions OptionalFitCenter()
        {
            Transformation = "fitCenter";
            return this;
        }

        public RequestOptions OptionalCenterInside()
        {
            Transformation = "centerInside";
            return this;
        }
    }
}

namespace Com.Bumptech.Glide
{
    public class Glide : Java.Lang.Object
    {
        /// <summary>
        /// The context is ignored here, whereas Glide ties each request to that context's
        /// lifecycle.
        /// </summary>
        public static RequestManager With(Android.Content.Context context) => new RequestManager();
    }

    public class RequestManager : Java.Lang.Object
    {
        internal RequestManager()
        {
        }

        public RequestBuilder Load(string @string) => new RequestBuilder(@string);
    }

    public class RequestBuilder : Java.Lang.Object
    {
        private readonly string modelo;
        private RequestOptions opciones = new RequestOptions();

        internal RequestBuilder(string modelo)
        {
            this.modelo = modelo;
        }

        public RequestBuilder Apply(RequestOptions options)
        {
            opciones = options ?? opciones;
            return this;
        }

        public void Into(ImageView view)
        {
            CargaImagenes.Cargar(new PeticionImagen
            {
                Uri = modelo,
                Vista = view,
                EnCarga = opciones.PlaceholderId,
                EnFallo = opciones.ErrorId,
                CacheDisco = opciones.DiskCacheStrategy.CachesData,
                CarpetaCache = Path.Combine(CargaImagenes.CarpetaDatos, "cache", "image_manager_disk_cache"),
            });
        }
    }
}

// Namespaces the app names in using directives only.

namespace Bumptech.Glide.Util
{
    public static class Util
    {
    }
}
