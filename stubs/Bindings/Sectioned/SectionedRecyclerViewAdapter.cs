// Stand-in for the jar's SectionedRecyclerViewAdapter (absent from the 003 binding): sections with header and
// footer rows over AndroidX RecyclerView.Adapter; positions come from the PositionManager.
using System;
using System.Collections.Generic;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Java.Interop;

namespace SectionedRecyclerview.Droid
{
    public abstract class SectionedRecyclerViewAdapter : RecyclerView.Adapter, IItemProvider
    {
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref => JNIEnv.FindClass("com/afollestad/sectionedrecyclerview/SectionedRecyclerViewAdapter", ref java_class_handle);

        readonly PositionManager positionManager = new PositionManager();
        bool showHeadersForEmptySections;
        bool showFooters = true;

        protected SectionedRecyclerViewAdapter()
        {
        }

        protected SectionedRecyclerViewAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int SectionCount { get; }

        public abstract int GetItemCount(int section);

        public abstract void OnBindHeaderViewHolder(Java.Lang.Object holder, int section, bool expanded);

        public abstract void OnBindFooterViewHolder(Java.Lang.Object holder, int section);

        public abstract void OnBindViewHolder(Java.Lang.Object holder, int section, int relativePosition, int absolutePosition);

        public bool ShowHeadersForEmptySections() => showHeadersForEmptySections;

        public bool ShowFooters() => showFooters;

        public void ShouldShowHeadersForEmptySections(bool show)
        {
            showHeadersForEmptySections = show;
            NotifyDataSetChanged();
        }

        public void ShouldShowFooters(bool show)
        {
            showFooters = show;
            NotifyDataSetChanged();
        }

        public void ToggleSectionExpanded(int section)
        {
            positionManager.toggleSectionExpanded(section);
            NotifyDataSetChanged();
        }

        public virtual int GetHeaderViewType(int section) => (int)SectionedRecyclerViewAdapterViewType.Header;

        public virtual int GetFooterViewType(int section) => (int)SectionedRecyclerViewAdapterViewType.Footer;

        public virtual int GetItemViewType(int section, int relativePosition, int absolutePosition) => (int)SectionedRecyclerViewAdapterViewType.Item;

        // Every row: one header per shown section, then (when expanded) its items and its footer.
        public sealed override int ItemCount => positionManager.invalidate(this);

        public sealed override int GetItemViewType(int position)
        {
            PositionManager.Coord c = positionManager.Locate(position);
            switch (c.Kind)
            {
                case SectionedRecyclerViewAdapterViewType.Header:
                    return GetHeaderViewType(c.Section);
                case SectionedRecyclerViewAdapterViewType.Footer:
                    return GetFooterViewType(c.Section);
                default:
                    return GetItemViewType(c.Section, c.Relative, position);
            }
        }

