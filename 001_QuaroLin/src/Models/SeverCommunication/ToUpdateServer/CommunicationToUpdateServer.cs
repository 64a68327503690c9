/*
 * Asks the update server whether a newer build of this application exists and downloads its
 * updater file. IsExistUpdateAsync and DownloadAsync each run their own query through
 * QueryUpaterUrl, using the application information fixed at construction. DownloadAsync then
 * derives a file name from the URL, reserves a free path in the updater folder and retries the
 * download on failure.
 */
using System;
using System.Linq;
using System.Net;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Rendatix.AppDevKit.UpdateCheck;
using Rendatix.AppDevKit.UpdateCheck.Communication;
using Rendatix.AppDevKit.UpdateCheck.Models;
using Rendatix.AppDevKit.UpdateCheck.Models.Applications;
using Rendatix.AppDevKit.UpdateCheck.WPF;
using Livet;



namespace QuaroLin.Models.SeverCommunication.ToUpdateServer
{
    public class CommunicationToUpdateServer
    {

   
        private ApplicationsInformation _ApplicationsInformation { get; }

        public CommunicationToUpdateServer(ApplicationsInformation applicationInfo = null)
        {
            // Without an argument, the application information is built from fixed identifiers and
            // the running application's version string.
            _ApplicationsInformation = applicationInfo ?? CreateApplicationInformation();
        }

       /// <summary>
       /// True only when the query yields a non-empty updater URL.
       /// </summary>
       public async Task<bool> IsExistUpdateAsync(IWebProxy proxy, bool IsInspectMode, CancellationToken? token = null)
        {
            var url = await QueryUpaterUrl(proxy, IsInspectMode, token);
            return !String.IsNullOrEmpty(url);
        }

        /// <summary>
        /// Returns the saved path, or null when no update exists or the URL has no file name. With
        /// maxRetry 3, the first and second failures retry and the third throws that attempt's
        /// error. A cancellation throws at once, with no retry. Every attempt writes to the same
        /// path, chosen before the loop.
        /// </summary>
        public async  Task<string> DownloadAsync(IWebProxy proxy, bool IsInspectMode , CancellationToken? token = null)
        {
            var url = await QueryUpaterUrl(proxy, IsInspectMode, token);
            if (String.IsNullOrEmpty(url)) return null;

            var manager = new UpdaterManager();
            var fileName = manager.GetUpdaterFileNameFromURL(url);
            if (String.IsNullOrEmpty(fileName)) return null;

            var save_file = manager.UpdaterPathForDownload(fileName);
            var maxRetry = 3;
            var count= 0;
            while (true)
            {
                var result = await new Downloader().DownloadAsObservable(proxy, url, save_file, token).ToTask();
                switch (result.Result)
                {
                    case DownloadResult.ResultType.Success:
                        return save_file;
                    case DownloadResult.ResultType.Canceled:
                        throw new OperationCanceledException();
                    case DownloadResult.ResultType.Failed:
                        if (++count >= maxRetry)
                          throw result.Error;
                        break;
                }
            }       
        }


        private ApplicationsInformation CreateApplicationInformation()
        {
         
            return new ApplicationsInformation(
                "Shindan",
                "0001",
                "0408",
                CreateApplicationVersion()
            );
        }
        private Rendatix.AppDevKit.UpdateCheck.Models.Applications.ApplicationVersion CreateApplicationVersion()
        {              
            return new Rendatix.AppDevKit.UpdateCheck.Models.Applications.ApplicationVersion("Shindan",  PC.App.ApplicationVersion.GetByString());

        }

        private async Task<string> QueryUpaterUrl(IWebProxy proxy, bool IsInspectMode , CancellationToken? token = null)
        {         
            // Only the first entry of the check results counts. A null response, or any result
            // other than UpdateExists, gives null.
            var updateInspectMode =  IsInspectMode ? InspectMode.Enable : InspectMode.Off;
            var information = await new UpdateChecker()
                .CheckUpdatesForUpdateFileAsnyc(_ApplicationsInformation, proxy, updateInspectMode, token);

            if (information?.UpdateCheckResults?.FirstOrDefault().Value?.Result == UpdateCheckResultType.UpdateExists)
              return information?.UpdateCheckResults?.FirstOrDefault().Value?.URL;
            return null;          

        }
    }
}
