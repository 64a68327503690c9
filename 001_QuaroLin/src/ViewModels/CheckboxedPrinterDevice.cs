/*
 * Wraps one printer device as a checkable list entry and reports each query run through bindable
 * properties. The constructor builds a communication manager from the device and the service
 * creators, and keeps the web proxy for uploads. Each public query method clears Result, raises
 * IsCommunitionNow and waits the given margin. It then either uploads the diagnosis data or writes
 * it to a log file in a folder, and sets Result to a success text or to a message chosen by
 * GetErrorMessage. Failures are logged and returned as false instead of being rethrown, and
 * IsCommunitionNow is lowered in the finally block.
 */
using QuaroLin.Models.Device;
using QuaroLin.Models.Device.Communication;
using QuaroLin.Models.Device.UploadDateManagement;
using QuaroLin.Models.Log;
using QuaroLin.Models.SeverCommunication.ToShindankun;
using Reactive.Bindings;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rendatix.AppDevKit.Query2.Communication.Command.PJLCommand.Common;
using Rendatix.AppDevKit.Query2.LibraryInterface.ETC.Diagnosis;
using Models = QuaroLin.Models;

namespace QuaroLin.ViewModels
{
    public class CheckboxedPrinterDevice : IDisposable
    {
        /// <summary>
        /// Holds the status text shown for this device: empty while a run is in progress, then a
        /// success or error resource string.
        /// </summary>
        public ReactiveProperty<string> Result { get; } = new ReactiveProperty<string>();
        /// <summary>
        /// Set by the user's checkbox; the selection view model merges these to decide whether its
        /// commands are enabled and which devices a run visits.
        /// </summary>
        public ReactiveProperty<bool> IsChecked { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsCommunitionNow { get; } = new ReactiveProperty<bool>();

        private PrinterDeviceCommuniationManager CommunicationManager;

        public CheckboxedPrinterDevice(IPrinterDevice device, ICommunicationToDeviceServiceCreater communicationToDeviceCreater, ICommunicationToShindankunCreater communicationToShindankunCreater ,ILatestUploadDateManager latestUploadDateManager, IWebProxy proxy)
        {
            CommunicationManager = new PrinterDeviceCommuniationManager(device, communicationToDeviceCreater, communicationToShindankunCreater, latestUploadDateManager);
            this.Proxy = proxy;
        }

        private async Task<DiagnosisData> QueryDiagnosisDataInformation(CancellationToken? token = null)
        {
            return await CommunicationManager.QueryDiagnosisDataInformationAsync(true,token);

        }

        /// <summary>
        /// Returns true on success and false on any exception, which is never propagated, so
        /// callers learn the outcome from the bool or from Result. A null serverURL is passed on to
        /// the manager as it is.
        /// </summary>
        public async Task<bool> QueryDiagnosisDataInformationAndUploadAsync(TimeSpan marginTime, CancellationToken? token = null, string serverURL = null)
        {
            try
            {
                this.Result.Value = "";
                this.IsCommunitionNow.Value = true;

                //ちょっと間をあける
                await Task.Delay(marginTime);

                // The proxy kept at construction is used for the upload, and the token goes to the
                // manager; the margin delay above does not observe the token.
                await CommunicationManager.QueryDiagnosisDataInformationAndUploadWithoutCheckingAsync(this.Proxy, token, serverURL);
                this.Result.Value = Properties.Resources.ConnectionSucceeded;

                return true;
            }
            catch (AggregateException e)
            {
                // A task failure arrives wrapped in an AggregateException, so the log line uses
                // the inner exception's message.
                LogManager.WriteLog($"Fail - QueryDiagnosisDataInformationAndUploadAsync ({this.PrinterName}) => {e.InnerException.Message}");
                this.Result.Value = this.GetErrorMessage(e);
                return false;
            }
            catch (Exception e)
            {
                LogManager.WriteLog($"Fail - QueryDiagnosisDataInformationAndUploadAsync ({this.PrinterName})   => {e.Message}");
                this.Result.Value = this.GetErrorMessage(e);
                return false;
            }
            finally
            {
                // Runs after success and after both catch paths, so the busy flag does not stay
                // raised once this method ends.
                this.IsCommunitionNow.Value = false;
            }
        }

        public async Task<bool> QueryDiagnosisDataInformationAndCreateFile(TimeSpan marginTime, string folderPath, CancellationToken? token = null)
        {
            try
            {
                this.Result.Value = "";
                this.IsCommunitionNow.Value = true;

                //ちょっと間をあける
                await Task.Delay(marginTime);

                var diagnosisData = await CommunicationManager.QueryDiagnosisDataInformationAsync(true,token);

                //ファイル作成

                new Models.PC.FileSystem.DiagnosisFileCreater().CreateLogFile(folderPath: folderPath, basicInfo: CommunicationManager.Device.BasicInformation, rawText: diagnosisData.RawResponseData);
                this.Result.Value = Properties.Resources.SaveSucceeded;

                return true;
            }
            catch (AggregateException e)
            {
                LogManager.WriteLog($"Fail - QueryDiagnosisDataInformationAndCreateFile ({this.PrinterName}) => {e.InnerException.Message}");
                this.Result.Value = this.GetErrorMessage(e);
                return false;
            }
            catch (Exception e)
            {
                LogManager.WriteLog($"Fail - QueryDiagnosisDataInformationAndCreateFile ({this.PrinterName})   => {e.Message}");
                this.Result.Value = this.GetErrorMessage(e);
                return false;
            }
            finally
            {
                this.IsCommunitionNow.Value = false;
            }
        }

        /// <summary>
        /// Both values are read from the device's basic information; PrinterName also labels the
        /// failure log lines.
        /// </summary>
        public string PrinterName => this.CommunicationManager.Device.BasicInformation.PrinterName;
        public string Port => this.CommunicationManager.Device.BasicInformation.Port.Name;

        private IWebProxy Proxy { get; }

        /// <summary>
        /// Disposes the three reactive properties this entry creates.
        /// </summary>
        public void Dispose()
        {
            this.Result.Dispose();
            this.IsChecked.Dispose();
            this.IsCommunitionNow.Dispose();
        }

        /// <summary>
        /// Maps an exception to a user-facing resource string by type tests in order. PJL command
        /// errors come first: a device-busy result gives DeviceError and any other PJL result gives
        /// ConnectionError. Socket errors give ConnectionError, HTTP request errors give
        /// FailServer, and anything else gives Error.
        /// </summary>
        private string GetErrorMessage(Exception e)
        {

            if (e is PJLCommandException)
            {
                // A busy result, the exclusive-access case, is reported as a device problem rather
                // than a connection problem.
                if (((PJLCommandException)e).Result == Rendatix.AppDevKit.BrPjlCommand.PjlCommandResults.PJL_ERR_DEVICE_BUSY)//排他エラーのとき
                {
                    return Properties.Resources.DeviceError;
                }

                return Properties.Resources.ConnectionError;
            }
            if (e is SocketException)
            {
                return Properties.Resources.ConnectionError;
            }
            if (e is HttpRequestException)
            {
                return Properties.Resources.FailServer;
            }

            return Properties.Resources.Error;
            
        }
    }
}
