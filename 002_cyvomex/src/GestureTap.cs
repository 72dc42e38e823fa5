/*
 * Restarts the mapping check on each confirmed single tap: Mapeado is cleared, and ValidarMapeo
 * decides 700 ms later whether the fallback search runs.
 */
using Android.Views;
using Android.Webkit;
using NorvaTor.Core.Datos;
using System;

namespace CyvoMex
{
    public class GestureTap : GestureDetector.SimpleOnGestureListener
    {
        FragmentWebView fragment;
        public GestureTap(FragmentWebView fragment)
        {
            this.fragment = fragment;
            Console.Write("");
        }

        /// <summary>
        /// A single tap is confirmed only after the double-tap timeout, so a double tap does not
        /// start a check.
        /// </summary>
        public override bool OnSingleTapConfirmed(MotionEvent e)
        {
            fragment.Mapeado = false;
            Console.WriteLine("TAP CONFIRMADO");
            fragment.ValidarMapeo();
            return base.OnSingleTapConfirmed(e);
        }
    }
}
