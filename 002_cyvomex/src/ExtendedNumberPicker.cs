/*
 * NumberPicker subclass registered under a fixed Java class name for layouts. Its two constructors
 * forward to NumberPicker and add nothing else.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace CyvoMex
{
    /// <summary>
    /// NumberPicker del selector de idioma.
    /// </summary>
    [Register("cyvomex.ExtendedNumberPicker")]
    public class ExtendedNumberPicker : NumberPicker
    {
        public ExtendedNumberPicker(Context context) : base(context)
        {
        }

        public ExtendedNumberPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
