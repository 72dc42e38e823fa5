// Stand-in for Xamarin.Android.Net.AndroidClientHandler: an HttpClientHandler on the system proxy with connect/read timeouts and the SetupRequest hook.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Java.Net;
using Javax.Net.Ssl;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        public AndroidClientHandler()
        {
            // Proxy null + UseProxy: every request goes through WebRequest.DefaultWebProxy (http_proxy/https_proxy).
            UseProxy = true;
        }

        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(120);

        public TimeSpan ReadTimeout { get; set; } = TimeSpan.FromHours(24);

        protected virtual Task SetupRequest(HttpRequestMessage request, HttpURLConnection conn)
        {
            return Task.FromResult(0);
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var conn = request.RequestUri.Scheme == Uri.UriSchemeHttps
                ? new HttpsURLConnection(request.RequestUri)
                : new HttpURLConnection(request.RequestUri);
            await SetupRequest(request, conn).ConfigureAwait(false);

            using (var limite = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                limite.CancelAfter(ConnectTimeout + ReadTimeout);
                try
                {
                    return await base.SendAsync(request, limite.Token).ConfigureAwait(false);
                }
                catch (HttpRequestException ex)
                {
                    // As on the phone, a failed connection surfaces as a WebException.
                    throw ex.InnerException as WebException ?? new WebException(ex.Message, ex, WebExceptionStatus.ConnectFailure, null);
                }
            }
        }
    }
}
