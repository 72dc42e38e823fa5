/*
 * Builds the popup for a tapped map marker: a vertical, centered layout with the marker title in
 * black above its snippet in gray, created fresh on each call.
 */
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;
namespace CyvoMex.Sucursales.Contenedores
{

	class InfoWindowAdapterMap : Object, GoogleMap.IInfoWindowAdapter
	{
		private Context mContext;

		public InfoWindowAdapterMap(Context mContext)
		{
			this.mContext = mContext;
		}
		public void Dispose()
		{

		}
		public View GetInfoContents(Marker marker)
		{

			LinearLayout info = new LinearLayout(mContext);

			info.Orientation = Orientation.Vertical;
			info.SetGravity(GravityFlags.Center);

			TextView title = new TextView(mContext);
			title.SetTextColor(Color.Black);
			title.Text = marker.Title;

			TextView snippet = new TextView(mContext);
			snippet.SetTextColor(Color.Gray);
			snippet.Text = marker.Snippet;

			info.AddView(title);
			info.AddView(snippet);

			return info;
		}

		/// <summary>
		/// Returning null makes the map keep its default window frame and call GetInfoContents for
		/// the content inside it.
		/// </summary>
		public View GetInfoWindow(Marker marker)
		{
			return null;
		}
	}
}
