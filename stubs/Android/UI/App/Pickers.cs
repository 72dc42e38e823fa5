// Stand-in for Android.App.DatePickerDialog/TimePickerDialog and Android.Widget.DatePicker/TimePicker/CalendarView: dialogs holding a date or time the user confirms.
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Widget
{
    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DatePicker(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public int Year { get; private set; } = DateTime.Today.Year;
        public int Month { get; private set; } = DateTime.Today.Month - 1;
        public int DayOfMonth { get; private set; } = DateTime.Today.Day;
        public DateTime DateTime
        {
            get => new DateTime(Year, Month + 1, DayOfMonth);
            set => UpdateDate(value.Year, value.Month - 1, value.Day);
        }
        public void UpdateDate(int year, int month, int dayOfMonth) { Year = year; Month = month; DayOfMonth = dayOfMonth; }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        public TimePicker(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public int Hour { get; set; } = DateTime.Now.Hour;
        public int Minute { get; set; } = DateTime.Now.Minute;
    }

    public class CalendarView : FrameLayout
    {
        public CalendarView(Context context) : base(context) { }
        public CalendarView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public long Date { get; set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}

namespace Android.App
{
    public class DatePickerDialog : AlertDialog
    {
        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth) { View = view; Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public DatePicker View { get; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context, new AlertContent())
        {
            DatePicker = new DatePicker(context) { Id = 16908870 };
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            Content.View = DatePicker;
            Content.Buttons[(int)DialogButtonType.Positive] = (Context.GetString(Android.Resource.String.Ok), (s, e) => callBack?.Invoke(this, new DateSetEventArgs(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth)));
            Content.Buttons[(int)DialogButtonType.Negative] = (Context.GetString(Android.Resource.String.Cancel), null);
        }

        public DatePicker DatePicker { get; }
    }

    public class TimePickerDialog : AlertDialog
    {
        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(TimePicker view, int hourOfDay, int minute) { View = view; HourOfDay = hourOfDay; Minute = minute; }
            public TimePicker View { get; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }

        readonly TimePicker picker;

        /// <summary>
        /// is24HourView is ignored here, while Android uses it to show the clock in 24-hour or
        /// AM/PM form.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context, new AlertContent())
        {
            picker = new TimePicker(context) { Id = 16909207, Hour = hourOfDay, Minute = minute };
            Content.View = picker;
            Content.Buttons[(int)DialogButtonType.Positive] = (Context.GetString(Android.Resource.String.Ok), (s, e) => callBack?.Invoke(this, new TimeSetEventArgs(picker, picker.Hour, picker.Minute)));
            Content.Buttons[(int)DialogButtonType.Negative] = (Context.GetString(Android.Resource.String.Cancel), null);
        }
    }
}
