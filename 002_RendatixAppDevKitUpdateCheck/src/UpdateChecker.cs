/*
 * Runs update checks against two server endpoints and builds result objects from the replies. The
 * first path sends one request covering every firmware and application, then maps the single
 * response back onto each item. The second path sends one request per application version.
 * Applications are started together, but each application's versions are checked one after
 * another. Every request and response XML is passed to the optional logger before parsing, and
 * downloads go straight to a fresh ServerCommunicator.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Rendatix.AppDevKit.UpdateCheck.Communication;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateTool;
using Rendatix.AppDevKit.UpdateCheck.ETC.Log;
using Rendatix.AppDevKit.UpdateCheck.Models;
using Rendatix.AppDevKit.UpdateCheck.Models.Applications;
using Rendatix.AppDevKit.UpdateCheck.Models.Devices;
using System.Net;
using Rendatix.AppDevKit.UpdateCheck.Enviroment;

namespace Rendatix.AppDevKit.UpdateCheck
{
    using System.Linq;
    using Communication.XML.ForUpdateFile.ForApplication;
    using Communication.XML.Common;
    using System;

    public class UpdateChecker
    {
        /// <summary>
        /// Endpoint for the combined firmware-and-application check.
        /// </summary>
        private const string UpdateCheckServerURL_ForUpdateTool = "https://update-server.example/KNE_NOTICE_SSL/version.asmx/notice";

        /// <summary>
        /// Endpoint for per-version application checks, posted to only by the private overload.
        /// </summary>
        private const string UpdateCheckServerURL_ForUpdateFile = "https://update-server.example/KNE_APP_UPDATE/app_update.asmx/fileUpdate";

        /// <summary>
        /// With no logger argument, request and response XML are written through a DebugLogger.
        /// </summary>
        public UpdateChecker()
        {
            this.Logger = new DebugLogger();
        }

        /// <summary>
        /// A null logger is accepted, because every logging call uses ?. and simply skips logging.
        /// </summary>
        public UpdateChecker(ILogger logger)
        {
            this.Logger = logger;
        }

        /// <summary>
        /// Null firmware or application lists become empty lists, so one category can be checked
        /// without the other.
        /// </summary>
        public async Task<UpdateCheckResult> CheckUpdatesForUpdateToolAsnyc(
            IEnumerable<FirmwareInformation> firmwareInformationList,
            IEnumerable<ApplicationsInformation> applicationInformationList,
            IOSEnviroment osEnviroment,
            IWebProxy proxy = null,
            InspectMode mode = InspectMode.Off,
            CancellationToken? token = null)
        {
            // The converted lists are kept and reused after the response arrives, so response
            // entries are matched against exactly what was sent.
            var firmwares = firmwareInformationList?.ToFirmwareInformationWithOrderNumber() ?? new List<FirmwareInformationWithOrderNumber>();
            var applications = applicationInformationList?.ToApplicationInformationWithOrderNumber() ?? new List<ApplicationsInformationWithOrderNumber>();

            var requestInfo = new RequestInfoForUpdateToolCreater()
                .CreateRequestInfo(firmwares, applications, osEnviroment, mode);

            var requestXML = requestInfo.ToXMLString();

            this.Logger?.WriteXML(requestXML, "Request");

            // The optional proxy and token are handed straight to the communicator, and
            // ConfigureAwait(false) resumes without the caller's context.
            var responseXML = await new ServerCommunicator().SendAsync(UpdateCheckServerURL_ForUpdateTool, requestXML, proxy, token).ConfigureAwait(false);

            this.Logger?.WriteXML(responseXML, "Response");

            var responseInfo = responseXML.ToResponseInfo();

            // Both categories are resolved from the same parsed response.
            var updateFirmwares = firmwares.ToUpdateInformation(responseInfo);
            var updateApplications = applications.ToUpdateInformation(responseInfo);

            return new UpdateCheckResult(updateFirmwares, updateApplications);
        }

        public async Task<UpdateCheckResult> CheckUpdatesForUpdateFileAsnyc(
            IEnumerable<ApplicationsInformation> applicationInformationList,
            IOSEnviroment osEnviroment,
            IWebProxy proxy = null,
            InspectMode mode = InspectMode.Off,
            CancellationToken? token = null)
        {
            // Select is lazy, so Task.WhenAll enumerates it and starts one check per application.
            // Results come back in input order, and the await throws if any check faults. A null
            // list throws at Select.
            var tasks = applicationInformationList.Select(a => this.CheckUpdatesForUpdateFileAsnyc(a, osEnviroment, proxy, mode, token));
            var results = await Task.WhenAll(tasks).ConfigureAwait(false);

            return new UpdateCheckResult(results);
        }

        public async Task<ApplicationsUpdateInformation> CheckUpdatesForUpdateFileAsnyc(
            ApplicationsInformation applicationInformation,
            IOSEnviroment osEnviroment,
            IWebProxy proxy = null,
            InspectMode mode = InspectMode.Off,
            CancellationToken? token = null)
        {
            // Produces one request per version of the application, keyed by that version.
            var requestInfos = applicationInformation.ToRequestInfoForAppliUpdateFile(osEnviroment, mode);

            var updateInformations = new List<KeyValuePair<ApplicationVersion, UpdateInformation>>();
            // Each version's server round trip finishes before the next request is sent.
            foreach (var requestInfo in requestInfos)
            {
                var responseInfo = await this.CheckUpdatesForUpdateFileAsnyc(requestInfo.Value, proxy, mode, token).ConfigureAwait(false);

                // Only a response whose VersionCheck is UpdateExists yields an update. A null
                // response, a null UpdateInfo or any other result gives the no-update value with
                // empty strings.
                var updateInfo =
                    (responseInfo?.UpdateInfo?.VersionCheck == VersionCheckResult.UpdateExists) ?
                    new UpdateInformation(responseInfo.UpdateInfo.Path, responseInfo.UpdateInfo.LatestVersion) : 
                    new UpdateInformation();

                updateInformations.Add(new KeyValuePair<ApplicationVersion, UpdateInformation>(requestInfo.Key, updateInfo));
            }

            return new ApplicationsUpdateInformation(applicationInformation, updateInformations);

        }

        /// <summary>
        /// Each download creates its own ServerCommunicator; nothing is shared with the check
        /// methods.
        /// </summary>
        public Task<Stream> DownloadFileAsync(string url, IWebProxy proxy = null, CancellationToken? token = null)
        {
            return new ServerCommunicator().DownloadAsync(url, proxy, token);
        }

        public Task<byte[]> DownloadFileAsyncByByteArray(string url, IWebProxy proxy = null, CancellationToken? token = null)
        {
            return new ServerCommunicator().DownloadAsyncByByteArray(url, proxy, token);
        }

        /// <summary>
        /// Serializes one version request, logs it, posts it to the per-file endpoint, logs the
        /// reply and parses it.
        /// </summary>
        private async Task<ResponseInfoForAppliUpdateFile> CheckUpdatesForUpdateFileAsnyc(
            RequestInfoForAppliUpdateFile requestInfo,
            IWebProxy proxy = null,
            InspectMode mode = InspectMode.Off,
            CancellationToken? token = null)
        {
            var requestXML = requestInfo.ToXMLString();

            this.Logger?.WriteXML(requestXML, "Request");

            var responseXML = await new ServerCommunicator().SendAsync(UpdateCheckServerURL_ForUpdateFile, requestXML, proxy, token).ConfigureAwait(false);

            this.Logger?.WriteXML(responseXML, "Response");

            return responseXML.ToResponseInfoForAppliUpdateFile();
        }

        /// <summary>
        /// Assigned only in the constructors, so it stays null when null was passed in.
        /// </summary>
        private ILogger Logger { get; }
    }
}
