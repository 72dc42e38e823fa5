/*
 * Extends WebClient so every request it builds gets a caller-chosen timeout in milliseconds, set
 * in GetWebRequest before the request is sent.
 */
using System;
using System.Net;
namespace NorvaTor.Core.AccesoServicios
{
    public class WebClientWithTimeout : WebClient
    {
        private int timeout = 1000;

        public WebClientWithTimeout(int timeout)
        {
            this.timeout = timeout;
        }

       
        protected override WebRequest GetWebRequest(Uri address)
        {
            var result = base.GetWebRequest(address);
            result.Timeout = timeout;
            return result;
        }

    }

}
