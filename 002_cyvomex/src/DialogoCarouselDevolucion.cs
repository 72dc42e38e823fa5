/*
 * Lets the user attach up to five photos and a text description to one entry of a parent returns
 * list, shows the photos in a swipeable pager, and stores them back on the entry as Base64 JPEG
 * strings. On opening, any photos already saved on the entry's Defecto are decoded into bitmaps.
 * Imagenes and fragments are kept in step, so pager page i shows bitmap i. On API 24 and later,
 * new photos come straight from the media plugin; on older versions they arrive through
 * OnActivityResult, where the returned URI is turned into a file path by the static helpers at the
 * end. Saving first checks that there is at least one photo and some text, and closing with
 * unsaved edits asks for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using CyvoMex.Seguimiento.Compras.Adaptadores;
using CyvoMex.Seguimiento.Compras.Contenedores;
using Android.Graphics;
using NorvaTor.Core.BL.Cambios.Dto;
using AndroidX.ViewPager.Widget;
using Android.Content;
using Xamarin.Media;
using Plugin.Media;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using System.Linq;
using CyvoMex.Utilerias.Clases;
using ZalvazoAppCore.Domain;
using System.IO;
using Android.Provider;
using Newtonsoft.Json;
using Android.Net;
using Android.App;
using Plugin.Media.Abstractions;

namespace CyvoMex
{
    /// <summary>
    /// Edits the Defecto of the single entry at index position in the parent fragment's
    /// VentasPorPeriodo list.
    /// </summary>
    public class DialogoCarouselDevolucion : AndroidX.Fragment.App.DialogFragment
    {
        public const string TAG = "DialogoCarouselDevolucion";
        /// <summary>
        /// Request code passed to StartActivityForResult by the pre-API-24 gallery and camera paths
        /// and checked again in OnActivityResult, so only those results are handled here.
        /// </summary>
        public readonly int PickImageId = 1000;
        internal static DialogoCarouselDevolucion Instance { get; private set; }
        EditText txtDescripcion;
        Button btAgregarFoto;
        Button btRemoverFoto;
        Button btContinuar;
        Button btRegresar;
        ViewPager pager;
        LinearLayout _dotsLayout { get; set; }
        ViewPagerAdapter adapter;
        /// <summary>
        /// Host activity, or the app's current activity when the fragment has no Activity yet;
        /// catalogoActivity is the same object cast to CatalogoActivity and is null if the host is
        /// some other type.
        /// </summary>
        Activity Actividad;
        CatalogoActivity catalogoActivity;
        /// <summary>
        /// Index into FragmentDevoluciones.VentasPorPeriodo of the entry being edited; it is read
        /// when loading and written when saving.
        /// </summary>
        int position;
        private ChecarPermisos verificadorPermiso;

        /// <summary>
        /// URIs of photos added through OnActivityResult; the code only appends to this list.
        /// </summary>
        List<Android.Net.Uri> paths = new List<Android.Net.Uri>();
        /// <summary>
        /// Bitmaps in display order, parallel to fragments; the count drives the five-photo limit
        /// and the "at least one photo" check on save.
        /// </summary>
        List<Bitmap> Imagenes = new List<Bitmap>();
        /// <summary>
        /// Index of the last selected pager page, or -1 when no page has been selected since the
        /// list was rebuilt; eliminarImagen treats -1 as page 0.
        /// </summary>
        int imageSelected = -1;

        public DefectoDto Defecto { get; set; }

        /// <summary>
        /// One ImageViewDevolucion page per bitmap. The adapter is built over this same list
        /// instance, so adding to it and then calling NotifyDataSetChanged makes the new page
        /// appear.
        /// </summary>
        List<AndroidX.Fragment.App.Fragment> fragments = new List<AndroidX.Fragment.App.Fragment>();
        public FragmentDevoluciones FragmentDevoluciones { get; set; }
        /// <summary>
        /// Set when the description is typed in or a photo is added or removed; makes cerrarVentana
        /// ask before it discards the dialog.
        /// </summary>
        private bool isChanged { get; set; }

        /// <summary>
        /// Creates only the permission checker; position stays 0, and FragmentDevoluciones and
        /// Defecto stay null.
        /// </summary>
        public DialogoCarouselDevolucion()
        {
            verificadorPermiso = new ChecarPermisos();
        }

        /// <summary>
        /// Used to open the dialog for a given entry. Defecto starts empty and is replaced in
        /// OnCreateView if the entry already has one.
        /// </summary>
        public DialogoCarouselDevolucion(int position, FragmentDevoluciones fragmentDevoluciones)
        {
            this.position = position;
            FragmentDevoluciones = fragmentDevoluciones;
            Defecto = new DefectoDto();
            verificadorPermiso = new ChecarPermisos();
        }

        public override void OnCreate(Bundle savedState)
        {
            base.OnCreate(savedState);
            HasOptionsMenu = false;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var root = inflater.Inflate(Resource.Layout.fragment_detalle_carouselcompras, null);

            ((ZalvazoApp.ActividadActual as CatalogoActivity)).SetProgressVisibility(ViewStates.Visible);
            // Activity is null before the fragment is attached, so the app's current activity is
            // used instead.
            Actividad = Activity ?? ZalvazoApp.ActividadActual;
            catalogoActivity = Actividad as CatalogoActivity;
            // The adapter shares the fragments list by reference, which the later Add and
            // NotifyDataSetChanged calls depend on.
            adapter = new ViewPagerAdapter(ChildFragmentManager, fragments);

            txtDescripcion = root.FindViewById<EditText>(Resource.Id.txtDescripcionDevolucion);
            pager = root.FindViewById<ViewPager>(Resource.Id.PagerCarousel);
            btAgregarFoto = root.FindViewById<Button>(Resource.Id.btAgregarImagenADevolucion);
            btRemoverFoto = root.FindViewById<Button>(Resource.Id.btEliminarImagenADevolucion);
            btContinuar = root.FindViewById<Button>(Resource.Id.btContinuarAdevolucion);
            btRegresar = root.FindViewById<Button>(Resource.Id.btGuardarEnDevolucion);

            btAgregarFoto.Click += clickAgregarImagen;
            btRemoverFoto.Click += eliminarImagen;
            btContinuar.Click += continuarDevolucion;
            btRegresar.Click += cerrarVentana;

            // Uses catalogoActivity, so the host must be a CatalogoActivity at this point.
            btRegresar.Text = catalogoActivity.GetString(Resource.String.txt_regresar).ToUpper();
            pager.Adapter = adapter;

            // Keeps imageSelected in step with the visible page, so deleting removes the photo on
            // screen.
            pager.PageSelected += Pager_PageSelected;

            _dotsLayout = root.FindViewById<LinearLayout>(Resource.Id.dotsIndicator);
            if (FragmentDevoluciones != null)
            {
                // Loads a previously saved Defecto. Each Base64 string is decoded to bytes and
                // then to a bitmap, and each bitmap is added to both parallel lists; for example,
                // an entry with five stored photos gives five pages and hides the add button.
                if (FragmentDevoluciones?.VentasPorPeriodo[position].Defecto != null)
                {
                    Defecto = FragmentDevoluciones?.VentasPorPeriodo[position].Defecto;
                    txtDescripcion.Text = Defecto.Descripcion;
                    foreach (string foto in Defecto.Fotografias)
                    {
                        Bitmap imgBitmap = null;
                        byte[] byteImagen;
                        // Convert.FromBase64String ignores whitespace, so the line breaks that
                        // Android's Base64 Default flag inserts on save do not stop the photos
                        // from decoding here.
                        byteImagen = Convert.FromBase64String(foto);
                        imgBitmap = BitmapFactory.DecodeByteArray(byteImagen, 0, byteImagen.Length);
                        fragments.Add(new ImageViewDevolucion(imgBitmap));

                        Imagenes.Add(imgBitmap);
                        pager.Adapter.NotifyDataSetChanged();
                    }
                    // The five-photo limit is enforced by hiding the add button here and after
                    // each addition, and clickAgregarImagen checks it again.
                    if (Imagenes.Count >= 5)
                        btAgregarFoto.Visibility = ViewStates.Gone;
                }
            }

            // Subscribed only after the stored description has been filled in, so loading existing
            // text does not count as a user change.
            txtDescripcion.TextChanged += (s,e) => { isChanged = true; };

            ((ZalvazoApp.ActividadActual as CatalogoActivity)).SetProgressVisibility(ViewStates.Gone);

            return root;
        }

        private void Pager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // Records the newly selected page as the current selection.
            AddDotsIndicator(e.Position);
        }

        void AddDotsIndicator(int pos)
        {

            // This value is read by eliminarImagen to choose which bitmap to remove.
            imageSelected = pos;

        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            Android.Util.Log.Verbose("FragmentProductos", "OnCreateOptionsMenu");
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Sets the action bar title on every resume; the null-conditional call does nothing
            // when the current activity is not a BaseDrawerActivity.
            var activity = ZalvazoApp.ActividadActual as BaseDrawerActivity;
            activity?.SetActionBarTitle(Resource.String.txt_devolucion);
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        void cerrarVentana(object o, EventArgs e)
        {
            ((ZalvazoApp.ActividadActual as CatalogoActivity)).SetProgressVisibility(ViewStates.Gone);
            // With unsaved changes, shows a two-button dialog. The first callback clears the
            // parent's IsBusy flag and dismisses; the second returns and leaves this dialog open
            // with IsBusy unchanged.
            if(isChanged)
            {
                catalogoActivity.MostrarDialogoGenerico("", catalogoActivity.Resources.GetString(Resource.String.txt_cerrar_devolucion), 
                (a, args) =>
                {
                    FragmentDevoluciones.IsBusy = false;
                    Dismiss();
                },
                (b, args) =>
                {
                    return;
                }, null, catalogoActivity.Resources.GetString(Resource.String.acciones_txtNo)
                , catalogoActivity.Resources.GetString(Resource.String.txt_cerrar), null);
            }
            else
            {
                // Nothing changed, so the parent is released and the dialog closes without asking.
                FragmentDevoluciones.IsBusy = false;
                Dismiss();
            }
           
        }

        void clickAgregarImagen(object o, EventArgs e)
        {
            try
            {
                // Already at five photos: no chooser is shown.
                if (Imagenes.Count >= 5)
                    return;
                var picker = new MediaPicker(Activity);
                // Returns silently when the MediaPicker reports no camera or no photo support, so
                // no chooser appears.
                if (!picker.IsCameraAvailable || !picker.PhotosSupported)
                    return;
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity);

                // Finds an icon for the camera entry by listing activities that handle image
                // capture; the loop keeps the icon of the last match, or null if there is none.
                var intent2 = new Intent(MediaStore.ActionImageCapture);
                var intentActs2 = Activity.PackageManager.QueryIntentActivities(intent2, Android.Content.PM.PackageInfoFlags.Activities);
                Android.Graphics.Drawables.Drawable appIcon2 = null;
                foreach (var a in intentActs2)
                {
                    Android.Util.Log.Verbose("ny", a.ActivityInfo.PackageName ?? "");
                    appIcon2 = Activity.PackageManager.GetApplicationIcon(a.ActivityInfo.PackageName);

                }
                // Finds the icon of the first activity that can pick an image; the break stops
                // after that first match.
                var intent = new Intent(Intent.ActionPick);
                intent.SetType("image/*");
                var x = Activity.PackageManager.QueryIntentActivities(intent, Android.Content.PM.PackageInfoFlags.Activities);
                Android.Graphics.Drawables.Drawable appIcon = null;
                foreach (var a in x)
                {

                    Android.Util.Log.Verbose("ny", a.ActivityInfo.PackageName ?? "");
                    appIcon = Activity.PackageManager.GetApplicationIcon(a.ActivityInfo.PackageName);
                    break;
                }

                // The order of these two items must match the switch on ee.Which below: index 0 is
                // the gallery and index 1 is the camera.
                var adapter = new IntentsAdapter(Activity, new[] {
                    new IntentsAdapter.IntentItem
                    { Label = Resources.GetString(Resource.String.txt_galeria), Icon = appIcon } ,
                    new IntentsAdapter.IntentItem
                    { Label = Resources.GetString(Resource.String.txt_camara), Icon = appIcon2 } });


                builder.SetTitle(Resources.GetString(Resource.String.txt_seleccionadevolucion))
                       .SetAdapter(adapter, async (ss, ee) =>
                       {
                           Intent intentt = null;
                           var validatePermission = true;
                           // The handler is async, so it can await the permission request and the
                           // plugin calls.
                           switch (ee.Which)
                           {
                               case 0:
                                   //Galeria
                                   validatePermission = await verificadorPermiso.VerificarPermiso(new[] { Permission.Storage });
                                   if (validatePermission)
                                   {
                                       // On API 24 and later the plugin picks and resizes the
                                       // photo itself (longest side at most 2000, quality 75) and
                                       // hands it directly to AgregarAlCarousel; older versions
                                       // launch the picker intent and finish in OnActivityResult.
                                       if ((int)Build.VERSION.SdkInt >= 24)
                                       {
                                            var mediaFile = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                                            {
                                                PhotoSize = PhotoSize.MaxWidthHeight,
                                                CompressionQuality = 75,
                                                CustomPhotoSize = 70,
                                                MaxWidthHeight = 2000

                                            });
                                           // A null result means the user cancelled the picker, so
                                           // nothing is added.
                                           if (mediaFile != null)
                                               AgregarAlCarousel(mediaFile);

                                               
                                       }
                                       else
                                       {
                                           intentt = picker.GetPickPhotoUI();
                                           StartActivityForResult(intentt, PickImageId);
                                       }
                                   }

                                   break;
                               case 1:
                                   //Camara
                                   validatePermission = await verificadorPermiso.VerificarPermiso(new[] { Permission.Camera, Permission.Storage });
                                   if (validatePermission)
                                   {
                                       if ((int)Build.VERSION.SdkInt >= 24)
                                       {
                                            var mediaFile = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions()
                                            {
                                                PhotoSize = PhotoSize.MaxWidthHeight,
                                                CompressionQuality = 75,
                                                CustomPhotoSize = 70,
                                                MaxWidthHeight = 2000

                                            });

                                           if (mediaFile != null)
                                               AgregarAlCarousel(mediaFile);

                                           }
                                       else
                                       {
                                           // A new Guid in the file name stops each capture from
                                           // overwriting the previous one in the Photos directory.
                                           var intent3 = picker.GetTakePhotoUI(new Xamarin.Media.StoreCameraMediaOptions
                                           {
                                               Name = $"photo_{Guid.NewGuid()}.jpg",
                                               Directory = "Photos"
                                           });
                                           StartActivityForResult(intent3, PickImageId);
                                       }
                                   }

                                   break;
                           }
                       });

                AlertDialog alert = builder.Create();
                alert.Show();
            }
            catch (Exception ex)
            {

                // Any exception while building the chooser is written to the console, and the
                // chooser is not shown.
                Console.WriteLine("Error en DialogoCarouselDevolucion -> clickAgregarImagen: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds a plugin-returned photo only if its stream is under 1,000,000 bytes, measured after
        /// the plugin's resize. For example, an 850,000-byte file is decoded and appended as a new
        /// page, while a 1,200,000-byte file only shows a message.
        /// </summary>
        private void AgregarAlCarousel(Plugin.Media.Abstractions.MediaFile file)
        {
            try
            {
                // A null file is ignored, as a second guard after the callers' own null checks.
                if (file == null)
                    return;

                var stream = file.GetStream();
                long dataSize = 0;
                dataSize = stream.Length;
                if (dataSize < 1000000)
                {
                    Bitmap bitmap = BitmapFactory.DecodeStream(stream);
                    fragments.Add(new ImageViewDevolucion(bitmap));

                    Imagenes.Add(bitmap);
                    pager.Adapter.NotifyDataSetChanged();
                    // Counts as an unsaved change, so closing will ask for confirmation.
                    isChanged = true;
                    if (Imagenes.Count >= 5)
                        btAgregarFoto.Visibility = ViewStates.Gone;
                }
                else
                {
                    // The message comes from the current activity, and the dialog is shown through
                    // catalogoActivity.
                    string mensaje = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.txt_imagen_nesecidadespecial);
                    string titulo = Actividad.Resources.GetString(Resource.String.txt_galeria);
                    catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje, null);

                }
            }
            catch (Exception e)
            {

                Console.WriteLine("Error en DialogoCarouselDevolucion -> AgregarAlCarousel" + e.Message);
            }
        }

        /// <summary>
        /// Removes the bitmap on the selected page, rebuilds every page from the remaining bitmaps
        /// and attaches a new adapter, which brings the pager back to its first page. For example,
        /// with three photos and page 2 selected, two photos remain, the pager shows page 0 and
        /// imageSelected becomes 0.
        /// </summary>
        void eliminarImagen(object o, EventArgs e)
        {
            try
            {
                // With no photos, the "no other" message is shown instead of removing anything.
                if (Imagenes.Count <= 5 && Imagenes.Count > 0)
                {
                    // No page has been selected since the last rebuild, so the first photo is
                    // treated as the one on screen.
                    if (imageSelected < 0)
                        imageSelected = 0;
                    Imagenes.RemoveAt(imageSelected);
                    fragments.Clear();
                    foreach (var image in Imagenes)
                    {
                        fragments.Add(new ImageViewDevolucion(image));
                    }

                    // Replacing the adapter makes the pager rebuild all of its pages from the new
                    // fragment list.
                    adapter = new ViewPagerAdapter(ChildFragmentManager, fragments);
                    pager.Adapter = adapter;
                    // After a removal the count is below five, so adding is allowed again.
                    btAgregarFoto.Visibility = ViewStates.Visible;

                    // Matches the pager's reset to page 0, or -1 when the list is now empty.
                    imageSelected = fragments.Count == 0 ? -1 : 0;
                    pager.Adapter.NotifyDataSetChanged();
                    isChanged = true;
                }
                else
                {
                    string mensaje = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.txt_nohayotra);
                    string titulo = Actividad.Resources.GetString(Resource.String.txt_galeria);
                    catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje, null);
                }
            }
            catch (Exception j)
            {
                Console.WriteLine("Error en DialogoCarsoulsel:"+ j.Message);
            }
            
        }

        /// <summary>
        /// Checks the photos first and then the description, showing one message per failure. On
        /// success, each bitmap is encoded as a quality-100 JPEG and then as a Base64 string, and
        /// the description and photo list are stored on the entry at position before the dialog
        /// closes.
        /// </summary>
        void continuarDevolucion(object o, EventArgs e)
        {
            try
            {
                ((ZalvazoApp.ActividadActual as CatalogoActivity)).SetProgressVisibility(ViewStates.Visible);
                // A photo is required, so the check stops here with a message.
                if (Imagenes.Count < 1)
                {
                    ((ZalvazoApp.ActividadActual as CatalogoActivity)).SetProgressVisibility(ViewStates.Gone);
                    string mensaje = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.txt_imagerequerida);
                    string titulo = Actividad.Resources.GetString(Resource.String.txt_galeria);
                    catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje, null);
                }
                else if (txtDescripcion.Text.Length < 1)
                {
                    ((ZalvazoApp.ActividadActual as CatalogoActivity)).SetProgressVisibility(ViewStates.Gone);
                    string mensaje = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.txt_descripcionRequerida);
                    string titulo = Actividad.Resources.GetString(Resource.String.messagebox_title_securitytok_incorrect);
                    catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje, null);
                }
                else
                {
                    List<string> fotos = new List<string>();
                    foreach (Bitmap image in Imagenes)
                    {
                        MemoryStream stream = new MemoryStream();
                        image.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                        byte[] imageBytes = stream.ToArray();
                        // Android's Base64 Default flag wraps the output in lines; OnCreateView
                        // decodes this text again when the dialog is reopened.
                        string fotoDevolucion = Android.Util.Base64.EncodeToString(imageBytes, Android.Util.Base64Flags.Default);
                        fotos.Add(fotoDevolucion);
                    }

                    Defecto.Descripcion = txtDescripcion.Text;
                    Defecto.Fotografias = fotos;
                    // Stores the Defecto on the parent's list entry, so the parent sees the edit
                    // after the dialog is dismissed.
                    FragmentDevoluciones.VentasPorPeriodo[position].Defecto = Defecto;

                    FragmentDevoluciones.IsBusy = false;
                    Dismiss();
                    ((ZalvazoApp.ActividadActual as CatalogoActivity)).SetProgressVisibility(ViewStates.Gone);

                }
            }

            catch (Exception q)
            {
                Console.WriteLine("Error en DialogoCarouselDevolucion -> continuarDevolucion: " + q.Message);
            }
            finally
            {
                // Runs on every outcome, including the validation failures, so IsBusy is cleared
                // and the progress indicator hidden even while this dialog stays open.
                FragmentDevoluciones.IsBusy = false;
                ((ZalvazoApp.ActividadActual as CatalogoActivity)).SetProgressVisibility(ViewStates.Gone);
            }
            
        }
        
        /// <summary>
        /// Finishes the pre-API-24 gallery and camera flows. It handles only PickImageId results
        /// that are OK and carry data. The content is copied into memory to measure its original
        /// size, the plugin resizes the URI, and the bitmap is then decoded from the file path that
        /// GetActualPathFromFile resolves.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent intent)
        {
            base.OnActivityResult(requestCode, resultCode, intent);

            if (requestCode == PickImageId && resultCode == (int)Result.Ok && intent != null)
            {
                var uri = intent.Data;
                long dataSize = 0;
                try
                {
                    var fileStream = Context.ContentResolver.OpenInputStream(uri);
                    var memoryStream = new MemoryStream();
                    fileStream.CopyTo(memoryStream);
                    fileStream.Dispose();
                    // This size is taken before the resize, so the 1,000,000-byte limit below
                    // applies to the original content.
                    dataSize = memoryStream.Length;
                    MediaImplementation mi = new MediaImplementation();

                    await mi.ResizeAsync(uri.ToString(),
                        new PickMediaOptions()
                        {
                            CompressionQuality = 75,
                            MaxWidthHeight = 2000,
                            CustomPhotoSize = 50,
                            PhotoSize = PhotoSize.MaxWidthHeight
                        }, null);

                    // GetActualPathFromFile may throw, for example on a non-numeric downloads id;
                    // the catch below stops that from leaving this handler.
                    Bitmap imgBitmap = BitmapFactory.DecodeFile(GetActualPathFromFile(uri));

                    if (dataSize < 1000000)
                    {
                        // Only this path records the source URI.
                        paths.Add(uri);
                        fragments.Add(new ImageViewDevolucion(imgBitmap));

                        Imagenes.Add(imgBitmap);
                        pager.Adapter.NotifyDataSetChanged();
                        isChanged = true;
                    }
                    else
                    {
                        string mensaje = (Activity ?? ZalvazoApp.ActividadActual).Resources.GetString(Resource.String.txt_imagen_nesecidadespecial);
                        string titulo = Actividad.Resources.GetString(Resource.String.txt_galeria);
                        catalogoActivity.MostrarDialogoSoloAceptar(titulo, mensaje, null);
                    }
                }
                catch (Exception e)
                {
                    e.ToString();
                }
            }
        }
        /// <summary>
        /// Lee la información del URI seleccionado, en las API 19 en adelante
        /// Dependiendo del esquema la función es distinta.
        /// </summary>
        /// <param name="uri">Intent data uri.</param>
        private string GetActualPathFromFile(Android.Net.Uri uri)
        {
            // Resolves a URI to a file path. On KitKat and later, document URIs are handled by
            // their provider authority; other content URIs are looked up through the _data column;
            // file URIs return their path; anything else gives null.
            bool isKitKat = Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat;
            if (isKitKat && DocumentsContract.IsDocumentUri(Context, uri))
            {
                if (isExternalStorageDocument(uri))
                {
                    var docId = DocumentsContract.GetDocumentId(uri);
                    // Document ids take the form "type:rest". For example, "primary:DCIM/a.jpg"
                    // becomes the external storage directory plus "/DCIM/a.jpg"; a type other than
                    // primary falls through to the final null.
                    var split = docId.Split(':');
                    var type = split[0];

                    if ("primary".Equals(type, StringComparison.OrdinalIgnoreCase))
                    {
                        return Android.OS.Environment.ExternalStorageDirectory + "/" + split[1];
                    }
                }
                else if (isDownloadsDocument(uri))
                {
                    var id = DocumentsContract.GetDocumentId(uri);
                    // The downloads document id is parsed as a number and appended to the public
                    // downloads URI; a non-numeric id makes long.Parse throw.
                    var contentUri = ContentUris.WithAppendedId(Android.Net.Uri.Parse("content://downloads/public_downloads"), long.Parse(id));

                    return getDataColumn(Context, contentUri, null, null);
                }
                else if (isMediaDocument(uri))
                {
                    // For example, "image:42" selects the images collection and queries the row
                    // with _id 42. A type other than image, video or audio leaves contentUri null.
                    var docId = DocumentsContract.GetDocumentId(uri);
                    var split = docId.Split(':');
                    var type = split[0];

                    Android.Net.Uri contentUri = null;
                    if ("image".Equals(type))
                    {
                        contentUri = MediaStore.Images.Media.ExternalContentUri;
                    }
                    else if ("video".Equals(type))
                    {
                        contentUri = MediaStore.Video.Media.ExternalContentUri;
                    }
                    else if ("audio".Equals(type))
                    {
                        contentUri = MediaStore.Audio.Media.ExternalContentUri;
                    }

                    var selection = "_id=?";
                    var selectionArgs = new string[]
                    {
                        split[1]
                    };

                    return getDataColumn(Context, contentUri, selection, selectionArgs);
                }
            }
            else if ("content".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                // For this authority, the last path segment is returned without querying the
                // provider.
                if (isGooglePhotosUri(uri))
                    return uri.LastPathSegment;

                return getDataColumn(Context, uri, null, null);
            }
            // File
            else if ("file".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                // A file URI already holds the path.
                return uri.Path;
            }

            return null;
        }
        /// <summary>
        /// Retorna la ruta absoluta de la imagen.
        /// Analiza el esquema de uri de contenido y busca el valor de _file en el valor de uri _data
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="uri">Uri.</param>
        /// <param name="selection">(Opcional) Filtro para consultar por el uri.</param>
        /// <param name="selectionArgs">(Opcional) Selection arguments.</param>
        public static String getDataColumn(Context context, Android.Net.Uri uri, String selection,
                                           String[] selectionArgs)
        {
            // Queries only the _data column and returns its value from the first row, or null when
            // the cursor is null or empty; the finally block closes the cursor even if reading the
            // column throws.
            Android.Database.ICursor cursor = null;
            var column = "_data";
            string[] projection =
            {
                column
            };

            try
            {
                cursor = context.ContentResolver.Query(uri, projection, selection, selectionArgs, null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    int index = cursor.GetColumnIndexOrThrow(column);
                    return cursor.GetString(index);
                }
            }
            finally
            {
                if (cursor != null)
                    cursor.Close();
            }
            return null;
        }

        /// <summary>
        /// Indica si el Uri es un documento de provedor de storage externo
        /// </summary>
        /// <param name="uri">The Uri to check.</param>
        /// <returns>Indica si el Uri es un documento de provedor de storage externo.</returns>
        public static bool isExternalStorageDocument(Android.Net.Uri uri)
        {
            // Compares the authority by exact string match; a null authority gives false.
            return "com.android.externalstorage.documents".Equals(uri.Authority);
        }
        /// <summary>
        /// Indica si el Uri es un documento de provedor de descargas
        /// </summary>
        /// <param name="uri">The Uri to check.</param>
        /// <returns>Indica si el Uri es un documento de provedor de descargas.</returns>
        public static bool isDownloadsDocument(Android.Net.Uri uri)
        {
            // Matches the downloads provider; such URIs are resolved by numeric id in
            // GetActualPathFromFile.
            return "com.android.providers.downloads.documents".Equals(uri.Authority);
        }
        /// <summary>
        /// Indica si el Uri es un documento de provedor de media.
        /// </summary>
        /// <param name="uri">The Uri to check.</param>
        /// <returns>Indica si el Uri es un documento de provedor de media.</returns>
        public static bool isMediaDocument(Android.Net.Uri uri)
        {
            // Matches the media provider, whose document ids carry a media type before the colon.
            return "com.android.providers.media.documents".Equals(uri.Authority);
        }
        /// <summary>
        /// Indica si el Uri es un documento de provedor de Google photos.
        /// </summary>
        /// <param name="uri">The Uri to check.</param>
        /// <returns>Indica si el Uri es un documento de provedor de Google photos.</returns>
        public static bool isGooglePhotosUri(Android.Net.Uri uri)
        {
            // URIs with this authority are returned as their last path segment instead of being
            // queried.
            return "com.google.android.apps.photos.content".Equals(uri.Authority);
        }
    }
}
