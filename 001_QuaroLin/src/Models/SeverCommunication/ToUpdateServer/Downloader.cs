/*
 * Turns a WebClient file download into an observable that yields one DownloadResult and then
 * completes. The AsyncSubject keeps that value, so a late subscriber still gets it.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Reactive.Subjects;
using System.Threading;

namespace QuaroLin.Models.SeverCommunication.ToUpdateServer
{
    public class Downloader
    {
        public IObservable<DownloadResult> DownloadAsObservable(IWebProxy proxy, string url, string filePath, CancellationToken? token = null)
            
        {
            var subject = new AsyncSubject<DownloadResult>();
            var client = CreateWebClient(proxy);

            client.DownloadFileCompleted += (s, e) =>
            {
                try
                {
                    if (e.Cancelled)
                        subject.OnNext(DownloadResult.CreateCancel());
                    else if (e.Error != null)
                        subject.OnNext(DownloadResult.CreateError(e.Error));
                    else
                        subject.OnNext(DownloadResult.CreateSuccess());
                }
                finally
                {
                    // Completion and disposal run even if publishing the result throws.
                    subject.OnCompleted();
                    client.Dispose();
                }
            };

            if (token.HasValue)
            {
                token.Value.Register(() =>
                {
                    // Cancelling the token aborts the transfer. The completed event then reports
                    // Cancelled, which yields a cancel result.
                    client.CancelAsync();
                });
            }


            // The returned task is not awaited, and the outcome arrives only through the completed
            // event.
            client.DownloadFileTaskAsync(url, filePath);


            return subject;
        }


        private WebClient CreateWebClient(IWebProxy proxy)
        {
            var client = new WebClient();

            if (proxy != null) client.Proxy = proxy;

            return client;
        }
    }
}
