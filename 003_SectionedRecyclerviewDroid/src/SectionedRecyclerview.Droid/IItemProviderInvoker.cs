/*
 * Declares the managed view of a Java interface that reports a section count, an item count for an
 * int argument, and two display flags. Each member's Register attribute ties it to a Java method
 * name and JNI signature, and names a handler on IItemProviderInvoker that the runtime uses to
 * pass calls between Java and C#.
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
	[Register ("com/afollestad/sectionedrecyclerview/ItemProvider", "", "SectionedRecyclerview.Droid.IItemProviderInvoker")]
	public interface IItemProvider : global::Android.Runtime.IJavaObject
	{

		[Register ("getSectionCount", "()I", "GetGetSectionCountHandler:SectionedRecyclerview.Droid.IItemProviderInvoker, SectionedRecyclerview.Droid")]
		int SectionCount { get; }

		[Register ("getItemCount", "(I)I", "GetGetItemCount_IHandler:SectionedRecyclerview.Droid.IItemProviderInvoker, SectionedRecyclerview.Droid")]
		int GetItemCount (int p0);

		[Register ("showFooters", "()Z", "GetShowFootersHandler:SectionedRecyclerview.Droid.IItemProviderInvoker, SectionedRecyclerview.Droid")]
		bool ShowFooters ();

		[Register ("showHeadersForEmptySections", "()Z", "GetShowHeadersForEmptySectionsHandler:SectionedRecyclerview.Droid.IItemProviderInvoker, SectionedRecyclerview.Droid")]
		bool ShowHeadersForEmptySections ();
	}

}
