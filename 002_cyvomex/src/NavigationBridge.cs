/*
 * A static slot for one callback taking an object, shared across the app.
 */
using System;

namespace CyvoMex
{
    public static class NavigationBridge
    {
        public static Action<object> FinishedNavigating { get; set; }
    }
}
