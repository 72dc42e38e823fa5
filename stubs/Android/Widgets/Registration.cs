// Stand-in wiring: registers this part's system services (connectivity, wifi) and resource drawables with the Context when Mono.Android loads.
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Android.Graphics
{
    static class WidgetsRegistration
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            Android.Content.Context.RegisterSystemService(Android.Content.Context.ConnectivityService, c => Android.Net.ConnectivityManager.Instance);
            Android.Content.Context.RegisterSystemService(Android.Content.Context.WifiService, c => Android.Net.Wifi.WifiManager.Instance);
            Android.Content.Res.ResourceDrawable.Factory ??= Android.Graphics.Drawables.Drawable.FromResource;
        }
    }
}
