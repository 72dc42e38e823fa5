/*
 * Shows one gift from a gift-promotion DTO as a dialog and records whether the user accepts it.
 * OnCreateView stacks a hidden zoom layout under the main layout in one FrameLayout, fills the
 * main layout from the promotion's first gift, and wires the image and close label to
 * ImagenCambio.CambiarLayout. Both buttons write into the shared AdministradorPedidos singleton,
 * then dismiss the dialog and call AccionSiguientePromocionStellar with the same promotion.
 * Without a promotion passed to the constructor, the dialog closes itself.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using System;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Graphics;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;

namespace CyvoMex
{
    public class ProductoStellar_Individual : AndroidX.Fragment.App.DialogFragment
    {
        public readonly static string TAG = "ProductoStellar_Individual";
        #region Variables

        private View viewDialog;
        private TextView tituloStellar, textoStellar;
        private ImageView ImageViewDetalle;
        private TextView TextViewCerrarDetalle;
        private ImageView ImagenUnitario;
        private Button btn_aplicar, btn_noAplicar;
        private ProgressBar ProgressUnitario;
        /// <summary>
        /// The gift shown and acted on; always the first entry of regalosPromo.Regalos.
        /// </summary>
        private AlternativaRegaloDto regaloActual;
        private TextView textoCostoUnitario;
        /// <summary>
        /// Null when the parameterless constructor was used, which makes OnCreateView dismiss the
        /// dialog at once.
        /// </summary>
        RegalosPorPromocionDto regalosPromo;
        private FrameLayout LayoutContenedor;
        #endregion

        #region Administradores
        private AdministradorPedidos administradorPedidos;

        #endregion

        /// <summary>
        /// Leaves regalosPromo unset, so a dialog built this way closes as soon as its view is
        /// requested.
        /// </summary>
        public ProductoStellar_Individual() { administradorPedidos = AdministradorPedidos.Instance; }
        public ProductoStellar_Individual(RegalosPorPromocionDto regalosPromo)
        {
            this.regalosPromo = regalosPromo;
            administradorPedidos = AdministradorPedidos.Instance;
        }


        #region Eventos de Dialogo

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // With no promotion there is nothing to show, so the dialog is dismissed without
            // saving state and no view is returned.
            if (regalosPromo == null)
            {
                DismissAllowingStateLoss();
                return null;
            }
            // Android requires window features to be requested before content is added, so this
            // comes before any inflation.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable());
            Dialog.SetCanceledOnTouchOutside(true);
            viewDialog = inflater.Inflate(Resource.Layout.producto_stellar_individual, container, true);

            LayoutContenedor = viewDialog.FindViewById<FrameLayout>(Resource.Id.layoutContenedorStellar);
            //zoom
            LayoutInflater inflaterDetalle = LayoutInflater.From(viewDialog.Context);
            // The zoom layout is added to the container first and hidden with zero alpha and Gone.
            // The main layout added after it is drawn above it in the FrameLayout.
            View LayoutSecundario = inflaterDetalle.Inflate(Resource.Layout.detalle_imagen_layout, null, false);
            LayoutContenedor.AddView(LayoutSecundario);
            LayoutSecundario.Alpha = 0;
            LayoutSecundario.Visibility = ViewStates.Gone;

            //layout principal
            LayoutInflater inflater2 = LayoutInflater.From(viewDialog.Context);
            View LayoutInicial = inflater2.Inflate(Resource.Layout.productoStellarIndividual_Layout, null, false);
            LayoutContenedor.AddView(LayoutInicial);

            regaloActual = regalosPromo.Regalos.FirstOrDefault();

            //zoom views
            ImageViewDetalle = LayoutSecundario.FindViewById<ImageView>(Resource.Id.imageZoomViewImagen);
            TextViewCerrarDetalle = LayoutSecundario.FindViewById<TextView>(Resource.Id.tvcerrarZoom);
            //principal views
            tituloStellar = LayoutInicial.FindViewById<TextView>(Resource.Id.tvtituloStellunitario);
            tituloStellar.Text = Resources.GetString(Resource.String.tituloStellar);
            tituloStellar.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);

            textoStellar = LayoutInicial.FindViewById<TextView>(Resource.Id.tvtextoStellunitario);
            textoStellar.Text = Resources.GetString(Resource.String.textoStellar);

            ImagenUnitario = LayoutInicial.FindViewById<ImageView>(Resource.Id.ivImagenUnitario);
            // The image name is built from the gift code. For example, Code "123" gives
            // "M_123pn.jpg", which is appended to urlImagenMEDIUM.
            string Resultado = string.Concat("M_" + regaloActual.Code, "pn.jpg");
            string url = AdministradorComun.Instance.urlImagenMEDIUM + Resultado;

            if (url != null && url != "")
            {
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).LimpiarCachePorImagen(url);
                // The hosting activity, or ZalvazoApp.ActividadActual when the fragment has none,
                // is used as a CatalogoActivity so LimpiarCachePorImagen runs on the URL before
                // DisplayImage loads it. DisplayImage gets size 250 and the nodisponible fallback.
                ImagesUtilities.DisplayImage(ImagenUnitario, url, 250, Resource.Drawable.nodisponible);
            }
            else
            {
                ImagenUnitario.SetImageResource(Resource.Drawable.noDisponiblegrande);
            }

            ImagenUnitario.Click += (a, b) =>
            {
                // The main layout, the zoom layout, true and the image URL go to CambiarLayout,
                // which fills ImageViewDetalle.
                ImagenCambio.CambiarLayout(LayoutInicial, LayoutSecundario, true, url, ImageViewDetalle);
            };

            TextViewCerrarDetalle.Click += (a, b) =>
            {
                // The same call with the layouts swapped, false and an empty URL, leading back to
                // the main layout.
                ImagenCambio.CambiarLayout(LayoutSecundario, LayoutInicial, false, "", ImageViewDetalle);
            };

            btn_aplicar = LayoutInicial.FindViewById<Button>(Resource.Id.btn_aplicar_stell);
            btn_aplicar.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            btn_noAplicar = LayoutInicial.FindViewById<Button>(Resource.Id.btn_noaplicar_stell);
            ProgressUnitario = LayoutInicial.FindViewById<ProgressBar>(Resource.Id.pbprogressbarunitario);
            textoCostoUnitario = LayoutInicial.FindViewById<TextView>(Resource.Id.tvcostoUnitario);
            // The price goes through FormatoDePrecio and is placed into the localized
            // textoCostoUnitario format string, which has a trailing space appended.
            textoCostoUnitario.Text = string.Format(Resources.GetString(Resource.String.textoCostoUnitario) + " ", UtileriasDeTexto.FormatoDePrecio(regaloActual.Precio.ToString()));
            textoCostoUnitario.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            ProgressUnitario.Visibility = ViewStates.Gone;
            btn_aplicar.Text = Resources.GetString(Resource.String.btn_Aplicar);
            btn_noAplicar.Text = Resources.GetString(Resource.String.btn_noAplicar);

            btn_aplicar.Touch += ViewsUtils.ContainerTint;
            btn_aplicar.Click += (sender, e) =>
            {
                // Both buttons are disabled first so a repeated tap cannot add the gift to the
                // order lists twice.
                btn_aplicar.Enabled = false;
                btn_noAplicar.Enabled = false;

                var itemRegaloOne = administradorPedidos.ConvertirDtoStellarAModelo(regaloActual, true);
                // Only the apply path adds a reserved item to the current order. A null conversion
                // result is skipped, but the cancel list entry below is still added.
                if (itemRegaloOne != null) administradorPedidos.PedidoActual.Reservados.Add(itemRegaloOne);
                // The shared list is created on first use. Apply and decline both append to it,
                // with the last argument false here and true on decline.
                if (administradorPedidos.listaRegalosACancelar == null) administradorPedidos.listaRegalosACancelar = new System.Collections.Generic.List<AlternativaCanceladoMovilDto>();
                administradorPedidos.listaRegalosACancelar.Add(administradorPedidos.ConvertirRegaloARegaloCancelar(regaloActual, regaloActual.CantidadSolicitada, false));
                // Dismiss runs only while the fragment is attached and shown. The next-promotion
                // callback below runs either way.
                if (IsAdded && IsVisible)
                {
                    Dismiss();
                }
                // Passes the same promotion on, so the caller decides what comes next after this
                // dialog.
                administradorPedidos.AccionSiguientePromocionStellar?.Invoke(regalosPromo);
            };
            btn_noAplicar.Touch += ViewsUtils.ContainerTint;
            btn_noAplicar.Click += (sender, e) =>
            {
                btn_aplicar.Enabled = false;
                btn_noAplicar.Enabled = false;
                if (administradorPedidos.listaRegalosACancelar == null) administradorPedidos.listaRegalosACancelar = new System.Collections.Generic.List<AlternativaCanceladoMovilDto>();
                // Declining records only the cancel entry, using the requested quantity and flag
                // true, and reserves nothing.
                administradorPedidos.listaRegalosACancelar.Add(administradorPedidos.ConvertirRegaloARegaloCancelar(regaloActual, regaloActual.CantidadSolicitada, true));
                if (IsAdded && IsVisible)
                {
                    Dismiss();
                }

                administradorPedidos.AccionSiguientePromocionStellar?.Invoke(regalosPromo);
            };

            // Returned whether or not the promotion had an image URL.
            return viewDialog;
        }
        #endregion
    }
}
