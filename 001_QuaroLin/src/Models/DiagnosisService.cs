/*
 * Periodically sends diagnosis data from the known printers to the diagnosis server.
 * StartToMonitor first queries server support for every device whose recorded state is still
 * unconfirmed. It then subscribes to a timer pipeline that, on each tick, keeps devices that
 * NeedUpdateChecker reports as due and that answer as online, and uploads them one by one while
 * auto upload is enabled. Each server call reloads the proxy settings and test server mode and
 * builds its own PrinterDeviceCommuniationManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuaroLin.Models.Device;
using QuaroLin.Models.Device.Communication;
using QuaroLin.Models.Device.UploadDateManagement;
using QuaroLin.Models.Log;
using QuaroLin.Models.SeverCommunication.Common;
using QuaroLin.Models.SeverCommunication.ToShindankun;
using QuaroLin.Models.Settings;
using QuaroLin.SeverCommunication.Common;
using Livet;

namespace QuaroLin.Models
{
    public class DiagnosisService
    {
        private List<PrinterDevice> RendatixDevices { get; set; }
        private ICommunicationToDeviceServiceCreater CommuniationToDeviceCreater { get; }
        private ICommunicationToShindankunCreater CommunicationToShindankunCreater { get; }
        private ILatestUploadDateManager LatestUploadDateManager { get; }
        private ISettingsManager ApplicationSettingsManager { get; }

        private IPrinterEnumerator PrinterEnumerator { get; }
        public DiagnosisService(
            QuaroLin.Models.Device.IPrinterEnumerator printerEnumerator,
            ICommunicationToDeviceServiceCreater communiationToDeviceCreater,
            ICommunicationToShindankunCreater communicationToShindankunCreater,
            ILatestUploadDateManager latestUploadDateManager,
            ISettingsManager applicationSettingsManager)
        {
            CommuniationToDeviceCreater = communiationToDeviceCreater;
            CommunicationToShindankunCreater = communicationToShindankunCreater;
            LatestUploadDateManager = latestUploadDateManager;
            ApplicationSettingsManager = applicationSettingsManager;


            // The device list is copied once here, so printers that appear later are not seen by
            // the check or the monitor.
            RendatixDevices = printerEnumerator.EnumRendatixPrinterDevices().ToList();

        }




        /// <summary>
        /// Returns once the support check is done and the subscription is made. The subscription is
        /// not kept, so monitoring goes on with nothing here to stop it.
        /// </summary>
        public async Task StartToMonitor()
        {
            await CheckAllDeviceSupportedShindankun();

            // Devices arrive one at a time on the timer thread. The blocking upload and the 5
            // second wait hold back the next device, so uploads start at least 5 seconds apart.
            // The enable flag is read for each device, so turning it off skips the rest of the
            // current tick.
            OnlineNowDevicesAsObservable().Subscribe(device =>
            {
                if (AutoUploadEnableManager.IsEnable())
                  {
                      UploadToShindanSever(device);
                      Task.Delay(TimeSpan.FromSeconds(5)).Wait();
                  }
            } );
        }


        private async Task CheckAllDeviceSupportedShindankun()
        {
            // Where is lazy, so each device's state lookup and log line run inside the foreach,
            // just before that device's support query.
            var notCheckDevice = RendatixDevices.Where(p =>
            {
                var supported = new NeedUpdateChecker().GetSupportedState(p.BasicInformation.PrinterName, LatestUploadDateManager);
                LogManager.WriteLog(String.Format("{0} => {1} ", p.BasicInformation.PrinterName, supported.ToString()));
                return   ( supported == SupportedState.Unconfirmed 
                           || supported == SupportedState.UnconfirmedNever);
            } );
            
            foreach (var device in notCheckDevice) {
                await  IsSupportedShindankun(device);                
            }
        }



        /// <summary>
        /// The first tick comes after 1 minute, then one every 10 minutes. After 1000 ticks Take
        /// completes and Repeat resubscribes, which restarts the 1 minute delay. Each tick forces a
        /// collection and then emits every device in the list.
        /// </summary>
        private IObservable<IPrinterDevice> OnlineNowDevicesAsObservable() {


                return Observable
                    .Timer(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(10))
                    .Take(1000)                
                    .Do(_ => GC.Collect())
                    .Repeat()
                    .SelectMany(_ => RendatixDevices)
                    .Where(device => {
                        return  new NeedUpdateChecker().IsNeedToUpload(device.BasicInformation.PrinterName, LatestUploadDateManager);
                    })
                    .Where(device => {

                        var ret = device.IsOnline();
                        LogManager.WriteLog(String.Format("{0} is Online ? {1} ", device.BasicInformation.PrinterName, ret.ToString()));
                        return ret;
                    });
            
        }

        /// <summary>
        /// Any failure, from loading settings to the server call, is logged and reported as false,
        /// so one device cannot break the loop in CheckAllDeviceSupportedShindankun.
        /// </summary>
        private async Task<bool> IsSupportedShindankun(IPrinterDevice device)
        {
            try
            {
                var webProxySettings =   ApplicationSettingsManager.Load().WebProxySettings ; 
                var communicationManager = CreatePrinterDeviceCommuniationManager(  device );
                var serverURL = ShindankunTestServerManager.IsTestServerMode() ? ServerDefines.TestServerURL     : null;
                var ret = await  communicationManager.IsSupportedShindankunAsync( ProxyHelper.CreateWebProxy(webProxySettings) , serverURL:serverURL );
                LogManager.WriteLog(String.Format("{0} is Supported ? {1} ", device.BasicInformation.PrinterName, ret.ToString()));
                return ret;
            }
            catch (Exception e)
            {
                LogManager.WriteLog( String.Format("Fail - IsSupportedShindankun ({0})   => {1}", device.BasicInformation.PrinterName, e.Message));
                return false;
            }
            finally
            {
                GC.Collect();
            }

        }

        /// <summary>
        /// Runs synchronously, because Wait blocks until the upload ends. No exception leaves this
        /// method, so a failed upload never ends the monitoring subscription.
        /// </summary>
        private void UploadToShindanSever(IPrinterDevice device)
        {
            try
            {
                var webProxySettings = ApplicationSettingsManager.Load().WebProxySettings;
                var communicationManager = CreatePrinterDeviceCommuniationManager(device); 
                var serverURL = ShindankunTestServerManager.IsTestServerMode() ? ServerDefines.TestServerURL : null;
                communicationManager.QueryDiagnosisDataInformationAndUploadAsync(ProxyHelper.CreateWebProxy(webProxySettings), serverURL: serverURL).Wait();
                LogManager.WriteLog( String.Format("Success - Send Data to Server ({0}", device.BasicInformation.PrinterName));

            }
            catch (AggregateException e)
            {
                // Wait wraps the task's failure in an AggregateException, so the inner message is
                // logged. Failures before the Wait, such as loading settings, go to the general
                // catch.
                LogManager.WriteLog( String.Format("Fail - Send Data to Server ({0}) => {1}", device.BasicInformation.PrinterName, e.InnerException.Message));
            }
            catch (Exception e)
            {
                LogManager.WriteLog( String.Format("Fail - Send Data to Server ({0}) => {1}", device.BasicInformation.PrinterName, e.Message));
            }
            finally
            {
                GC.Collect();
            }
        }


        /// <summary>
        /// Each call builds a new manager around the same shared creators and upload date manager.
        /// </summary>
        private PrinterDeviceCommuniationManager CreatePrinterDeviceCommuniationManager(IPrinterDevice device)
        {
            return new PrinterDeviceCommuniationManager(device, CommuniationToDeviceCreater, CommunicationToShindankunCreater,  LatestUploadDateManager);
        }


    }
}
