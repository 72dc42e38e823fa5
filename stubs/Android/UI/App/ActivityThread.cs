// Stand-in for Android's activity manager: the activity stack, launches and finishes (posted on the main looper), results, services and broadcasts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    internal static class ActivityThread
    {
        internal static readonly List<Activity> Stack = new List<Activity>();
        static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();
        static int startId;

        static Handler H => new Handler(Looper.MainLooper);

        internal static Type Resolve(Intent intent)
        {
            if (intent.Component?.Type != null) return intent.Component.Type;
            var all = AppTypes();
            if (intent.Component?.ClassName != null)
                return all.FirstOrDefault(t => t.FullName == intent.Component.ClassName || t.GetCustomAttribute<ActivityAttribute>()?.Name == intent.Component.ClassName);
            foreach (var t in all.Where(t => typeof(Activity).IsAssignableFrom(t)))
                foreach (var f in t.GetCustomAttributes<IntentFilterAttribute>(false))
                    if (f.Matches(intent)) return t;
            return null;
        }

        internal static IEnumerable<Type> AppTypes()
        {
            foreach (var a in Android.Content.Res.ResourceTable.AndroidAssemblies())
            {
                if (a == typeof(ActivityThread).Assembly) continue;
                foreach (var t in Android.Content.Res.ResourceTable.TypesOf(a)) if (!t.IsAbstract && t.IsClass) yield return t;
            }
        }

        internal static void StartActivity(Activity from, Intent intent, int requestCode, Bundle options)
        {
            var type = Resolve(intent);
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                // An intent that resolves to no activity of the app is only recorded as external,
                // and a caller waiting for a result gets Canceled at once. Android would instead
                // start a matching activity of another app, or throw ActivityNotFoundException if
                // none matches.
                DeviceState.ExternalIntent(intent);
                if (from != null && requestCode >= 0) H.Post(() => from.PerformActivityResult(requestCode, Result.Canceled, null));
                return;
            }
            var copy = new Intent(intent);
            H.Post(() => Launch(type, copy, from, requestCode));
        }

        static void Launch(Type type, Intent intent, Activity caller, int requestCode)
        {
            // Only the intent's flags choose the launch behaviour here. A launch mode declared on
            // the activity (singleTop, singleTask, singleInstance) is ignored, whereas Android
            // applies it as it applies the matching flags.
            var flags = intent.Flags;
            var top = Stack.LastOrDefault();
            if ((flags & ActivityFlags.ClearTask) != 0 && (flags & ActivityFlags.NewTask) != 0)
            {
                foreach (var a in Stack.ToArray()) Destroy(a, a == top);
                top = null;
            }
            else if ((flags & ActivityFlags.ClearTop) != 0 && Stack.Any(a => a.GetType() == type))
            {
                var existing = Stack.Last(a => a.GetType() == type);
                foreach (var a in Stack.Skip(Stack.IndexOf(existing) + 1).Reverse().ToArray()) Destroy(a, a == top);
                if ((flags & ActivityFlags.SingleTop) != 0)
                {
                    existing.Intent = intent;
                    if (existing.IsResumed) existing.PerformPause();
                    existing.PerformNewIntent(intent);
                    if (!existing.IsStarted) { existing.PerformRestart(); existing.PerformStart(); }
                    existing.PerformResume();
                    return;
                }
                Destroy(existing, false);
                top = Stack.LastOrDefault();
            }
            else if ((flags & ActivityFlags.SingleTop) != 0 && top != null && top.GetType() == type)
            {
                if (top.IsResumed) top.PerformPause();
                top.Intent = intent;
                top.PerformNewIntent(intent);
                if (!top.IsStarted) { top.PerformRestart(); top.PerformStart(); }
                top.PerformResume();
                return;
            }
            if (top != null && top.IsResumed) top.PerformPause();
            var act = (Activity)Activator.CreateInstance(type, true);
            act.Intent = intent;
            if (requestCode >= 0) { act.Caller = caller; act.RequestCode = requestCode; }
            Stack.Add(act);
            act.PerformCreate(null);
            if (act.IsFinishing) { Remove(act); return; }
            act.PerformStart();
            act.PerformResume();
            if (top != null && Stack.Contains(top))
            {
                if (top.IsStarted) top.PerformStop();
                if (NoHistory(top)) Destroy(top, false);
            }
        }

        static bool NoHistory(Activity a) =>
            a.GetType().GetCustomAttribute<ActivityAttribute>(true)?.NoHistory == true || (a.Intent != null && (a.Intent.Flags & ActivityFlags.NoHistory) != 0);

        internal static void Finish(Activity a)
        {
            if (a.IsFinishing) return;
            a.IsFinishing = true;
            H.Post(() => Remove(a));
        }

        static void Remove(Activity a)
        {
            if (!Stack.Contains(a)) return;
            bool wasTop = Stack.LastOrDefault() == a;
            if (a.IsResumed) a.PerformPause();
            Stack.Remove(a);
            var next = Stack.LastOrDefault();
            if (wasTop && next != null)
            {
                if (a.Caller == next && a.RequestCode >= 0) next.PerformActivityResult(a.RequestCode, a.ResultCode, a.ResultData);
                if (!next.IsStarted) { next.PerformRestart(); next.PerformStart(); }
                next.PerformResume();
            }
            else if (a.Caller != null && a.RequestCode >= 0 && Stack.Contains(a.Caller)) a.Caller.PerformActivityResult(a.RequestCode, a.ResultCode, a.ResultData);
            if (a.IsStarted) a.PerformStop();
            a.PerformDestroy();
            DeviceState.ActivityGone(a);
        }

        static void Destroy(Activity a, bool resumed)
        {
            a.IsFinishing = true;
            if (a.IsResumed) a.PerformPause();
            if (a.IsStarted) a.PerformStop();
            Stack.Remove(a);
            a.PerformDestroy();
            DeviceState.ActivityGone(a);
        }

        internal static void MoveTaskToBack()
        {
            var top = Stack.LastOrDefault();
            if (top == null) return;
            H.Post(() => { if (top.IsResumed) top.PerformPause(); if (top.IsStarted) top.PerformStop(); DeviceState.InBackground = true; });
        }

        /// <summary>Brings the task back to the front (the user reopened the app).</summary>
        internal static void BringToFront()
        {
            var top = Stack.LastOrDefault();
            DeviceState.InBackground = false;
            if (top == null || top.IsResumed) return;
            if (!top.IsStarted) { top.PerformRestart(); top.PerformStart(); }
            top.PerformResume();
        }

        internal static void GrantPermissions(Activity a, string[] permissions, int requestCode) =>
            GrantPermissions(permissions, granted => a.OnRequestPermissionsResult(requestCode, permissions, granted));

        internal static void GrantPermissions(string[] permissions, Action<Permission[]> result)
        {
            // Every requested permission comes back Granted, with no prompt. On Android, dangerous
            // permissions show a dialog that the user can refuse, which gives Denied.
            var granted = permissions.Select(_ => Permission.Granted).ToArray();
            H.Post(() => result(granted));
        }

        internal static ComponentName StartService(Intent intent)
        {
            var type = Resolve(intent);
            if (type == null || !typeof(Service).IsAssignableFrom(type)) return null;
            var copy = new Intent(intent);
            H.Post(() =>
            {
                if (!services.TryGetValue(type, out var s))
                {
                    s = (Service)Activator.CreateInstance(type, true);
                    services[type] = s;
                    s.OnCreate();
                }
                s.OnStartCommand(copy, StartCommandFlags.None, ++startId);
            });
            return new ComponentName(Application.Context, type);
        }

        internal static void Register(BroadcastReceiver r, IntentFilter f) { lock (receivers) receivers.Add((r, f)); }

        internal static void SendBroadcast(Context context, Intent intent)
        {
            var copy = new Intent(intent);
            List<BroadcastReceiver> targets;
            lock (receivers) targets = receivers.Where(x => x.filter.HasAction(intent.Action)).Select(x => x.receiver).ToList();
            var type = Resolve(intent);
            if (type != null && typeof(BroadcastReceiver).IsAssignableFrom(type)) targets.Add((BroadcastReceiver)Activator.CreateInstance(type, true));
            else if (intent.Action != null)
                foreach (var t in AppTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.GetCustomAttribute<BroadcastReceiverAttribute>() != null))
                    if (t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))) targets.Add((BroadcastReceiver)Activator.CreateInstance(t, true));
            foreach (var r in targets) H.Post(() => r.OnReceive(context ?? Application.Context, copy));
        }
    }
}
