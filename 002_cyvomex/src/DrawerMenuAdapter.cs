/*
 * Builds an Android navigation drawer and a dialog for choosing a client branch. DrawerMenuAdapter
 * turns a list of EstructuraItem roots into Section or ExpandableSection rows. An expandable row
 * holds a nested ExpandableListView backed by ExpandableItemAdapter, and both adapters colour rows
 * from the Selected id string and each item's Collapsed and Selected flags. JavaObjectHandler
 * wraps managed objects so they can pass through adapter methods that return Java.Lang.Object.
 * MyActionBarDrawerToggle raises C# events for drawer callbacks and slides the content frame with
 * the drawer. DialogSelectUDN lists ClaveClientePorUDNDto entries, saves the tapped entry's
 * coordinates to shared preferences, and reports the result through its Dismissed event and a
 * static flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Views.Animations;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Utilerias;
using CyvoMex;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Legacy.App;
using AndroidX.Fragment.App;

namespace CyvoMex
{
    /// <summary>
    /// Rows are whatever objects Sections holds, either Section or ExpandableSection. Count, the
    /// indexer, GetItem and GetView all read that list, so it has to be rebuilt through
    /// StructureChanged whenever the menu tree changes.
    /// </summary>
    public class DrawerMenuAdapter : BaseAdapter<object>
    {


        private const int TYPE_NORMAL = 0;
        private const int TYPE_EXPANDABLE = 1;


        /// <summary>
        /// Holds the idMenu of the chosen entry. GetView compares it with each row's item.idMenu
        /// and copies it into every nested ExpandableItemAdapter it creates.
        /// </summary>
        private string _selected_item;
        /// <summary>
        /// Reassigned to the counter label of each normal row as that row is bound, so after a
        /// redraw it points at the label of the last normal row drawn. mostrarContador changes its
        /// Id.
        /// </summary>
        public TextView lblContador;

        Context _context;
        LayoutInflater _inflater;

        List<EstructuraItem> _structure;

        /// <summary>
        /// Only the Context constructor creates Sections and the inflater. An instance built with
        /// this one has neither, so setting Structure or calling GetView on it throws a
        /// NullReferenceException.
        /// </summary>
        public DrawerMenuAdapter () { }
        
        /// <summary>
        /// The setter calls NotifyDataSetChanged, so the whole drawer is rebound and every row's
        /// highlight is worked out again against the new id.
        /// </summary>
        public string Selected
        {
            get { return _selected_item; }
            set
            {
                this._selected_item = value;
                this.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Sections starts empty and is filled only once Structure is assigned.
        /// </summary>
        public DrawerMenuAdapter(Context context)
        {
            _context = context;
            Sections = new List<object>();
            _inflater = LayoutInflater.From(_context);
        }

        /// <summary>
        /// Assigning a list rebuilds Sections at once. Assigning null makes the foreach in
        /// StructureChanged throw.
        /// </summary>
        public List<EstructuraItem> Structure
        {
            get { return _structure; }
            set
            {
                _structure = value;
                StructureChanged();
            }
        }

        /// <summary>
        /// Only the top-level items are marked collapsed, not their descendants. The rebuild then
        /// refreshes the drawer.
        /// </summary>
        public void CloseAll()
        {
            foreach(var item in Structure)
            {
                item.Collapsed = true;
            }
            StructureChanged();
        }

        /// <summary>
        /// Recurses over Items, and each call first marks its own node collapsed, so the whole
        /// subtree ends up with Collapsed set to true. Items must be non-null at every level,
        /// because foreach over null throws.
        /// </summary>
        public void closed(MenuItem item)
        {
            item.Collapsed = true;
            foreach (var itemHijo in item.Items)
            {
                item.Collapsed = true;
                closed(itemHijo);
            }
        }

        public List<object> Sections { get; set; }

        /// <summary>
        /// Clears and refills Sections in root order and skips roots whose Visible is false. For
        /// example, roots A (two children), B (hidden) and C (Items null) give
        /// [ExpandableSection(A), Section(C)].
        /// </summary>
        protected void StructureChanged()
        {
            Sections.Clear();
            foreach (var rootItem in _structure)
            {
                if (rootItem.Visible == false) continue;

                // When Items is null, the lifted comparison null > 0 is false, so control falls to
                // the else branch, where the null test matches.
                if (rootItem.Items?.Count > 0)
                {
                    // The second ExpandableSection is built only to read the idMenu that
                    // AddSection logs. The first one is the object that is stored.
                    AddSection(new ExpandableSection(rootItem),new ExpandableSection(rootItem).item.idMenu);
                } else if (rootItem?.Items?.Count == 0 || rootItem?.Items == null)
                {
                    AddSection(new Section(rootItem), new Section(rootItem).item.idMenu);
                }
                
            }
            this.NotifyDataSetChanged();
        }
        
        
        /// <summary>
        /// Logs the id to the console and appends the section. Because add is always true, every
        /// section is appended, including repeated ids.
        /// </summary>
        public void AddSection(object section, string idMenu)
        {

            Console.WriteLine("Menus: " + idMenu);
            bool add = true;

            if (add)
            {
                Sections.Add(section);
            }
          
        }
        
        
        public override object this[int index]
        {
            get { return Sections[index]; }
        }

        public override int Count
        {
            get
            {
                var count = Sections.Count;
                
                return count;
            }
        }

        /// <summary>
        /// Tells ListView to expect two kinds of row layout, normal and expandable.
        /// </summary>
        public override int ViewTypeCount
        {
            get { return 2; } // normal and expandable
        }

        /// <summary>
        /// Ids are list positions, so they change whenever Sections is rebuilt.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Returning false makes ListView ask IsEnabled for each position instead of assuming that
        /// every row is enabled.
        /// </summary>
        public override bool AreAllItemsEnabled()
        {
            return false;
        }

        /// <summary>
        /// -1 is Android's ITEM_VIEW_TYPE_IGNORE value, so ListView keeps no recycled views for
        /// these rows. A row inflated for one layout is therefore never passed in for the other.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return -1;
        }

        /// <summary>
        /// Chooses the layout from the runtime type of the row object. Section gets the normal
        /// layout, ExpandableSection gets the layout with the nested list, and any other object
        /// returns null.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = Sections[position];
          
            var view = convertView;
            Android.Util.Log.Verbose("getview", position + ":type" + GetItemViewType(position));
            if (item is Section)
            {

                var section = ((Section) item);
                if (view == null)
                {
                    view = _inflater.Inflate(Resource.Layout.drawer_normal_section, parent, false);
                }

                var textView = view.FindViewById<TextView>(Resource.Id.titulo);
                var imageView = view.FindViewById<ImageView>(Resource.Id.icon);


                lblContador = view.FindViewById<TextView>(Resource.Id.lblContador);
                // An empty or null txt falls back to a fixed literal title.
                textView.Text =  string.IsNullOrEmpty(section.txt) ? "Promociones" : section.txt;

                string nombreImagen = section.item.Imagen;
                int imageResourceId = 0;
                if (section.item.Imagen != null)
                {
                    // Finds the drawable by reflection on Resource.Drawable after removing the
                    // ".jpg" and ".png" parts, so "home.png" looks up the field "home". A name
                    // with no matching field makes GetField return null, and the GetValue call
                    // then throws.
                    imageResourceId =(int)typeof(Resource.Drawable).GetField(section.item.Imagen.Replace(".jpg", "").Replace(".png", "")).GetValue(null);
                    imageView.SetImageResource(imageResourceId);
                }
              

                // Called for its side effect: for two specific ids it changes lblContador's view
                // Id.
                mostrarContador(section.item.idMenu);

                //Inicia estilos
                lblContador.Visibility = ViewStates.Gone;


                // A normal row is highlighted and marked Selected only when its id equals Selected
                // and no ExpandableSection is expanded. For example, if Selected equals this row's
                // id but some section is open, the row is drawn in the plain colour and its
                // Selected is set to false.
                if (section.item.idMenu == this.Selected)
                {
                    bool expanded = false;
                    foreach (var _section in Sections) 
                    {
                        if (_section is ExpandableSection)
                        {
                            ExpandableSection ex = (ExpandableSection)_section;
                            if (ex.Expanded)
                            {
                                expanded = true;
                            }

                        }
                    }

                    if (!expanded)
                    {
                        textView.SetTextColor(Color.ParseColor("#FFAF1920"));
                        imageView.SetColorFilter(Color.ParseColor("#FFAF1920"));

                        section.item.Selected = true;
                        
                    }
                    else
                    {
                        textView.SetTextColor(Color.ParseColor("#FF000000"));
                        imageView.SetColorFilter(Color.ParseColor("#FF000000"));
                        section.item.Selected = false;
                    }
                }
                else
                {
                    textView.SetTextColor(Color.ParseColor("#FF000000"));
                    imageView.SetColorFilter(Color.ParseColor("#FF000000"));

                    section.item.Selected = false;

                }
                



                return view;

            }
           
            if (item is ExpandableSection)
            {
                var section = (ExpandableSection) item;
                // Reuses the view passed in if there is one and otherwise inflates the expandable
                // layout without attaching it.
                view = view ?? _inflater.Inflate(Resource.Layout.drawer_expandable_section, parent, false);
                var textView = view.FindViewById<TextView>(Resource.Id.titulo);
                var imageView = view.FindViewById<ImageView>(Resource.Id.icon);

                textView.Text = section.txt;
                var context = imageView.Context;

                int imageResourceId = 0;
                if (section.item.Imagen != null)
                {
                    imageResourceId =
                        (int) typeof(Resource.Drawable).GetField(section.item.Imagen.Replace(".jpg", "").Replace(".png", "")).GetValue(null);
                    imageView.SetImageResource(imageResourceId);
                }

             
                // An expanded section is highlighted. A closed one also marks every child group
                // collapsed, so reopening it starts with all groups shut.
                if (section.Expanded)
                {
                    textView.SetTextColor(Color.ParseColor("#FFAF1920"));
                    section.item.Selected = true;
                }
                else
                {
                    textView.SetTextColor(Color.ParseColor("#FF000000"));

                    foreach (EstructuraItem ite in section.items)
                    {
                        ite.Collapsed = true;
                    }
                    section.item.Selected = false;
                }

                var listHost = view.FindViewById(Resource.Id.listhost);

                // Flips the section's Expanded flag. GetView reads that flag the next time it runs
                // to set the visibility of the nested list and the title colour.
                textView.Click += (sender, e) =>
                {
                    section.Expanded = !section.Expanded;

                };

                ExpandableListView list = view.FindViewById<ExpandableListView>(Resource.Id.listView);
                // Creates a new child adapter over the same section.items list each time the row
                // is bound, and hands it the drawer's Selected id so child highlighting matches
                // the drawer.
                ExpandableItemAdapter adapter = new ExpandableItemAdapter(_context, section.items);
                adapter.Selected = this.Selected;

                list.SetAdapter(adapter);

                // SetListViewHeight sizes the nested list to its full content, so the height must
                // be measured again each time a group opens.
                list.GroupExpand += (sender, e) =>
                {
                    SetListViewHeight(list);
                };

                // The height is measured again on collapse as well, so the row shrinks back.
                list.GroupCollapse += (sender, e) =>
                {
                    SetListViewHeight(list);
                };

                // Unwraps the clicked group from JavaObjectHandler. If that group is not marked
                // Selected, the child adapter's Selected id is cleared, so no child keeps the
                // highlight.
                list.GroupClick += (sender, e) =>
                {
                    JavaObjectHandler itemm = adapter.GetGroup(e.GroupPosition) as JavaObjectHandler;

                    if (item != null)
                    {
                        if ((itemm.Instance is EstructuraItem))
                        {
                            EstructuraItem eitem = (EstructuraItem)itemm.Instance;

                            
                            if(eitem.Selected == false)
                            {
                                adapter.Selected = null;
                            }
                        }
                    }

                };
                // Runs the tapped child's ItemPressed action and marks it Selected. Setting
                // Handled to true tells the list the click has been dealt with.
                list.ChildClick += (sender, e) =>
                {
                    JavaObjectHandler itemm = adapter.GetChild(e.GroupPosition, e.ChildPosition) as JavaObjectHandler;
                    if (item != null)
                    {
                        if ((itemm.Instance is EstructuraItem))
                        {
                            EstructuraItem eitem = (EstructuraItem)itemm.Instance;

                            eitem.ItemPressed();
                            eitem.Selected = true;

                        }
                    }

                    e.Handled = true;
                };
                // Reopens the groups whose Collapsed is false. Positions line up because the
                // adapter was built over this same section.items list.
                int index = 0;

                foreach (EstructuraItem ite in section.items)
                {
                    if (ite.Collapsed == false)
                    {
                        list.ExpandGroup(index);
                    }
                    index++;
                }

                // Keeps at most one group open. Every group is first marked collapsed and the
                // others are closed, then the clicked group is toggled and its Collapsed flag set
                // to match. For example, with group 1 open and group 2 clicked, groups 0 and 1
                // close and group 2 opens. The clicked group is opened or closed here by hand
                // because Handled is set to true.
                list.GroupClick += (sender, e) =>
                {
                    int gpPos = 0;
                    

                    //Si se cierra un grupo(si esta abierto) los demas se cerraran

                    foreach (EstructuraItem ite in section.items)
                    {
                        ite.Collapsed = true;
                        if (gpPos != e.GroupPosition)
                        {
                            list.CollapseGroup(gpPos);
                            TerminalUtilerias.entradoExpandible = false;
                        }
                        gpPos++;
                    }

                    if (list.IsGroupExpanded(e.GroupPosition))
                    {
                        list.CollapseGroup(e.GroupPosition);
                        section.items[e.GroupPosition].Collapsed = true;
                        TerminalUtilerias.entradoExpandible = false;
                    }
                    else
                    {
                        list.ExpandGroup(e.GroupPosition);
                        section.items[e.GroupPosition].Collapsed = false;

                        TerminalUtilerias.entradoExpandible = true;
                    }
                  


                    // Whichever way the toggle went, entradoExpandible ends up true because it is
                    // set again after the toggle.
                    JavaObjectHandler itemm = adapter.GetGroup(e.GroupPosition) as JavaObjectHandler;
                    
                    TerminalUtilerias.entradoExpandible = true;

                    if (item != null)
                    {
                        if ((itemm.Instance is EstructuraItem) )
                        {
                            EstructuraItem eitem = (EstructuraItem)itemm.Instance;

                            // Only a group with no child items of its own runs ItemPressed on a
                            // click. Groups that have children just open or close.
                            if (eitem?.Items == null || eitem?.Items?.Count==0 )
                            { 

                                eitem.ItemPressed();
                            }
                        }
                    }
                    e.Handled = true;
                };

                // When this section raises DisplayList, every other ExpandableSection is set to
                // not expanded and the drawer is rebound, so only one section stays open.
                section.DisplayList += (object sender, EventArgs e) =>
                {
                    foreach (var other in Sections)
                    {
                        if (other is ExpandableSection&& other != item)
                        {
                            ExpandableSection otherSection = other as ExpandableSection;
                            otherSection.SetExpanded(false);
                        }
                    }
                    NotifyDataSetChanged();
                 
                };

                // Both the host container and the list are shown or hidden together, and the
                // height is measured again in both cases.
                if (section.Expanded)
                {
                    listHost.Visibility = ViewStates.Visible;
                    list.Visibility = ViewStates.Visible;
                    SetListViewHeight(list);
                }
                else
                {
                    listHost.Visibility = ViewStates.Gone;
                    list.Visibility = ViewStates.Gone;
                    SetListViewHeight(list);

                }


                return view;
            }

            return null;
        }

        /// <summary>
        /// For the two matched ids it gives lblContador that menu's counter resource Id and returns
        /// true. Any other id leaves lblContador unchanged and returns false. lblContador must
        /// already be assigned before this runs.
        /// </summary>
        bool mostrarContador(string idMenu)
        {
            bool mostrarContador = false;
            switch (idMenu)
            {
                case "bolsacprasbolsacpras":
                    mostrarContador = true;
                    lblContador.Id = Resource.Id.lblContadorCarrito;
                    break;

                case "listadeseoslistadeseos":
                    mostrarContador = true;
                    lblContador.Id = Resource.Id.lblContadorListaDeseos;
                    break;
            }

            return mostrarContador;
        }

        /// <summary>
        /// Sizes the list so it shows every row without scrolling. Each group is measured, plus
        /// each child of an expanded group, and one divider is added per gap. For example, 3 groups
        /// with one expanded that has 2 children, every row 40 px and divider 2 px, give 5 rows and
        /// 200 + 2 × 4 = 208.
        /// </summary>
        public void SetListViewHeight(ExpandableListView listView)
        {
            int totalItemsCount = 0;
            IExpandableListAdapter adapter = listView.ExpandableListAdapter;
            if (listView == null || adapter == null)
            {
                return;
            }

            int totalHeight = 0;
            // Width is capped at the list's current width. A height spec of 0 is UNSPECIFIED mode,
            // so each row takes its natural height.
            int desiredWidth = View.MeasureSpec.MakeMeasureSpec(listView.Width, MeasureSpecMode.AtMost);
            for (int i = 0; i < adapter.GroupCount; i++)
            {
                bool groupExpanded = listView.IsGroupExpanded(i);
                // GetGroupView and GetChildView write Selected and Collapsed flags as they bind,
                // so measuring also refreshes those flags.
                View groupItem = adapter.GetGroupView(i, groupExpanded, null, listView);
                groupItem.Measure(desiredWidth, 0);
              
                totalHeight += groupItem.MeasuredHeight;
                if (groupExpanded)
                {
                    for (int j = 0; j < adapter.GetChildrenCount(i); j++)
                    {
                        bool isLastChild = j == adapter.GetChildrenCount(i) - 1;
                        View childItem = adapter.GetChildView(i, j, isLastChild, null, listView);

                        childItem.Measure(desiredWidth, 0);
                        totalHeight += childItem.MeasuredHeight;

                        totalItemsCount++;
                    }
                }
                totalItemsCount++;
            }

            var layoutParams = listView.LayoutParameters;
            layoutParams.Height = totalHeight
                  + (listView.DividerHeight * (totalItemsCount - 1));

            listView.LayoutParameters = layoutParams;
            listView.RequestLayout();

        }

        /// <summary>
        /// Adapter APIs on the Java side need a Java.Lang.Object, so each call returns a new
        /// wrapper around the row object.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return new JavaObjectHandler(Sections[position]);
        }
    }

    /// <summary>
    /// Groups are the entries of DataList and children are each entry's Items. A group's colour
    /// follows its Collapsed flag, and a child's colour follows the Selected id.
    /// </summary>
    public class ExpandableItemAdapter : BaseExpandableListAdapter
    {


        private readonly Context Context;
        private LayoutInflater inflater;
        private string _selected_item;
      
        public ExpandableItemAdapter (Context newContext,List<EstructuraItem> list)
        {
            Context = newContext;
            inflater = LayoutInflater.From(Context);
            DataList = list;
        }

        public ExpandableItemAdapter()
        {
        }

        /// <summary>
        /// Unlike the drawer adapter, the setter does not trigger a redraw. The value is read only
        /// the next time children are bound.
        /// </summary>
        public string Selected
        {
            get { return _selected_item; }
            set
            {
                this._selected_item = value;
            }
        }

        public override int GroupCount
        {
            get { return DataList.Count; }
        }

        /// <summary>
        /// Claims stable ids while the ids used are plain positions, so they stay the same only
        /// while DataList is not reordered.
        /// </summary>
        public override bool HasStableIds
        {
            get { return true; }
        }

        protected List<EstructuraItem> DataList { get; set; }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new JavaObjectHandler(DataList[groupPosition].Items[childPosition]);
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // A group whose Items is null reports zero children.
            return DataList [groupPosition]?.Items?.Count ?? 0;
        }

        /// <summary>
        /// Children are inflated with no parent and titled through
        /// UtileriasDeTexto.ObtenerTituloIdioma.
        /// </summary>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {

            
            View view = convertView;
            if (view == null)
            {

                view = inflater.Inflate(Resource.Layout.drawer_child_item, null);
            }
            var item = DataList[groupPosition].Items[childPosition];

            string tituloItem = UtileriasDeTexto.ObtenerTituloIdioma(item.Titulo);
            var textView = view.FindViewById<TextView>(Resource.Id.titulo);
            textView.Text = tituloItem;
          

            // A child is highlighted and marked Selected only when its id equals Selected and its
            // parent group is open. The matching child's Parent must be non-null.
            if (item.idMenu == this.Selected)
            {
                if (item.Parent.Collapsed == false)
                {
                    textView.SetTextColor(Color.ParseColor("#FFAF1920"));

                    
                    item.Selected = true;
                }
                else
                {
                    textView.SetTextColor(Color.ParseColor("#FF000000"));
                    item.Selected = false;
                }
            }
            else
            {
                textView.SetTextColor(Color.ParseColor("#FF000000"));
                item.Selected = false;
            }

            return view;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectHandler(DataList[groupPosition]);
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        /// <summary>
        /// Groups are highlighted for being open, not for matching Selected. Binding an open group
        /// marks it Selected.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
           
            View view = convertView;
            if (view == null)
            {

                view = inflater.Inflate(Resource.Layout.drawer_content, null);
            }


            TextView text = view.FindViewById<TextView>(Resource.Id.listContent);

            EstructuraItem groupItem = DataList[groupPosition];

            text.Text = UtileriasDeTexto.ObtenerTituloIdioma(groupItem.Titulo);



            if (groupItem.Collapsed == false )
            {
                text.SetTextColor(Color.ParseColor("#FFAF1920"));

                

                groupItem.Selected = true;
            }
            else
            {
                text.SetTextColor(Color.ParseColor("#FF000000"));

                groupItem.Selected = false;

                // Closing a group also marks each of its own child items collapsed, so nested
                // levels do not stay open underneath it.
                if (groupItem?.Items != null)
                {
                    foreach (EstructuraItem ite in groupItem.Items)
                    {
                        ite.Collapsed = true;
                    }
                }
            }

            return view;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
    }

    /// <summary>
    /// Carries any managed object through APIs typed as Java.Lang.Object. Callers get it back
    /// through Instance and check its type before casting.
    /// </summary>
    public class JavaObjectHandler : Java.Lang.Object
    {
        private object _instance;
        public JavaObjectHandler() : base() { }
        public JavaObjectHandler(object instance)
        {
            this._instance = instance;
        }
        public object Instance { get { return this._instance; } }
    }


    /// <summary>
    /// Each event fills only the fields that apply: DrawerView for open and close, NewState for
    /// state changes.
    /// </summary>
    public class ActionBarDrawerEventArgs : EventArgs
    {
        public View DrawerView { get; set; }
        public float SlideOffset { get; set; }
        public int NewState { get; set; }
    }

    public class MyActionBarDrawerToggle : ActionBarDrawerToggle
    {
        FrameLayout frame;
        /// <summary>
        /// The offset applied by the previous animation, used only on the pre-API 11 path so each
        /// new animation starts where the last one ended.
        /// </summary>
        float lastTranslate = 0.0f;
        View listView;
        public MyActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, View listView, FrameLayout frame, int drawerImageRes, int openDrawerContentDescRes, int closeDrawerContentDescRes)
         : base(activity, drawerLayout, drawerImageRes, openDrawerContentDescRes, closeDrawerContentDescRes)
        {
            this.listView = listView;
            this.frame = frame;
        }

        /// <summary>
        /// Each event is raised before the base toggle handles the callback, and only when at least
        /// one handler is attached.
        /// </summary>
        public event ActionBarDrawerChangedEventHandler DrawerClosed;
        public event ActionBarDrawerChangedEventHandler DrawerOpened;
        public event ActionBarDrawerChangedEventHandler DrawerStateChanged;

        public override void OnDrawerClosed(View drawerView)
        {
            if (DrawerClosed != null)
                DrawerClosed(this, new ActionBarDrawerEventArgs { DrawerView = drawerView });

            base.OnDrawerClosed(drawerView);
        }

        public override void OnDrawerOpened(View drawerView)
        {
            if (DrawerOpened != null)
                DrawerOpened(this, new ActionBarDrawerEventArgs { DrawerView = drawerView });

            base.OnDrawerOpened(drawerView);
        }


        
        /// <summary>
        /// Moves the content frame along with the drawer by the list's width times slideOffset. For
        /// example, a 300 px list at offset 0.5 gives 150 px.
        /// </summary>
        public override void OnDrawerSlide(View drawerView, float slideOffset)
        {
            var moveFactor = (listView.Width * slideOffset);

            if ((int)Build.VERSION.SdkInt >= 11)
            {
                // From API level 11 the translation can be set directly on the view.
                frame.TranslationX = moveFactor;
            }
            else
            {
                // instantiate a translate animation for the specified duration using the passed slideOffset
                TranslateAnimation anim = new TranslateAnimation(lastTranslate, moveFactor, 0.0f, 0.0f);
                // Zero duration together with FillAfter places the frame at the new offset at once
                // and leaves it there.
                anim.Duration = 0;
                anim.FillAfter = true;

                //set the animation to the main container layout - this will make the main layout
                //animate in sync with the drawer
                frame.StartAnimation(anim);

                lastTranslate = moveFactor;
            }

            base.OnDrawerSlide(drawerView, slideOffset);
        }

        /// <summary>
        /// Passes the raw drawer state integer to subscribers, then lets the base class update
        /// itself.
        /// </summary>
        public override void OnDrawerStateChanged(int newState)
        {
            if (DrawerStateChanged != null)
                DrawerStateChanged(this, new ActionBarDrawerEventArgs { NewState = newState });

            base.OnDrawerStateChanged(newState);
        }
    }



    /// <summary>
    /// A dialog that lists the client's branches. A row tap records the choice and Accept closes
    /// the dialog only once something has been chosen.
    /// </summary>
    public class DialogSelectUDN : AndroidX.Fragment.App.DialogFragment
    {
        ListView _listView;
        AdapterListUdn _adapter;
        View rootView;
        /// <summary>
        /// Static, so it is shared across all instances. It holds the outcome of the most recent
        /// accept or cancel for anyone reading it after the dialog closes.
        /// </summary>
        public static bool cancelado;

        List<ClaveClientePorUDNDto> listaUdnCliente;

        ClaveClientePorUDNDto _currentUDN;

        public DialogSelectUDN()
        {
            listaUdnCliente = new List<ClaveClientePorUDNDto>();
        }
      
        /// <summary>
        /// ToList copies the list but not the DTOs, so the Seleccionado flags set here show on the
        /// caller's objects.
        /// </summary>
        public DialogSelectUDN(List<ClaveClientePorUDNDto> udns)
        {
            listaUdnCliente = udns.ToList();
        }


        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {

            // The window's title feature must be requested before the content is inflated.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.SetCanceledOnTouchOutside(true);

            rootView = inflater.Inflate(Resource.Layout.fragment_confirmar_udn, container, true);

            StyleButtons();

            var aceptar = rootView.FindViewById<TextView>(Resource.Id.aceptarTextView);
            // The button is disabled at once to block repeat taps. Without a selection, an alert
            // is shown and the button is enabled again when the alert is confirmed. With a
            // selection, cancelado is set to false and the dialog is dismissed, which raises
            // Dismissed.
            aceptar.Click += (sender, e) =>
            {
                aceptar.Enabled = false;

                if (_currentUDN == null)
                {

                    var alert = new Android.App.AlertDialog.Builder(Activity);
                    var dialog = alert.Create();
                    dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

                    dialog.SetMessage(Resources.GetString(Resource.String.dialog_Selecciona_una_udn));

                    dialog.SetCanceledOnTouchOutside(false);
                    dialog.SetButton(Resources.GetString(Resource.String.dialog_aceptar), (s, ev) =>
                    {
                       
                        dialog.Dismiss();
                        aceptar.Enabled = true;
                        return;
                    });
                    dialog.Show();

                    return;
                }
                else
                {
                    cancelado = false;
                    Dismiss();
                    

                }
            };
            aceptar.Touch += (sender, e) =>
            {
                ViewsUtils.TextViewTint(sender, e, firstSelected: false, secondSelected: false, colorString: "#FF474747", colorSelectedString: "#af1920");
            };

            var cancelar = rootView.FindViewById<TextView>(Resource.Id.cancelarTextView);
            // Cancelling also closes through OnDismiss, so Dismissed is still raised with whatever
            // row was last tapped. cancelado is what tells this outcome apart.
            cancelar.Click += (sender, e) =>
            {
                Dismiss();

                cancelado = true;
            };
            cancelar.Touch += (sender, e) =>
            {
                ViewsUtils.TextViewTint(sender, e, firstSelected: false, secondSelected: false, colorString: "#FF474747", colorSelectedString: "#af1920");
            };

            InitViews();

           return rootView;
        }
        /// <summary>
        /// The adapter is built over listaUdnCliente itself, so the Seleccionado changes made in
        /// the click handler show up in the adapter's rows.
        /// </summary>
        protected void InitViews()
        {

            var activity = Activity as CatalogoActivity;
            if(activity != null)
                activity.SetProgressVisibility(ViewStates.Visible);

            if (activity != null)
                activity.SetProgressVisibility(ViewStates.Gone);
            _listView = rootView.FindViewById<ListView>(Resource.Id.myListView);
           
          
            _adapter = new AdapterListUdn(Activity, listaUdnCliente);

            // Saves the tapped branch's latitude and longitude as strings in the default shared
            // preferences. Apply writes them in the background. Then every Seleccionado flag is
            // cleared, the tapped one is set, and the list is rebound to move the shading.
            _listView.ItemClick += (sender, e) =>
            {

                ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(this.Activity);

                ISharedPreferencesEditor editor = preferences.Edit();

                var latitud = _adapter[e.Position].Latitud.ToString();
                var longitud = _adapter[e.Position].Longitud.ToString();

                editor.PutString("latitudSucursalCliente", latitud);
                editor.PutString("longitudSucursalCliente", longitud);

                editor.Apply();
                
                listaUdnCliente.ForEach(y => y.Seleccionado = false);
                _currentUDN = _adapter[e.Position];
                _currentUDN.Seleccionado = true;
                _adapter.NotifyDataSetChanged();
            };
            _listView.Adapter = _adapter;
        }

		/// <summary>
		/// Makes the dialog window fill the screen with a transparent background and turns off the
		/// dimming behind it.
		/// </summary>
		public override void OnResume()
		{
			Dialog.Window.SetLayout(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.MatchParent);
			Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            SetStyle(StyleNoFrame, Android.Resource.Style.Theme);
            var param = Dialog.Window.Attributes;
            param.Flags &= ~WindowManagerFlags.DimBehind;
            param.DimAmount = 0;
            Dialog.Window.Attributes = param;
            base.OnResume();
        }

		void StyleButtons()
        {
        }

        public event EventHandler<DismissArgs> Dismissed;

        public class DismissArgs : EventArgs
        {
            public ClaveClientePorUDNDto SelectedUDN;
        }

        /// <summary>
        /// Raises Dismissed with the last tapped branch, or null if none was tapped, before the
        /// base class finishes dismissing.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            if (Dismissed != null)
            {
                Dismissed(this, new DismissArgs { SelectedUDN = _currentUDN});
            }

            base.OnDismiss(dialog);
        }

        /// <summary>
        /// Binds each ClaveClientePorUDNDto to a row showing its NombreUDN and ClaveCliente, and
        /// caches the row's views in a ViewHolder stored in the view's Tag.
        /// </summary>
        public class AdapterListUdn : BaseAdapter<ClaveClientePorUDNDto>
        {
            readonly LayoutInflater _inflater;
            /// <summary>
            /// Overwritten every time a row is bound, so latitud and longitud hold the coordinates
            /// of the last row drawn, not those of the selected one.
            /// </summary>
            public string latitud;
            public string longitud;


            List<ClaveClientePorUDNDto> listaUdns;
            public AdapterListUdn(Context context, List<ClaveClientePorUDNDto> udns)
            {
                listaUdns = udns;
                _inflater = LayoutInflater.From(context);
            }

            public AdapterListUdn () { }

            public override int Count
            {
                get
                {
                    return listaUdns.Count;
                }
            }

            public override ClaveClientePorUDNDto this[int index]
            {
                get
                {
                    return listaUdns[index];
                }
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            /// <summary>
            /// Inflates a row and creates its holder only when no view is passed in. Otherwise it
            /// reads the holder back from the Tag.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                ViewHolder holder;
                var view = convertView;
                if (view == null)
                {
                    view = _inflater.Inflate(Resource.Layout.adapter_udn_item, parent, false);



                    holder = new ViewHolder();
                    holder.UDN = view.FindViewById<TextView>(Resource.Id.tcNumero);
                    holder.ClaveCliente = view.FindViewById<TextView>(Resource.Id.descripcion);
                    view.Tag = holder;
                }

                else
                {
                    holder = (ViewHolder)view.Tag;
                }



                var item = listaUdns[position];

                latitud = item.Latitud.ToString();
                longitud = item.Longitud.ToString();

                holder.UDN.Text = item.NombreUDN;
                holder.ClaveCliente.Text = item.ClaveCliente;

                // The selected branch gets the shaded background and every other row the plain
                // one. Every row is set explicitly so a reused view does not keep an old shade.
                if(item.Seleccionado == true)
                {
                    view.SetBackgroundColor(Color.ParseColor("#FFD9D9D9"));
                }
                else
                {
                    view.SetBackgroundColor(Color.ParseColor("#FFFFFFFF"));
                }

              

                return view;
            }

            /// <summary>
            /// Extends Java.Lang.Object because View.Tag accepts only Java objects.
            /// </summary>
            class ViewHolder : Java.Lang.Object
            {
                public TextView UDN;
                public TextView ClaveCliente;
            }
        }

    }
}
