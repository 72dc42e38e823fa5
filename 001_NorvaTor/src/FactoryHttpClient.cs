/*
 * Chooses the message handler by Android API level: below 21 the protocol-restricting handler,
 * otherwise the native one.
 */
using Android.OS;
using System.Net.Http;

namespace NorvaTor.Core
{
    public class FactoryHttpClient
    {
        public virtual HttpMessageHandler GetInstance(int timeout)
        {
            if((int)Build.VERSION.SdkInt < 21)
                return new AndroidCustomClientHandler(timeout);

            return new AuthenticatedHttpClientHandler(timeout);
        }
    }
}
