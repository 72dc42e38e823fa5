/*
 * Feeds a list view from two parallel string lists: each row inflates a fresh item layout and
 * shows the entry at the same index from both lists. Count comes from the first list alone, so the
 * second must be at least as long whenever the layout has the second text view.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace CyvoMex
{
	public class AdapterPaqueterias : BaseAdapter
	{
		private TextView paqueteria;
		private TextView diasPaqueteria;

		List<string> paqueterias = new List<string>();
		List<string> diasPaqueterias = new List<string>();

		Context mContext;

		public AdapterPaqueterias ()
		{
		}

		public AdapterPaqueterias(List<string> paqueterias,List<string> diasPaqueterias, Context context) {
			this.paqueterias = paqueterias;
			this.diasPaqueterias = diasPaqueterias;
			this.mContext = context;
		}


		public override int Count { 
			get { return paqueterias.Count; } 
		}

		public override long GetItemId (int position) {
			return position;
		}

		/// <summary>
		/// Returns the position itself, not either row string.
		/// </summary>
		public override Java.Lang.Object GetItem (int position) {
			return position;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			View view = LayoutInflater.From(mContext).Inflate(Resource.Layout.listitem_paqueterias, parent, false);
			paqueteria = view.FindViewById<TextView>(Resource.Id.item_paqueteria_text);
			paqueteria.Text = paqueterias[position];

			diasPaqueteria = view.FindViewById<TextView>(Resource.Id.item_paqueteria_dias);
			// The second text view is optional in the layout; when it is absent the second list is
			// not read.
			if (diasPaqueteria != null) {
				diasPaqueteria.Text = diasPaqueterias [position];
			}
			
			return view;
		}
	}
}
