using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using QuaroLin.Models.Device.UploadDateManagement;
using QuaroLin.Models.SeverCommunication.ToShindankun;
using Rendatix.AppDevKit.Query2.LibraryInterface.ETC.Diagnosis;

namespace QuaroLin.Models.Device.Communication
{
    /// <summary>
    /// Joins one printer with the diagnosis server: asks whether it is supported, reads its
    /// diagnosis data and uploads it, recording the support state and the upload date.
    /// </summary>
    public class PrinterDeviceCommuniationManager
    {
        public IPrinterDevice Device { get; }

        private ICommunicationToDeviceServiceCreater CommunicationToDeviceCreater { get; }
        private ICommunicationToShindankunCreater CommunicationToShindankunCreater { get; }
        private ILatestUploadDateManager LatestUploadDateManager { get; }

        public PrinterDeviceCommuniationManager(
            IPrinterDevice device,
            ICommunicationToDeviceServiceCreater communicationToDeviceCreater,
            ICommunicationToShindankunCreater communicationToShindankunCreater,
            ILatestUploadDateManager latestUploadDateManager)
        {
            Device = device;
            CommunicationToDeviceCreater = communicationToDeviceCreater;
            CommunicationToShindankunCreater = communicationToShindankunCreater;
            LatestUploadDateManager = latestUploadDateManager;
        }

        /// <summary>
        /// Asks the server whether the printer's driver is supported and records the answer; a
        /// check that fails is recorded as Unconfirmed and the error goes on to the caller.
        /// </summary>
        public async Task<bool> IsSupportedShindankunAsync(IWebProxy proxy, CancellationToken? token = null, string serverURL = null)
        {
            var printerName = Device.BasicInformation.PrinterName;
            try
            {
                var supported = await CommunicationToShindankunCreater.Create(proxy, serverURL).QueryCheckedAsync(Device.BasicInformation.DriverName, token);
                LatestUploadDateManager.SetSupportedState(printerName, supported ? SupportedState.Supported : SupportedState.NotSupported);
                return supported;
            }
            catch
            {
                LatestUploadDateManager.SetSupportedState(printerName, SupportedState.Unconfirmed);
                throw;
            }
        }

        public Task<DiagnosisData> QueryDiagnosisDataInformationAsync(bool withRawResponseData, CancellationToken? token = null)
        {
            return CommunicationToDeviceCreater.Create(Device).QueryDiagnosisDataAsync(withRawResponseData, token);
        }

        /// <summary>
        /// Uploads only when the server says the printer is supported.
        /// </summary>
        public async Task<bool> QueryDiagnosisDataInformationAndUploadAsync(IWebProxy proxy, CancellationToken? token = null, string serverURL = null)
        {
            if (!await IsSupportedShindankunAsync(proxy, token, serverURL)) return false;

            return await QueryDiagnosisDataInformationAndUploadWithoutCheckingAsync(proxy, token, serverURL);
        }

        /// <summary>
        /// Reads and uploads the diagnosis data; the upload date is recorded when the server took it.
        /// </summary>
        public async Task<bool> QueryDiagnosisDataInformationAndUploadWithoutCheckingAsync(IWebProxy proxy, CancellationToken? token = null, string serverURL = null)
        {
            var diagnosisData = await QueryDiagnosisDataInformationAsync(false, token);
            var uploaded = await CommunicationToShindankunCreater.Create(proxy, serverURL).PostDiagnosisDataAsync(diagnosisData, token);
            if (uploaded)
            {
                LatestUploadDateManager.SetLatestUploadDate(Device.BasicInformation.PrinterName, DateTime.Now);
            }
            return uploaded;
        }
    }
}
