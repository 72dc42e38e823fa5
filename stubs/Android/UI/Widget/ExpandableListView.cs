// Stand-in for Android.Widget.ExpandableListView and BaseExpandableListAdapter: group rows, and the child rows of expanded groups, really bound.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public interface IExpandableListAdapter : IJavaObject
    {
        int GroupCount { get; }
        int GetChildrenCount(int groupPosition);
        Java.Lang.Object GetGroup(int groupPosition);
        Java.Lang.Object GetChild(int groupPosition, int childPosition);
        long GetGroupId(int groupPosition);
        long GetChildId(int groupPosition, int childPosition);
        bool HasStableIds { get; }
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        bool IsChildSelectable(int groupPosition, int childPosition);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();
        public abstract int GroupCount { get; }
        public abstract int GetChildrenCount(int groupPosition);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract bool HasStableIds { get; }
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
        /// <summary>
        /// Observers are only stored. A duplicate is added where Android's DataSetObservable
        /// throws. This class has no NotifyDataSetChanged, which Android's
        /// BaseExpandableListAdapter offers to call them.
        /// </summary>
        public void RegisterDataSetObserver(DataSetObserver observer) => observers.Add(observer);
        public void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);
    }

    public class ExpandableListView : ListView
    {
        public interface IOnGroupClickListener : IJavaObject { bool OnGroupClick(ExpandableListView parent, View v, int groupPosition, long id); }
        public interface IOnChildClickListener : IJavaObject { bool OnChildClick(ExpandableListView parent, View v, int groupPosition, int childPosition, long id); }

        public class GroupClickEventArgs : EventArgs
        {
            public GroupClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, long id) { Handled = handled; Parent = parent; ClickedView = clickedView; GroupPosition = groupPosition; Id = id; }
            public bool Handled { get; set; }
            public ExpandableListView Parent { get; }
            public View ClickedView { get; }
            public int GroupPosition { get; }
            public long Id { get; }
        }

        public class ChildClickEventArgs : EventArgs
        {
            public ChildClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id) { Handled = handled; Parent = parent; ClickedView = clickedView; GroupPosition = groupPosition; ChildPosition = childPosition; Id = id; }
            public bool Handled { get; set; }
            public ExpandableListView Parent { get; }
            public View ClickedView { get; }
            public int GroupPosition { get; }
            public int ChildPosition { get; }
            public long Id { get; }
        }

        public class GroupExpandEventArgs : EventArgs
        {
            public GroupExpandEventArgs(int groupPosition) { GroupPosition = groupPosition; }
            public int GroupPosition { get; }
        }

        public class GroupCollapseEventArgs : EventArgs
        {
            public GroupCollapseEventArgs(int groupPosition) { GroupPosition = groupPosition; }
            public int GroupPosition { get; }
        }

        readonly HashSet<int> expanded = new HashSet<int>();
        readonly List<(int group, int child, View view)> rows = new List<(int, int, View)>();
        readonly Observer observer;
        IOnGroupClickListener groupListener;
        /// <summary>
        /// Nothing here sets this, since there is no SetOnChildClickListener as Android has, so
        /// child clicks reach only the ChildClick event.
        /// </summary>
        IOnChildClickListener childListener;

        public ExpandableListView(Context context) : base(context) { observer = new Observer(this); }
        public ExpandableListView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }

        public event EventHandler<GroupClickEventArgs> GroupClick;
        public event EventHandler<ChildClickEventArgs> ChildClick;
        public event EventHandler<GroupExpandEventArgs> GroupExpand;
        public event EventHandler<GroupCollapseEventArgs> GroupCollapse;

        public IExpandableListAdapter ExpandableListAdapter { get; private set; }

        /// <summary>
        /// The inherited list adapter is left untouched, so Count, SelectedItem and
        /// GetItemAtPosition see no items. Android wraps the expandable adapter and installs it as
        /// the list adapter.
        /// </summary>
        public void SetAdapter(IExpandableListAdapter adapter)
        {
            ExpandableListAdapter?.UnregisterDataSetObserver(observer);
            ExpandableListAdapter = adapter;
            adapter?.RegisterDataSetObserver(observer);
            expanded.Clear();
            Bind();
        }

        public void SetOnGroupClickListener(IOnGroupClickListener l) => groupListener = l;
        public bool IsGroupExpanded(int groupPosition) => expanded.Contains(groupPosition);

        public bool ExpandGroup(int groupPosition)
        {
            if (!expanded.Add(groupPosition)) return false;
            Bind();
            GroupExpand?.Invoke(this, new GroupExpandEventArgs(groupPosition));
            return true;
        }

        /// <summary>
        /// The animate flag is ignored; Android uses it to scroll the expanded group into view.
        /// </summary>
        public bool ExpandGroup(int groupPosition, bool animate) => ExpandGroup(groupPosition);

        public bool CollapseGroup(int groupPosition)
        {
            if (!expanded.Remove(groupPosition)) return false;
            Bind();
            GroupCollapse?.Invoke(this, new GroupCollapseEventArgs(groupPosition));
            return true;
        }

        void Bind()
        {
            var old = rows.ToList();
            foreach (var r in old) RemoveView(r.view);
            rows.Clear();
            var a = ExpandableListAdapter;
            if (a == null) return;
            for (int g = 0; g < a.GroupCount; g++)
            {
                bool open = expanded.Contains(g);
                var gv = a.GetGroupView(g, open, old.FirstOrDefault(r => r.group == g && r.child < 0).view, this);
                Add(g, -1, gv);
                if (!open) continue;
                int n = a.GetChildrenCount(g);
                for (int c = 0; c < n; c++) Add(g, c, a.GetChildView(g, c, c == n - 1, old.FirstOrDefault(r => r.group == g && r.child == c).view, this));
            }
        }

        void Add(int g, int c, View v)
        {
            if (v == null) return;
            if (v.Parent is ViewGroup p) p.RemoveView(v);
            rows.Add((g, c, v));
            AddView(v);
        }

        /// <summary>A tap on a group row: listeners first; unhandled taps expand or collapse the group.</summary>
        public bool PerformGroupClick(int groupPosition)
        {
            var v = rows.FirstOrDefault(r => r.group == groupPosition && r.child < 0).view;
            long id = ExpandableListAdapter.GetGroupId(groupPosition);
            if (groupListener != null && groupListener.OnGroupClick(this, v, groupPosition, id)) return true;
            if (GroupClick != null)
            {
                var e = new GroupClickEventArgs(true, this, v, groupPosition, id);
                GroupClick(this, e);
                if (e.Handled) return true;
            }
            if (IsGroupExpanded(groupPosition)) CollapseGroup(groupPosition); else ExpandGroup(groupPosition);
            return true;
        }

        /// <summary>A tap on a child row of an expanded group.</summary>
        public bool PerformChildClick(int groupPosition, int childPosition)
        {
            var v = rows.FirstOrDefault(r => r.group == groupPosition && r.child == childPosition).view;
            long id = ExpandableListAdapter.GetChildId(groupPosition, childPosition);
            if (childListener != null && childListener.OnChildClick(this, v, groupPosition, childPosition, id)) return true;
            if (ChildClick == null) return false;
            var e = new ChildClickEventArgs(true, this, v, groupPosition, childPosition, id);
            ChildClick(this, e);
            return e.Handled;
        }

        /// <summary>A tap on the n-th visible row (group or child).</summary>
        public override bool PerformItemClick(View view, int position, long id)
        {
            if (position < 0 || position >= rows.Count) return false;
            var r = rows[position];
            return r.child < 0 ? PerformGroupClick(r.group) : PerformChildClick(r.group, r.child);
        }

        public override View GetViewForPosition(int position) => position >= 0 && position < rows.Count ? rows[position].view : null;

        class Observer : DataSetObserver
        {
            readonly ExpandableListView list;
            public Observer(ExpandableListView l) { list = l; }
            public override void OnChanged() => list.Bind();
            public override void OnInvalidated() => list.Bind();
        }
    }
}
