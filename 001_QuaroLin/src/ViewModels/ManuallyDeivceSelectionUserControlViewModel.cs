/*
 * Backs the manual device selection screen. It enumerates printers, drops any whose driver name
 * contains PC-FAX, and wraps each remaining printer in a CheckboxedPrinterDevice with fresh
 * communication creators, the shared upload-date manager and the proxy from settings. Both
 * commands are enabled only while at least one device is checked and no run is in progress. Saving
 * asks the dialog service for a folder, creates a folder under it and writes a diagnosis file for
 * each checked device. Sending uploads each checked device's data to ServerURL. Both runs execute
 * on the task pool, hold IsCommunicationNow for their whole duration and visit checked devices one
 * at a time.
 */
using QuaroLin.Models.Device;
using QuaroLin.Models.SeverCommunication.Common;
using QuaroLin.Models.SeverCommunication.ToShindankun;
using QuaroLin.ViewModels.Service;
using Reactive.Bindings;
using System;
using System.Linq;
using System.Reactive.Linq;
using Models = QuaroLin.Models;

namespace QuaroLin.ViewModels
{
    public class ManuallyDeivceSelectionUserControlViewModel : IDisposable
    {
        public ReadOnlyReactiveCollection<CheckboxedPrinterDevice> Devices { get; }
        public ReactiveProperty<bool> IsCommunicationNow { get; } = new ReactiveProperty<bool>();
        /// <summary>
        /// Starts at the test server address; the send command reads the current value for each
        /// device as it runs.
        /// </summary>
        public ReactiveProperty<string> ServerURL { get; } = new ReactiveProperty<string>(initialValue: ServerDefines.TestServerURL);
        public ReactiveProperty<bool> IsDeviceNotExist { get; } = new ReactiveProperty<bool>();
        public ReactiveCommand SendToServerCommand { get; }
        public ReactiveCommand SaveFileCommand { get; }



        public ManuallyDeivceSelectionUserControlViewModel():this(dialogService: null){}
        public ManuallyDeivceSelectionUserControlViewModel(MessageDialogService dialogService)
        {
            this.DialogService = dialogService;

            var checkingPrinterDeviceList = new PrinterEnumerator().EnumRendatixPrinterDevices().Where(p=>p.BasicInformation.DriverName.Contains("PC-FAX") == false ).Select(device => new CheckboxedPrinterDevice(device, new Models.Device.Communication.CommunicationToDeviceServiceCreater() , new CommunicationToShindankunCreater() , Models.Device.UploadDateManagement.LatestUploadDateManager.Instance ,new Models.Settings.SettingsManager().GetWebProxy())).ToList();

            this.Devices = checkingPrinterDeviceList.ToObservable().ToReadOnlyReactiveCollection();

            // Drives the empty-list message. It is computed once because the device list is built
            // once in this constructor.
            this.IsDeviceNotExist.Value = checkingPrinterDeviceList.Count == 0;

            // Any checkbox change re-evaluates whether any device is checked. With two devices,
            // checking the first emits true, and unchecking it again emits false because the
            // second is also unchecked.
            var canCommandAnyPrintersMerge = checkingPrinterDeviceList.Select(p => p.IsChecked).Merge()
                                                .Select(_  =>checkingPrinterDeviceList.Any(p=>p.IsChecked.Value));

            //通信していないかつ、チェックされているデバイスがあるとき
            var canCommandNotCommunicationAndAnyChecked = canCommandAnyPrintersMerge.CombineLatest(this.IsCommunicationNow, (isChecked, communicationNow) => isChecked && !communicationNow);

            this.SaveFileCommand = canCommandNotCommunicationAndAnyChecked.ToReactiveCommand();
            // A null path from the folder dialog ends the command here, and no device runs.
            this.SaveFileCommand.Select(_ => this.DialogService.DisplayFolderDialog("")).Where(path => path != null).Subscribe(path =>
            {
                try
                {
                    // The output folder is created before any device is queried. The catch covers
                    // only work on this thread; the per-device work runs later on the task pool
                    // and reports through each device's Result.
                    var folderPath = new Models.PC.FileSystem.DiagnosisFileCreater().CreateFolder(path);
    
                    // Return on the task pool moves the run off the calling thread. Each .Result
                    // blocks that pool thread, so checked devices run in sequence, each with its
                    // own 5 second margin; three checked devices take at least 15 seconds. Finally
                    // clears the flag when the sequence ends.
                    Observable.Return(1, System.Reactive.Concurrency.TaskPoolScheduler.Default)
                    .Do(_ => this.IsCommunicationNow.Value = true)
                    .SelectMany(_ => this.Devices)
                    .Where(device => device.IsChecked.Value)
                    .Select(device => device.QueryDiagnosisDataInformationAndCreateFile(TimeSpan.FromSeconds(5), folderPath).Result)
                    .Finally(() => this.IsCommunicationNow.Value = false)
                    .Subscribe();
                }
                catch(Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
            });

            this.SendToServerCommand = canCommandNotCommunicationAndAnyChecked.ToReactiveCommand();
            // Same pipeline as saving, but uploading; raising IsCommunicationNow also disables
            // both commands until the run finishes.
            this.SendToServerCommand.Subscribe(__=>
            {
                //通信の重複を避けるため
                Observable.Return(1, System.Reactive.Concurrency.TaskPoolScheduler.Default)
                .Do(_ => this.IsCommunicationNow.Value = true)
                .SelectMany(_ => this.Devices)
                .Where(device => device.IsChecked.Value)
                .Select(device => device.QueryDiagnosisDataInformationAndUploadAsync(TimeSpan.FromSeconds(5), serverURL: this.ServerURL.Value).Result)
                .Finally(() => this.IsCommunicationNow.Value = false)
                .Subscribe();
            });




        }

        private MessageDialogService DialogService { get; }

        /// <summary>
        /// Each device is disposed before the collection that holds them.
        /// </summary>
        public void Dispose()
        {
            this.SendToServerCommand?.Dispose();
            this.SaveFileCommand?.Dispose();
            this.IsCommunicationNow?.Dispose();

            this.Devices?.ToList().ForEach(device => device.Dispose()); 
            this.Devices?.Dispose();
        }
    }
}
