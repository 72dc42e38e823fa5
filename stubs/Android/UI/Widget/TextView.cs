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
        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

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

        public Java.Lang.ICharSequence TextFormatted
        {
            get => formatted ?? new Java.Lang.String(text);
            set => SetTextCore(value?.ToString() ?? "", value);
        }

        public void SetText(string value, BufferType type) => Text = value;
        public void SetText(Java.Lang.ICharSequence value, BufferType type) => TextFormatted = value;
        public void SetText(int resId) => Text = Context.Resources.GetString(resId);
        public void SetText(char[] chars, int start, int len) => Text = new string(chars, start, len);

        public void Append(string more) => Text = text + more;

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
                if (f is Android.Text.InputFilterLengthFilter lf && value.Length > lf.Max) value = value.Substring(0, lf.Max);
            }
            return value;
        }

        Android.Text.IInputFilter[] filters;
        // As on Android, filters apply to what is typed from now on, not to the text already there.
        public void SetFilters(Android.Text.IInputFilter[] value) { filters = value; }
        public Android.Text.IInputFilter[] GetFilters() => filters ?? new Android.Text.IInputFilter[0];

        public void AddTextChangedListener(Android.Text.ITextWatcher watcher) => watchers.Add(watcher);
        public void RemoveTextChangedListener(Android.Text.ITextWatcher watcher) => watchers.Remove(watcher);
        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorListener = l;

        /// <summary>Sends an IME action (Done, Search, Go...) as the keyboard would; returns whether it was handled.</summary>
        public bool OnEditorAction(ImeAction action)
        {
            bool handled = editorListener?.OnEditorAction(this, action, null) ?? false;
            if (EditorAction != null) { var a = new EditorActionEventArgs(true, action, null); EditorAction(this, a); handled |= a.Handled; }
            return handled;
        }

        public string Hint { get; set; }
        public Java.Lang.ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public void SetHint(int resId) => Hint = Context.Resources.GetString(resId);

        public string Error { get; set; }
        public Java.Lang.ICharSequence ErrorFormatted { get => Error == null ? null : new Java.Lang.String(Error); set => Error = value?.ToString(); }
        public void SetError(Java.Lang.ICharSequence error, Android.Graphics.Drawables.Drawable icon) => Error = error?.ToString();

        public int SelectionStart { get; protected set; }
        public int SelectionEnd { get; protected set; }
        public int Length() => text.Length;

        public float TextSize { get; set; } = 14f;
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;
        public Android.Graphics.Color CurrentTextColor { get; private set; }
        public void SetTextColor(Android.Graphics.Color color) => CurrentTextColor = color;
        public void SetTextColor(Android.Content.Res.ColorStateList colors) { }
        public void SetHintTextColor(Android.Graphics.Color color) { }
        public void SetLinkTextColor(Android.Graphics.Color color) { }
        public Android.Graphics.Typeface Typeface { get; set; }
        public void SetTypeface(Android.Graphics.Typeface tf) => Typeface = tf;
        public void SetTypeface(Android.Graphics.Typeface tf, Android.Graphics.TypefaceStyle style) => Typeface = tf;
        public Android.Graphics.PaintFlags PaintFlags { get; set; }
        public GravityFlags Gravity { get; set; }
        public Android.Text.InputTypes InputType { get; set; }
        public ImeAction ImeOptions { get; set; }
        public Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public int MaxLines { get; private set; } = int.MaxValue;
        public void SetMaxLines(int lines) => MaxLines = lines;
        public void SetLines(int lines) => MaxLines = lines;
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
        public void SetSingleLine() => MaxLines = 1;
        public void SetMaxEms(int ems) { }
        public void SetAllCaps(bool allCaps) { }
        public void SetLineSpacing(float add, float mult) { }
        public void SetTextAppearance(int resId) { }
        public void SetTextAppearance(Context context, int resId) { }
        public void SetTextIsSelectable(bool selectable) { }
        public void SetCursorVisible(bool visible) { }
        public void SetShadowLayer(float radius, float dx, float dy, Android.Graphics.Color color) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Android.Graphics.Drawables.Drawable left, Android.Graphics.Drawables.Drawable top, Android.Graphics.Drawables.Drawable right, Android.Graphics.Drawables.Drawable bottom) { }
        public void SetCompoundDrawables(Android.Graphics.Drawables.Drawable left, Android.Graphics.Drawables.Drawable top, Android.Graphics.Drawables.Drawable right, Android.Graphics.Drawables.Drawable bottom) { }
        public Android.Graphics.Drawables.Drawable[] GetCompoundDrawables() => new Android.Graphics.Drawables.Drawable[4];
        public int CompoundDrawablePadding { get; set; }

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
        public EditText(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { Focusable = true; }
        protected EditText(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public void SetSelection(int index) { SelectionStart = SelectionEnd = Math.Max(0, Math.Min(index, Text.Length)); }
        public void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
        public void SelectAll() { SelectionStart = 0; SelectionEnd = Text.Length; }
        public Android.Text.IEditable EditableText => new Android.Text.SpannableStringBuilder(Text);
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected AutoCompleteTextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public IListAdapter Adapter { get; set; }
        public void SetAdapter(IListAdapter adapter) => Adapter = adapter;
        public int Threshold { get; set; } = 2;
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        bool sinFiltro;
        public void SetText(string text, bool filter) { sinFiltro = !filter; Text = text; sinFiltro = false; }
        public void ShowDropDown() { }
        public void DismissDropDown() { }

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
        public Button(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { Clickable = true; }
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
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => listener = l;
        public void SetButtonDrawable(int resId) { }
        public void SetButtonDrawable(Android.Graphics.Drawables.Drawable d) { }
        public Android.Content.Res.ColorStateList ButtonTintList { get; set; }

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
