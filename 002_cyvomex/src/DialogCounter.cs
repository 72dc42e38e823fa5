using Android.OS;
using Android.Views;
using Android.Widget;
using NorvaTor.Core.Negocio;

namespace CyvoMex
{
    /// <summary>
    /// Aviso breve con el nuevo numero de productos en la bolsa despues de agregar uno.
    /// </summary>
    public class DialogCounter : AndroidX.Fragment.App.DialogFragment
    {
        private const int DuracionMs = 1500;

        /// <summary>
        /// Productos en la bolsa antes de agregar.
        /// </summary>
        public int PreviousCount { get; set; }

        /// <summary>
        /// Shows PreviousCount first, switches to the bag's current total after 500 ms (DuracionMs
        /// / 3), and closes itself at 1500 ms.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            View vista = inflater.Inflate(Resource.Layout.DialgoCounter, container, false);
            var contador = vista.FindViewById<TextView>(Resource.Id.counter);
            contador.Text = PreviousCount.ToString();

            var manejador = new Handler(Looper.MainLooper);
            manejador.PostDelayed(() => contador.Text = AdministradorBolsa.Instance.NumeroProductos.ToString(), DuracionMs / 3);
            manejador.PostDelayed(() =>
            {
                // The fragment may already be detached when this delayed callback runs.
                // DismissAllowingStateLoss also avoids failing if state was saved in the meantime.
                if (IsAdded)
                {
                    DismissAllowingStateLoss();
                }
            }, DuracionMs);

            return vista;
        }
    }
}
