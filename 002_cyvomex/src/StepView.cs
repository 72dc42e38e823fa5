/*
 * Draws a three-step progress indicator inside a given view. For a step number it colors four
 * connector lines, swaps the icon and circle background of three step images, colors their
 * captions, and plays a short scale-down animation on each step reached. One shared instance comes
 * from the lazily created, lock-guarded Instance property. It keeps no state of its own, so
 * everything it changes lives in the view passed to CambiarPaso. Steps 1 to 3 fill up
 * progressively, and any other value is drawn like step 1.
 */
using Android.Animation;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace CyvoMex
{
    public class StepView
    {
        /// <summary>
        /// Created on the first read of Instance.
        /// </summary>
        static StepView instance = null;

        static readonly object padlock = new object();

        public static StepView Instance
        {
            get
            {
                // The lock makes the null check and the creation one step, so concurrent first
                // callers get the same object.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new StepView();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// vista must contain every id looked up below, since each result is used without a null
        /// check.
        /// </summary>
        public void CambiarPaso(int paso, View vista)
        {
            var linea1 = vista.FindViewById<View>(CyvoMex.Resource.Id.linea1);
            var linea2 = vista.FindViewById<View>(CyvoMex.Resource.Id.linea2);
            var linea3 = vista.FindViewById<View>(CyvoMex.Resource.Id.linea3);
            var linea4 = vista.FindViewById<View>(CyvoMex.Resource.Id.linea4);

            var uno = vista.FindViewById<ImageView>(CyvoMex.Resource.Id.uno);
            var dos = vista.FindViewById<ImageView>(CyvoMex.Resource.Id.dos);
            var tres = vista.FindViewById<ImageView>(CyvoMex.Resource.Id.tres);

            var texto1 = vista.FindViewById<TextView>(CyvoMex.Resource.Id.textoUno);
            var texto2 = vista.FindViewById<TextView>(CyvoMex.Resource.Id.textoDos);
            var texto3 = vista.FindViewById<TextView>(CyvoMex.Resource.Id.textoTres);

            // Each pair shrinks an icon from 1.5 times to normal size on both axes. All three
            // pairs are built, but only the steps reached are started.
            var scaleXUno = ObjectAnimator.OfFloat(uno, "scaleX", 1.5f, 1f);
            var scaleYUno = ObjectAnimator.OfFloat(uno, "scaleY", 1.5f, 1f);
            var animacionUno = new AnimatorSet();

            var scaleXDos = ObjectAnimator.OfFloat(dos, "scaleX", 1.5f, 1f);
            var scaleYDos = ObjectAnimator.OfFloat(dos, "scaleY", 1.5f, 1f);
            var animacionDos = new AnimatorSet();

            var scaleXTres = ObjectAnimator.OfFloat(tres, "scaleX", 1.5f, 1f);
            var scaleYTres = ObjectAnimator.OfFloat(tres, "scaleY", 1.5f, 1f);
            var animacionTres = new AnimatorSet();
            // The current step gets the stepview_startup_screen20 icon, earlier steps screen21 and
            // later steps screen8. For example, paso 2 colors linea1 and linea2 with the accent
            // color, leaves linea3 and linea4 grey, gives uno and dos solid circles and dark-red
            // captions, and animates uno and dos.
            switch (paso)
            {
                case 1:
                    linea1.SetBackgroundResource(CyvoMex.Resource.Color.colorAccent);
                    linea2.SetBackgroundResource(CyvoMex.Resource.Color.colorGrisBtn);
                    // Resource and CyvoMex.Resource name the same class here, because the code is
                    // inside namespace CyvoMex.
                    linea3.SetBackgroundResource(Resource.Color.colorGrisBtn);
                    linea4.SetBackgroundResource(Resource.Color.colorGrisBtn);

                    uno.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen20);
                    dos.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen8);
                    tres.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen8);

                    uno.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent);
                    dos.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent_transparent);
                    tres.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent_transparent);

                    texto1.SetTextColor(Color.DarkRed);
                    texto2.SetTextColor(Color.LightGray);
                    texto3.SetTextColor(Color.LightGray);

                    // Play(...).With(...) runs the X and Y scaling together, and the set lasts 350
                    // ms.
                    animacionUno
                        .Play(scaleXUno)
                        .With(scaleYUno);

                    animacionUno.SetDuration(350);
                    animacionUno.Start();

                    break;
                case 2:
                    linea1.SetBackgroundResource(CyvoMex.Resource.Color.colorAccent);
                    linea2.SetBackgroundResource(CyvoMex.Resource.Color.colorAccent);
                    linea3.SetBackgroundResource(Resource.Color.colorGrisBtn);
                    linea4.SetBackgroundResource(Resource.Color.colorGrisBtn);

                    uno.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen21);
                    dos.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen20);
                    tres.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen8);

                    uno.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent);
                    dos.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent);
                    tres.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent_transparent);

                    texto1.SetTextColor(Color.DarkRed);
                    texto2.SetTextColor(Color.DarkRed);
                    texto3.SetTextColor(Color.LightGray);

                    animacionUno
                        .Play(scaleXUno)
                        .With(scaleYUno);
                    animacionUno.SetDuration(350);
                    animacionUno.Start();

                    animacionDos
                        .Play(scaleXDos)
                        .With(scaleYDos);
                    animacionDos.SetDuration(350);
                    animacionDos.Start();
                    break;
                case 3:
                    linea1.SetBackgroundResource(CyvoMex.Resource.Color.colorAccent);
                    linea2.SetBackgroundResource(CyvoMex.Resource.Color.colorAccent);
                    // Only step 3 colors linea4, so every line is accented when the last step is
                    // reached.
                    linea3.SetBackgroundResource(CyvoMex.Resource.Color.colorAccent);
                    linea4.SetBackgroundResource(CyvoMex.Resource.Color.colorAccent);

                    uno.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen21);
                    dos.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen21);
                    tres.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen20);

                    uno.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent);
                    dos.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent);
                    tres.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent);

                    texto1.SetTextColor(Color.DarkRed);
                    texto2.SetTextColor(Color.DarkRed);
                    texto3.SetTextColor(Color.DarkRed);

                    animacionUno
                        .Play(scaleXUno)
                        .With(scaleYUno);
                    animacionUno.SetDuration(350);
                    animacionUno.Start();

                    animacionDos
                        .Play(scaleXDos)
                        .With(scaleYDos);
                    animacionDos.SetDuration(350);
                    animacionDos.Start();

                    // At step 3, all three icons animate at once.
                    animacionTres
                        .Play(scaleXTres)
                        .With(scaleYTres);
                    animacionTres.SetDuration(350);
                    animacionTres.Start();
                    break;
                // Repeats case 1 exactly, so 0, negative values or values above 3 show the first
                // step.
                default:
                    linea1.SetBackgroundResource(CyvoMex.Resource.Color.colorAccent);
                    linea2.SetBackgroundResource(CyvoMex.Resource.Color.colorGrisBtn);
                    linea3.SetBackgroundResource(Resource.Color.colorGrisBtn);
                    linea4.SetBackgroundResource(Resource.Color.colorGrisBtn);

                    uno.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen20);
                    dos.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen8);
                    tres.SetImageResource(CyvoMex.Resource.Drawable.stepview_startup_screen8);

                    uno.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent);
                    dos.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent_transparent);
                    tres.SetBackgroundResource(CyvoMex.Resource.Drawable.circle_accent_transparent);

                    texto1.SetTextColor(Color.DarkRed);
                    texto2.SetTextColor(Color.LightGray);
                    texto3.SetTextColor(Color.LightGray);
                    animacionUno
                        .Play(scaleXUno)
                        .With(scaleYUno);
                    animacionUno.SetDuration(350);
                    animacionUno.Start();

                    break;
            }
        }
    }
}
