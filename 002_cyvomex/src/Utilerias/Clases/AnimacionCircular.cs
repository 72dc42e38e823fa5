/*
 * Opens the product-views dialog. ShowDilog ensures there is a list of views, inflates
 * detalle_producto_vistas, and builds a DialogoProductoVistas from the content strings, the px,
 * py, pw, ph geometry and the image given to the constructor. It shows the dialog through the
 * current activity, which must be a CatalogoActivity, hides that activity's progress indicator,
 * and runs pending transactions so the dialog is attached before returning.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using CyvoMex.Utilerias.Dialogos;
using static NorvaTor.Core.Datos.Producto;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace CyvoMex.Utilerias.Clases
{
    public class AnimacionCircular : Java.Lang.Object
    {
		Activity actividad;
		View dialogoVista;
		LayoutInflater layout;
        DialogFragment dialog;
        float px;
        float py;
        float pw;
        float ph;

		ImageView imagen;

		public AnimacionCircular(Activity actividad, LayoutInflater layout, ImageView imagen, float px, float py, float pw, float ph)
		{
			this.actividad = actividad;
			this.layout = layout;
			this.px = px;
			this.py = py;
			this.pw = pw;
			this.ph = ph;
			this.imagen = imagen;
		}

		public void ShowDilog(List<VistaDto> productoBolsa, ItemProductoConsultas productoConsulta, string contenido, string contenidoCompartir, bool? esSMP)
		{
			// With no list, or an empty list for a non-SMP product, the product's single Imagen
			// becomes a one-item list; an empty list with EsSMP true is passed on unchanged.
			if (productoBolsa == null || (productoBolsa.Count == 0 && !productoConsulta.EsSMP))
			{
				var producto = new List<VistaDto>();
				producto.Add(new VistaDto() { Vista = productoConsulta.Imagen });

				productoBolsa = producto;
			}

			DialogoProductoVistas dialogProducto = null;

			dialogoVista = layout.Inflate(Resource.Layout.detalle_producto_vistas, null);

			if (productoBolsa != null)
			{
				dialogProducto = new DialogoProductoVistas(productoBolsa, esSMP, dialogoVista, contenido, contenidoCompartir, px, py, pw, ph, imagen);
			}

			var ft = (ZalvazoApp.ActividadActual as CatalogoActivity).SupportFragmentManager.BeginTransaction();
			dialogProducto.Show(ft, "Dialogo producto vistas");

			(ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
			(ZalvazoApp.ActividadActual as CatalogoActivity).SupportFragmentManager.ExecutePendingTransactions();

			var etiquetaTexto = dialogProducto.Dialog;
		}
	}
}
