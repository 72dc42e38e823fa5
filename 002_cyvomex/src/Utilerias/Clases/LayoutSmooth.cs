/*
 * Smooth scroller for RecyclerView that snaps the target item to the start and sets its own scroll
 * speed.
 */
using Android.Content;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace CyvoMex.Utilerias.Clases
{
	public class LayoutSmooth : LinearSmoothScroller
	{
		public LayoutSmooth(Context context) : base(context) { }

		protected override int VerticalSnapPreference
		{
			get
			{
				return SnapToStart;
			}
		}

		/// <summary>
		/// Milliseconds per pixel: at 480 dpi, 100/480 ≈ 0.208 ms, so scrolling 1000 px takes about
		/// 208 ms.
		/// </summary>
		protected override float CalculateSpeedPerPixel(DisplayMetrics displayMetrics)
		{
			return 100f / (int)displayMetrics.DensityDpi;
		}
	}
}
