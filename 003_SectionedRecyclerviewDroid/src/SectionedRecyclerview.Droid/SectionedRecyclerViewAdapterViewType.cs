/*
 * Mirrors three view-type constants of the Java adapter as a managed enum. Each IntDefinition
 * attribute names the Java field a member stands for, so -3, -2 and -1 must stay equal to those
 * fields for view types to match on both sides.
 */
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
	public enum SectionedRecyclerViewAdapterViewType
	{
		[Android.Runtime.IntDefinitionAttribute (null, JniField = "com/afollestad/sectionedrecyclerview/SectionedRecyclerViewAdapter.VIEW_TYPE_FOOTER")]
		Footer = -3,
		[Android.Runtime.IntDefinitionAttribute (null, JniField = "com/afollestad/sectionedrecyclerview/SectionedRecyclerViewAdapter.VIEW_TYPE_HEADER")]
		Header = -2,
		[Android.Runtime.IntDefinitionAttribute (null, JniField = "com/afollestad/sectionedrecyclerview/SectionedRecyclerViewAdapter.VIEW_TYPE_ITEM")]
		Item = -1,
	}
}
