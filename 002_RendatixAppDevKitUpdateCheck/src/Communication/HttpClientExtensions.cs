/*
 * Helpers that build an HttpClient with an optional proxy and send GET and POST requests with an
 * optional cancellation token.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Text;

namespace Rendatix.AppDevKit.UpdateCheck.Communication
{
    internal static class HttpClientExtensions
    {
        public static HttpClient Create(IWebProxy proxy = null)
        {
            if (proxy != null)
                return new HttpClient(new HttpClientHandler { Proxy = proxy, UseProxy = true });

            return new HttpClient();
        }

        public static  async Task<HttpResponseMessage> PostAsync(this HttpClient self, String url, string stringData, CancellationToken? token = null)
        {

            // The string is sent as raw UTF-8 bytes in stream content, which has no Content-Type
            // header. Awaiting inside the using blocks keeps the stream open until the request
            // completes.
            byte[] data = Encoding.UTF8.GetBytes(stringData);

            using (var stream = new MemoryStream(data))
            using (var stringContent = new System.Net.Http.StreamContent(stream))
            {
                // These calls bind to HttpClient's own instance methods, which take precedence
                // over extensions, so they do not recurse into this method.
                return token.HasValue ?
                       await self.PostAsync(url, stringContent, token.Value).ConfigureAwait(false) :
                       await self.PostAsync(url, stringContent).ConfigureAwait(false);

            }
        }


        public static async Task<HttpResponseMessage> GetAsync(this HttpClient self, string url, CancellationToken? token = null)
        {
            return token.HasValue ?
                   await self.GetAsync(url, token.Value).ConfigureAwait(false) :
                   await self.GetAsync(url).ConfigureAwait(false);
        }
    }
}
