/*
 * Sends two heartbeat broadcasts through the application context when the service starts, and
 * again every five minutes. OnStartCommand creates a Handler if none exists, sends the broadcasts
 * at once and returns Sticky so the service is restarted. RefrescarHeartBeat reposts itself with a
 * 300000 ms delay while the handler field is set, and OnDestroy removes pending callbacks and
 * clears that field to end the cycle.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System;
using NorvaTor.Core.Utilerias;
using CyvoMex.Sqlite;
using System.Timers;
using Android.Runtime;
using NorvaTor;
using CyvoMex.GCM;

namespace CyvoMex
{
    // Services must be public to be usable by the system.
    [Service(Exported = true)]
    public class RefrescarHeartBeatGCMService : Service
    {
        Handler myHandler = null;

        public RefrescarHeartBeatGCMService()

        {
        }

        /// <summary>
        /// Returning null means the service cannot be bound and can only be started.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (myHandler != null)
            {
                myHandler.RemoveCallbacks(RefrescarHeartBeat);
                myHandler.Dispose();
                myHandler = null;
            }
            Android.Util.Log.Info("AM", "RefrescarHeartBeatGCMService ===> DESTRUIDO");
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            Android.Util.Log.Info("AM", "RefrescarHeartBeatGCMService ===> ONSTARTCOMMAND" + flags.ToString());
            if (myHandler == null)
            {
                // Created on the thread that runs OnStartCommand, which for a service is the main
                // thread, so the posted callbacks run there too.
                myHandler = new Handler();
            }
            RefrescarHeartBeat();
            return StartCommandResult.Sticky;
        }

        private void RefrescarHeartBeat()
        {
            try
            {
                ApplicationContext.SendBroadcast(new Intent("com.google.android.intent.action.GTALK_HEARTBEAT"));
                ApplicationContext.SendBroadcast(new Intent("com.google.android.intent.action.MCS_HEARTBEAT"));
                Android.Util.Log.Info("AM", "REFRESCANDO GCM");
                if (myHandler != null)
                {
                    myHandler.PostDelayed((RefrescarHeartBeat), 300000);

                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Info("AM", "ERROR AL REFRESCAR HEARTBEAT " + ex.Message);
            }
        }
    }
}
