using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Rendatix.AppDevKit.UpdateCheck.Communication
{
    /// <summary>
    /// HTTP access to the update server: posts request XML and downloads files, through the given
    /// proxy (null: HttpClient's default). A failed HTTP status faults the task.
    /// </summary>
    public class ServerCommunicator
    {
        private const string DefaultServerURL = "https://update-server.example";

        public async Task<string> SendAsync(string url, string xml, IWebProxy proxy, CancellationToken? token)
        {
            // UPDATE_SERVER_URL (e.g. http://127.0.0.1:8990) replaces the built-in server; the path stays.
            var serverURL = Environment.GetEnvironmentVariable("UPDATE_SERVER_URL");
            url = (!string.IsNullOrEmpty(serverURL) && url.StartsWith(DefaultServerURL)) ? serverURL.TrimEnd('/') + url.Substring(DefaultServerURL.Length) : url;

            using (var client = HttpClientExtensions.Create(proxy))
            using (var response = await client.PostAsync(url, xml, token).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The caller owns the returned stream.
        /// </summary>
        public async Task<Stream> DownloadAsync(string url, IWebProxy proxy, CancellationToken? token)
        {
            return new MemoryStream(await this.DownloadAsyncByByteArray(url, proxy, token).ConfigureAwait(false));
        }

        public async Task<byte[]> DownloadAsyncByByteArray(string url, IWebProxy proxy, CancellationToken? token)
        {
            using (var client = HttpClientExtensions.Create(proxy))
            using (var response = await client.GetAsync(url, token).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
        }
    }
}
