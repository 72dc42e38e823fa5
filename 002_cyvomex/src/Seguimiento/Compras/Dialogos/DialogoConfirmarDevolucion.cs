/*
 * Dialog fragment that shows a confirmation message with an optional custom image and an optional
 * Cancel button. On Accept it shows the host's progress indicator, runs the caller's action, and
 * closes. Options come only through the parameterised constructor; the parameterless one leaves
 * every option at its default.
 */
using System;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;

namespace CyvoMex.Seguimiento.Compras.Dialogos
{
    public class DialogoConfirmarDevolucion : AndroidX.Fragment.App.DialogFragment
    {
        View vista;
        TextView txtViewDescripcion;
        Button btnAceptar, btnCancelar;
        ImageView imgConfirmar;
        string Descripcion;
        /// <summary>
        /// Run on Accept; when it is set, hiding the progress indicator is left to the action.
        /// </summary>
        Action ActionAceptar;
        bool showButtonCancelar;
        Android.Graphics.Drawables.Drawable drawable;
        Activity Actividad;
        CatalogoActivity catalogoActivity;

        /// <summary>
        /// Leaves the description, action and image unset and Cancel hidden, so the layout's own
        /// texts and image are used.
        /// </summary>
        public DialogoConfirmarDevolucion()
        {
        }
        public DialogoConfirmarDevolucion(string descripcion, Action actionAceptar = null, bool showButtonCancelar = false, Android.Graphics.Drawables.Drawable drawable = null)
        {
            Descripcion = descripcion;
            ActionAceptar = actionAceptar;
            this.showButtonCancelar = showButtonCancelar;
            this.drawable = drawable;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            vista = inflater.Inflate(Resource.Layout.dialog_generico_confirmar, container, false);
            // The host must be a CatalogoActivity, because the Cancel text is read through it
            // right away.
            Actividad = Activity ?? ZalvazoApp.ActividadActual;
            catalogoActivity = Actividad as CatalogoActivity;
            #region Declararación de botones
            btnAceptar = vista.FindViewById<Button>(Resource.Id.btnAceptar);
            btnCancelar = vista.FindViewById<Button>(Resource.Id.btnCancelar);
            #endregion
            #region Declaración de textos
            txtViewDescripcion = vista.FindViewById<TextView>(Resource.Id.txtDescripcion);
            #endregion
            #region Decalaración de imagenes
            imgConfirmar = vista.FindViewById<ImageView>(Resource.Id.imgConfirmar);
            
            #endregion
            // The Cancel label is set in uppercase even when the button will be hidden.
            btnCancelar.Text = catalogoActivity.GetString(Resource.String.txtBtnCancelar).ToUpper();
            //VALIDA QUE LA IMAGEN DEL AVISO SEA PERSONALIZABLE
            if (drawable != null)
            {
                imgConfirmar.SetImageDrawable(drawable);
            }
            //VALIDA QUE SE MUESTRE EL BOTON DE CANCELAR
            if (!showButtonCancelar)
            {
                // Cancel is hidden unless the constructor asked for it.
                btnCancelar.Visibility = ViewStates.Gone;
            }
            #region Valida Mensaje
            // A null or empty description keeps the layout's default text.
            if (!string.IsNullOrEmpty(Descripcion))
            {
                txtViewDescripcion.Text = Descripcion;
            }
            #endregion
            btnCancelar.Click += (s, e) =>
            {
                //cierra el formulario
                Dismiss();
            };
            // Progress is shown before the action runs. Without an action it is hidden again at
            // once; with one, the action must hide it.
            btnAceptar.Click += (sender, s) =>
            {
                try
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Visible);
                    //BUSCA EL METODO QUE SE EJECUTA A PETICION
                    if (ActionAceptar != null)
                    {
                        // Runs synchronously on the click; an exception here skips the Dismiss
                        // call that follows in the try block.
                        ActionAceptar?.Invoke();
                    }
                    else
                    {
                        ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    }
                    // With no exception, Dismiss is called here and again in finally.
                    Dismiss();

                }
                catch (Exception ex)
                {
                    ((Activity ?? ZalvazoApp.ActividadActual) as CatalogoActivity).SetProgressVisibility(ViewStates.Gone);
                    // Errors are only logged; the dialog still closes through finally.
                    Console.WriteLine("Error en DialogoConfirmarDevolucion -> btnAceptar.Click: " + ex.Message);
                }
                finally
                {
                    // Closes the dialog on every path, including after an exception from the
                    // action.
                    Dismiss();
                }
            };
            return vista;
        }
    }
}
