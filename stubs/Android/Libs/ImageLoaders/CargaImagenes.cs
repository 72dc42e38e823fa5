// Shared engine of the image loader stand-ins (UIL, Glide): drawable://, file:// and http(s) URIs through the proxy, a disk cache, UI-thread callbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Widget;

namespace Com.Nostra13.Universalimageloader.Core
{
    internal sealed class PeticionImagen
    {
        public string Uri;
        public ImageView Vista;
        public int EnCarga;
        public int EnFallo;
        public bool CacheDisco = true;
        public bool CacheMemoria;
        public string CarpetaCache;
        public Dictionary<string, Bitmap> Memoria;
        public Action Iniciada;
        public Action<Bitmap> Completada;
        public Action<string> Fallida;
        public Action Cancelada;
    }

    internal static class CargaImagenes
    {
        private static readonly ConditionalWeakTable<ImageView, string> ultimaPorVista = new ConditionalWeakTable<ImageView, string>();

        // Java's String.hashCode, the loader's default cache file name.
        internal static string NombreEnCache(string uri)
        {
            int h = 0;
            foreach (char c in uri)
            {
                h = unchecked(31 * h + c);
            }
            return h.ToString();
        }

        internal static string CarpetaDatos => Android.Content.Context.DataFolder;

        public static void Cargar(PeticionImagen p)
        {
            if (p.Vista != null)
            {
                ultimaPorVista.Remove(p.Vista);
                ultimaPorVista.Add(p.Vista, p.Uri ?? "");
            }
            if (string.IsNullOrEmpty(p.Uri))
            {
                p.Iniciada?.Invoke();
                Fallar(p, "URI is empty");
                return;
            }
            Bitmap enMemoria = null;
            if (p.CacheMemoria && p.Memoria != null)
            {
                lock (p.Memoria)
                {
                    p.Memoria.TryGetValue(p.Uri, out enMemoria);
                }
            }
            if (enMemoria != null)
            {
                // On a memory-cache hit the view is given the request's URI through SetImageURI
                // rather than the cached bitmap, unlike Universal Image Loader, which sets the
                // bitmap itself on the view.
                p.Vista?.SetImageURI(Android.Net.Uri.Parse(p.Uri));
                p.Completada?.Invoke(enMemoria);
                return;
            }
            if (p.Vista != null && p.EnCarga != 0)
            {
                p.Vista.SetImageResource(p.EnCarga);
            }
            p.Iniciada?.Invoke();
            var contexto = SynchronizationContext.Current;
            contexto?.OperationStarted();
            Task.Run(() => Obtener(p)).ContinueWith(t =>
            {
                void Terminar()
                {
                    try
                    {
                        Entregar(p, t.Exception == null ? t.Result : null, t.Exception?.InnerException?.Message);
                    }
                    finally
                    {
                        contexto?.OperationCompleted();
                    }
                }
                if (contexto != null)
                {
                    contexto.Post(_ => Terminar(), null);
                }
                else
                {
                    Terminar();
                }
            });
        }

        private static Bitmap Obtener(PeticionImagen p)
        {
            var uri = p.Uri;
            if (uri.StartsWith("drawable://", StringComparison.Ordinal))
            {
                return BitmapFactory.DecodeResource(null, int.Parse(uri.Substring(11))) ?? throw new IOException("Resource not found: " + uri);
            }
            if (uri.StartsWith("file://", StringComparison.Ordinal) || uri.StartsWith("/", StringComparison.Ordinal))
            {
                var ruta = uri.StartsWith("file://", StringComparison.Ordinal) ? Uri.UnescapeDataString(uri.Substring(7)) : uri;
                if (!File.Exists(ruta))
                {
                    throw new FileNotFoundException(ruta);
                }
                return Decodificar(File.ReadAllBytes(ruta), uri);
            }
            if (!uri.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !uri.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("UIL doesn't support scheme(protocol) by default [" + uri + "]");
            }
            var archivo = System.IO.Path.Combine(p.CarpetaCache, NombreEnCache(uri));
            if (p.CacheDisco && File.Exists(archivo))
            {
                return Decodificar(File.ReadAllBytes(archivo), uri);
            }
            var peticion = (HttpWebRequest)WebRequest.Create(uri);
            // Both the response and the read timeout are 5 seconds here, whereas Universal Image
            // Loader's default downloader waits 20 seconds on reads.
            peticion.Timeout = 5000;
            peticion.ReadWriteTimeout = 5000;
            byte[] datos;
            using (var respuesta = peticion.GetResponse())
            using (var flujo = respuesta.GetResponseStream())
            using (var ms = new MemoryStream())
            {
                flujo.CopyTo(ms);
                datos = ms.ToArray();
            }
            var bitmap = Decodificar(datos, uri);
            if (p.CacheDisco)
            {
                Directory.CreateDirectory(p.CarpetaCache);
                File.WriteAllBytes(archivo, datos);
            }
            return bitmap;
        }

        private static Bitmap Decodificar(byte[] datos, string uri) =>
            BitmapFactory.DecodeByteArray(datos, 0, datos.Length) ?? throw new InvalidDataException("Image can't be decoded [" + uri + "]");

        private static void Entregar(PeticionImagen p, Bitmap bitmap, string error)
        {
            if (p.Vista != null && (!ultimaPorVista.TryGetValue(p.Vista, out var ultima) || ultima != p.Uri))
            {
                p.Cancelada?.Invoke();
                return;
            }
            if (bitmap == null)
            {
                Fallar(p, error);
                return;
            }
            if (p.CacheMemoria && p.Memoria != null)
            {
                lock (p.Memoria)
                {
                    p.Memoria[p.Uri] = bitmap;
                }
            }
            p.Vista?.SetImageURI(Android.Net.Uri.Parse(p.Uri));
            p.Completada?.Invoke(bitmap);
        }

        private static void Fallar(PeticionImagen p, string error)
        {
            if (p.Vista != null && p.EnFallo != 0)
            {
                p.Vista.SetImageResource(p.EnFallo);
            }
            p.Fallida?.Invoke(error);
        }
    }
}
