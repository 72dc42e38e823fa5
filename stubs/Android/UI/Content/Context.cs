// Stand-in for Android.Content.Context: the app's environment (resources, preferences, files, services).
// Owned by the UI toolkit part of stubs/Android (stubs/Android/UI); it grows there.
namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
    }
}
