// Stand-in for Android.Widget adapters (IAdapter, BaseAdapter, ArrayAdapter) and adapter views (ListView, GridView, Spinner): items are really created and bound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public enum ChoiceMode { None = 0, Single = 1 }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool HasStableIds => false;
        public virtual bool AreAllItemsEnabled() => true;

        /// <summary>
        /// A duplicate register and an unregister of an unknown observer are ignored here.
        /// Android's DataSetObservable throws IllegalStateException for both.
        /// </summary>
        public void RegisterDataSetObserver(DataSetObserver observer) { if (!observers.Contains(observer)) observers.Add(observer); }
        public void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToArray()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in observers.ToArray()) o.OnInvalidated(); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => ToJava(this[position]);

        internal static Java.Lang.Object ToJava(object o) => o == null ? null : o is int i ? new Java.Lang.Integer(i) : o is string t ? new Java.Lang.String(t) : o as Java.Lang.Object ?? new Envuelto(o);

        /// <summary>A managed item handed to Java (Android.Runtime.JavaObject): its Instance is the item.</summary>
        sealed class Envuelto : Java.Lang.Object
        {
            public Envuelto(object instance) { Instance = instance; }
            public object Instance { get; }
            public override string ToString() => Instance.ToString();
        }
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        readonly int resource;
        readonly int textViewId;
        protected readonly List<object> items;
        readonly List<object> all;
        int dropDownResource;

        public ArrayAdapter(Context context, int resource, IList objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            Context = context;
            this.resource = resource;
            dropDownResource = resource;
            textViewId = textViewResourceId;
            items = objects.Cast<object>().ToList();
            all = items;
        }

        public Context Context { get; }
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => BaseAdapter<object>.ToJava(items[position]);
        public override long GetItemId(int position) => position;
        /// <summary>
        /// The layout is stored, but nothing here binds drop-down views with it. Android's
        /// ArrayAdapter uses it in getDropDownView.
        /// </summary>
        public void SetDropDownViewResource(int resource) => dropDownResource = resource;

        public override View GetView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, resource);

        View Bind(int position, View convertView, ViewGroup parent, int layout)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(layout, parent, false);
            // With no text view id and no TextView root, this stub looks for Text1 and skips the
            // text if none is found. Android's ArrayAdapter throws IllegalStateException instead.
            var text = textViewId == 0 ? view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1) : view.FindViewById<TextView>(textViewId);
            if (text != null) text.Text = items[position]?.ToString() ?? "";
            return view;
        }

        /// <summary>
        /// A new filter is made on every read, whereas Android's ArrayAdapter keeps one. Filters
        /// taken at different times therefore do not share state.
        /// </summary>
        public virtual Filter Filter => new ArrayFilter(this);

        class ArrayFilter : Filter
        {
            readonly ArrayAdapter adapter;
            public ArrayFilter(ArrayAdapter a) { adapter = a; }
            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                var c = constraint?.ToString() ?? "";
                // Only the whole string's prefix is matched. Android's ArrayFilter also matches
                // the start of any space-separated word, so "york" finds "New York" there but not
                // here.
                var found = adapter.all.Where(x => (x?.ToString() ?? "").StartsWith(c, StringComparison.OrdinalIgnoreCase)).ToList();
                return new FilterResults { Values = new JavaList(found), Count = found.Count };
            }
            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                // The results are dropped and items stays the full list, so filtering never
                // narrows the adapter. Android's ArrayFilter swaps in the filtered values before
                // notifying.
                adapter.NotifyDataSetChanged();
            }
        }

        class JavaList : Java.Lang.Object
        {
            public JavaList(List<object> l) { Items = l; }
            public List<object> Items { get; }
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, objects) { }

        public new T GetItem(int position) => (T)items[position];
    }

    public interface IFilterable { Filter Filter { get; } }

    public abstract class Filter : Java.Lang.Object
    {
        public class FilterResults : Java.Lang.Object
        {
            public Java.Lang.Object Values { get; set; }
            public int Count { get; set; }
        }

        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);
        public virtual Java.Lang.ICharSequence ConvertResultToStringFormatted(Java.Lang.Object resultValue) => resultValue == null ? null : new Java.Lang.String(resultValue.ToString());
        public string ConvertResultToString(Java.Lang.Object resultValue) => ConvertResultToStringFormatted(resultValue)?.ToString();

        public void InvokeFilter(string constraint) => InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint));

        /// <summary>
        /// Runs both steps at once on the calling thread. Android's Filter runs PerformFiltering on
        /// a worker thread and publishes later on the UI thread.
        /// </summary>
        public void InvokeFilter(Java.Lang.ICharSequence constraint)
        {
            var results = PerformFiltering(constraint);
            PublishResults(constraint, results);
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        public const long InvalidRowId = long.MinValue;

        public interface IOnItemClickListener : IJavaObject { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemSelectedListener : IJavaObject
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public IOnItemClickListener OnItemClickListener { get; set; }
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }

        public abstract IAdapter RawAdapter { get; }
        public int Count => RawAdapter?.Count ?? 0;
        public View EmptyView { get; set; }
        public virtual int SelectedItemPosition { get; protected set; } = InvalidPosition;
        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 && SelectedItemPosition < Count ? RawAdapter.GetItem(SelectedItemPosition) : null;
        public Java.Lang.Object GetItemAtPosition(int position) => position >= 0 && position < Count ? RawAdapter.GetItem(position) : null;
        public long GetItemIdAtPosition(int position) => position >= 0 && position < Count ? RawAdapter.GetItemId(position) : InvalidRowId;

        /// <summary>The bound view of an adapter position, or null when it has none.</summary>
        public virtual View GetViewForPosition(int position) => GetChildAt(position);

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            bool handled = false;
            if (OnItemClickListener != null) { OnItemClickListener.OnItemClick(this, view, position, id); handled = true; }
            if (ItemClick != null) { ItemClick(this, new ItemClickEventArgs(this, view, position, id)); handled = true; }
            return handled;
        }

        protected void FireSelected(int position)
        {
            if (position < 0 || position >= Count)
            {
                OnItemSelectedListener?.OnNothingSelected(this);
                NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
                return;
            }
            var v = GetViewForPosition(position);
            long id = RawAdapter.GetItemId(position);
            OnItemSelectedListener?.OnItemSelected(this, v, position, id);
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, v, position, id));
        }

        public virtual void SetSelection(int position) => SelectedItemPosition = position;

        protected void UpdateEmptyView()
        {
            if (EmptyView == null) return;
            bool empty = Count == 0;
            EmptyView.Visibility = empty ? ViewStates.Visible : ViewStates.Gone;
            Visibility = empty ? ViewStates.Gone : ViewStates.Visible;
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract T Adapter { get; set; }
        public override IAdapter RawAdapter => Adapter;
    }

    /// <summary>Adapter view that binds every item of its adapter as a child (ListView, GridView).</summary>
    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }

        IListAdapter adapter;
        readonly Observer observer;
        readonly List<View> items = new List<View>();
        readonly List<int> tipos = new List<int>();

        protected AbsListView(Context context) : base(context) { observer = new Observer(this); }
        protected AbsListView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }
        protected AbsListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { observer = new Observer(this); }

        public event EventHandler<ScrollEventArgs> Scroll;
        public ChoiceMode ChoiceMode { get; set; }

        public override IListAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                // A new adapter starts with no views to recycle.
                foreach (var v in items) RemoveView(v);
                items.Clear();
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                Rebind();
            }
        }

        int TipoDeVista(int position) => adapter is BaseAdapter b ? b.GetItemViewType(position) : 0;

        public override View GetViewForPosition(int position) => position >= 0 && position < items.Count ? items[position] : null;

        /// <summary>Creates and binds a view for every adapter item, reusing the previous view at the same position.</summary>
        internal void Rebind()
        {
            var old = items.ToList();
            var oldTipos = tipos.ToList();
            foreach (var v in old) RemoveView(v);
            items.Clear();
            tipos.Clear();
            int n = adapter?.Count ?? 0;
            // Every item gets a view at once. Android's list builds only the rows on screen,
            // during layout.
            for (int i = 0; i < n; i++)
            {
                // Only a view of the same type is recycled; type -1 (IGNORE_ITEM_VIEW_TYPE) never is.
                int tipo = TipoDeVista(i);
                // Only the old view at the same position can be reused. Android's recycler hands
                // back any scrapped view of the same type.
                var convert = i < old.Count && old[i].Parent == null && tipo >= 0 && oldTipos[i] == tipo ? old[i] : null;
                var v = adapter.GetView(i, convert, this);
                if (v == null) continue;
                if (v.Parent is ViewGroup p) p.RemoveView(v);
                items.Add(v);
                tipos.Add(tipo);
                AddView(v);
            }
            UpdateEmptyView();
            // Reports all n items visible from the first, whatever the real viewport.
            Scroll?.Invoke(this, new ScrollEventArgs(this, 0, n, n));
        }

        /// <summary>
        /// Does nothing here, where Android scrolls the list to the position.
        /// </summary>
        public void SmoothScrollToPosition(int position) { }

        public void OnRestoreInstanceState(Android.OS.IParcelable state)
        {
            // Only a Bundle with an int under "selection" is honoured. Android's AbsListView
            // expects its own SavedState parcelable.
            if (state is Android.OS.Bundle b && b.ContainsKey("selection")) SetSelection(b.GetInt("selection"));
        }
        public void SmoothScrollToPositionFromTop(int position, int offset) { }

        class Observer : DataSetObserver
        {
            readonly AbsListView list;
            public Observer(AbsListView l) { list = l; }
            public override void OnChanged() => list.Rebind();
            public override void OnInvalidated() => list.Rebind();
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected ListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Android.Graphics.Drawables.Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
    }

    /// <summary>Shows the adapter's selected item; the drop-down items are bound on request.</summary>
    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        ISpinnerAdapter adapter;
        readonly Observer observer;
        View shown;

        public Spinner(Context context) : base(context) { observer = new Observer(this); }
        public Spinner(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }
        public Spinner(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { observer = new Observer(this); }
        protected Spinner(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { observer = new Observer(this); }

        public override ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                SelectedItemPosition = InvalidPosition;
                Changed();
            }
        }

        void Changed()
        {
            int n = Count;
            if (n == 0) { Show(InvalidPosition); return; }
            if (SelectedItemPosition < 0 || SelectedItemPosition >= n)
            {
                SelectedItemPosition = 0;
                Show(0);
                Post(() => { if (SelectedItemPosition == 0 && Count > 0) FireSelected(0); });
            }
            else Show(SelectedItemPosition);
        }

        void Show(int position)
        {
            var old = shown;
            if (old != null) RemoveView(old);
            shown = position >= 0 ? adapter.GetView(position, old, this) : null;
            if (shown != null)
            {
                if (shown.Parent is ViewGroup p) p.RemoveView(shown);
                AddView(shown);
            }
        }

        public override View GetViewForPosition(int position) => position == SelectedItemPosition ? shown : null;

        public override void SetSelection(int position) => SetSelection(position, false);

        public void SetSelection(int position, bool animate)
        {
            if (position < 0 || position >= Count) return;
            bool changed = position != SelectedItemPosition;
            SelectedItemPosition = position;
            Show(position);
            if (changed) FireSelected(position);
        }

        class Observer : DataSetObserver
        {
            readonly Spinner s;
            public Observer(Spinner s) { this.s = s; }
            /// <summary>
            /// OnInvalidated is not overridden, so an invalidated adapter leaves the shown item and
            /// selection as they were. Android's adapter views clear the selection then.
            /// </summary>
            public override void OnChanged() => s.Changed();
        }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }
}
