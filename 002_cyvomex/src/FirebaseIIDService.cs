/*
 * Receives Firebase instance-ID token refresh events. On each refresh it reads the current token,
 * logs it and passes it to SendRegistrationToServer.
 */
using Android.App;
using Firebase.Iid;

namespace CyvoMex
{
    /// <summary>
    /// The service is exported and filtered on the instance-ID event so that Firebase can deliver
    /// token refreshes to it.
    /// </summary>
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "FirebaseIIDService";
        public override void OnTokenRefresh()
        {
            var refreshedToken = Firebase.Iid.FirebaseInstanceId.Instance.Token;
            Android.Util.Log.Debug(TAG, "Refreshed token: " + refreshedToken);
            SendRegistrationToServer(refreshedToken);

        }
        void SendRegistrationToServer(string token)
        {
        }
    }
}
