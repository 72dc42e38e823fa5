// Stand-in for Android.Views menus (IMenu, IMenuItem, ISubMenu, MenuInflater from Resources/menu/*.xml) and the menu item click listener.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Views
{
    [Flags]
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, CollapseActionView = 8 }

    public interface IMenuItemOnMenuItemClickListener : IJavaObject { bool OnMenuItemClick(IMenuItem item); }

    public interface IMenu : IJavaObject
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        void RemoveItem(int id);
        void Clear();
        void Close();
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        string Title { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        bool IsCheckable { get; }
        ISubMenu SubMenu { get; }
        View ActionView { get; }
        Android.Graphics.Drawables.Drawable Icon { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon);
        IMenuItem SetActionView(View view);
        IMenuItem SetActionView(int resId);
        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener listener);
        IMenuItem SetOnActionExpandListener(IMenuItemOnActionExpandListener listener);
        void SetShowAsAction(ShowAsAction action);
        bool ExpandActionView();
        bool CollapseActionView();
        bool IsActionViewExpanded { get; }
    }

    public class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public Menu(Context context) { Context = context; }
        public Context Context { get; }

        public int Size() => Items.Count;
        public IMenuItem GetItem(int index) => Items[index];
        public IMenuItem FindItem(int id)
        {
            foreach (var i in Items)
            {
                if (i.ItemId == id) return i;
                var s = i.SubMenuImpl?.FindItem(id);
                if (s != null) return s;
            }
            return null;
        }

        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(int groupId, int itemId, int order, int titleRes) => Add(groupId, itemId, order, Context.GetString(titleRes));
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var m = new MenuItem(this, groupId, itemId, order) { TitleValue = title };
            // Items are appended in call order, so Size and GetItem follow insertion order and the
            // order argument is only stored; Android's own menus place items by their order value
            // instead.
            Items.Add(m);
            return m;
        }

        public void RemoveItem(int id) => Items.RemoveAll(i => i.ItemId == id);
        public void Clear() => Items.Clear();
        /// <summary>
        /// Does nothing in this stub, whereas Android closes the menu if it is showing.
        /// </summary>
        public void Close() { }

        /// <summary>All items, sub-menu items included.</summary>
        public IEnumerable<IMenuItem> AllItems() => Items.SelectMany(i => new IMenuItem[] { i }.Concat(i.SubMenuImpl?.AllItems() ?? Enumerable.Empty<IMenuItem>()));
    }

    public class SubMenu : Menu, ISubMenu
    {
        internal SubMenu(Context context, MenuItem item) : base(context) { Item = item; }
        public IMenuItem Item { get; }
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        readonly Menu menu;
        IMenuItemOnMenuItemClickListener listener;
        IMenuItemOnActionExpandListener expandListener;

        internal MenuItem(Menu menu, int groupId, int itemId, int order) { this.menu = menu; GroupId = groupId; ItemId = itemId; Order = order; }

        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        internal string TitleValue;
        internal SubMenu SubMenuImpl;
        public string Title => TitleValue;
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; private set; }
        public ISubMenu SubMenu => SubMenuImpl;
        public View ActionView { get; private set; }
        public Android.Graphics.Drawables.Drawable Icon { get; private set; }
        /// <summary>Name of the icon resource, for the device.</summary>
        public string IconName { get; private set; }
        public ShowAsAction ShowAsActionFlags { get; private set; }
        public bool IsActionViewExpanded { get; private set; }

        public IMenuItem SetTitle(string title) { TitleValue = title; return this; }
        public IMenuItem SetTitle(int title) { TitleValue = menu.Context.GetString(title); return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetChecked(bool isChecked) { IsChecked = isChecked; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetIcon(int iconRes) { IconName = iconRes == 0 ? null : Android.Widget.ImageView.ResourceName(iconRes); Icon = null; return this; }
        public IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon) { Icon = icon; IconName = icon == null ? null : "drawable"; return this; }
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
        public IMenuItem SetActionView(int resId) { ActionView = LayoutInflater.From(menu.Context).Inflate(resId, null); return this; }
        public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener l) { listener = l; return this; }
        public IMenuItem SetOnActionExpandListener(IMenuItemOnActionExpandListener l) { expandListener = l; return this; }
        public void SetShowAsAction(ShowAsAction action) => ShowAsActionFlags = action;
        /// <summary>
        /// This stub expands even when there is no action view or the item lacks the
        /// CollapseActionView flag; Android's menu items return false in those cases.
        /// </summary>
        public bool ExpandActionView()
        {
            if (IsActionViewExpanded) return true;
            if (expandListener != null && !expandListener.OnMenuItemActionExpand(this)) return false;
            IsActionViewExpanded = true;
            (ActionView as ICollapsibleActionView)?.OnActionViewExpanded();
            return true;
        }
        public bool CollapseActionView()
        {
            if (!IsActionViewExpanded) return true;
            if (expandListener != null && !expandListener.OnMenuItemActionCollapse(this)) return false;
            IsActionViewExpanded = false;
            (ActionView as ICollapsibleActionView)?.OnActionViewCollapsed();
            return true;
        }

        internal bool InvokeClickListener() => listener != null && listener.OnMenuItemClick(this);

        public override string ToString() => TitleValue;
    }

    public interface ICollapsibleActionView
    {
        void OnActionViewExpanded();
        void OnActionViewCollapsed();
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;
        public MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var doc = XDocument.Load(ResourceTable.FileOf("menu", "Menu", menuRes));
            Fill(doc.Root, menu, 0);
        }

        void Fill(XElement e, IMenu menu, int group)
        {
            foreach (var c in e.Elements())
            {
                var a = c.Attributes().Where(x => !x.IsNamespaceDeclaration).GroupBy(x => x.Name.LocalName).ToDictionary(g => g.Key, g => g.First().Value);
                var attrs = new XmlAttributes(context, a);
                if (c.Name.LocalName == "group")
                {
                    // Only the group's id is taken here; group-level visible, enabled and
                    // checkableBehavior attributes are not applied to the items, unlike Android's
                    // MenuInflater.
                    Fill(c, menu, a.ContainsKey("id") ? attrs.ResolveId(a["id"]) : 0);
                    continue;
                }
                if (c.Name.LocalName != "item") continue;
                int id = a.ContainsKey("id") ? attrs.ResolveId(a["id"]) : 0;
                int order = attrs.GetInt("orderInCategory", 0);
                string title = attrs.ResolveString(attrs.Get("title"));
                var sub = c.Element(c.Name.Namespace + "menu") ?? c.Elements().FirstOrDefault(x => x.Name.LocalName == "menu");
                var item = (MenuItem)menu.Add(group, id, order, title);
                if (sub != null)
                {
                    item.SubMenuImpl = new SubMenu(context, item);
                    Fill(sub, item.SubMenuImpl, 0);
                }
                if (attrs.Get("icon") is string icon && ResourceTable.ParseReference(icon, out var k, out var n, out _)) item.SetIcon(ResourceTable.IdOf(char.ToUpperInvariant(k[0]) + k.Substring(1), n));
                if (attrs.Get("visible") == "false") item.SetVisible(false);
                if (attrs.Get("enabled") == "false") item.SetEnabled(false);
                if (attrs.Get("checkable") == "true") item.SetCheckable(true);
                if (attrs.Get("checked") == "true") item.SetChecked(true);
                var show = attrs.Get("showAsAction") ?? "";
                item.SetShowAsAction((show.Contains("always") ? ShowAsAction.Always : show.Contains("ifRoom") ? ShowAsAction.IfRoom : ShowAsAction.Never) | (show.Contains("collapseActionView") ? ShowAsAction.CollapseActionView : 0));
                if (attrs.Get("actionLayout") is string layout) item.SetActionView(attrs.ResolveId(layout));
                else if (attrs.Get("actionViewClass") is string cls)
                {
                    var t = LayoutInflater.FindType(cls);
                    if (t != null) item.SetActionView((View)Activator.CreateInstance(t, context));
                }
            }
        }
    }
}
