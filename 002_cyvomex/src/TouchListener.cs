/*
 * Forwards every touch on the WebView to the fragment's GestureDetector and returns false, so the
 * WebView still handles the touch for scrolling, zooming and links.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Com.Bumptech.Glide.Load.Resource;
using System;

namespace CyvoMex
{
    public class TouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        FragmentWebView fragmentWebView;

        public TouchListener(FragmentWebView fragmentWebView)
        {
            this.fragmentWebView = fragmentWebView;
            Console.Write("");
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            fragmentWebView.GestureDetector.OnTouchEvent(e);
            return false;
        }
    }
}
