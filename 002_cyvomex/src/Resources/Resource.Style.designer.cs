using TabLayout = Google.Android.Material.Tabs.TabLayout;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using SearchView = Android.Widget.SearchView;
using ImageButton = Android.Widget.ImageButton;
using Google.Android.Material.BottomSheet;
using Android.Animation;
using Google.Android.Material.FloatingActionButton;
using Android.Views;
using ViewPager = AndroidX.ViewPager.Widget.ViewPager;
using DK.Ostebaronen.Droid.ViewPagerIndicator;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.ImageView;
using Android.Widget;
using FScrollView = Android.Widget.ScrollView;
using Google.Android.Material.TextField;
using TextInputLayout = Google.Android.Material.TextField.TextInputLayout;
using Refractored.Controls;
namespace CyvoMex {
    public partial class Resource
    {
public partial class Style
{
  
  static Style()  {
    global::Android.Runtime.ResourceIdManager.UpdateIdValues();
  }
  
  private Style() {
  }
  }
}
}
