/*
 * Shows a dialog for the first gift alternative of a promotion and lets the user choose how many
 * units to accept, from 1 up to the alternative's RrePCantidad, with a running total of Precio
 * times the quantity. OnCreateView stacks two layouts: a hidden image-detail view underneath and
 * the main accept/decline view on top. It then wires their buttons. Accepting reserves the chosen
 * units in the shared AdministradorPedidos order and records cancel entries, while declining
 * records one cancel entry for the full quantity. Both paths dismiss the dialog and then pass the
 * promotion to AccionSiguientePromocionStellar.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using System;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Content.PM;
using NorvaTor.Core.Utilerias;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Text;
using System.Collections.Generic;
using NorvaTor.Core.Modelo;
using Android.Graphics;
using NorvaTor.Core.Exceptions;
using Org.Apache.Http.Client;
using NorvaTor.Core.Negocio;

namespace CyvoMex
{
    public class ProductoStellar_Individual_Varios : AndroidX.Fragment.App.DialogFragment
    {
		public static readonly string TAG = "ProductoStellar_Individual_Varios";

		private Android.Views.View viewDialog;
		private TextView tituloStellar;
		private TextView textoStellar;
		private ImageView ImagenUnidad;
		private TextView CostoExtraUnidad;
		ImageView ImageViewDetalle;
		TextView TextViewCerrarDetalle;
		private Button BtnMasUnidad;
		private Button BtnMenosUnidad;
		ProgressBar _progress;
		private Button btn_aplicar;
		private Button btn_noAplicar;
		/// <summary>
		/// Selected quantity. It starts at 0, is raised to RrePCantidad by the first
		/// CambiarCantidad call in OnCreateView, and afterwards stays between 1 and that maximum.
		/// </summary>
		private int _count;
		private TextView coun_cantidadUnidad;
		private TextView totalExtraUnidad;
		private TextView total_promoT;
		decimal totalExtra = 0;
		private RegalosPorPromocionDto regalosPromo;
		public Action<AlternativaRegaloDto> Aplicar;
		public Action<AlternativaRegaloDto> Cancelar;
		AlternativaRegaloDto regReservado;
		FrameLayout LayoutContenedor;
		AdministradorPedidos administradorPedidos;
		private bool reachable;
		public AlternativaRegaloDto reg1 = new AlternativaRegaloDto();
		public AlternativaRegaloDto respaldo = new AlternativaRegaloDto();

		public ProductoStellar_Individual_Varios() { }

		public ProductoStellar_Individual_Varios(RegalosPorPromocionDto regalox)
		{
			this.regalosPromo = regalox;
			this.administradorPedidos = AdministradorPedidos.Instance;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		/// <summary>
		/// Metodo que crea las vistas
		/// </summary>
		/// <param name="inflater"></param>
		/// <param name="container"></param>
		/// <param name="savedInstanceState"></param>
		/// <returns></returns>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
								 Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			// Without the promotion or the order manager there is nothing to show. The
			// parameterless constructor leaves both null, so an instance built through it closes
			// itself and returns no view.
			if (this.regalosPromo == null || this.administradorPedidos == null)
			{
				this.DismissAllowingStateLoss();
				return null;
			}
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable());
            Dialog.SetCanceledOnTouchOutside(true);
            viewDialog = inflater.Inflate(Resource.Layout.custom_dialog_fragment_producto_stellar_individual_varios, container, false);
			LayoutContenedor = viewDialog.FindViewById<FrameLayout>(Resource.Id.LayoutMainVarios);
			LayoutInflater decalleInflater = LayoutInflater.From(viewDialog.Context);
			// The detail layout is added first and starts transparent and gone, so the main layout
			// added after it sits on top; ImagenCambio.CambiarLayout swaps between the two.
			View LayoutSecundario = decalleInflater.Inflate(Resource.Layout.custom_layout_zoom_in_stellar, null, false);
			LayoutContenedor.AddView(LayoutSecundario);
			LayoutSecundario.Alpha = 0f;
			LayoutSecundario.Visibility = ViewStates.Gone;
			LayoutInflater inflaterInitial = LayoutInflater.From(viewDialog.Context);
			View LayoutInicial = inflaterInitial.Inflate(Resource.Layout.custom_dialog_fragment_producto_rotativo_stellar_aceptar_declinar, null, false);
			LayoutContenedor.AddView(LayoutInicial);
			// Only the first alternative of the promotion is offered; respaldo later points to the
			// same entry.
			this.reg1 = (AlternativaRegaloDto)this.regalosPromo.Regalos[0];
			ImageViewDetalle = LayoutSecundario.FindViewById<ImageView>(Resource.Id.ImageViewDetalle);
			TextViewCerrarDetalle = LayoutSecundario.FindViewById<TextView>(Resource.Id.TextViewCerrarDetalle);
			tituloStellar = LayoutInicial.FindViewById<TextView>(Resource.Id.tv_titulo_promo_stellar);
			textoStellar = LayoutInicial.FindViewById<TextView>(Resource.Id.tv_instruccion_promo_stellar);
            ImagenUnidad = LayoutInicial.FindViewById<ImageView>(Resource.Id.iv_img_promo_stellar);
			CostoExtraUnidad = LayoutInicial.FindViewById<TextView>(Resource.Id.item_precio);
            totalExtraUnidad = LayoutInicial.FindViewById<TextView>(Resource.Id.tv_promo_stellar_txt_total);
            total_promoT = LayoutInicial.FindViewById<TextView>(Resource.Id.tv_promo_stellar_neto);

            BtnMasUnidad = LayoutInicial.FindViewById<Button>(Resource.Id.mas);
			BtnMasUnidad.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            BtnMenosUnidad = LayoutInicial.FindViewById<Button>(Resource.Id.menos);
			BtnMenosUnidad.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
			btn_aplicar = LayoutInicial.FindViewById<Button>(Resource.Id.button_aceptar);
            btn_noAplicar = LayoutInicial.FindViewById<Button>(Resource.Id.button_negar);

            _progress = LayoutInicial.FindViewById<ProgressBar>(Resource.Id.progress);
            _progress.Visibility = ViewStates.Gone;
            tituloStellar.Text = Resources.GetString(Resource.String.dialog_promocion_stellar_titulo);
			tituloStellar.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
			// The resource text serves as the format string, and the maximum quantity
			// RrePCantidad, run through FormatoDePrecio, is its argument.
			textoStellar.Text = string.Format(Resources.GetString(Resource.String.dialog_promocion_stellar_instruccion) + " ", UtileriasDeTexto.FormatoDePrecio(this.reg1.RrePCantidad.ToString()));
			btn_aplicar.Text = this.Resources.GetString(Resource.String.agregar);
            btn_noAplicar.Text = this.Resources.GetString(Resource.String.mensaje_declinar_todos);
			this.CostoExtraUnidad.Text = string.Format(Resources.GetString(Resource.String.dialog_promocion_stellar_precio) + " ", UtileriasDeTexto.FormatoDePrecio(this.reg1.Precio.ToString()));
			this.CostoExtraUnidad.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
			// The image URL is built from the alternative's Code: Code 1234 gives M_1234pn.jpg
			// appended to urlImagenMEDIUM. The same URL feeds the thumbnail, the detail view and
			// the cache clearing on close.
			string image = "M_" + this.reg1.Code + "pn.jpg";
			string str = AdministradorComun.Instance.urlImagenMEDIUM + image;
			this.ImagenUnidad.Click += delegate (object a, EventArgs b)
			{
				ImagenCambio.CambiarLayout(LayoutInicial, LayoutSecundario, true, str, ImageViewDetalle);
			};
			// Closing the detail clears the cached image for this URL through the hosting
			// CatalogoActivity, falling back to ZalvazoApp.ActividadActual when the fragment has
			// no Activity. It then swaps back to the main layout.
			TextViewCerrarDetalle.Click += delegate (object a, EventArgs b)
			{
				((CatalogoActivity)(Activity == null ? CyvoMex.ZalvazoApp.ActividadActual : Activity)).LimpiarCachePorImagen(str);
				ImagenCambio.CambiarLayout(LayoutSecundario, LayoutInicial, false, "", ImageViewDetalle);

			};
			if (str != null && str != "")
            {
                ImagesUtilities.DisplayImage(this.ImagenUnidad, str, 250, Resource.Drawable.alerta_sin_imagen);
            }
            else
            {
                ImagenUnidad.SetImageResource(Resource.Drawable.alerta_sin_imagen);
            }
            this.totalExtraUnidad.Text = Resources.GetString(Resource.String.dialog_promocion_stellar_txt_etiqueta_neto);
			this.totalExtraUnidad.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
			// Found through viewDialog because LayoutInicial is already inside it. It must be set
			// before CambiarCantidad, which writes to it.
			this.coun_cantidadUnidad = viewDialog.FindViewById<TextView>(Resource.Id.Cantidad);
			// Passing RrePCantidad as the step raises _count from 0 straight to the maximum, so
			// the dialog opens with every unit selected, e.g. 3 of 3.
			CambiarCantidad(this.reg1.RrePCantidad);
			respaldo = (AlternativaRegaloDto)this.regalosPromo.Regalos[0];



            BtnMasUnidad.Click += (object sender, EventArgs e) =>
            {
                CambiarCantidad(1);
            };
            BtnMenosUnidad.Click += (object sender, EventArgs e) =>
            {
                CambiarCantidad(-1);
            };
            btn_aplicar.Touch += ViewsUtils.ContainerTint;
            btn_aplicar.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
			btn_aplicar.Click += (object sender, EventArgs e) =>
			{
				// Both buttons are disabled at once so a second tap cannot record the gift twice
				// before the dialog closes.
				btn_aplicar.Enabled = false; btn_noAplicar.Enabled = false;
				/*Creamos el regalo nuevo*/
				////ESTE OBJETO SE GUARDA COMO REGALO EN EL PEDIDO
				reg1.CantidadSolicitada = this._count;
				// The chosen quantity is stored on reg1 just before conversion so the reserved
				// item carries it. A null result adds nothing to Reservados, but the cancel
				// entries below are still recorded.
				ItemProductoPedido regalo = administradorPedidos.ConvertirDtoStellarAModelo(this.reg1, true);
				
				///Agregamos a la coleccion de reservados sin las propiedades de la alternativa las propiedades del regalo
				if (regalo != null)
				{
					administradorPedidos.PedidoActual.Reservados.Add(regalo);
				}

				///Agregamos al regalo a Cancelados la cantidad que nos falta aceptar para cumplir con el total original
				///Si Total original es 1 y solo aceptamos 1, no agrego ningun regalo a cancelar, ya que no falta.
				int res = this.reg1.RrePCantidad - this._count;
				///DISMINUCION DE EXISTENCIA 
				if (administradorPedidos.listaRegalosACancelar == null)
				{
					administradorPedidos.listaRegalosACancelar = new List<AlternativaCanceladoMovilDto>();
				}
				// Worked case: RrePCantidad 3 and _count 2 give res 1. One entry for 1 unit
				// flagged true is added, followed by the entry for the 2 requested units flagged
				// false.
				if (res > 0)
				{
					administradorPedidos.listaRegalosACancelar.Add(administradorPedidos.ConvertirRegaloARegaloCancelar(this.reg1, res, true));
				}

				// Added on every acceptance, whatever res is, carrying the requested quantity with
				// the flag false.
				administradorPedidos.listaRegalosACancelar.Add(administradorPedidos.ConvertirRegaloARegaloCancelar(this.reg1, this.reg1.CantidadSolicitada, false));

				// Dismiss is only called while the fragment is attached and shown; the
				// next-promotion callback below runs either way.
				if (this.IsAdded && this.IsVisible)
				{
					this.Dismiss();
				}

                // Receives the same promotion object, so the caller can move on from it; nothing
                // happens when no handler is set.
                administradorPedidos.AccionSiguientePromocionStellar?.Invoke(regalosPromo);
            };

			this.btn_noAplicar.Touch += ViewsUtils.ContainerTint;
			btn_noAplicar.Click += (object sender, EventArgs e) =>
			{
				btn_aplicar.Enabled = false; btn_noAplicar.Enabled = false;
			
				if (administradorPedidos.listaRegalosACancelar == null)
				{
					administradorPedidos.listaRegalosACancelar = new List<AlternativaCanceladoMovilDto>();
				}

				// Declining cancels the whole RrePCantidad with the flag true and adds nothing to
				// Reservados.
				administradorPedidos.listaRegalosACancelar.Add(administradorPedidos.ConvertirRegaloARegaloCancelar(this.reg1, this.reg1.RrePCantidad, true));
				
				if (this.IsAdded && this.IsVisible)
				{
					this.Dismiss();
				}

                administradorPedidos.AccionSiguientePromocionStellar?.Invoke(regalosPromo);
            };

			return viewDialog;
		}

		/// <summary>
		/// metodo que cambia la cantidad entre un minimo y un maximo
		/// </summary>
		/// <param name="n"></param>
		public void CambiarCantidad(int n)
		{
			// An increase is ignored once the maximum is reached, while a decrease always proceeds
			// and is clamped to 1 below. With RrePCantidad 0 the first call returns here, leaving
			// _count at 0 and the labels with their layout text.
			if (this._count >= this.reg1.RrePCantidad && n != -1) { return; }
			this._count += n;
			if (this._count < 1) { this._count = 1; }
			this.coun_cantidadUnidad.Text = string.Format("{0}", this._count);
			// Precio 12.50 and _count 3 give 37.50, shown with the plain decimal ToString rather
			// than FormatoDePrecio.
			this.totalExtra = this.reg1.Precio * _count;
			this.total_promoT.Text = totalExtra.ToString();
		}
    }

}
