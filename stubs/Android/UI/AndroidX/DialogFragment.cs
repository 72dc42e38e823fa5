// Stand-in for AndroidX.Fragment.App.DialogFragment: a fragment shown in its own dialog window.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum DialogFragmentStyle { Normal = 0, NoTitle = 1, NoFrame = 2 }
}

namespace AndroidX.Fragment.App
{
    public class DialogFragment : Fragment, IDialogInterfaceOnDismissListener, IDialogInterfaceOnCancelListener
    {
        public const int StyleNormal = 0, StyleNoFrame = 2;
        bool dismissed;
        bool cancelable = true;

        public DialogFragment() { }
        protected DialogFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Dialog Dialog { get; private set; }
        public bool ShowsDialog { get; set; } = true;
        public bool Dismissed => dismissed;
        public int Theme { get; private set; }

        public bool Cancelable
        {
            get => cancelable;
            set { cancelable = value; Dialog?.SetCancelable(value); }
        }

        /// <summary>
        /// The style argument is ignored and only the theme is kept, unlike AndroidX, where NoTitle
        /// and NoFrame change how the dialog is set up.
        /// </summary>
        public void SetStyle(int style, int theme) => Theme = theme;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(RequireActivity(), Theme);

        public virtual void Show(FragmentManager manager, string tag)
        {
            dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual int Show(FragmentTransaction transaction, string tag)
        {
            dismissed = false;
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public virtual void Dismiss() => DismissInternal(false);
        public virtual void DismissAllowingStateLoss() => DismissInternal(true);

        void DismissInternal(bool stateLoss)
        {
            if (dismissed) return;
            dismissed = true;
            if (Dialog != null && Dialog.IsShowing) Dialog.Dismiss();
            // The stateLoss flag is ignored and removal is always committed at once, whereas
            // AndroidX's Dismiss and DismissAllowingStateLoss post it with Commit or
            // CommitAllowingStateLoss.
            if (Manager != null && IsAdded) Manager.BeginTransaction().Remove(this).CommitNow();
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!dismissed) DismissInternal(true);
        }

        public virtual void OnCancel(IDialogInterface dialog) { }

        internal void CreateDialog()
        {
            if (!ShowsDialog) return;
            Dialog = OnCreateDialog(null);
            if (Dialog == null) return;
            Dialog.SetCancelable(cancelable);
            Dialog.SetOnDismissListener(this);
            Dialog.SetOnCancelListener(this);
            Dialog.OwnerActivity = Activity;
        }

        internal void SetDialogView(View view) => Dialog?.SetContentView(view);

        internal void ShowDialog()
        {
            if (Dialog != null && !dismissed && !Dialog.IsShowing) Dialog.Show();
        }

        internal void HideDialog() => Dialog?.Hide();

        internal void DestroyDialog()
        {
            if (Dialog != null && Dialog.IsShowing) { dismissed = true; Dialog.Dismiss(); }
            Dialog = null;
        }
    }
}
