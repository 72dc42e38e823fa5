/*
 * An ImageView that always measures as a square: the base class works out its width from the
 * layout specs, and that width is then used as the height too. The three constructors only forward
 * to ImageView.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace CyvoMex
{
    /// <summary>
    /// ImageView cuadrado: su alto es igual a su ancho (fotos de contactos).
    /// </summary>
    [Register("cyvomex.SquareImageView")]
    public class SquareImageView : ImageView
    {
        public SquareImageView(Context context) : base(context)
        {
        }

        public SquareImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SquareImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // The height is taken from MeasuredWidth, so a view measured 120 px wide reports
            // 120×120 whatever height the spec allowed.
            SetMeasuredDimension(MeasuredWidth, MeasuredWidth);
        }
    }
}
