// Stand-in for ModernHttpClient.NativeMessageHandler: an HttpClientHandler on the system proxy with an overall request timeout.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        public NativeMessageHandler()
        {
            // Proxy null + UseProxy: every request goes through WebRequest.DefaultWebProxy (http_proxy/https_proxy).
            UseProxy = true;
        }

        public TimeSpan? TimeOut { get; set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using (var limite = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                if (TimeOut != null)
                    limite.CancelAfter(TimeOut.Value);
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
