// Stand-in for Android.Widget.SearchView: a query field with submit/change events, usable as a menu action view.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public class SearchView : LinearLayout, ICollapsibleActionView
    {
        public interface IOnQueryTextListener : IJavaObject
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
            public bool Handled { get; set; }
            public string Query { get; }
        }

        public class CloseEventArgs : EventArgs
        {
            public CloseEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        readonly EditText text;
        IOnQueryTextListener listener;

        public SearchView(Context context) : this(context, null) { }

        public SearchView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            var mag = new ImageView(context) { Id = Android.Content.Res.ResourceTable.IdOf("Id", "search_mag_icon") };
            text = new EditText(context) { Id = Android.Content.Res.ResourceTable.IdOf("Id", "search_src_text") };
            var close = new ImageView(context) { Id = Android.Content.Res.ResourceTable.IdOf("Id", "search_close_btn"), Clickable = true };
            AddView(mag);
            AddView(text);
            AddView(close);
            text.TextChanged += (s, e) => OnChanged(text.Text);
            text.EditorAction += (s, e) => { Submit(); e.Handled = true; };
            close.Click += (s, e) =>
            {
                var a = new CloseEventArgs(false);
                Close?.Invoke(this, a);
                if (!a.Handled) text.Text = "";
            };
        }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        public event EventHandler<CloseEventArgs> Close;

        public string Query => text.Text;
        public string QueryHint { get => text.Hint; set => text.Hint = value; }
        /// <summary>
        /// This is only a flag in this stub, so setting it changes nothing shown. On Android it
        /// collapses the view to its icon or expands the query field.
        /// </summary>
        public bool Iconified { get; set; } = true;

        public void SetQuery(string query, bool submit)
        {
            text.Text = query ?? "";
            // This stub submits even an empty query, while Android submits only when the query
            // holds text.
            if (submit) Submit();
        }

        void OnChanged(string newText)
        {
            if (listener != null && listener.OnQueryTextChange(newText)) return;
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, newText));
        }

        /// <summary>Submits the query, as the keyboard's search key does.</summary>
        public void Submit()
        {
            if (listener != null && listener.OnQueryTextSubmit(Query)) return;
            QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, Query));
        }

        public virtual void OnActionViewExpanded() { Iconified = false; text.RequestFocus(); }
        public virtual void OnActionViewCollapsed() { Iconified = true; text.Text = ""; text.ClearFocus(); }

        protected internal override void OnInflate(XmlAttributes attrs)
        {
            base.OnInflate(attrs);
            if (attrs.Get("queryHint") is string h) QueryHint = attrs.ResolveString(h);
        }
    }
}
