/*
 * Replaces one of Typeface's static font fields, found by name through Java reflection, with a
 * typeface loaded from the app's assets, so text drawn with that default uses the custom font.
 * Listed exceptions are printed and swallowed.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;

using Java.Lang;
using Java.Lang.Reflect;

namespace CyvoMex
{
	public static class TypefaceUtil
	{

		public static void OverrideFont(Context context, string defaultFontNameToOverride, string customFontFileNameInAssets)
		{
			Typeface customFontTypeface = Typeface.CreateFromAsset(context.Assets, customFontFileNameInAssets);

			Java.Lang.Class staticfieldClass = null;
			try { staticfieldClass = Java.Lang.Class.ForName("android.graphics.Typeface"); } catch (ClassNotFoundException e) { e.PrintStackTrace(); }

			Field staticField = null;
			try { staticField = staticfieldClass.GetDeclaredField(defaultFontNameToOverride); } catch (NoSuchFieldException e) { e.PrintStackTrace(); }
			try
			{
				// Accessible must be set before Set, and the null target marks a static field.
				staticField.Accessible = true;
				staticField.Set(null, customFontTypeface);
			}
			catch (IllegalArgumentException e) { e.PrintStackTrace(); }
			catch (Resources.NotFoundException e) { e.PrintStackTrace(); }
			catch (IllegalAccessException e) { e.PrintStackTrace(); }
		}
	}
}
