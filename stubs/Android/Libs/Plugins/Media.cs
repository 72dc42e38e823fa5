// Stand-in for Plugin.Media (CrossMedia): the camera and the gallery give the device's picture (Android.Provider.MediaStore.DevicePicture).
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight,
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
        public int CustomPhotoSize { get; set; } = 100;
        public int? MaxWidthHeight { get; set; }
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path, string albumPath = null)
        {
            Path = path;
            AlbumPath = albumPath;
        }

        public string Path { get; }
        public string AlbumPath { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public class MediaImplementation : IMedia
    {
        /// <summary>
        /// This is always true here, whereas the plugin reports whether the device has a camera.
        /// </summary>
        public bool IsCameraAvailable => true;

        /// <summary>The user picks the device's picture from the gallery; the app gets a copy in its cache (null if cancelled).</summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            // options is ignored here, so the copy keeps the picture's full size and quality. The
            // plugin resizes and recompresses the picture according to PhotoSize and
            // CompressionQuality.
            var foto = Android.Provider.MediaStore.DevicePicture;
            if (string.IsNullOrEmpty(foto) || !File.Exists(foto))
            {
                return Task.FromResult<MediaFile>(null);
            }
            var carpeta = Path.Combine(Application.Context.CacheDir.AbsolutePath, "Pictures", "temp");
            Directory.CreateDirectory(carpeta);
            var copia = Path.Combine(carpeta, Path.GetFileNameWithoutExtension(foto) + "_" + Guid.NewGuid().ToString("N").Substring(0, 8) + Path.GetExtension(foto));
            File.Copy(foto, copia);
            return Task.FromResult(new MediaFile(copia, foto));
        }

        /// <summary>The camera takes the device's picture, saved as Directory/Name in the app's external Pictures folder.</summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var foto = Android.Provider.MediaStore.DevicePicture;
            if (string.IsNullOrEmpty(foto) || !File.Exists(foto))
            {
                return Task.FromResult<MediaFile>(null);
            }
            var carpeta = Path.Combine(Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures).AbsolutePath, options?.Directory ?? "");
            Directory.CreateDirectory(carpeta);
            var nombre = string.IsNullOrEmpty(options?.Name) ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg" : options.Name;
            var destino = Path.Combine(carpeta, nombre);
            for (int i = 1; File.Exists(destino); i++)
            {
                destino = Path.Combine(carpeta, Path.GetFileNameWithoutExtension(nombre) + "_" + i + Path.GetExtension(nombre));
            }
            File.Copy(foto, destino);
            return Task.FromResult(new MediaFile(destino, destino));
        }

        /// <summary>Whether the image at filePath would be resized for these options: only when it is larger than they allow.
        /// The stand-in's bitmaps carry no pixels, so the file itself is left as it is.</summary>
        public Task<bool> ResizeAsync(string filePath, PickMediaOptions mediaOptions, Android.Media.ExifInterface exif)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath) || mediaOptions == null || mediaOptions.PhotoSize == PhotoSize.Full)
            {
                return Task.FromResult(false);
            }
            var o = new Android.Graphics.BitmapFactory.Options { InJustDecodeBounds = true };
            Android.Graphics.BitmapFactory.DecodeFile(filePath, o);
            int lado = Math.Max(o.OutWidth, o.OutHeight);
            // Small, Medium, Large and Custom always give false here, though the plugin shrinks
            // the image by a percentage for each of them.
            return Task.FromResult(mediaOptions.PhotoSize == PhotoSize.MaxWidthHeight && mediaOptions.MaxWidthHeight.HasValue && lado > mediaOptions.MaxWidthHeight.Value);
        }
    }

    public static class CrossMedia
    {
        private static readonly Lazy<IMedia> implementacion = new Lazy<IMedia>(() => new MediaImplementation());

        public static IMedia Current => implementacion.Value;
    }
}
