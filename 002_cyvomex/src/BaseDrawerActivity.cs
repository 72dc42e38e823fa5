/*
 * Runs a portrait activity that hosts a toolbar and a side drawer whose ListView menu is built
 * from AdministradorComun's menu structure. Traverse wires each menu item's Pressed event to
 * HandlePressedEvent, which marks the selection, notifies Listener and closes the drawer. The
 * static categoria, subcategoria, subsubcategoria and ninguna fields carry the selected menu path
 * across activity instances. guardaridioma or _OnSaveInstanceState fill them, and the next
 * InitDrawerListView reads them back. Fragment back stack changes switch the toolbar between the
 * drawer toggle and an up arrow that pops fragments.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Gms.Analytics;
using Android.Gms.Analytics.HitBuilders;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Telephony;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorvaTor.Core.Datos;
using NorvaTor.Core.Manejadores;
using NorvaTor.Core.Negocio;
using NorvaTor.Core.Negocio.Enumerados;
using NorvaTor.Core.Utilerias;
using CyvoMex;
using CyvoMex.Seccion_Configuracion;
using CyvoMex.Seccion_Consultas;
using CyvoMex.Seccion_Login;
using CyvoMex.Utilities;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Google.Android.Material.Navigation;

namespace CyvoMex
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class BaseDrawerActivity : AppCompatActivity, AndroidX.Fragment.App.FragmentManager.IOnBackStackChangedListener, View.IOnClickListener, IMenuItemOnMenuItemClickListener
    {
        /// <summary>
        /// Implemented by whatever is assigned to Listener; HandlePressedEvent calls
        /// MenuItemPressed first and only then schedules the drawer to close.
        /// </summary>
        public interface IZalvazoNavigationListener
        {
            void MenuItemPressed(EstructuraItem item);
        }

        private FrameLayout frame;
        private ExtendedDrawerLayout m_Drawer;
        private string m_DrawerTitle;
        public ActionBarDrawerToggle m_DrawerToggle;
        private string m_Title;
        /// <summary>
        /// When set, SetActionBarTitle writes titles here instead of into toolbar.Title.
        /// </summary>
        public AutoResizeTextView TitleTextView;
        /// <summary>
        /// Set to true when a save finds no selected top-level entry, so the next
        /// InitDrawerListView skips the default "inicio" selection once and resets this flag.
        /// </summary>
        public static bool ninguna;
        /// <summary>
        /// Holds either a Section or an ExpandableSection (hence object). It is static so the
        /// selection outlives the activity instance that recorded it.
        /// </summary>
        public static object categoria = null;
        public static EstructuraItem subcategoria = null;
        public static EstructuraItem subsubcategoria = null;
        public ProgressBar progress;
        public AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout;
        public NavigationView navigation;
        public AndroidX.AppCompat.Widget.Toolbar toolbar;
        public AndroidX.AppCompat.App.ActionBar actionBar;

        /// <summary>
        /// Receives menu presses; while it is null, HandlePressedEvent neither forwards the press
        /// nor closes the drawer.
        /// </summary>
        public IZalvazoNavigationListener Listener;

        public DrawerMenuAdapter MenuAdapter;
        public ListView DrawerList;

        public Action RetrocederWebView;
        protected string _lastItem;

        private bool mToolBarNavigationListenerIsRegistered;

        public BaseDrawerActivity()
        {
        }

        /// <summary>
        /// Forwards the new configuration so the drawer toggle can update its indicator;
        /// m_DrawerToggle exists only after OnCreate(Bundle, Activity) has run.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            m_DrawerToggle.OnConfigurationChanged(newConfig);
        }

        /// <summary>
        /// Replaced inside InitDrawerListView by AdministradorComun.Instance.MenuLateralZalvazo
        /// before it is used.
        /// </summary>
        private DocumentoMenuLateral menuStructure = new DocumentoMenuLateral();
        public bool ShowSession = true;

        /// <summary>
        /// An overload rather than an override of Activity.OnCreate, so it runs only when called.
        /// Views are looked up first, then the toolbar becomes the action bar and the menu adapter
        /// is built. The toggle is created last, and the back stack state is applied once.
        /// </summary>
        public void OnCreate(Bundle bundle, Activity activity = null)
        {
            base.OnCreate(bundle);
            //TEniendo elementos fijos en el drawer
            SetContentView(Resource.Layout.activity_index);
            drawerLayout = FindViewById<AndroidX.DrawerLayout.Widget.DrawerLayout>(Resource.Id.drawer_layout);
            navigation = FindViewById<NavigationView>(Resource.Id.navigation);
            progress = FindViewById<ProgressBar>(Resource.Id.progress);
            frame = FindViewById<FrameLayout>(Resource.Id.frame);
            DrawerList = FindViewById<ListView>(Resource.Id.list_slidermenu);

            progress.Visibility = ViewStates.Gone;

            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetLogo(Resource.Drawable.logoandbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            InitDrawerListView();

                DrawerList.ChoiceMode = Android.Widget.ChoiceMode.Single;
                // Adapter rows are JavaObjectHandler wrappers around Section or ExpandableSection.
                // A Section passes the press to its EstructuraItem, whose Pressed event Traverse
                // wired to HandlePressedEvent. An ExpandableSection flips its open state. Rows of
                // any other type are ignored.
                DrawerList.ItemClick += (sender, e) =>
                {
                    var item = MenuAdapter.GetItem(e.Position) as JavaObjectHandler;
                    if (item != null)
                    {
                        ViewsUtils.HideKeyboard(this);
                        if (item.Instance is Section)
                        {
                            var nullable = item.Instance as Section;
                            nullable.item.ItemPressed();
                            return;
                        }
                        if (item.Instance is ExpandableSection)
                        {
                            var nullable = item.Instance as ExpandableSection;
                            if (nullable != null)
                            {
                                // Set through the property rather than SetExpanded so that
                                // DisplayList fires and the list redraws its children.
                                nullable.Expanded = !nullable.Expanded;
                                MostrarBadged("bolsa");
                                MostrarBadged("deseos");                                
                            }
                        }
                    }
                };

            // Links the drawer to the toolbar's navigation icon; the two string ids are the open
            // and close descriptions.
            m_DrawerToggle = new ActionBarDrawerToggle(this, drawerLayout, toolbar, Resource.String.openDrawerTitle,
                    Resource.String.close_drawer);
            drawerLayout.AddDrawerListener(m_DrawerToggle);
            toolbar.Title = "";
            // Called directly because the listener registered on the next line fires only on later
            // changes, so the initial lock mode and indicator would otherwise stay unset.
            this.OnBackStackChanged();
            SupportFragmentManager.AddOnBackStackChangedListener(this);
            // Aligns the hamburger or arrow icon with the drawer's current open or closed state.
            m_DrawerToggle.SyncState();

        }



        #region region metodos publicos
        /// <summary>
        /// Returns false so no up navigation happens here; Home presses go through
        /// OnOptionsItemSelected.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            return false;
        }

        /// <summary>
        /// With the drawer indicator on (empty back stack), Home toggles the drawer. With it off
        /// (non-empty back stack, see OnBackStackChanged), Home pops the top fragment. Every item,
        /// Home or not, is reported as handled.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                if (this.m_DrawerToggle.DrawerIndicatorEnabled)
                {
                    if (item.ItemId == Android.Resource.Id.Home)
                    {
                        if (drawerLayout.IsDrawerOpen((int)GravityFlags.Start))
                        {
                            this.drawerLayout.CloseDrawer((int)GravityFlags.Start);
                            MostrarBadged("bolsa");
                            MostrarBadged("deseos");
                        }
                        else
                        {
                            // The drawer is not opened while the user is in the affiliation
                            // process; closing is still allowed.
                            if (AdministradorUsuarios.Instance.EsProcesoAfiliacion == false)
                            {
                                drawerLayout.OpenDrawer((int)GravityFlags.Start);
                                MostrarBadged("bolsa");
                                MostrarBadged("deseos");
                            }
                        }
                    }
                }
                else
                {
                    // Popping fires OnBackStackChanged, which turns the hamburger back on once the
                    // stack is empty.
                    this.SupportFragmentManager.PopBackStackImmediate();
                }
            }

            return true;
        }

        public void MostrarBadged(string tipo)
        {
        }

        /// <summary>
        /// Falls back to the toolbar title when no custom TitleTextView has been assigned.
        /// </summary>
        public void SetActionBarTitle(string txt)
        {
            if (TitleTextView != null)
            {
                TitleTextView.Text = txt;
            }
            else
            {
                toolbar.Title = txt;
            }
        }

        /// <summary>
        /// Same as the string version, but the text comes from a string resource id;
        /// Resources.GetString throws for an id it cannot find.
        /// </summary>
        public void SetActionBarTitle(int id)
        {
            if (TitleTextView != null)
            {
                TitleTextView.Text = Resources.GetString(id);
            }
            else
            {
                toolbar.Title = Resources.GetString(id);
            }
        }

        /// <summary>
        /// Copies the activity's current Title into both m_Title and m_DrawerTitle after hiding the
        /// soft keyboard.
        /// </summary>
        public void SetUpDrawer()
        {
            ViewsUtils.HideKeyboard(this);
            m_Title = m_DrawerTitle = Title;
        }

        /// <summary>
        /// Builds the menu list, wires it via Traverse, wraps it in a new DrawerMenuAdapter, and
        /// then restores the selection recorded in the statics. With no categoria, "inicio" is
        /// selected unless ninguna asks to skip it. A Section selects its idMenu. An
        /// ExpandableSection reopens the matching section and, if recorded, its child and
        /// grandchild.
        /// </summary>
        public void InitDrawerListView()
        {
            try
            {
                menuStructure = NorvaTor.Core.Negocio.AdministradorComun.Instance.MenuLateralZalvazo;

                // Converts the structure into the flat list of EstructuraItem that the adapter
                // shows.
                var menuList = NorvaTor.Core.Negocio.AdministradorComun.Instance.DibujarMenu(menuStructure);

                // Must run before the adapter is used, so each item has its Nivel, its Parent and
                // the HandlePressedEvent subscription.
                Traverse(menuList);
                MenuAdapter = new DrawerMenuAdapter(this);
                MenuAdapter.Structure = menuList;

                if (categoria == null)
                {
                    if (ninguna == false)
                    {
                        MenuAdapter.Selected = "inicio";
                    }
                    else
                    {
                        ninguna = false;
                    }
                }
                else
                {
                    // Only the ExpandableSection branch clears the statics at the end. After a
                    // Section restore, categoria stays set, so the same selection is applied again
                    // on the next call.
                    if (categoria is Section)
                    {
                        MenuAdapter.Selected = (categoria as Section).item.idMenu;
                    }
                    else if (categoria is ExpandableSection)
                    {
                        // With no child recorded, the matching section is just expanded and
                        // nothing is marked selected.
                        if (subcategoria == null && subsubcategoria == null)
                        {
                            foreach (var item in MenuAdapter.Sections)
                            {
                                if (item is ExpandableSection)
                                {
                                    // Sections are matched by idMenu, so the match does not depend
                                    // on categoria being the same object as the new adapter's
                                    // section.
                                    if ((item as ExpandableSection).item.idMenu.Equals((categoria as ExpandableSection).item.idMenu))
                                    {
                                        (item as ExpandableSection).Expanded = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (subcategoria != null)
                            {
                                foreach (var item in MenuAdapter.Sections)
                                {
                                    if (item is ExpandableSection)
                                    {
                                        if ((item as ExpandableSection).item.idMenu.Equals((categoria as ExpandableSection).item.idMenu))
                                        {
                                            (item as ExpandableSection).Expanded = true;

                                            foreach (var item2 in (item as ExpandableSection).items)
                                            {
                                                if (item2.idMenu.Equals(subcategoria.idMenu))
                                                {
                                                    item2.Collapsed = false;

                                                    if (subsubcategoria != null)
                                                    {
                                                        foreach (var item3 in item2.Items)
                                                        {
                                                            // A selection is set only when a grandchild matches.
                                                            // A recorded child without a grandchild is merely
                                                            // uncollapsed.
                                                            if (item3.idMenu.Equals(subsubcategoria.idMenu))
                                                            {
                                                                item2.Collapsed = false;
                                                                MenuAdapter.Selected = item3.idMenu;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Cleared so that a later InitDrawerListView falls back to the default
                        // instead of reapplying this path.
                        ninguna = false;
                        categoria = null;
                        subcategoria = null;
                        subsubcategoria = null;
                    }

                }

                DrawerList.Adapter = MenuAdapter;

                // Removes the ListView's dividers completely.
                DrawerList.Divider = null;
                DrawerList.DividerHeight = 0;


            }
            catch (Exception ex)
            {
                Android.Util.Log.Verbose("EX:", ex.Message);
            }
        }

        /// <summary>
        /// Records the selected section, and within an expandable section its selected child and
        /// grandchild, in the statics for the next InitDrawerListView. Later matches overwrite
        /// earlier ones. The statics are not cleared first, so an earlier value survives when
        /// nothing is selected now.
        /// </summary>
        public void guardaridioma()
        {
            foreach (var item in MenuAdapter.Sections)
            {
                if (item is Section)
                {
                    if ((item as Section).item.Selected)
                    {
                        categoria = (item as Section);
                    }
                }
                else if (item is ExpandableSection)
                {
                    if ((item as ExpandableSection).item.Selected)
                    {
                        categoria = (item as ExpandableSection);
                        foreach (var item2 in (item as ExpandableSection).items)
                        {
                            if (item2.Selected)
                            {
                                subcategoria = item2;
                                foreach (var item3 in item2.Items)
                                {
                                    if (item3.Selected)
                                    {
                                        subsubcategoria = item3;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (categoria == null)
            {
                ninguna = true;
            }
        }

        /// <summary>
        /// Performs the base save and then the same selection capture as guardaridioma. It is not
        /// an override, so it runs only when a subclass calls it, and MenuAdapter must already
        /// exist.
        /// </summary>
        protected void _OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            foreach (var item in MenuAdapter.Sections)
            {
                if (item is Section)
                {
                    if ((item as Section).item.Selected)
                    {
                        categoria = (item as Section);
                    }
                }
                else if (item is ExpandableSection)
                {
                    if ((item as ExpandableSection).item.Selected)
                    {
                        categoria = (item as ExpandableSection);
                        foreach (var item2 in (item as ExpandableSection).items)
                        {
                            if (item2.Selected)
                            {
                                subcategoria = item2;
                                foreach (var item3 in item2.Items)
                                {
                                    if (item3.Selected)
                                    {
                                        subsubcategoria = item3;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (categoria == null)
            {
                ninguna = true;
            }
        }


        /// <summary>
        /// Recursively copies the tree, depth first, with children copied before their parent is
        /// filtered. Users who are not EsEstrella lose items whose ItemId is "cargo_cancel",
        /// "cpras_mensuales" or "saldo_favor", at any depth. A null list yields an empty list. The
        /// copies do not carry Parent or Nivel.
        /// </summary>
        private List<EstructuraItem> GetMenuItems(List<EstructuraItem> items, int level = 0)
        {
            var result = new List<EstructuraItem>();
            if (items != null)
            {

                foreach (var item in items)
                {
                    var menuNiv = new EstructuraItem
                    {
                        Titulo = item.Titulo,
                        Collapsed = item.Collapsed,
                        TipoAutenticacion = item.TipoAutenticacion,
                        Seccion = item.Seccion,
                        ItemId = item.ItemId,
                        Items = GetMenuItems(item.Items, level + 1)
                    };
                    if (AdministradorUsuarios.Instance.EsEstrella == false)
                    {
                        if (item.ItemId.Equals("cargo_cancel") || item.ItemId.Equals("cpras_mensuales") || item.ItemId.Equals("saldo_favor"))
                        {
                            continue;
                        }
                        else
                        {
                            result.Add(menuNiv);
                        }
                    }
                    else
                    {
                        result.Add(menuNiv);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Handles every wired menu item. A top-level entry without children closes all expanded
        /// sections. The adapter selection then moves to the pressed item's idMenu, and any
        /// Listener is notified.
        /// </summary>
        public void HandlePressedEvent(object sender, EventArgs e)
        {
            var item = sender as EstructuraItem;



            Android.Util.Log.Verbose("pressed:", string.Format("sectionId{0},itemId{1}", item.Seccion, item.ItemId));

            if (item?.Items == null || item.Items.Count == 0)
            {
                if (item.Parent == null)
                {
                    this.MenuAdapter.CloseAll();
                }
            }

            // Items in the "sesssion" section with a non-empty ItemId highlight the "config" entry
            // instead of their own id.
            if (item.Seccion == "sesssion" && item.ItemId != "")
            {
                MenuAdapter.Selected = "config";
            }
            else
            {
                MenuAdapter.Selected = item.idMenu;
            }

            if (Listener != null)
            {
                Listener.MenuItemPressed(item);
                // new Handler() posts to the calling thread's Looper, so the drawer closes 250 ms
                // after the listener returns.
                new Handler().PostDelayed(() =>
                {
                    drawerLayout.CloseDrawers();
                    MostrarBadged("bolsa");
                    MostrarBadged("deseos");
                }, 250);
            }           
        }

        /// <summary>
        /// Maps Seccion, and for "consultas" also ItemId, to an analytics screen name and sends one
        /// screen view. For example, "consultas" with "seg_pedidos" gives
        /// "consultas:seguimiento_pedidos". Unknown values send an empty name. Application.Context
        /// must be a ZalvazoApp.
        /// </summary>
        protected void SendGoogleAnalyticsScreen(EstructuraItem item)
        {
            var section = item.Seccion;
            var tracker = (Application.Context as ZalvazoApp).AppTracker;

            var screenName = "";
            switch (section)
            {
                case "productos":
                    screenName = "hub_productos";
                    break;
                case "estilovida":
                    screenName = "categorias_catalogos:principal";
                    break;
                case "listadeseos":
                    screenName = "lista_deseos";
                    break;
                case "bolsacpras":
                    screenName = "bolsa_compras:resumen_pedido";
                    break;
                case "consultas":
                    switch (item.ItemId)
                    {
                        case "datos_pers":
                            screenName = "perfil_usuario";
                            break;
                        case "seg_pedidos":
                            screenName = "consultas:seguimiento_pedidos";
                            break;
                        case "cargo_cancel":
                            screenName = "consultas:cargos_por_cancelacion";
                            break;
                        case "cpras_mensuales":
                            screenName = "Compras mensuales";
                            break;
                        case "saldo_favor":
                            screenName = "saldos_a_favor";
                            break;
                    }
                    break;
                case "config":
                    screenName = "configuracion:menu_principal";
                    break;
                case "sucursales":
                    screenName = "sucursales:menu_principal";
                    break;
                case "clientes":
                    screenName = "contactos:lista_contactos";
                    break;
                case "sesssion":
                    screenName = "login";
                    break;
                case "precios":
                    screenName = "Verificador precios";
                    break;
            }

            tracker.SetScreenName(screenName);
            tracker.Send(new AppViewBuilder().Build());
        }

        /// <summary>
        /// Walks the tree depth first. A top-level item gets Nivel 0 and a null Parent, and its
        /// children get Nivel 1 and that item as Parent. HandlePressedEvent relies on the null
        /// Parent to detect top-level entries. Each call adds one more Pressed subscription per
        /// item.
        /// </summary>
        void Traverse(List<EstructuraItem> items, EstructuraItem parent = null, int level = 0)
        {
            foreach (var item in items)
            {
                item.Nivel = level;
                item.Parent = parent;
                item.Pressed += HandlePressedEvent;
                if (item?.Items != null && item.Items.Count > 0)
                {
                    Traverse(item.Items.ToList(), item, level + 1);
                }
            }
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
        }

        /// <summary>
        /// Treats a click on the registered view like a toolbar Home press by passing the menu's
        /// Home item to OnOptionsItemSelected.
        /// </summary>
        public void OnClick(View v)
        {
            var menu = toolbar.Menu;
            var item = menu.FindItem(Android.Resource.Id.Home);
            OnOptionsItemSelected(item);
        }

        /// <summary>
        /// While fragments are on the back stack, the drawer is locked closed and the toolbar shows
        /// an up arrow, which makes Home pop a fragment. With an empty stack, the drawer is
        /// unlocked and the hamburger returns.
        /// </summary>
        public void OnBackStackChanged()
        {
            bool flag = this.SupportFragmentManager.BackStackEntryCount > 0;
            if (flag)
            {
                this.drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);

                this.m_DrawerToggle.DrawerIndicatorEnabled = false;
                
                this.SupportActionBar.SetDisplayShowHomeEnabled(true);
                SupportActionBar.SetHomeButtonEnabled(true);
                this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                this.toolbar.SetLogo(Resource.Drawable.logoandbar);
            }
            else
            {
                this.drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);

                this.m_DrawerToggle.DrawerIndicatorEnabled = true;
                this.SupportActionBar.SetDefaultDisplayHomeAsUpEnabled(false);
                this.SupportActionBar.SetDisplayShowHomeEnabled(false);
                this.toolbar.SetLogo(Resource.Drawable.logoandbar);
            }
        }

        /// <summary>
        /// Reports every menu item click as handled without acting on it.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            return true;
        }
        #endregion
      
    }

    #region region Item del Menu
    /// <summary>
    /// A plain tree node for the menu, with label, ids, flags, level, parent and a Pressed event.
    /// ID concatenates SectionId and ItemId, so "consultas" and "seg_pedidos" give
    /// "consultasseg_pedidos".
    /// </summary>
    public class MenuItem 
    {
        private string label = default(string);
        private bool collapsed = default(bool);
        private int loginType = default(int);
        private bool selected = default(bool);
        private List<MenuItem> items;
        private int level;
        private MenuItem parent;

        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        public string ID
        {
            get { return sectionId + itemId; }
        }

        public bool Collapsed
        {
            get { return collapsed; }
            set { collapsed = value; }
        }

        public int LoginType
        {
            get { return loginType; }
            set { loginType = value; }
        }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public string SectionId
        {
            get { return sectionId; }
            set { sectionId = value; }
        }

        public string ItemId
        {
            get { return itemId; }
            set { itemId = value; }
        }

        public List<MenuItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        private string sectionId = "";
        private string itemId = "";
        private bool visible = true;

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        public MenuItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public event EventHandler Pressed;

        /// <summary>
        /// Raises Pressed with this node as sender and null arguments; nothing happens when there
        /// are no subscribers.
        /// </summary>
        public void ItemPressed()
        {
            if(Pressed != null)
            {
                Pressed(this, null);
            }
        }
    }
    #endregion

    /// <summary>
    /// Wraps a non-expandable menu entry together with its title text localised by
    /// UtileriasDeTexto.ObtenerTituloIdioma.
    /// </summary>
    public class Section
    {
        public EstructuraItem item;

        public string txt;

        public Section(EstructuraItem item)
        {
            this.item = item;

            txt = UtileriasDeTexto.ObtenerTituloIdioma(item.Titulo);
        }
    }

    #region region ExpandableSection
    /// <summary>
    /// Wraps an expandable entry. Only children that are Visible at construction are copied into
    /// items, so later visibility changes are not reflected. Setting Expanded raises DisplayList,
    /// while SetExpanded changes the state silently.
    /// </summary>
    public class ExpandableSection
    {
        public EstructuraItem item;
       public string txt;
        private bool _expanded;

        public event EventHandler DisplayList;

        public List<EstructuraItem> items;

        public ExpandableSection(EstructuraItem item)
        {
            this.item = item;
            items = new List<EstructuraItem>();

            foreach (var sub in item.Items)
            {
                if (sub.Visible)
                {
                    items.Add(sub);
                }
            }

            txt = UtileriasDeTexto.ObtenerTituloIdioma(item.Titulo);

            // DisplayList has no subscribers yet at this point, so this initial assignment raises
            // no event.
            Expanded = false;
        }

        public bool Expanded
        {
            get
            {
                return _expanded;
            }
            set
            {
                _expanded = value;

                if (DisplayList != null)
                {
                    Android.Util.Log.Verbose("set exp", value.ToString());
                    DisplayList(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Changes the open state without raising DisplayList, for callers that redraw the list
        /// themselves.
        /// </summary>
        public void SetExpanded(bool x)
        {
            _expanded = x;
        }
    }
    #endregion
}
