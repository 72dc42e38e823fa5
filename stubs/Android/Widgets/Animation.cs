// Stand-in for Android.Animation and Android.Views.Animations: headless animations that jump to their end state on the next loop turn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Animation
{
    public interface IAnimatorListener : IJavaObject
    {
        void OnAnimationStart(Animator animation);
        void OnAnimationEnd(Animator animation);
    }

    public abstract class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> listeners = new List<IAnimatorListener>();
        bool pending;

        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;

        public virtual long Duration { get; set; } = 300;
        public bool IsStarted => pending;

        public virtual Animator SetDuration(long duration) { Duration = duration; return this; }

        /// <summary>Starts: on the next turn of the UI loop the animation reports its start, reaches its end values and reports its end.</summary>
        public virtual void Start()
        {
            if (pending) return;
            pending = true;
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => { if (pending) RunToEnd(); });
        }

        internal void RunToEnd()
        {
            // pending is cleared before any listener runs, so IsStarted reads false inside
            // OnAnimationStart. On Android it is true from Start until the end is reported.
            pending = false;
            foreach (var l in listeners.ToArray()) l.OnAnimationStart(this);
            AnimationStart?.Invoke(this, EventArgs.Empty);
            ApplyEnd();
            FireEnd();
        }

        void FireEnd()
        {
            foreach (var l in listeners.ToArray()) l.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Sets what the animation changes to its final value.</summary>
        protected internal virtual void ApplyEnd() { }
    }

    public class ValueAnimator : Animator
    {
        protected float[] FloatValues;
        protected int[] IntValues;

        public float AnimatedFraction { get; private set; }

        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { FloatValues = values };

        protected internal override void ApplyEnd() { AnimatedFraction = 1f; }
    }

    public sealed class ObjectAnimator : ValueAnimator
    {
        public Java.Lang.Object Target { get; set; }
        public string PropertyName { get; set; }

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) =>
            new ObjectAnimator { Target = target, PropertyName = propertyName, FloatValues = values };

        protected internal override void ApplyEnd()
        {
            base.ApplyEnd();
            if (Target == null || string.IsNullOrEmpty(PropertyName)) return;
            // Looks up a public writable C# property named by PropertyName with its first letter
            // capitalized ("alpha" gives Alpha) and writes only the last value. Android instead
            // calls a setter method and logs an error when none is found, where this stub does
            // nothing.
            var p = Target.GetType().GetProperty(char.ToUpperInvariant(PropertyName[0]) + PropertyName.Substring(1), BindingFlags.Public | BindingFlags.Instance);
            if (p == null || !p.CanWrite) return;
            if (FloatValues != null && FloatValues.Length > 0) p.SetValue(Target, Convert.ChangeType(FloatValues[FloatValues.Length - 1], p.PropertyType));
            else if (IntValues != null && IntValues.Length > 0) p.SetValue(Target, Convert.ChangeType(IntValues[IntValues.Length - 1], p.PropertyType));
        }
    }

    public sealed class AnimatorSet : Animator
    {
        public sealed class Builder : Java.Lang.Object
        {
            readonly AnimatorSet set;
            readonly Animator current;
            internal Builder(AnimatorSet s, Animator a) { set = s; current = a; s.Add(a, null); }
            public Builder With(Animator anim) { set.Add(anim, set.after.TryGetValue(current, out var d) ? d : null); return this; }
            public Builder After(Animator anim) { set.Add(anim, null); set.after[current] = anim; return this; }
        }

        readonly List<Animator> children = new List<Animator>();
        readonly Dictionary<Animator, Animator> after = new Dictionary<Animator, Animator>();

        void Add(Animator a, Animator dependsOn)
        {
            if (!children.Contains(a)) children.Add(a);
            if (dependsOn != null) after[a] = dependsOn;
        }

        public Builder Play(Animator anim) => new Builder(this, anim);

        public new AnimatorSet SetDuration(long duration)
        {
            Duration = duration;
            foreach (var c in children) c.Duration = duration;
            return this;
        }

        int Level(Animator a, int depth) => depth < 64 && after.TryGetValue(a, out var d) ? 1 + Level(d, depth + 1) : 0;

        protected internal override void ApplyEnd()
        {
            // Every child runs to its end within this one turn, those with shorter After chains
            // first. On Android the set plays them over time, each starting when the one it
            // follows ends.
            foreach (var c in children.OrderBy(c => Level(c, 0)).ToList()) c.RunToEnd();
        }
    }
}

