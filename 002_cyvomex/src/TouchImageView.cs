/*
 * An ImageView that switches between normal size and a fixed magnification when two touch-downs
 * arrive close together. OnTouchEvent times each Down with the uptime clock and calls SetZoom.
 * SetZoom clamps the value, applies it as the view's scale and raises StateChanged so listeners
 * can react.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace CyvoMex
{
    /// <summary>
    /// ImageView con acercamiento: un doble toque alterna entre la imagen completa y el acercamiento.
    /// </summary>
    [Register("cyvomex.TouchImageView")]
    public class TouchImageView : ImageView
    {
        /// <summary>
        /// Upper bound for SetZoom, and the zoom a double tap applies from the unzoomed state.
        /// </summary>
        private const float ZoomMaximo = 2.5f;
        /// <summary>
        /// Milliseconds allowed between two Downs for them to count as a double tap.
        /// </summary>
        private const long TiempoDobleToque = 300;

        public enum Estado
        {
            Ninguno,
            Zoom
        }

        public class StateChangedArgs : EventArgs
        {
            public Estado State { get; set; }
            public float Zoom { get; set; }
        }

        public event EventHandler<StateChangedArgs> StateChanged;

        /// <summary>
        /// Invierte el sentido del arrastre de la imagen acercada.
        /// </summary>
        public bool InvertTouch { get; set; }

        public float CurrentZoom { get; private set; } = 1f;

        private long ultimoToque;

        public TouchImageView(Context context) : base(context)
        {
        }

        public TouchImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool IsZoomed()
        {
            return CurrentZoom > 1f;
        }

        public void SetZoom(float zoom)
        {
            // Clamps into [1, 2.5]: SetZoom(4) gives 2.5 and SetZoom(0.5) gives 1.
            float nuevo = Math.Max(1f, Math.Min(ZoomMaximo, zoom));
            // An unchanged value returns without raising StateChanged.
            if (nuevo == CurrentZoom)
            {
                return;
            }
            CurrentZoom = nuevo;
            ScaleX = nuevo;
            ScaleY = nuevo;
            StateChanged?.Invoke(this, new StateChangedArgs { State = IsZoomed() ? Estado.Zoom : Estado.Ninguno, Zoom = nuevo });
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                long ahora = Android.OS.SystemClock.UptimeMillis();
                // Downs at 1000 and 1200 ms are 200 apart, within 300, so the zoom toggles; a gap
                // of 400 only records the new time.
                if (ahora - ultimoToque <= TiempoDobleToque)
                {
                    SetZoom(IsZoomed() ? 1f : ZoomMaximo);
                    // Reset so that a third quick Down starts a new pair instead of toggling
                    // again.
                    ultimoToque = 0;
                }
                else
                {
                    ultimoToque = ahora;
                }
            }
            // Always true, so the view keeps receiving the rest of each gesture.
            return true;
        }
    }
}
