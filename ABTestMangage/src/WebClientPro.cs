/*
 * Subclasses WebClient so that every request it creates uses a millisecond timeout, 5000 by
 * default, for both the response and the stream reads and writes.
 */
using System;
using System.Net;

namespace ABTestMangage
{
    public class WebClientPro : WebClient
    {
        public int Timeout { get; set; }

        public WebClientPro(int timeout = 5000)
        {
            Timeout = timeout;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            // The cast assumes an HTTP or HTTPS address. Any other scheme would yield a different
            // WebRequest type.
            HttpWebRequest webRequest = (HttpWebRequest)base.GetWebRequest(address);
            webRequest.Timeout = Timeout;
            webRequest.ReadWriteTimeout = Timeout;
            return webRequest;
        }
    }
}
