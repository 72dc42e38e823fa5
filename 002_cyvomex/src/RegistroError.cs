/*
 * Sends each reported error to Crashlytics in two calls. The message is logged at priority 1 under
 * "ErrorInternet", and the exception is recorded as a Java Throwable.
 */
using System;
using NorvaTor.Core.Negocio;
using Newtonsoft.Json.Linq;
using Crashlytics = Com.Crashlytics.Android;

namespace CyvoMex
{
    public class RegistroError : IRegistroError
    {
        public void Reportar(string mensaje, Exception ex)
        {
            Crashlytics.Crashlytics.Log(1, "ErrorInternet", mensaje);
            Crashlytics.Crashlytics.LogException(Java.Lang.Throwable.FromException(ex));
        }
    }
}
