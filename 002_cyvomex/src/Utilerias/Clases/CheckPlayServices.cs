using Android.App;
using Android.Content.PM;
using Android.Gms.Common;

namespace CyvoMex.Utilerias.Clases
{
	public class CheckPlayServices
	{
		Activity activity;

		/// <summary>
		/// Request code for the error dialog, returned to the activity's result handler.
		/// </summary>
		static readonly int INSTALL_GOOGLEPLAYSERVICES_ID = 1000;

		public CheckPlayServices(Activity activity)
		{
			this.activity = activity;
		}

		/// <summary>
		/// Verifica que la aplicación tenga instalada los servicios de play
		/// </summary>
		/// <returns></returns>
		public bool GooglePlayServicesIsInstalled()
		{
			int queryResult = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(activity);

			// Returns false both for unresolvable errors and for errors the user could fix.
			if (queryResult == ConnectionResult.Success) { return true; }
			else if (GoogleApiAvailability.Instance.IsUserResolvableError(queryResult))
			{
				string errorString = GoogleApiAvailability.Instance.GetErrorString(queryResult);
				var dialog = GoogleApiAvailability.Instance.GetErrorDialog(activity, queryResult, INSTALL_GOOGLEPLAYSERVICES_ID);
			}

			return false;
		}

		/// <summary>
		/// Verifica que la aplicación haya sido instalada en google play store
		/// </summary>
		/// <returns></returns>
		public bool isGooglePlayStoreInstalled()
		{
			try
			{
				// GetApplicationInfo throws NameNotFoundException when the Play Store package is
				// absent. That case is caught below and returns false.
				var packageInfo = ZalvazoApp.Context.PackageManager.GetApplicationInfo("com.android.vending", 0);
				if (packageInfo.PackageName.Equals("com.android.vending"))
					return true;

				return false;
			}
			catch (PackageManager.NameNotFoundException e)
			{ return false; }
		}
	}
}
