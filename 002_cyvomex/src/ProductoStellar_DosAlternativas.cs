/*
 * Shows a dialog that offers the two gift alternatives of a promotion and records the user's
 * decision in the shared order manager. OnCreateView stacks a hidden zoom layout and the main
 * layout in one container, loads both product images and wires image taps to switch between the
 * two layouts. The apply and not-apply buttons each queue both alternatives into the manager's
 * cancel list, and apply also reserves the chosen gift in the current order. Either button then
 * dismisses the dialog and passes the same promotion to the manager's next-promotion callback. The
 * promotion must be supplied through the constructor, or the view dismisses itself.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using NorvaTor.Core.Negocio;
using System;
using NorvaTor.Core.Utilerias;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace CyvoMex
{
    public class ProductoStellar_DosAlternativas : AppCompatDialogFragment
    {
        #region Variables
        public readonly static string TAG = "ProductoStellar_DosAlternativas";

        private View viewDialog;
        private TextView tituloStellar, textoStellar;
        private ImageView ImageViewDetalle;
        private TextView TextViewCerrarDetalle;
        private ImageView ImagenOne;
        private TextView nombreProdOne;
        private RadioButton rdButtonOne;
        private ImageView ImagenTwo;
        private TextView nombreProdTwo;
        private RadioButton rdButtonTwo;
        private ProgressBar _progress;
        private Button btn_aplicar, btn_noAplicar;
        public decimal Precio;
        public string Code;
        public bool Check;

        /// <summary>
        /// Start as empty DTOs so they are never null; when the promotion has fewer than two gifts
        /// these defaults stay and supply the codes, price and check flags used below.
        /// </summary>
        public AlternativaRegaloDto reg1 = new AlternativaRegaloDto();
        public AlternativaRegaloDto reg2 = new AlternativaRegaloDto();
        /// <summary>
        /// Set only by the one-argument constructor; OnCreateView needs it non-null.
        /// </summary>
        RegalosPorPromocionDto regalosPromo;
        public Action<AlternativaRegaloDto> Aplicar;
        public Action<AlternativaRegaloDto> Cancelar;
        private FrameLayout LayoutContenedor;
        #endregion

        /// <summary>
        /// Android can recreate a fragment through this constructor, which leaves regalosPromo
        /// null, so OnCreateView then dismisses instead of building the view.
        /// </summary>
        public ProductoStellar_DosAlternativas() { }

        public ProductoStellar_DosAlternativas(RegalosPorPromocionDto regalox)
        {
            this.regalosPromo = regalox;
        }

        #region Administradores
        private AdministradorPedidos administradorPedidos;

        #endregion


        #region Eventos de Dialogo

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Cached here so the button handlers created in OnCreateView share the same singleton
            // order state.
            administradorPedidos = AdministradorPedidos.Instance;

        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Without a promotion there is nothing to show, so the dialog closes at once and no
            // view is returned.
            if (regalosPromo == null)
            {
                DismissAllowingStateLoss();
                return null;
            }
            // RequestFeature must run before any content is attached to the window; the
            // ColorDrawable with no color set paints a transparent background behind the custom
            // layout.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable());
            Dialog.SetCanceledOnTouchOutside(true);
            viewDialog = inflater.Inflate(Resource.Layout.producto_stellar_dosalternativas, container, false);
            #region Declaraciones Var y Views

            // The container is a FrameLayout, so the two child layouts added below overlap, and
            // the one added later is drawn on top.
            LayoutContenedor = viewDialog.FindViewById<FrameLayout>(Resource.Id.layoutContenedorStellarDosAlternativas);
            //zoom
            LayoutInflater inflaterDetalle = LayoutInflater.From(viewDialog.Context);
            View LayoutSecundario = inflaterDetalle.Inflate(Resource.Layout.detalle_imagen_layout, null, false);
            LayoutContenedor.AddView(LayoutSecundario);
            // The zoom layout starts fully transparent and removed from layout; ImagenCambio
            // brings it back when an image is tapped.
            LayoutSecundario.Alpha = 0;
            LayoutSecundario.Visibility = ViewStates.Gone;

            //layout principal
            LayoutInflater inflater2 = LayoutInflater.From(viewDialog.Context);
            // Added after the zoom layout, so it is drawn above it and is what the user sees
            // first.
            View LayoutInicial = inflater2.Inflate(Resource.Layout.producto_stellar_dosalternativas_layout, null, false);
            LayoutContenedor.AddView(LayoutInicial);

            //zoom views
            ImageViewDetalle = LayoutSecundario.FindViewById<ImageView>(Resource.Id.imageZoomViewImagen);
            TextViewCerrarDetalle = LayoutSecundario.FindViewById<TextView>(Resource.Id.tvcerrarZoom);

            //principal views
            ImagenOne = LayoutInicial.FindViewById<ImageView>(Resource.Id.ivImagenUnitarioOne);
            ImagenTwo = LayoutInicial.FindViewById<ImageView>(Resource.Id.ivImagenUnitarioTwo);
            tituloStellar = LayoutInicial.FindViewById<TextView>(Resource.Id.tvtituloStell);
            textoStellar = LayoutInicial.FindViewById<TextView>(Resource.Id.tvtextoStell);
            nombreProdOne = LayoutInicial.FindViewById<TextView>(Resource.Id.tvNombreProductoOneAlteranativa);
            rdButtonOne = LayoutInicial.FindViewById<RadioButton>(Resource.Id.rbOneAlternativa);
            nombreProdTwo = LayoutInicial.FindViewById<TextView>(Resource.Id.tvNombreProductoTwoAlteranativa);
            rdButtonTwo = LayoutInicial.FindViewById<RadioButton>(Resource.Id.rbTwoAlternativa);
            btn_aplicar = LayoutInicial.FindViewById<Button>(Resource.Id.btn_aplicar_stell_dosalter);
            btn_noAplicar = LayoutInicial.FindViewById<Button>(Resource.Id.btn_noaplicar_stell_dosalter);
            _progress = LayoutInicial.FindViewById<ProgressBar>(Resource.Id.pbprogressbaralternativas);
            #endregion
            #region llenar regalos
            // Only the first two gifts are used; with more than two the rest are ignored, and with
            // one or none the default DTOs above remain.
            if(regalosPromo.Regalos.Count> 1) {
                reg1 = regalosPromo.Regalos[0];
                reg2 = regalosPromo.Regalos[1];
            }            

            // The image file name wraps the gift code, e.g. code 4512 gives M_4512pn.jpg, appended
            // to the shared medium image base URL.
            string Resultado = string.Concat("M_" + reg1.Code, "pn.jpg");
            string Resultado2 = string.Concat("M_" + reg2.Code, "pn.jpg");
            string url = AdministradorComun.Instance.urlImagenMEDIUM + Resultado;
            string url2 = AdministradorComun.Instance.urlImagenMEDIUM + Resultado2;

            // Each URL's cached copy is cleared through the host CatalogoActivity, falling back to
            // the app's current activity when the fragment has none, before the image is requested
            // again.
            if (url != null && url != "" && url2 != null && url2 != "")
            {

                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).LimpiarCachePorImagen(url);
                ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).LimpiarCachePorImagen(url2);
                ImagesUtilities.DisplayImage(ImagenOne, url, 250, Resource.Drawable.nodisponible);
                ImagesUtilities.DisplayImage(ImagenTwo, url2, 250, Resource.Drawable.nodisponible);
            }
            else
            {
                ImagenOne.SetImageResource(Resource.Drawable.noDisponiblegrande);
                ImagenTwo.SetImageResource(Resource.Drawable.noDisponiblegrande);
            }

          
            // Tapping either product swaps to the zoom layout showing that product's URL in
            // ImageViewDetalle; the close text swaps back and passes an empty URL.
            ImagenOne.Click += (a, b) =>
            {
                ImagenCambio.CambiarLayout(LayoutInicial, LayoutSecundario, true, url, ImageViewDetalle);
            };

            ImagenTwo.Click += (a, b) =>
            {
                ImagenCambio.CambiarLayout(LayoutInicial, LayoutSecundario, true, url2, ImageViewDetalle);
            };
            TextViewCerrarDetalle.Click += (a, b) =>
            {
                ImagenCambio.CambiarLayout(LayoutSecundario, LayoutInicial, false, "", ImageViewDetalle);
            };

            tituloStellar.Text = Resources.GetString(Resource.String.tituloAlternativas);
            tituloStellar.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            nombreProdOne.Text = Resources.GetString(Resource.String.generico_producto);
            nombreProdTwo.Text = Resources.GetString(Resource.String.generico_producto2);
            btn_aplicar.Text = Resources.GetString(Resource.String.btn_Aplicar);
            btn_noAplicar.Text = Resources.GetString(Resource.String.btn_noAplicar);
            _progress.Visibility = ViewStates.Gone;

            // The description is filled with the first alternative's price only, formatted by
            // UtileriasDeTexto.FormatoDePrecio.
            textoStellar.Text = string.Format (Resources.GetString(Resource.String.texto_alternativas), UtileriasDeTexto.FormatoDePrecio(reg1.Precio.ToString()));
            ImagesUtilities.DisplayImage(ImagenOne, url, 250, Resource.Drawable.nodisponible);
            ImagesUtilities.DisplayImage(ImagenTwo, url2, 250, Resource.Drawable.nodisponible);

            // The radio buttons are kept mutually exclusive by hand: checking one unchecks the
            // other and mirrors the choice into the DTO Check flags, which the button handlers
            // read.
            rdButtonOne.Click += (object sender, System.EventArgs e) =>
            {
                if (rdButtonOne.Checked == true)
                {
                    reg1.Check = true;
                    reg2.Check = false;
                    rdButtonTwo.Checked = false;
                }
            };
            rdButtonTwo.Click += (object sender, System.EventArgs e) =>
            {
                if (rdButtonTwo.Checked == true)
                {
                    reg1.Check = false;
                    reg2.Check = true;
                    rdButtonOne.Checked = false;
                }
            };
            btn_aplicar.Touch += ViewsUtils.ContainerTint;
            btn_aplicar.SetTypeface(ZalvazoApp.opensanssemibold, TypefaceStyle.Normal);
            #endregion
            btn_aplicar.Click += (sender, e) =>
            {
                // With neither alternative checked, a toast is shown and the dialog stays open so
                // the user can still choose.
                if (!reg1.Check && !reg2.Check)
                {
                    Toast.MakeText(Application.Context, Resources.GetString(Resource.String.msg_opcion_no_seleccionada), ToastLength.Short).Show();
                    return;
                }
                // Both buttons are disabled before any order state changes so a second tap cannot
                // queue the same gifts twice.
                btn_aplicar.Enabled = false;
                btn_noAplicar.Enabled = false;

                AlternativaRegaloDto elegido;
                AlternativaRegaloDto noelegido;

                if (reg1.Check == true)
                {
                    elegido = reg1;
                    noelegido = reg2;
                }
                else
                {
                    elegido = reg2;
                    noelegido = reg1;
                }
                // If the conversion returns null nothing is reserved, but both alternatives are
                // still added to the cancel list below.
                var itemRegaloOne = administradorPedidos.ConvertirDtoStellarAModelo(elegido, true);
                if (itemRegaloOne != null) administradorPedidos.PedidoActual.Reservados.Add(itemRegaloOne);

                // The cancel list lives on the shared manager and is created on first use, so
                // entries from earlier promotions are kept.
                if (administradorPedidos.listaRegalosACancelar == null) administradorPedidos.listaRegalosACancelar = new List<AlternativaCanceladoMovilDto>();
                // The chosen gift is queued with the flag false and the other with true, each with
                // its requested quantity.
                administradorPedidos.listaRegalosACancelar.Add(administradorPedidos.ConvertirRegaloARegaloCancelar(elegido, elegido.CantidadSolicitada, false));

                administradorPedidos.listaRegalosACancelar.Add(administradorPedidos.ConvertirRegaloARegaloCancelar(noelegido, noelegido.CantidadSolicitada, true));
                // Dismiss is called only while the fragment is attached and showing.
                if (IsAdded && IsVisible)
                {
                    Dismiss();
                }

                // Runs after the dismiss with the same promotion object; the null-conditional
                // skips it when no callback is registered.
                administradorPedidos.AccionSiguientePromocionStellar?.Invoke(regalosPromo);
            };

            btn_noAplicar.Touch += ViewsUtils.ContainerTint;
            btn_noAplicar.Click += (sender, e) =>
            {
                // Unlike apply, no selection is required here; the elegido/noelegido split does
                // not affect the result, since both alternatives are queued with the flag true.
                btn_aplicar.Enabled = false;
                btn_noAplicar.Enabled = false;
                AlternativaRegaloDto elegido;
                AlternativaRegaloDto noelegido;

                if (reg1.Check == true)
                {
                    elegido = reg1;
                    noelegido = reg2;
                }
                else
                {
                    elegido = reg2;
                    noelegido = reg1;
                }

                if (administradorPedidos.listaRegalosACancelar == null) administradorPedidos.listaRegalosACancelar = new List<AlternativaCanceladoMovilDto>();
                // Nothing is added to the current order's reserved items on this path, only the
                // two cancel entries.
                administradorPedidos.listaRegalosACancelar.Add(administradorPedidos.ConvertirRegaloARegaloCancelar(elegido, elegido.CantidadSolicitada, true));
                administradorPedidos.listaRegalosACancelar.Add(administradorPedidos.ConvertirRegaloARegaloCancelar(noelegido, noelegido.CantidadSolicitada, true));
                if (IsAdded && IsVisible)
                {
                    Dismiss();
                }

                // Like apply, this advances to the next promotion even though the gifts were
                // declined.
                administradorPedidos.AccionSiguientePromocionStellar?.Invoke(regalosPromo);
            };
            return viewDialog;
        }
        public override void OnResume()
        {
            base.OnResume();
        }

        #endregion


    }
}
