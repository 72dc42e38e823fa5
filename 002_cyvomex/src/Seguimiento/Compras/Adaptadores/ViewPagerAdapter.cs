/*
 * Pager adapter over a mutable list of fragments; each page is titled with its position and the
 * total count, and pages can be removed at runtime.
 */
using System;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using Java.Lang;

namespace CyvoMex.Seguimiento.Compras.Adaptadores
{
	public class ViewPagerAdapter : FragmentPagerAdapter
	{
		public List<Fragment> fragments;

		public ViewPagerAdapter(FragmentManager fm, List<Fragment> fragments) : base(fm)
		{
			this.fragments = fragments;
		}

		public override int Count
		{
			get
			{
				return fragments.Count;
			}
		}

		public override Fragment GetItem(int position)
		{
			return fragments[position];
		}

		public override long GetItemId(int position)
		{
			// The item id comes from the fragment instance's hash code, so it follows the object
			// rather than its position.
			Java.Lang.Long llong = Java.Lang.Long.ValueOf(fragments[position].GetHashCode());
			return (System.Int64)(llong);
		}

		public override ICharSequence GetPageTitleFormatted(int position)
		{
			// For example, position 0 of 3 pages gives "1 - 3".
			return new Java.Lang.String((position + 1).ToString() + " - " + fragments.Count.ToString());
		}

		public override int GetItemPosition(Java.Lang.Object @object)
		{
			// Fragments no longer in the list return PositionNone so the pager drops them after
			// RemoveItem; the rest report their new index.
			int index = fragments.IndexOf(@object as Fragment);
			return index >= 0 ? index : PositionNone;
		}

		public void RemoveItem(int position)
		{
			// Positions outside the list are ignored.
			if (position > -1 && position < fragments.Count)
			{
				fragments.RemoveAt(position);
				this.NotifyDataSetChanged();
			}
		}
	}
}
