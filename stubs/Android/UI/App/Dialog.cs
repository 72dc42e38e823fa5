// Stand-in for Android.App.Dialog, AlertDialog (+Builder), ProgressDialog, Toast and Android.Content dialog interfaces: dialogs are view trees the device lists and taps.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnDismissListener : IJavaObject { void OnDismiss(IDialogInterface dialog); }
    public interface IDialogInterfaceOnCancelListener : IJavaObject { void OnCancel(IDialogInterface dialog); }
    public interface IDialogInterfaceOnShowListener : IJavaObject { void OnShow(IDialogInterface dialog); }
}

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        Window window;
        bool created;
        IDialogInterfaceOnDismissListener dismissListener;
        IDialogInterfaceOnShowListener showListener;
        IDialogInterfaceOnCancelListener cancelListener;

        public Dialog(Context context) { Context = context; }
        /// <summary>
        /// The theme id is ignored here, while Android styles the dialog with that theme.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }
        protected Dialog(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Context Context { get; private set; }
        public Window Window => window ??= new Window(Context);
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public bool CanceledOnTouchOutside { get; private set; } = true;
        public string Title { get; private set; }
        /// <summary>The message of an alert dialog (null for other dialogs).</summary>
        public virtual string Message => null;
        public Android.App.Activity OwnerActivity { get; set; }
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;
        public event EventHandler<DialogKeyEventArgs> KeyPress;

        public void SetContentView(int layoutResID) { Window.ContentParent.RemoveAllViews(); LayoutInflater.Inflate(layoutResID, Window.ContentParent, true); }
        public void SetContentView(View view) { if (view.Parent is ViewGroup p) p.RemoveView(view); Window.SetContentView(view); }
        /// <summary>
        /// Here a lookup first runs OnCreate, so an alert dialog's buttons and list can be found
        /// before Show. On Android, OnCreate runs on the first Show or Create, and GetButton gives
        /// null until then.
        /// </summary>
        public View FindViewById(int id) { EnsureCreated(); return Window.DecorView.FindViewById(id); }
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;
        public virtual void SetTitle(string title) => Title = title;
        public virtual void SetTitle(int titleId) => Title = Context.GetString(titleId);
        /// <summary>
        /// This stub changes nothing and always answers true. On Android the feature changes the
        /// window, and asking for it after the content is set throws.
        /// </summary>
        public bool RequestWindowFeature(int featureId) => true;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener l) => dismissListener = l;
        public void SetOnShowListener(IDialogInterfaceOnShowListener l) => showListener = l;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener l) => cancelListener = l;
        public View CurrentFocus => Window.CurrentFocus;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() { if (Cancelable) Cancel(); }

        void EnsureCreated()
        {
            if (created) return;
            created = true;
            OnCreate(null);
        }

        public virtual void Show()
        {
            if (IsShowing) return;
            EnsureCreated();
            IsShowing = true;
            OnStart();
            DeviceState.DialogShown(this);
            // The show listener and ShowEvent run at once here, inside Show. On Android they hear
            // of it through a posted message after Show returns.
            showListener?.OnShow(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Hide() { if (IsShowing) { IsShowing = false; DeviceState.DialogGone(this); } }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            OnStop();
            DeviceState.DialogGone(this);
            // As on Android, the dismiss listeners hear of it through a posted message.
            new Handler(Looper.MainLooper).Post(() =>
            {
                dismissListener?.OnDismiss(this);
                DismissEvent?.Invoke(this, EventArgs.Empty);
            });
        }

        public virtual void Cancel()
        {
            // The cancel listener and CancelEvent run at once here. On Android a cancel is sent as
            // a posted message, and then the dialog is dismissed.
            cancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        internal bool DispatchKey(Keycode code)
        {
            if (KeyPress == null) return false;
            var a = new DialogKeyEventArgs(true, code, new KeyEvent(KeyEventActions.Up, code));
            KeyPress(this, a);
            return a.Handled;
        }
    }

    public class DialogKeyEventArgs : EventArgs
    {
        public DialogKeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
        public bool Handled { get; set; }
        public Keycode KeyCode { get; }
        public KeyEvent Event { get; }
    }

    /// <summary>What an alert dialog shows: title, message, custom view, items and up to three buttons; builds its view tree.</summary>
    internal class AlertContent
    {
        public const int Button1 = 16908313, Button2 = 16908314, Button3 = 16908315, TitleId = 16908310, ListId = Android.Resource.Id.List;
        /// <summary>The view id of a dialog button (DialogButtonType value).</summary>
        public static int ButtonId(int which) => which == (int)DialogButtonType.Positive ? Button1 : which == (int)DialogButtonType.Negative ? Button2 : Button3;
        public string Title, Message;
        public View View;
        public int ViewLayout;
        public string[] Items;
        public IListAdapter Adapter;
        public EventHandler<DialogClickEventArgs> ItemsHandler;
        public readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> Buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        public int CheckedItem = -1;
        TextView message;

        public void Build(Dialog d)
        {
            var ctx = d.Context;
            var root = new LinearLayout(ctx) { Orientation = Orientation.Vertical };
            if (Title != null) root.AddView(new TextView(ctx) { Id = TitleId, Text = Title });
            message = new TextView(ctx) { Id = Android.Resource.Id.Message, Text = Message ?? "" };
            if (Message == null) message.Visibility = ViewStates.Gone;
            root.AddView(message);
            if (Items != null || Adapter != null)
            {
                var list = new ListView(ctx) { Id = ListId };
                list.Adapter = Adapter ?? new ArrayAdapter<string>(ctx, Android.Resource.Layout.SimpleListItem1, Items);
                list.ItemClick += (s, e) =>
                {
                    ItemsHandler?.Invoke(d, new DialogClickEventArgs(e.Position));
                    if (CheckedItem < 0) d.Dismiss(); else CheckedItem = e.Position;
                };
                root.AddView(list);
            }
            if (ViewLayout != 0) View = LayoutInflater.From(ctx).Inflate(ViewLayout, null);
            if (View != null) { if (View.Parent is ViewGroup p) p.RemoveView(View); root.AddView(View); }
            foreach (var which in new[] { (int)DialogButtonType.Neutral, (int)DialogButtonType.Negative, (int)DialogButtonType.Positive })
            {
                var b = new Button(ctx) { Id = ButtonId(which) };
                if (Buttons.TryGetValue(which, out var info))
                {
                    b.Text = info.text ?? "";
                    int w = which;
                    b.Click += (s, e) => { Buttons[w].handler?.Invoke(d, new DialogClickEventArgs(w)); d.Dismiss(); };
                }
                else b.Visibility = ViewStates.Gone;
                root.AddView(b);
            }
            d.SetContentView(root);
        }

        public void SetMessage(string m)
        {
            Message = m;
            if (message != null) { message.Text = m ?? ""; message.Visibility = m == null ? ViewStates.Gone : ViewStates.Visible; }
        }
    }

    /// <summary>The builder both AlertDialog classes share.</summary>
    public abstract class AlertBuilder<TSelf, TDialog> : Java.Lang.Object where TSelf : AlertBuilder<TSelf, TDialog> where TDialog : Dialog
    {
        internal readonly AlertContent C = new AlertContent();
        bool cancelable = true;
        IDialogInterfaceOnDismissListener dismissListener;
        IDialogInterfaceOnCancelListener cancelListener;

        protected AlertBuilder(Context context) { Context = context; }
        public Context Context { get; }
        TSelf Me => (TSelf)this;
        string S(int id) => Context.GetString(id);

        public TSelf SetTitle(string title) { C.Title = title; return Me; }
        public TSelf SetTitle(int titleId) { C.Title = S(titleId); return Me; }
        public TSelf SetMessage(string message) { C.Message = message; return Me; }
        /// <summary>
        /// The icon id is ignored here, while Android shows the icon beside the title.
        /// </summary>
        public TSelf SetIcon(int iconId) => Me;
        public TSelf SetView(View view) { C.View = view; return Me; }
        public TSelf SetView(int layoutResId) { C.ViewLayout = layoutResId; return Me; }
        public TSelf SetCancelable(bool cancelable) { this.cancelable = cancelable; return Me; }
        public TSelf SetInverseBackgroundForced(bool useInverseBackground) => Me;
        public TSelf SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { C.Buttons[(int)DialogButtonType.Positive] = (text, handler); return Me; }
        public TSelf SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { C.Buttons[(int)DialogButtonType.Negative] = (text, handler); return Me; }
        public TSelf SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { C.Buttons[(int)DialogButtonType.Neutral] = (text, handler); return Me; }
        public TSelf SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { C.Items = items; C.ItemsHandler = handler; return Me; }
        public TSelf SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler) { C.Adapter = adapter; C.ItemsHandler = handler; return Me; }

        internal abstract TDialog NewDialog(AlertContent content);

        public TDialog Create()
        {
            var d = NewDialog(C);
            if (C.Title != null) d.SetTitle(C.Title);
            d.SetCancelable(cancelable);
            if (dismissListener != null) d.SetOnDismissListener(dismissListener);
            if (cancelListener != null) d.SetOnCancelListener(cancelListener);
            return d;
        }

        public TDialog Show()
        {
            var d = Create();
            d.Show();
            return d;
        }
    }

    public class AlertDialog : Dialog
    {
        public class Builder : AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context) { }
            /// <summary>
            /// As in the Dialog constructor, the theme id is ignored.
            /// </summary>
            public Builder(Context context, int themeResId) : base(context) { }
            internal override AlertDialog NewDialog(AlertContent content) => new AlertDialog(Context, content);
        }

        internal readonly AlertContent Content;

        protected AlertDialog(Context context) : this(context, new AlertContent()) { }
        internal AlertDialog(Context context, AlertContent content) : base(context) { Content = content; }

        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); Content.Build(this); }
        public override void SetTitle(string title) { base.SetTitle(title); Content.Title = title; }
        public override string Message => Content.Message;
        public void SetMessage(string message) => Content.SetMessage(message);
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Content.Buttons[whichButton] = (text, handler);
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Positive, text, handler);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Negative, text, handler);
        public Button GetButton(int whichButton) => FindViewById<Button>(AlertContent.ButtonId(whichButton));
        public ListView ListView => FindViewById<ListView>(AlertContent.ListId);
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public ProgressDialog(Context context, int theme) : base(context) { }

        public bool Indeterminate { get; set; } = true;
        public int Max { get; set; } = 100;
        public int Progress { get; set; }
        /// <summary>
        /// The style is ignored and no progress bar is built, so Max, Progress and Indeterminate
        /// change nothing on screen. On Android the horizontal style shows a bar filled to Progress
        /// out of Max.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        public Toast(Context context) { Context = context; }
        public Context Context { get; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public View View { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };

        /// <summary>
        /// Gravity and offsets are ignored here, while Android places the toast by them.
        /// </summary>
        public void SetGravity(Android.Views.GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show() => Android.App.DeviceState.ToastShown(Text ?? (View as TextView)?.Text ?? View?.FindFirstText());
        /// <summary>
        /// This does nothing here. On Android it hides a toast that is showing or keeps a queued
        /// one from showing.
        /// </summary>
        public void Cancel() { }
    }
}
