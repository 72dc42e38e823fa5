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
        readonly System.Text.StringBuilder sb;

        public SpannableStringBuilder() { sb = new System.Text.StringBuilder(); }
        public SpannableStringBuilder(string text) { sb = new System.Text.StringBuilder(text ?? ""); }
        public SpannableStringBuilder(ICharSequence text) : this(text?.ToString()) { }

        public char CharAt(int index) => sb[index];
        public int Length() => sb.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new SpannableStringBuilder(sb.ToString(start, end - start));
        public IEditable Append(ICharSequence text) { sb.Append(text?.ToString()); return this; }
        public IEditable Append(string text) { sb.Append(text); return this; }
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
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    /// <summary>Keeps the text at most Max characters long.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            int keep = Max - (dest.Length() - (dend - dstart));
            if (keep <= 0) return new SpannableStringBuilder("");
            if (keep >= end - start) return null;
            return source.SubSequenceFormatted(start, start + keep);
        }
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        TextVariationEmailAddress = 32,
        TextVariationPersonName = 96,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144,
        NumberVariationPassword = 16,
        TextFlagCapWords = 8192,
        TextFlagCapSentences = 16384,
        TextFlagMultiLine = 131072,
        TextFlagNoSuggestions = 524288,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
    }

    public static class TextUtils
    {
        public sealed class TruncateAt : Java.Lang.Object
        {
            TruncateAt(string n) { Name = n; }
            public string Name { get; }
            public static readonly TruncateAt Start = new TruncateAt("START");
            public static readonly TruncateAt Middle = new TruncateAt("MIDDLE");
            public static readonly TruncateAt End = new TruncateAt("END");
            public static readonly TruncateAt Marquee = new TruncateAt("MARQUEE");
            public override string ToString() => Name;
        }

        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject
    {
    }

    public interface ITransformationMethod : IJavaObject
    {
        ICharSequence GetTransformationFormatted(ICharSequence source, Android.Views.View view);
    }
}

namespace Android.Text.Style
{
    /// <summary>Base of the character spans.</summary>
    public abstract class CharacterStyle : Java.Lang.Object
    {
    }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        public static bool Is24HourFormat(Android.Content.Context context) => true;
    }
}

namespace Android.Icu.Text
{
    /// <summary>Rule-based text transforms; the app only imports its static members.</summary>
    public abstract class Transliterator : Java.Lang.Object
    {
    }
}
