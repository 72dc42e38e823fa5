// Stand-in for Android.Widget.TextView, EditText, AutoCompleteTextView, Button and the compound buttons (CheckBox, RadioButton, RadioGroup): text, hint, error, checked state and their events.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        public interface IOnEditorActionListener : IJavaObject { bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e); }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        string text = "";
        Java.Lang.ICharSequence formatted;
        readonly List<Android.Text.ITextWatcher> watchers = new List<Android.Text.ITextWatcher>();
        IOnEditorActionListener editorListener;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// The defStyle argument is dropped here, while Android applies that default style
        /// attribute to the view's attributes.
        /// </summary>
        public TextView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { }
        protected TextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public event EventHandler<Android.Text.TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
        public event EventHandler<Android.Text.AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public virtual string Text
        {
            get => text;
            set => SetTextCore(value ?? "", null);
        }

        void SetTextCore(string value, Java.Lang.ICharSequence styled)
        {
            string old = text;
            value = ApplyFilters(value);
            var oldSeq = new Java.Lang.String(old);
            var newSeq = new Java.Lang.String(value);
            foreach (var w in watchers.ToArray()) w.BeforeTextChanged(oldSeq, 0, old.Length, value.Length);
            BeforeTextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(oldSeq, 0, old.Length, value.Length));
            text = value;
            formatted = styled;
            SelectionStart = SelectionEnd = value.Length;
            foreach (var w in watchers.ToArray()) w.OnTextChanged(newSeq, 0, old.Length, value.Length);
            TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(newSeq, 0, old.Length, value.Length));
            if (watchers.Count > 0 || AfterTextChanged != null)
            {
                var editable = new Android.Text.SpannableStringBuilder(value);
                foreach (var w in watchers.ToArray()) w.AfterTextChanged(editable);
                AfterTextChanged?.Invoke(this, new Android.Text.AfterTextChangedEventArgs(editable));
            }
        }

        protected virtual string ApplyFilters(string value)
        {
            if (filters == null) return value;
            foreach (var f in filters)
            {
                // Only InputFilterLengthFilter is applied, by cutting the text to Max characters;
                // any other IInputFilter is skipped. Android runs every filter's Filter method on
                // the new text.
                if (f is Android.Text.InputFilterLengthFilter lf && value.Length > lf.Max) value = value.Substring(0, lf.Max);
            }
            return value;
        }

        Android.Text.IInputFilter[] filters;
        // As on Android, filters apply to what is typed from now on, not to the text already there.
        public void SetFilters(Android.Text.IInputFilter[] value) { filters = value; }

        /// <summary>Sends an IME action (Done, Search, Go...) as the keyboard would; returns whether it was handled.</summary>
        public bool OnEditorAction(ImeAction action)
        {
            bool handled = editorListener?.OnEditorAction(this, action, null) ?? false;
            if (EditorAction != null) { var a = new EditorActionEventArgs(true, action, null); EditorAction(this, a); handled |= a.Handled; }
            return handled;
        }

        public string Hint { get; set; }

        public string Error { get; set; }
        public void SetError(Java.Lang.ICharSequence error, Android.Graphics.Drawables.Drawable icon) => Error = error?.ToString();

        public int SelectionStart { get; protected set; }
        public int SelectionEnd { get; protected set; }

        public float TextSize { get; set; } = 14f;
        /// <summary>
        /// The unit is ignored and size is stored as given, while Android converts it by unit (sp,
        /// dp, px) into pixels.
        /// </summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;
        public Android.Graphics.Color CurrentTextColor { get; private set; }
        public void SetTextColor(Android.Graphics.Color color) => CurrentTextColor = color;
        public Android.Content.Res.ColorStateList TextColors => new Android.Content.Res.ColorStateList(CurrentTextColor);
        /// <summary>
        /// Only the list's default color is kept, so state colors (pressed, disabled) are lost.
        /// Android keeps the whole ColorStateList.
        /// </summary>
        public void SetTextColor(Android.Content.Res.ColorStateList colors) => CurrentTextColor = colors.DefaultColor;
        public Android.Graphics.Typeface Typeface { get; set; }
        /// <summary>
        /// The style argument is ignored. Android also applies the bold or italic style, faking it
        /// when the typeface lacks it.
        /// </summary>
        public void SetTypeface(Android.Graphics.Typeface tf, Android.Graphics.TypefaceStyle style) => Typeface = tf;
        public Android.Graphics.PaintFlags PaintFlags { get; set; }
        public GravityFlags Gravity { get; set; }
        public Android.Text.InputTypes InputType { get; set; }
        public ImeAction ImeOptions { get; set; }
        public int MaxLines { get; private set; } = int.MaxValue;
        public void SetMaxLines(int lines) => MaxLines = lines;
        /// <summary>
        /// This method and both SetCompoundDrawablesWithIntrinsicBounds overloads do nothing here.
        /// Android draws the shadow and the side drawables.
        /// </summary>
        public void SetShadowLayer(float radius, float dx, float dy, Android.Graphics.Color color) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Android.Graphics.Drawables.Drawable left, Android.Graphics.Drawables.Drawable top, Android.Graphics.Drawables.Drawable right, Android.Graphics.Drawables.Drawable bottom) { }

        protected internal override void OnInflate(XmlAttributes attrs)
        {
            base.OnInflate(attrs);
            if (attrs.Get("text") is string t) text = attrs.ResolveString(t);
            if (attrs.Get("hint") is string h) Hint = attrs.ResolveString(h);
            if (attrs.Get("maxLength") is string ml && int.TryParse(ml, out var n)) filters = new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(n) };
            if (attrs.Get("singleLine") == "true" || attrs.Get("maxLines") == "1") MaxLines = 1;
            var it = attrs.Get("inputType");
            if (it != null && it.Contains("textPassword")) InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
            else if (it != null && (it.Contains("number") || it.Contains("phone"))) InputType = Android.Text.InputTypes.ClassNumber;
        }
    }

    public static class TextViewErrorExtensions
    {
        /// <summary>SetError with a plain string (an extension, so SetError(null, null) picks the ICharSequence method).</summary>
        public static void SetError(this TextView view, string error, Android.Graphics.Drawables.Drawable icon) => view.Error = error;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; }
        public EditText(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
        protected EditText(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>
        /// An out-of-range index is clamped into 0..Text.Length here. Android's EditText throws
        /// IndexOutOfBoundsException for an index past the text.
        /// </summary>
        public void SetSelection(int index) { SelectionStart = SelectionEnd = Math.Max(0, Math.Min(index, Text.Length)); }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected AutoCompleteTextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public IListAdapter Adapter { get; set; }
        public int Threshold { get; set; } = 2;
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        bool sinFiltro;
        public void SetText(string text, bool filter) { sinFiltro = !filter; Text = text; sinFiltro = false; }

        /// <summary>Typing filters the suggestions through the adapter's filter once the text reaches the threshold.</summary>
        public override string Text
        {
            get => base.Text;
            set { base.Text = value; if (!sinFiltro && (value ?? "").Length >= Threshold && Adapter is IFilterable f) f.Filter?.InvokeFilter(value); }
        }

        /// <summary>Picks the suggestion at a position, as a tap in the drop-down does.</summary>
        public void PerformCompletion(int position)
        {
            var item = Adapter?.GetItem(position);
            if (item != null) SetText((Adapter as IFilterable)?.Filter?.ConvertResultToString(item) ?? item.ToString(), false);
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, this, position, Adapter?.GetItemId(position) ?? position));
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
        public Button(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        protected Button(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public interface ICheckable
    {
        bool Checked { get; set; }
        void Toggle();
    }

    public class CompoundButton : Button, ICheckable
    {
        public interface IOnCheckedChangeListener : IJavaObject { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        bool isChecked;
        IOnCheckedChangeListener listener;

        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected CompoundButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                (Parent as RadioGroup)?.ChildChecked(this);
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        internal override void OnClickCore() => Toggle();

        protected internal override void OnInflate(XmlAttributes attrs)
        {
            base.OnInflate(attrs);
            isChecked = attrs.Get("checked") == "true";
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected CheckBox(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected RadioButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class RadioGroup : LinearLayout
    {
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }

        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public int CheckedRadioButtonId { get; private set; } = NoId;

        public void Check(int id) { if (FindViewById(id) is CompoundButton b) b.Checked = true; }

        public void ClearCheck()
        {
            foreach (var c in Children) if (c is CompoundButton b) b.Checked = false;
            CheckedRadioButtonId = NoId;
        }

        internal void ChildChecked(CompoundButton b)
        {
            if (!b.Checked) { if (CheckedRadioButtonId == b.Id) CheckedRadioButtonId = NoId; return; }
            foreach (var c in Children) if (c != b && c is CompoundButton o && o.Checked) o.Checked = false;
            CheckedRadioButtonId = b.Id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(b.Id));
        }
    }
}
