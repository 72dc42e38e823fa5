/*
 * DrawerLayout subclass registered under a fixed Java class name for use in layout XML. Its
 * constructors forward to DrawerLayout unchanged, and it adds no behaviour of its own.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.DrawerLayout.Widget;

namespace CyvoMex
{
    /// <summary>
    /// DrawerLayout del menu lateral.
    /// </summary>
    [Register("cyvomex.ExtendedDrawerLayout")]
    public class ExtendedDrawerLayout : DrawerLayout
    {
        public ExtendedDrawerLayout(Context context) : base(context)
        {
        }

        public ExtendedDrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ExtendedDrawerLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }
}
