/*
 * A view whose width is scaled by Percentage: after normal measuring, the width becomes
 * MeasuredWidth times Percentage and the height is unchanged.
 */
using Android.Content;
using Android.Util;
using Android.Views;

namespace CyvoMex
{
    public class ViewChartHorizontal : View
    {
        private decimal percentage;
        
        public ViewChartHorizontal(Context context) : base(context)
        {
        }

        public ViewChartHorizontal(Context context, IAttributeSet asAttr) : base(context, asAttr)
        {
        }

        public decimal Percentage { get => percentage; set => percentage = value; }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // Percentage is a fraction, not 0 to 100: 0.25 on a measured width of 400 gives 100,
            // and the cast truncates any remainder.
            int width = (int) (MeasuredWidth * Percentage);
            SetMeasuredDimension(width, MeasuredHeight);
        }
    }
}
