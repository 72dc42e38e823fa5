/*
 * TextView subclass registered under a fixed Java class name so layouts can reference it. Its
 * three constructors only pass context, attributes and style to TextView and add no behaviour.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace CyvoMex
{
    /// <summary>
    /// TextView del titulo de la barra.
    /// </summary>
    [Register("cyvomex.AutoResizeTextView")]
    public class AutoResizeTextView : TextView
    {
        public AutoResizeTextView(Context context) : base(context)
        {
        }

        public AutoResizeTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AutoResizeTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }
}
