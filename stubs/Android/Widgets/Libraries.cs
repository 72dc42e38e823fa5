// Stand-in for the Android-only view libraries: Refractored (CircleImageView, Fab), ViewPagerIndicator, PhotoView and Lottie.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Refractored.Controls
{
    /// <summary>
    /// Does no circular clipping and draws no border, which the library's CircleImageView does to
    /// its image.
    /// </summary>
    public class CircleImageView : ImageView
    {
        public CircleImageView(Context context) : base(context) { }
        public CircleImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CircleImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
    }
}

namespace Refractored.Fab
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FloatingActionButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
    }
}

namespace DK.Ostebaronen.Droid.ViewPagerIndicator
{
    /// <summary>Dots for the pages of a ViewPager; follows its selected page.</summary>
    public class CirclePageIndicator : View
    {
        AndroidX.ViewPager.Widget.ViewPager pager;

        public CirclePageIndicator(Context context) : base(context) { }
        public CirclePageIndicator(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Stays 0 in this stub, since nothing here assigns it or the pager, while the library's
        /// indicator follows the pager's selected page.
        /// </summary>
        public int CurrentItem { get; private set; }
    }
}

namespace XamarinAndroidPhotoViewer
{
    public class PhotoViewAttacher : Java.Lang.Object
    {
        public interface IOnMatrixChangedListener : IJavaObject
        {
            void OnMatrixChanged(RectF rect);
        }

        public PhotoViewAttacher(ImageView imageView) { ImageView = imageView; }

        public ImageView ImageView { get; }
        public float Scale { get; private set; } = 1f;

        /// <summary>Resets the zoom after the image changed.</summary>
        public void Update() { Scale = 1f; }
    }

    /// <summary>An image view that zooms; headless, it stays at scale 1 (no pinch gestures).</summary>
    public class PhotoView : ImageView
    {
        PhotoViewAttacher.IOnMatrixChangedListener matrixListener;
        float scale = 1f;

        public PhotoView(Context context) : base(context) { }
        public PhotoView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public float GetScale() => scale;
        public void SetOnMatrixChangeListener(PhotoViewAttacher.IOnMatrixChangedListener listener) { matrixListener = listener; }

        public void recomputeImgMatrix()
        {
            scale = 1f;
        }
    }
}

namespace Com.Airbnb.Lottie
{
    /// <summary>A Lottie animation view: a looping animation keeps playing, a single one ends at once (progress 1).</summary>
    public class LottieAnimationView : ImageView
    {
        bool loop;

        public LottieAnimationView(Context context) : base(context) { }
        public LottieAnimationView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string AnimationName { get; private set; }
        public bool IsAnimating { get; private set; }
        public float Progress { get; set; }

        public void SetAnimation(string assetName) { AnimationName = assetName; Progress = 0f; }
        public void Loop(bool value) { loop = value; }

        public void PlayAnimation()
        {
            IsAnimating = loop;
            if (!loop) Progress = 1f;
        }

    }
}
