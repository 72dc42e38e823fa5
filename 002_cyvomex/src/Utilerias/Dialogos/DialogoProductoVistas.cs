/*
 * Full-screen dialog that shows a product's views in a vertical pager, one FragmentProducto2 per
 * view, with an indicator list, price and sizes parsed from a comma-separated string, and close
 * and share buttons. The data constructor stores the views and the px, py, pw, ph rectangle, and
 * OnCreate sets the style. OnCreateView builds the pager, indicator and buttons and registers the
 * dialog as its own show listener, so OnShow plays a circular reveal centred below that rectangle.
 * Closing plays the reverse reveal and dismisses the dialog when it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using CyvoMex.Utilerias.Clases;
using CyvoMex.Utilerias.Fragmentos;
using static NorvaTor.Core.Datos.Producto;
using Dialog = Android.App.Dialog;

namespace CyvoMex.Utilerias.Dialogos
{
	public class DialogoProductoVistas : DialogFragment, IDialogInterfaceOnShowListener
	{
		public const string TAG = "FragmentDetalleProducto";

		private View rootView;
		private FragmentAdapter _adapter;
		private VerticalViewPager _pager;
		private Dialog dialogoProducto;
		private List<VistaDto> producto;
		private ItemProductoConsultas productoItem;
		private int _currentPosition;
		public ProgressBar ProgressBar;
		const int _undoHideDelay = 0;
		public DialogAgregarContacto _dialog_cliente;
		private string code_producto;
		private string RutaImagen;
		AdministradorProductos administradorProductos;

		private FrameLayout frameLayout;
		private AdapterIndicadorVistas adaptador;

		/// <summary>
		/// The view passed in is kept only until OnCreateView inflates its own layout and replaces
		/// rootView.
		/// </summary>
		public DialogoProductoVistas(List<VistaDto> producto, bool? esSMP, View vista, string contenido, string contenidoCompartir, float px, float py, float pw, float ph, ImageView imagen)
		{
			this.producto = producto;
			this.px = px;
			this.py = py;
			this.pw = pw;
			this.ph = ph;
			this.contenido = contenido;
			this.contenidoCompartir = contenidoCompartir;
			this.esSMP = esSMP;

			var appPrefe = new AppPreferences(ZalvazoApp.ActividadActual as CatalogoActivity);

			administradorProductos = AdministradorProductos.Instance;

			rootView = vista;

			this.imagen = imagen;
		}

		/// <summary>
		/// Leaves producto, contenido and the geometry unset, although OnCreateView reads contenido
		/// and producto.
		/// </summary>
		public DialogoProductoVistas()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// The style must be set here, before the dialog is created, for the circularAnimation
			// theme to apply.
			int style = DialogFragment.StyleNormal;
			int theme = 0;
			theme = Resource.Style.circularAnimation;
			SetStyle(style, theme);
		}

		/// <summary>
		/// Caller's anchor rectangle; revealShow centres its circle horizontally on it, 56 px below
		/// its bottom edge.
		/// </summary>
		float px;
		float py;
		float pw;
		float ph;

		CyvoMex.Utilerias.Clases.VerticalViewPagerZalvazo viewPager;

		string contenido;
		string contenidoCompartir;
		bool? esSMP;
		private ImageView imagen;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			View rootView = inflater.Inflate(Resource.Layout.detalle_producto_vistas, container, false);
			this.rootView = rootView;
			frameLayout = rootView.FindViewById<FrameLayout>(Resource.Id.preview);
			viewPager = rootView.FindViewById<CyvoMex.Utilerias.Clases.VerticalViewPagerZalvazo>(Resource.Id.verticalViewPager);
			// productoItem is never assigned in this class, so the adapter pages over producto.
			_adapter = new FragmentAdapter(producto, productoItem, ChildFragmentManager, this);
			viewPager.Adapter = _adapter;
			InitIndicator();

			ProgressBar = rootView.FindViewById<ProgressBar>(Resource.Id.progressBar);
			ProgressBar.Visibility = ViewStates.Gone;
			(ZalvazoApp.ActividadActual as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);

			var btnclose = rootView.FindViewById<Refractored.Fab.FloatingActionButton>(Resource.Id.btnclose);
			var btnShare = rootView.FindViewById<Refractored.Fab.FloatingActionButton>(Resource.Id.btnShare);
			var tallas = rootView.FindViewById<TextView>(Resource.Id.tallas);
			var precio = rootView.FindViewById<TextView>(Resource.Id.precio);

			// contenido needs at least four comma-separated fields: price, sizes, quantities and
			// total. For example, "350,M,3,1050" shows the formatted 350 and "M, 3". Sizes are
			// hidden only when fields 1 and 2 are each a single space.
			var textoSeparado = contenido.Split(',');
			var tallasDisponibles = textoSeparado[1];
			var cantidadesDisponibles = textoSeparado[2];
			var precioTotal = textoSeparado[3];

			if (tallasDisponibles.Equals(" ") && cantidadesDisponibles.Equals(" "))
				tallas.Visibility = ViewStates.Gone;
			else
				tallas.Text = textoSeparado[1] + ", " + textoSeparado[2];

			precio.Text = UtileriasDeTexto.FormatoDePrecio(textoSeparado[0]);

			btnclose.Click += (sender, e) =>
			{
				// On Lollipop and later, the reverse reveal dismisses the dialog when it ends;
				// older versions dismiss at once. In both cases the caller's image view is enabled
				// again.
				if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
				{
					revealShow(this.rootView, false, null);
				}
				else
				{
					Dismiss();
				}
				imagen.Enabled = true;
			};

			btnShare.Click += async (object sender, EventArgs e) =>
			{
				// Sharing goes ahead only when the storage check returns true, and it passes the
				// page last selected in the pager.
				var estoyEnPermisoCamara = await new CyvoMex.Utilerias.Clases.ChecarPermisos().VerificarPermiso(new Plugin.Permissions.Abstractions.Permission[] { Plugin.Permissions.Abstractions.Permission.Storage });
				if (estoyEnPermisoCamara)
					(base.Activity as CatalogoActivity)?.CompartirProducto(producto, esSMP, _currentPosition, null, contenidoCompartir, null);
			};

			// Dialog already exists here because DialogFragment creates it before OnCreateView;
			// the show listener starts the opening reveal once the window is visible.
			Dialog.SetTitle("");
			Dialog.SetOnShowListener(this);

			return rootView;
		}

		public override void OnPause()
		{
			base.OnPause();

			if (Dialog != null)
				Dialog.Dismiss();
		}

		/// <summary>
		/// Serves one FragmentProducto2 per view, taken from productoItem's Vistas when that is set
		/// and otherwise from the plain list, and hands each page a reference to this dialog; Count
		/// falls back to 0 on null lists or an exception.
		/// </summary>
		public class FragmentAdapter : FragmentPagerAdapter
		{
			DialogoProductoVistas _fragment;
			List<VistaDto> _product;
			ItemProductoConsultas _productoItem;

			public FragmentAdapter(List<VistaDto> product, ItemProductoConsultas productoItem, FragmentManager fm, DialogoProductoVistas fragment = null)
				: base(fm)
			{
				_fragment = fragment;
				_productoItem = productoItem;
				_product = product;
			}

			public override int Count
			{
				get
				{
					try
					{
						return _productoItem != null ? _productoItem?.Vistas?.Count ?? 0 : _product?.Count ?? 0;
					}
					catch (Exception e)
					{
						return 0;
					}
				}
			}

			public override Fragment GetItem(int position)
			{
				return _productoItem != null ? new FragmentProducto2(_productoItem.Vistas[position], _fragment) :
					new FragmentProducto2(_product[position], _fragment);
			}
		}

		/// <summary>
		/// LockPager and LockZoom forward to the pager and need OnCreateView to have assigned
		/// viewPager first.
		/// </summary>
		public void LockPager(bool scrollable)
		{
			viewPager.SetPagingEnabled(scrollable);
		}

		public void LockZoom(bool zoomed)
		{
			viewPager.SetZoomEnabled(zoomed);
		}

		private void InitIndicator()
		{
			try
			{
				var listView = rootView.FindViewById<ListView>(Resource.Id.foo);

				// The indicator is wired only when there is more than one view; its selection and
				// _currentPosition follow the pager, and tapping an entry scrolls there with
				// animation. With a single view, _currentPosition stays 0.
				if (producto.Count > 1)
				{
					adaptador = new AdapterIndicadorVistas(ZalvazoApp.ActividadActual as CatalogoActivity, producto.ToList());
					listView.Adapter = adaptador;

					viewPager.PageSelected += (sender, e) =>
					{
						adaptador.SeleccionarItem(e.Position);
						_currentPosition = e.Position;
					};

					listView.ItemClick += (sender, e) =>
					{
						viewPager.SetCurrentItem(e.Position, true);
					};
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Error en FragmentDetalleProducto -> InitIndicator: " + e.Message);
			}
		}

		/// <summary>
		/// Diagonal of a w-by-h box; for example, 300 by 400 gives 500.
		/// </summary>
		private static double Hypot(int a, int b)
		{
			return System.Math.Sqrt(System.Math.Pow(a, 2) + System.Math.Pow(b, 2));
		}

		/// <summary>
		/// The radius is the view's diagonal, taken from its size at call time, so it is 0 before
		/// layout. Example: px 100, pw 200, py 300, ph 150 gives centre (200, 506). Showing makes
		/// the view visible and grows the circle from 0 over 700 ms; hiding shrinks it over 500 ms
		/// and dismisses the dialog at the end.
		/// </summary>
		public void revealShow(View dialogView, bool b, Dialog dialog)
		{
			View view = dialogView.FindViewById(Resource.Id.dialog);

			int w = view.Width;
			int h = view.Height;

			int endRadius = (int)Hypot(w, h);

			int cx = (int)(px + ((float)pw / 2));
			int cy = (int)(py + ph + 56);

			if (b)
			{
				Animator revealAnimator = ViewAnimationUtils.CreateCircularReveal(view, cx, cy, 0, endRadius);
				view.Visibility = ViewStates.Visible;
				revealAnimator.SetDuration(700);
				revealAnimator.Start();
			}
			else
			{
				Animator animatorHide = ViewAnimationUtils.CreateCircularReveal(view, cx, cy, endRadius, 0);

				animatorHide.SetDuration(500);
				animatorHide.Start();
				animatorHide.AnimationEnd += (object a, EventArgs n) =>
				{
					Dialog.Dismiss();
				};
			}
		}

		public void OnShow(IDialogInterface dialog)
		{
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
				revealShow(rootView, true, null);
		}

		public void OnDissmis(IDialogInterface dialog)
		{
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
				revealShow(rootView, false, null);
		}

		private void ValidarProducto(Producto producto)
		{
			if (producto.Code != null && producto.Code != string.Empty)
			{
				code_producto = producto.Code;
				code_producto.Trim();
				code_producto = string.Format("{0}-{1}", code_producto.Substring(0, 3), code_producto.Substring(3, 4));
			}
			else
			{
				code_producto = "";
			}

			if (producto.esSMP == true)
			{
				RutaImagen = string.Format("{0}{1}",
					AdministradorComun.Instance?.ObtenerValorDeParametros("UrlImagenesSMP") == null ?
					"http://catalogo.example/Imagenes/Productos/" :
					AdministradorComun.Instance.ObtenerValorDeParametros("UrlImagenesSMP"), producto.Imagen);
			}
			else
			{
				RutaImagen = AdministradorComun.Instance.urlImagenLARGE + producto.Vistas[_currentPosition].Vista.Substring(1, producto.Vistas[_currentPosition].Vista.Length - 1);
			}
		}
	}
}
