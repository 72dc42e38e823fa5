/*
 * Renders one promotion page: the description in the current language and the image picked for the
 * current country. When no description matches the language, the first one is used. Before an
 * image load starts, the shared ZalvazoApp.ImagenCargada flag is cleared, and the load listener
 * sets it again once the image arrives.
 */
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core.Listener;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;

namespace CyvoMex.Promociones.Contenedor
{
    /// <summary>
    /// Pagina de una promocion: imagen del pais y descripcion en el idioma actual.
    /// </summary>
    public class FragmentPromocion : AndroidX.Fragment.App.Fragment
    {
        private readonly PromocionalDto promocion;

        public FragmentPromocion(PromocionalDto promocion)
        {
            this.promocion = promocion;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View vista = inflater.Inflate(Resource.Layout.Layout_Promocion, container, false);
            var imagen = vista.FindViewById<ImageView>(Resource.Id.imagenPromo);
            var descripcion = vista.FindViewById<TextView>(Resource.Id.desc_promocional);

            var comun = AdministradorComun.Instance;
            // CodigoLenguajeActual must hold digits; int.Parse throws on anything else.
            int idioma = int.Parse(comun.CodigoLenguajeActual);
            descripcion.Text = promocion?.Descripcion?.FirstOrDefault(x => x.IdiomaId == idioma)?.Descripcion
                ?? promocion?.Descripcion?.FirstOrDefault()?.Descripcion;

            // Images are matched by comparing their IdiomaId with the numeric country key, not
            // with the language.
            var nombreImagen = promocion?.NombreImagen?.FirstOrDefault(x => x.IdiomaId == comun.PaisActualNumerico)?.Imagen;
            // With no matching image, the ImageView keeps whatever the layout gives it, and the
            // shared flag is left unchanged.
            if (!string.IsNullOrEmpty(nombreImagen))
            {
                ZalvazoApp.ImagenCargada = false;
                ImagesUtilities.DisplayImage(imagen, comun.ImagenesPromo + nombreImagen, 250, Resource.Drawable.img_default, false, new ImagenPromocionCargada());
            }

            return vista;
        }

        /// <summary>
        /// Marca la imagen como cargada para que se pueda compartir.
        /// </summary>
        private class ImagenPromocionCargada : SimpleImageLoadingListener
        {
            public override void OnLoadingComplete(string p0, View p1, Bitmap p2)
            {
                ZalvazoApp.ImagenCargada = true;
            }
        }
    }
}