        public sealed override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (JavaPeers.JavaOf(holder) is SectionedViewHolderJava java)
            {
                java.setPositionDelegate(positionManager);
            }
            PositionManager.Coord c = positionManager.Locate(position);
            switch (c.Kind)
            {
                case SectionedRecyclerViewAdapterViewType.Header:
                    OnBindHeaderViewHolder(holder, c.Section, positionManager.isSectionExpanded(c.Section));
                    break;
                case SectionedRecyclerViewAdapterViewType.Footer:
                    OnBindFooterViewHolder(holder, c.Section);
                    break;
                default:
                    OnBindViewHolder(holder, c.Section, c.Relative, position);
                    break;
            }
        }
    }

    // The jar's PositionManager (SectionedViewHolder.PositionDelegate): which row is which, per section.
    [JavaClass("com/afollestad/sectionedrecyclerview/PositionManager", Implements = new[] { "com/afollestad/sectionedrecyclerview/SectionedViewHolder$PositionDelegate" })]
    sealed class PositionManager
    {
        internal struct Coord
        {
            public SectionedRecyclerViewAdapterViewType Kind;
            public int Section;
            public int Relative;
        }

        readonly List<int> headers = new List<int>();
        readonly Dictionary<int, int> headerSections = new Dictionary<int, int>();
        readonly Dictionary<int, int> footerSections = new Dictionary<int, int>();
        readonly HashSet<int> collapsed = new HashSet<int>();
        int count;

        internal int invalidate(IItemProvider provider)
        {
            headers.Clear();
            headerSections.Clear();
            footerSections.Clear();
            int rows = 0;
            for (int s = 0; s < provider.SectionCount; s++)
            {
                int items = provider.GetItemCount(s);
                if (items == 0 && !provider.ShowHeadersForEmptySections())
                {
                    continue;
                }
                headers.Add(rows);
                headerSections[rows++] = s;
                if (collapsed.Contains(s))
                {
                    continue;
                }
                rows += items;
                if (provider.ShowFooters())
                {
                    footerSections[rows++] = s;
                }
            }
            return count = rows;
        }

        internal Coord Locate(int position)
        {
            if (position < 0 || position >= count)
            {
                throw new Java.Lang.IllegalArgumentException("Position " + position + " is out of 0.." + (count - 1));
            }
            if (headerSections.TryGetValue(position, out int hs))
            {
                return new Coord { Kind = SectionedRecyclerViewAdapterViewType.Header, Section = hs, Relative = -1 };
            }
            int header = headers[~headers.BinarySearch(position) - 1];
            return new Coord
            {
                Kind = footerSections.ContainsKey(position) ? SectionedRecyclerViewAdapterViewType.Footer : SectionedRecyclerViewAdapterViewType.Item,
                Section = headerSections[header],
                Relative = position - header - 1,
            };
        }

        internal bool isSectionExpanded(int section) => !collapsed.Contains(section);

        internal void toggleSectionExpanded(int section)
        {
            if (!collapsed.Remove(section))
            {
                collapsed.Add(section);
            }
        }

        bool isHeader(int position) => headerSections.ContainsKey(position);

        bool isFooter(int position) => footerSections.ContainsKey(position);

        ItemCoordJava relativePosition(int position)
        {
            Coord c = Locate(position);
            return new ItemCoordJava(c.Section, c.Relative);
        }
    }

    // The jar's SectionedViewHolder: header, footer and section coordinates of the row it shows now.
    [JavaClass("com/afollestad/sectionedrecyclerview/SectionedViewHolder")]
    sealed class SectionedViewHolderJava : IJavaPeerAware
    {
        readonly Android.Views.View itemView;
        RecyclerView.ViewHolder peer;
        PositionManager positionDelegate;

        SectionedViewHolderJava(Android.Views.View itemView)
        {
            this.itemView = itemView;
        }

        public void OnPeer(IJavaObject peer)
        {
            this.peer = (RecyclerView.ViewHolder)peer;
            this.peer.ItemView = itemView;
        }

        internal void setPositionDelegate(PositionManager value) => positionDelegate = value;

        PositionManager Delegate => positionDelegate ?? throw new Java.Lang.IllegalStateException("The holder is not bound by a SectionedRecyclerViewAdapter");

        bool isHeader() => Delegate.Locate(peer.AdapterPosition).Kind == SectionedRecyclerViewAdapterViewType.Header;

        bool isFooter() => Delegate.Locate(peer.AdapterPosition).Kind == SectionedRecyclerViewAdapterViewType.Footer;

        ItemCoordJava getRelativePosition()
        {
            PositionManager.Coord c = Delegate.Locate(peer.AdapterPosition);
            return new ItemCoordJava(c.Section, c.Relative);
        }
    }

    [JavaClass("com/afollestad/sectionedrecyclerview/ItemCoord")]
    sealed class ItemCoordJava
    {
        readonly int sectionIndex;
        readonly int relative;

        internal ItemCoordJava(int section, int relativePos)
        {
            sectionIndex = section;
            relative = relativePos;
        }

        int section() => sectionIndex;

        int relativePos() => relative;

        public override string ToString() => sectionIndex + ":" + relative;
    }
}
