/*
 * Supplies a concrete SectionedViewHolder that the runtime can use to wrap Java holder handles
 * when no managed subclass matches. It adds only the wrapping constructor and its own
 * ThresholdType.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace SectionedRecyclerview.Droid
{
	[Register("com/afollestad/sectionedrecyclerview/SectionedViewHolder", DoNotGenerateAcw = true)]
	internal class SectionedViewHolderInvoker : SectionedViewHolder
	{

		public SectionedViewHolderInvoker(IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		protected override System.Type ThresholdType {
			get { return typeof (SectionedViewHolderInvoker); }
		}
	}

}