namespace Android.Views.Animations
{
    public class Transformation : Java.Lang.Object
    {
        public float Alpha { get; set; } = 1f;
        public Android.Graphics.Matrix Matrix { get; } = new Android.Graphics.Matrix();
    }

    public abstract class Animation : Java.Lang.Object
    {
        public interface IAnimationListener : IJavaObject
        {
            void OnAnimationStart(Animation animation);
            void OnAnimationEnd(Animation animation);
        }

        public class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation animation) { Animation = animation; }
            public Animation Animation { get; }
        }

        public class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation) { Animation = animation; }
            public Animation Animation { get; }
        }

        IAnimationListener listener;
        bool started;

        protected Animation() { }
        protected Animation(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public bool HasEnded { get; private set; }
        public bool IsInitialized { get; private set; }

        public virtual void Initialize(int width, int height, int parentWidth, int parentHeight) { IsInitialized = true; }
        public virtual bool WillChangeBounds() => true;
        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }

        /// <summary>Plays the animation on the view at once, on the next turn of the UI loop: start, the final frame, end.</summary>
        public void StartOn(Android.Views.View view)
        {
            started = false;
            HasEnded = false;
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => RunToEnd(view));
        }

        internal void RunToEnd(Android.Views.View view)
        {
            if (HasEnded) return;
            if (!IsInitialized)
            {
                var parent = view?.Parent as Android.Views.View;
                Initialize(view?.Width ?? 0, view?.Height ?? 0, parent?.Width ?? 0, parent?.Height ?? 0);
            }
            started = true;
            listener?.OnAnimationStart(this);
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            // The Transformation is not applied to the view, so the view looks unchanged
            // afterwards. On Android each frame's transformation is drawn onto the view.
            ApplyTransformation(1f, new Transformation());
            HasEnded = true;
            listener?.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }
    }

    public class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha) { FromAlpha = fromAlpha; ToAlpha = toAlpha; }
        public float FromAlpha { get; }
        public float ToAlpha { get; }
        protected override void ApplyTransformation(float interpolatedTime, Transformation t) { t.Alpha = FromAlpha + (ToAlpha - FromAlpha) * interpolatedTime; }
        public override bool WillChangeBounds() => false;
    }

    public class ScaleAnimation : Animation
    {
        public ScaleAnimation(float fromX, float toX, float fromY, float toY) { FromX = fromX; ToX = toX; FromY = fromY; ToY = toY; }
        public float FromX { get; }
        public float ToX { get; }
        public float FromY { get; }
        public float ToY { get; }
        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            t.Matrix.SetValues(new[] { FromX + (ToX - FromX) * interpolatedTime, 0, 0, 0, FromY + (ToY - FromY) * interpolatedTime, 0, 0, 0, 1f });
        }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { FromX = fromXDelta; ToX = toXDelta; FromY = fromYDelta; ToY = toYDelta; }
        public float FromX { get; }
        public float ToX { get; }
        public float FromY { get; }
        public float ToY { get; }
        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            t.Matrix.SetValues(new[] { 1f, 0, FromX + (ToX - FromX) * interpolatedTime, 0, 1f, FromY + (ToY - FromY) * interpolatedTime, 0, 0, 1f });
        }
    }

    public class AnimationSet : Animation
    {
        public AnimationSet(bool shareInterpolator) { }
        public IList<Animation> Animations { get; } = new List<Animation>();
        public void AddAnimation(Animation a) { Animations.Add(a); }
        public override void Initialize(int width, int height, int parentWidth, int parentHeight)
        {
            base.Initialize(width, height, parentWidth, parentHeight);
            foreach (var a in Animations) a.Initialize(width, height, parentWidth, parentHeight);
        }
    }

    /// <summary>An animation read from an anim resource whose element the stand-in does not model: it only lasts.</summary>
    sealed class ResourceAnimation : Animation
    {
        internal ResourceAnimation(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => "@anim/" + Name;
    }

    public class LayoutAnimationController : Java.Lang.Object
    {
        public LayoutAnimationController(Animation animation) { Animation = animation; }
        public LayoutAnimationController(Animation animation, float delay) { Animation = animation; Delay = delay; }
        public Animation Animation { get; set; }
        public float Delay { get; set; } = 0.5f;
    }

    public class GridLayoutAnimationController : LayoutAnimationController
    {
        public GridLayoutAnimationController(Animation animation) : base(animation) { }
        public float ColumnDelay { get; set; } = 0.5f;
        public float RowDelay { get; set; } = 0.5f;
    }

    /// <summary>Loads anim resources (Resources/anim/NAME.xml) into animation objects.</summary>
    public static class AnimationUtils
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";

        static XElement Load(int id, out string name)
        {
            name = Android.Content.Res.ResourceTable.NameOf("Animation", id)
                ?? throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            // A missing anim file gives null here, which Build turns into a ResourceAnimation,
            // where Android throws Resources.NotFoundException.
            try { return XDocument.Load(Android.Content.Res.ResourceTable.FileOf("anim", name)).Root; }
            catch (Android.Content.Res.Resources.NotFoundException) { return null; }
        }

        static float F(XElement e, string attr, float def)
        {
            var v = (string)e.Attribute(XName.Get(attr, AndroidNs));
            if (v == null) return def;
            // Values like "50%" and "50%p" keep only their number here, so they act as absolute
            // amounts. Android reads them relative to the view or its parent.
            v = v.TrimEnd('%', 'p');
            return float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : def;
        }

        static Animation Build(XElement e, string name)
        {
            Animation a;
            switch (e?.Name.LocalName)
            {
                case "alpha": a = new AlphaAnimation(F(e, "fromAlpha", 1), F(e, "toAlpha", 1)); break;
                case "scale": a = new ScaleAnimation(F(e, "fromXScale", 1), F(e, "toXScale", 1), F(e, "fromYScale", 1), F(e, "toYScale", 1)); break;
                case "translate": a = new TranslateAnimation(F(e, "fromXDelta", 0), F(e, "toXDelta", 0), F(e, "fromYDelta", 0), F(e, "toYDelta", 0)); break;
                case "set":
                    var s = new AnimationSet(true);
                    foreach (var c in e.Elements()) s.AddAnimation(Build(c, name));
                    a = s;
                    break;
                // Elements such as rotate, which Android builds into real animations, become a
                // ResourceAnimation that changes nothing.
                default: a = new ResourceAnimation(name); break;
            }
            if (e != null)
            {
                a.Duration = (long)F(e, "duration", 0);
                a.StartOffset = (long)F(e, "startOffset", 0);
                a.FillAfter = (string)e.Attribute(XName.Get("fillAfter", AndroidNs)) == "true";
            }
            return a;
        }

        public static Animation LoadAnimation(Android.Content.Context context, int id)
        {
            var root = Load(id, out var name);
            return Build(root, name);
        }

        public static LayoutAnimationController LoadLayoutAnimation(Android.Content.Context context, int id)
        {
            var root = Load(id, out var name);
            Animation child = null;
            var animRef = (string)root?.Attribute(XName.Get("animation", AndroidNs));
            if (animRef != null && Android.Content.Res.ResourceTable.ParseReference(animRef, out _, out var animName, out _))
                child = LoadAnimation(context, Android.Content.Res.ResourceTable.IdOf("Animation", animName));
            if (root != null && root.Name.LocalName == "layoutAnimation")
                return new LayoutAnimationController(child, F(root, "delay", 0.5f));
            // Any other root, or none, gives a grid controller here. Android builds one only for
            // gridLayoutAnimation and throws for an unknown element name.
            return new GridLayoutAnimationController(child ?? new ResourceAnimation(name))
            {
                ColumnDelay = root != null ? F(root, "columnDelay", 0.5f) : 0.5f,
                RowDelay = root != null ? F(root, "rowDelay", 0.5f) : 0.5f,
            };
        }
    }
}
