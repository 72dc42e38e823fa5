// Stand-in for Android.Widget.NumberPicker: a value between MinValue and MaxValue, optionally shown through displayed values.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Widget
{
    public class NumberPicker : LinearLayout
    {
        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(NumberPicker picker, int oldVal, int newVal) { Picker = picker; OldVal = oldVal; NewVal = newVal; }
            public NumberPicker Picker { get; }
            public int OldVal { get; }
            public int NewVal { get; }
        }

        int value;

        public NumberPicker(Context context) : base(context) { }
        public NumberPicker(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected NumberPicker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public event EventHandler<ValueChangeEventArgs> ValueChanged;
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public string[] DisplayedValues { get; private set; }
        public void SetDisplayedValues(string[] values) => DisplayedValues = values;

        /// <summary>Set by code: no event, as on Android.</summary>
        public int Value
        {
            get => value;
            set => this.value = Math.Max(MinValue, Math.Min(MaxValue, value));
        }

        /// <summary>A change made by the user (scrolling the wheel): fires ValueChanged.</summary>
        public void SetValueFromUser(int newValue)
        {
            int old = value;
            Value = newValue;
            if (old != value) ValueChanged?.Invoke(this, new ValueChangeEventArgs(this, old, value));
        }
    }
}
