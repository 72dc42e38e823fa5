/*
 * Shares a text message, optionally with an image downloaded from a URL, through the Android share
 * chooser started from the given CatalogoActivity. When an image is requested, API 30 and later
 * download the bytes first, insert a share.jpg entry into MediaStore under
 * Pictures/ZalvazoCompartir, write the bytes through the content resolver and then look up that
 * row's file path. Older versions download straight into a ZalvazoCompartir folder on external
 * storage. The send intent starts only once that file exists with content, or at once for a
 * text-only share, and failures are logged and reported through an error dialog on
 * ZalvazoApp.ActividadActual.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using Java.Lang;
using Java.Util;
using Environment = Android.OS.Environment;
using File = Java.IO.File;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;

namespace CyvoMex
{
    public class CompartirEnRedesSociales
    {
        string contenido;
        string tituloCompartir;
        bool compartirImagen;
        string urlDescargaImagen;
        /// <summary>
        /// Supplies the ContentResolver on API 30 and later and starts the chooser; the constructor
        /// defaults it to null, yet every path that reaches MediaStore or the chooser dereferences
        /// it.
        /// </summary>
        CatalogoActivity actividad;

        public CompartirEnRedesSociales(string contenido, string tituloCompartir, bool compartirImagen = false, string urlDescargaImagen = null, CatalogoActivity actividad = null)
        {
            this.contenido = contenido;
            this.tituloCompartir = tituloCompartir;
            this.compartirImagen = compartirImagen;
            this.urlDescargaImagen = urlDescargaImagen;
            this.actividad = actividad;
        }

        /// <summary>
        /// Runs in three stages: prepare the image file if one is requested, check it, then build
        /// and start the send intent. Any exception from the first two stages, including a faulted
        /// download task rethrown by await, lands in the outer catch.
        /// </summary>
        public async Task CompartirImagen()
        {
            string path = null;
            string uriPath = string.Empty;

            try
            {
                // Both the flag and a non-empty URL are needed; with the flag set but no URL, no
                // file is prepared, so the existence check below fails and nothing is shown.
                if (compartirImagen == true && !string.IsNullOrEmpty(urlDescargaImagen))
                {
                    //Se crea el directorio para guardar las imagenes
                    path = Environment.ExternalStorageDirectory.AbsolutePath + "/ZalvazoCompartir";
                    File myDir = new File(path);
                    myDir.Mkdir();


                    if((int)Android.OS.Build.VERSION.SdkInt >= 30)
                    {
                        // The blocking download runs on the thread pool; DescargarImagen returns
                        // null on any error, and a null or empty result ends the method without a
                        // dialog.
                        var bytes = await Task.Run(() => DescargarImagen(urlDescargaImagen));
                        if(bytes == null || bytes.Length == 0)
                        {
                            return;
                        }
                        var size = bytes.Length;

                        // DirectoryPictures is a folder name rather than an absolute path, so
                        // RelativePath places the entry under Pictures/ZalvazoCompartir in shared
                        // storage.
                        path = Android.OS.Environment.DirectoryPictures+"/ZalvazoCompartir";                        
                        ContentValues values = new ContentValues();
                        var resolver = actividad.ContentResolver;

                        values.Put(MediaStore.MediaColumns.DisplayName, "share.jpg");
                        values.Put(MediaStore.MediaColumns.MimeType, "image/jpeg");
                        values.Put(MediaStore.MediaColumns.Size, size);
                        values.Put(MediaStore.MediaColumns.RelativePath, path);                         

                        // Insert creates the MediaStore row and returns its content URI, which the
                        // bytes are then written through.
                        var uri = resolver.Insert(MediaStore.Images.Media.ExternalContentUri, values);

                        using (var stream = resolver.OpenOutputStream(uri))
                        {

                            await stream.WriteAsync(bytes, 0, bytes.Length);
                            stream.Close();
                            stream.Dispose();
                        }

                        uriPath = GetPathFromURI(uri, resolver).Result;

                    }
                    else
                    {
                        //Se crea el documento en blanco para la imagen
                        File directorio = new File(path);
                        File file = new File(directorio, ".nomedia");
                        file.CreateNewFile();

                        //Se realiza la descarga
                        await DownloadImagen(urlDescargaImagen, "share.jpg", path);

                        // Here path is still the absolute external-storage folder, so this gives
                        // <external root>/ZalvazoCompartir/share.jpg.
                        uriPath = path + "/share.jpg";
                    }
                }

                // FileExists is always evaluated first; for a text-only share uriPath is empty, so
                // it returns false and the second operand lets the share go ahead. With an image,
                // a missing or empty file skips the chooser without any dialog.
                if (FileExists(uriPath) || compartirImagen == false)
                {
                


                //Si el archivo existe se abrirá la pantalla para compartir la información y la imagen.
                Uri uriCompartir = null;
                if (compartirImagen)
                    uriCompartir = Uri.Parse("file://" + uriPath);

                //Definimos la accion de compartir
                Intent shareIntent = new Intent();
                shareIntent.SetAction(Intent.ActionSend);
                shareIntent.SetFlags(ActivityFlags.ClearTop);
                shareIntent.SetFlags(ActivityFlags.NewTask);
                if (compartirImagen)
                    shareIntent.SetType("image/jpg");
                else
                    shareIntent.SetType("text/plain");

                // A failure to start the chooser is reported here and leaves the prepared image in
                // place, unlike the outer handler.
                try
                {
                    shareIntent.PutExtra(Intent.ExtraText, contenido);
                    if (compartirImagen)
                        shareIntent.PutExtra(Intent.ExtraStream, uriCompartir);

                    actividad.StartActivity((Intent.CreateChooser(shareIntent, tituloCompartir)));
                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine("Error en CompartirEnRedesSociales -> CompartirImagen: " + e.Message);

                    string MensajeError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.MensajeErrorCapturaCompartir);
                    string Titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.IDS_ERROR_TITLE);
                    (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(MensajeError, Titulo, null);
                }
                }

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("Error en CompartirEnRedesSociales -> CompartirImagen: " + e.Message);

                string MensajeError = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.MensajeErrorCapturaCompartir);
                string Titulo = ZalvazoApp.ActividadActual.Resources.GetString(Resource.String.IDS_ERROR_TITLE);
                (ZalvazoApp.ActividadActual as CatalogoActivity).MostrarDialogoSoloAceptar(MensajeError, Titulo, null);

                // path is only assigned when an image was requested, so a text-only failure skips
                // the file cleanup.
                if (!string.IsNullOrEmpty(path))
                {
                    File file = new File(path + "/share.jpg");
                    if (file.Exists())
                    {
                        file.Delete();
                    }
                }
            }
           
        }


        /// <summary>
        /// Returns true only for an existing, non-empty file named by an absolute path; an empty
        /// string, for example, fails the existence test and yields false.
        /// </summary>
        public bool FileExists(string filename)
        {
            File f = new File(filename);
            long l = f.Length();
            if (f == null || !f.Exists() || f.Length() == 0 || !f.IsAbsolute)
            {
                return false;
            }
           
            return true;
        }

        /// <summary>
        /// Se descarga la imagen desde un hilo paralelo
        /// </summary>
        public Task DownloadImagen(string Url, string Nombre, string PathFin)
        {
            // The returned task wraps both download and write; only Java exceptions are caught and
            // printed, so .NET errors such as a WebException fault the task and are rethrown at
            // the caller's await.
            return Task.Run(() =>
            {
                try
                {
                    WebClient client = new WebClient();
                    System.Uri uri = new System.Uri(Url);
                    byte[] bytes = client.DownloadData(uri);

                    // Write the bytes to a file
                    string filename = Nombre;
                    string pathFinal = Path.Combine(PathFin, filename);
                    System.IO.File.WriteAllBytes(pathFinal, bytes);
                }
                catch(Java.Lang.Exception e)
                {
                    e.PrintStackTrace();
                }
            });
        }
        /// <summary>
        /// Synchronous download used on API 30 and later: returns the bytes, or null after logging
        /// when any exception occurs.
        /// </summary>
        public byte[] DescargarImagen(string Url)
        {
            try
            {
                WebClient client = new WebClient();
                System.Uri uri = new System.Uri(Url);
                byte[] bytes = client.DownloadData(uri);
                

                return bytes;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("Error en CompartirEnRedesSociales -> DescargarImagen: "+e.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the single _data column of the inserted MediaStore row and wraps its value in a
        /// completed task; GetColumnIndexOrThrow throws when the column is absent, and that
        /// exception reaches CompartirImagen's outer catch.
        /// </summary>
        private Task<string> GetPathFromURI(Uri contentUri, ContentResolver contentResolver)
        {
            List<string> projection = new List<string>();
            projection.Add("_data");
            var array = projection.ToArray();
            Android.Database.ICursor cursor = contentResolver.Query(contentUri, array, null, null, null);
            int column_index = cursor .GetColumnIndexOrThrow("_data");
            cursor.MoveToFirst();
            string path = cursor.GetString(column_index);
            cursor.Close();
            cursor.Dispose();
            return Task.FromResult(path);
        }

    }
}
