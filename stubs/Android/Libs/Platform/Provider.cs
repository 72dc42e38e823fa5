// Stand-in for Android.Provider (MediaStore, ContactsContract, Settings, DocumentsContract); the device sets DevicePicture, its data folder holds the contacts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Database;

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        internal const string Autoridad = "media";

        /// <summary>Path of the picture the device's camera takes and its gallery offers (null: the user cancels).</summary>
        public static string DevicePicture { get; set; }

        public static class MediaColumns
        {
            public const string Data = "_data";
            public const string DisplayName = "_display_name";
            public const string MimeType = "mime_type";
            public const string RelativePath = "relative_path";
            public const string Size = "_size";
        }

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");

                public static class InterfaceConsts
                {
                    public const string Id = "_id";
                    public const string Data = "_data";
                }
            }
        }

        public static class Video
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/video/media");
            }
        }

        public static class Audio
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/audio/media");
            }
        }

        /// <summary>The media provider: the device's picture is image 1 of the external volume.</summary>
        internal static ICursor Consultar(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var filas = new List<object[]>();
            var foto = DevicePicture;
            if (!string.IsNullOrEmpty(foto) && File.Exists(foto) && uri.ToString().StartsWith("content://media/external/images/media", StringComparison.Ordinal))
            {
                // The one row's mime type is always image/jpeg, whatever the file, and sortOrder
                // is ignored. Android's media provider gives each item its own type and sorts as
                // asked.
                filas.Add(new object[] { "1", foto, Path.GetFileName(foto), "image/jpeg", new FileInfo(foto).Length });
            }
            var columnas = new[] { Images.Media.InterfaceConsts.Id, MediaColumns.Data, MediaColumns.DisplayName, MediaColumns.MimeType, MediaColumns.Size };
            var id = uri.ToString().Split('/').Last();
            return Contenido.Filtrar(columnas, filas, projection, selection, selectionArgs, long.TryParse(id, out _) ? id : null);
        }

        internal static Stream Abrir(Android.Net.Uri uri)
        {
            var cursor = Consultar(uri, new[] { MediaColumns.Data }, null, null, null);
            if (!cursor.MoveToFirst())
            {
                throw new FileNotFoundException("No such media: " + uri);
            }
            return File.OpenRead(cursor.GetString(0));
        }
    }

    public static class ContactsContract
    {
        internal const string Autoridad = "com.android.contacts";

        public static class Contacts
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/contacts");

            public static class InterfaceConsts
            {
                public const string Id = "_id";
                public const string DisplayName = "display_name";
                public const string HasPhoneNumber = "has_phone_number";
                public const string PhotoUri = "photo_uri";
            }
        }

        public static class CommonDataKinds
        {
            public static class Phone
            {
                public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/data/phones");

                public static class InterfaceConsts
                {
                    public const string ContactId = "contact_id";
                    public const string DisplayName = "display_name";
                }
            }

            public static class Email
            {
                public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/data/emails");

                public static class InterfaceConsts
                {
                    public const string ContactId = "contact_id";
                    public const string DisplayName = "display_name";
                }
            }
        }

        /// <summary>The contacts provider over the phone's address book, the file contacts in the device's data folder (a contact a line:
        /// name;phone;email, either may be empty): contacts (ids from 1), their phones and emails (value in data1).</summary>
        internal static ICursor Consultar(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var archivo = Path.Combine(Android.Content.Context.DataFolder, "contacts");
            var contactos = (File.Exists(archivo) ? File.ReadAllLines(archivo) : new string[0]).Where(l => l.Trim().Length > 0)
                .Select(l => l.Split(';')).Select(c => new { DisplayName = c[0].Trim(), Phone = c.ElementAtOrDefault(1)?.Trim(), Email = c.ElementAtOrDefault(2)?.Trim() }).ToArray();
            var ruta = uri.ToString();
            var filas = new List<object[]>();
            string[] columnas;
            if (ruta.StartsWith(CommonDataKinds.Phone.ContentUri.ToString(), StringComparison.Ordinal) || ruta.StartsWith(CommonDataKinds.Email.ContentUri.ToString(), StringComparison.Ordinal))
            {
                bool telefonos = ruta.Contains("/phones");
                columnas = new[] { "_id", "contact_id", "display_name", "data1" };
                for (int i = 0; i < contactos.Length; i++)
                {
                    var valor = telefonos ? contactos[i].Phone : contactos[i].Email;
                    if (!string.IsNullOrEmpty(valor))
                    {
                        filas.Add(new object[] { (i + 1).ToString(), (i + 1).ToString(), contactos[i].DisplayName, valor });
                    }
                }
            }
            else
            {
                columnas = new[] { "_id", "display_name", "has_phone_number", "photo_uri" };
                for (int i = 0; i < contactos.Length; i++)
                {
                    filas.Add(new object[] { (i + 1).ToString(), contactos[i].DisplayName, string.IsNullOrEmpty(contactos[i].Phone) ? "0" : "1", null });
                }
            }
            // Only the first word of sortOrder is used, so DESC or a second sort key has no
            // effect. Android's provider takes a full SQL ORDER BY clause.
            if (!string.IsNullOrEmpty(sortOrder) && Array.IndexOf(columnas, sortOrder.Split(' ')[0]) is int c && c >= 0)
            {
                filas = filas.OrderBy(f => f[c]?.ToString(), StringComparer.CurrentCultureIgnoreCase).ToList();
            }
            return Contenido.Filtrar(columnas, filas, projection, selection, selectionArgs, null);
        }
    }

    /// <summary>Selection and projection over a provider's rows; selection is "col=?" or "col = ? ".</summary>
    internal static class Contenido
    {
        public static ICursor Filtrar(string[] columnas, List<object[]> filas, string[] projection, string selection, string[] selectionArgs, string id)
        {
            IEnumerable<object[]> resultado = filas;
            if (id != null)
            {
                resultado = resultado.Where(f => f[0]?.ToString() == id);
            }
            // Only a single column=value test is understood, and only selectionArgs[0] is used.
            // AND, LIKE or any other operator makes the column lookup fail and gives no rows,
            // whereas Android's providers take a full SQL WHERE clause.
            if (!string.IsNullOrWhiteSpace(selection))
            {
                var partes = selection.Split('=');
                int c = Array.IndexOf(columnas, partes[0].Trim());
                var valor = partes.Length > 1 && partes[1].Trim() == "?" && selectionArgs?.Length > 0 ? selectionArgs[0] : partes.Length > 1 ? partes[1].Trim().Trim('\'') : null;
                resultado = c < 0 ? Enumerable.Empty<object[]>() : resultado.Where(f => f[c]?.ToString() == valor);
            }
            var salida = projection ?? columnas;
            var indices = salida.Select(p => Array.IndexOf(columnas, p)).ToArray();
            var cursor = new MatrixCursor(salida);
            foreach (var f in resultado)
            {
                cursor.AddRow(indices.Select(i => i < 0 ? null : f[i]).ToArray());
            }
            return cursor;
        }
    }

    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>Secure settings; android_id is made once per device and kept in the data folder.</summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                // Every setting other than android_id gives null here, whereas Android returns the
                // stored value of any secure setting.
                if (name != AndroidId)
                {
                    return null;
                }
                var archivo = Path.Combine(Android.Content.Context.DataFolder, "system", "android_id");
                lock (typeof(Secure))
                {
                    if (!File.Exists(archivo))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(archivo));
                        File.WriteAllText(archivo, Guid.NewGuid().ToString("N").Substring(0, 16));
                    }
                    return File.ReadAllText(archivo).Trim();
                }
            }
        }
    }

    public static class DocumentsContract
    {
        /// <summary>
        /// Here any content URI whose text contains /document/ counts as a document URI. Android
        /// also requires the URI's authority to belong to a documents provider.
        /// </summary>
        public static bool IsDocumentUri(Android.Content.Context context, Android.Net.Uri uri) =>
            uri != null && uri.ToString().StartsWith("content://", StringComparison.Ordinal) && uri.ToString().Contains("/document/");

        public static string GetDocumentId(Android.Net.Uri uri)
        {
            var s = uri.ToString();
            int i = s.IndexOf("/document/", StringComparison.Ordinal);
            if (i < 0)
            {
                throw new ArgumentException("Invalid URI: " + s);
            }
            return Uri.UnescapeDataString(s.Substring(i + 10).Split('/', '?')[0]);
        }
    }
}
