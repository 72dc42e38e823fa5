// Stand-in for Android.Text (+Method, Style, Format): editable text, watchers, input filters and input types.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    public interface ISpanned : ICharSequence
    {
    }

    public interface ISpannable : ISpanned
    {
    }

    public interface IEditable : ISpannable
    {
        IEditable Append(ICharSequence text);
        IEditable Replace(int st, int en, ICharSequence source);
        void Clear();
    }

    /// <summary>A mutable character sequence, the text of an EditText.</summary>
    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        /// <summary>
        /// It keeps plain characters only, with no spans, so no edit notifies text watchers as the
        /// platform builder does.
        /// </summary>
        readonly System.Text.StringBuilder sb;

        public SpannableStringBuilder() { sb = new System.Text.StringBuilder(); }
        public SpannableStringBuilder(string text) { sb = new System.Text.StringBuilder(text ?? ""); }

        public int Length() => sb.Length;
        public IEditable Append(ICharSequence text) { sb.Append(text?.ToString()); return this; }
        public IEditable Replace(int st, int en, ICharSequence source)
        {
            sb.Remove(st, en - st).Insert(st, source?.ToString() ?? "");
            return this;
        }
        public void Clear() => sb.Clear();
        public IEnumerator<char> GetEnumerator() => sb.ToString().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => sb.ToString();
    }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public interface IInputFilter : IJavaObject
    {
    }

    /// <summary>Keeps the text at most Max characters long.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        /// <summary>
        /// Only Max is stored and there is no filter method, so no text is ever shortened, unlike
        /// the platform filter.
        /// </summary>
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        TextVariationPassword = 128,
    }
}

namespace Android.Icu.Text
{
    /// <summary>Rule-based text transforms; the app only imports its static members.</summary>
    public abstract class Transliterator : Java.Lang.Object
    {
    }
}
