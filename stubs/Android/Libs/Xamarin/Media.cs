// Stand-in for Xamarin.Media (Xamarin.Mobile's MediaPicker and its picker activity); camera and gallery give Android.Provider.MediaStore.DevicePicture.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Media
{
    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile : IDisposable
    {
        internal MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public void Dispose()
        {
        }
    }

    public class MediaPicker
    {
        private readonly Context contexto;

        public MediaPicker(Context context)
        {
            contexto = context;
        }

        /// <summary>
        /// Always true here, whereas Xamarin.Mobile reports whether the device has a camera.
        /// </summary>
        public bool IsCameraAvailable => true;
        public bool PhotosSupported => true;

        public Intent GetPickPhotoUI()
        {
            var intent = new Intent(contexto, typeof(MediaPickerActivity));
            intent.PutExtra(MediaPickerActivity.ExtraAccion, Intent.ActionPick);
            return intent;
        }

        public Intent GetTakePhotoUI(StoreCameraMediaOptions options)
        {
            var carpeta = global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryPictures).AbsolutePath;
            var nombre = string.IsNullOrEmpty(options?.Name) ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg" : options.Name;
            var intent = new Intent(contexto, typeof(MediaPickerActivity));
            intent.PutExtra(MediaPickerActivity.ExtraAccion, global::Android.Provider.MediaStore.ActionImageCapture);
            intent.PutExtra(MediaPickerActivity.ExtraRuta, System.IO.Path.Combine(carpeta, options?.Directory ?? "", nombre));
            return intent;
        }
    }

    public static class MediaFileExtensions
    {
        public static Task<MediaFile> GetMediaFileExtraAsync(this Intent self, Context context)
        {
            var ruta = self?.GetStringExtra(MediaPickerActivity.ExtraRuta);
            if (string.IsNullOrEmpty(ruta))
            {
                throw new ArgumentException("Intent has no media file");
            }
            return Task.FromResult(new MediaFile(ruta));
        }
    }

    /// <summary>The picker's activity: takes the device's picture (copied to the requested path) or picks it, then finishes.</summary>
    [Activity]
    public class MediaPickerActivity : Activity
    {
        internal const string ExtraAccion = "action";
        internal const string ExtraRuta = "path";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // No camera or gallery app is launched, unlike Xamarin.Mobile. The result is the file
            // at MediaStore.DevicePicture, which a capture first copies to the requested path; if
            // that file is missing, the result is Canceled.
            var foto = global::Android.Provider.MediaStore.DevicePicture;
            if (string.IsNullOrEmpty(foto) || !File.Exists(foto))
            {
                SetResult(Result.Canceled);
            }
            else
            {
                var ruta = foto;
                if (Intent.GetStringExtra(ExtraAccion) == global::Android.Provider.MediaStore.ActionImageCapture)
                {
                    ruta = Intent.GetStringExtra(ExtraRuta);
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(ruta));
                    File.Copy(foto, ruta, true);
                }
                var datos = new Intent();
                datos.PutExtra(ExtraRuta, ruta);
                datos.SetData(global::Android.Net.Uri.Parse("file://" + ruta));
                SetResult(Result.Ok, datos);
            }
            Finish();
        }
    }
}
