// Hooks this part into the toolkit when Mono.Android loads: location/phone/audio services, contacts/media providers (attribute in Widgets/Registration.cs).
using Android.Content;

namespace Android.Locations
{
    internal static class RegistroLibs
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Registrar()
        {
            var ubicacion = new LocationManager();
            var telefono = new Android.Telephony.TelephonyManager();
            var audio = new Android.Media.AudioManager();
            Context.RegisterSystemService(Context.LocationService, c => ubicacion);
            Context.RegisterSystemService(Context.TelephonyService, c => telefono);
            Context.RegisterSystemService(Context.AudioService, c => audio);
            ContentResolver.RegisterProvider(Android.Provider.ContactsContract.Autoridad, Android.Provider.ContactsContract.Consultar);
            ContentResolver.RegisterProvider(Android.Provider.MediaStore.Autoridad, Android.Provider.MediaStore.Consultar, Android.Provider.MediaStore.Abrir);
        }
    }
}
