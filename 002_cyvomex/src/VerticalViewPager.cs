/*
 * A ViewPager that pages vertically. Each touch event has its x and y swapped before the base
 * horizontal logic sees it, and a page transformer cancels the horizontal slide and moves pages
 * along y instead. PagingEnabled can switch paging off, in which case both touch hooks report the
 * event as unhandled.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using System;

namespace CyvoMex
{
    class VerticalViewPager : ViewPager
    {
        /// <summary>
        /// When false, both touch overrides return false without calling the base ViewPager.
        /// </summary>
        private bool _pagingEnabled = true;

        public bool PagingEnabled
        {
            get { return _pagingEnabled; }
            set { _pagingEnabled = value; }
        }

        public VerticalViewPager(Context context) : base(context)
        {
            Init();
        }

        public VerticalViewPager(Context context, IAttributeSet asAttr) : base(context, asAttr)
        {
            Init();
        }

        protected void Init()
        {
            // Draws pages in reverse order through the vertical transformer and turns off the
            // over-scroll effect.
            SetPageTransformer(true, new VerticalPageTransformer());
            OverScrollMode = OverScrollMode.Never;
        }

        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 11)
            {
                // Swapping x and y makes a vertical drag look horizontal to the base ViewPager;
                // the finally block swaps them back so the event continues with its real
                // coordinates.
                e.SetLocation(e.GetY(), e.GetX());
            }

            try
            {
                // The && short-circuits, so while paging is disabled the base method is never
                // called.
                return (_pagingEnabled && base.OnInterceptTouchEvent(e));
            }
            catch (Java.Lang.Exception)
            {
                // A Java exception from the base logic is reported as not intercepting.
                return false;
            }
            finally
            {
                if ((int)global::Android.OS.Build.VERSION.SdkInt >= 11)
                {
                    e.SetLocation(e.GetY(), e.GetX());
                }
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 11)
            {
                e.SetLocation(e.GetY(), e.GetX());
            }

            try
            {
                return (_pagingEnabled && base.OnTouchEvent(e));
            }
            catch (Java.Lang.Exception)
            {
                return false;
            }
        }

        private class VerticalPageTransformer : Java.Lang.Object, ViewPager.IPageTransformer
        {
            /// <summary>
            /// Inside [-1,1], TranslationX = width * -position cancels the built-in horizontal
            /// offset, and TranslationY places the page vertically. For a 1080x1920 page at
            /// position 0.5, that gives X -540 and Y 960, half a height below.
            /// </summary>
            public void TransformPage(View page, float position)
            {
                if ((int)Build.VERSION.SdkInt >= 11)
                {
                    var width = page.Width;
                    var height = page.Height;

                    // Pages more than one step away are made fully transparent.
                    if (position < -1)
                    {
                        //[-Infinity,-1) 

                        // This page is way off-screen to the left.

                        page.Alpha = 0;

                    }

                    else if (position <= 1)
                    {
                        // [-1,1] 

                        page.Alpha = 1;

                        page.TranslationX = (width * -position);

                        float yPosition = position * height;

                        page.TranslationY = yPosition;

                    }

                    else

                    {

                        // (1,+Infinity] 

                        // This page is way off-screen to the right. 

                        page.Alpha = 0;
                    }
                }
            }
        }
    }
}
