using Android.Views.Animations;
using Android.Views;

namespace CyvoMex.Sucursales.Utilerias
{
    /// <summary>
    /// Clase encargada de controlar la animación de apertura o ocultación de los elementos del listado de sucursales.
    /// </summary>
	public class ResizeAnimation : Animation
	{
        private int HeightFinal;
        private View Vista;
        private int HeightInicial;

		public ResizeAnimation()
		{
		}

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="T:CyvoMex.Sucursales.Utilerias.ResizeAnimation" />.
        /// </summary>
        /// <param name="Vista">Instancia de la vista sobre la que se efectúa la animación.</param>
        /// <param name="HeighFinal">Altura final de la animación.</param>
        /// <param name="HeightInicial">Altura inicial de la animación.</param>
		public ResizeAnimation(View Vista, int HeighFinal, int HeightInicial)
		{
            this.Vista = Vista;
			HeightFinal = HeighFinal;
            this.HeightInicial = HeightInicial;


		}
        
        /// <summary>
        /// Aplica la animación sobre la vista.
        /// </summary>
        /// <param name="Tiempo">El tiempo.</param>
        /// <param name="Transformacion">La transformación.</param>
		protected override void ApplyTransformation(float Tiempo, Transformation Transformacion)
		{
            // The new height is the start height plus HeightFinal scaled by interpolated time, so
            // HeightFinal acts as an offset. With inicial 100, final 50 and time 0.5 the height is
            // 125, and at time 1 it is 150.
            int nuevaAltura = (int)(HeightInicial + (HeightFinal * Tiempo));
            Vista.LayoutParameters.Height = nuevaAltura;
            Vista.RequestLayout();
		}

		public override void Initialize(int Width, int Height, int ParentWidth, int ParentHeight)
		{
			base.Initialize(Width, Height, ParentWidth, ParentHeight);
		}

		/// <summary>
		/// Returning true tells the framework this animation resizes the view rather than only
		/// transforming how it is drawn.
		/// </summary>
		public override bool WillChangeBounds()
		{
			return true;
		}
	}
}
