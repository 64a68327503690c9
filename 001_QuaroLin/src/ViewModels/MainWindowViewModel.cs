/*
 * Sets up diagnosis monitoring for the main window and decides, from the command-line options,
 * whether the settings window opens once the window is shown. The constructor wires the printer
 * enumerator, the device and server communication creators, the shared upload-date manager and the
 * settings into a DiagnosisService, and starts monitoring at once. Initialize then runs the
 * command-line checks.
 */
using Rendatix.AppDevKit.Query2.LibraryInterface.Win32W;
using QuaroLin.Models;
using QuaroLin.Models.AppUpdate;
using QuaroLin.Models.Device;
using QuaroLin.Models.Device.UploadDateManagement;
using QuaroLin.Models.SeverCommunication.ToShindankun;
using QuaroLin.Models.Settings;
using Livet;
using Reactive.Bindings;
using System.Linq;
using QuaroLin.Models.PC.App;
using QuaroLin.Models.Device.Communication;

namespace QuaroLin.ViewModels
{
  public class MainWindowViewModel : ViewModel
    {
        /// <summary>
        /// 診断サービス
        /// </summary>
        private DiagnosisService DiagnosisService { get; }

        /// <summary>
        /// 設定画面命令
        /// </summary>
        public ReactiveCommand<bool> DisplaySettingWindow { get; } = new ReactiveCommand<bool>();

        public MainWindowViewModel()
        {
            var printerEnumerator = new PrinterEnumerator();
            var comunicationToDeviceServiceCreater = new CommunicationToDeviceServiceCreater();

            var communicationCreater = new CommunicationToShindankunCreater();
            var uploadDateManager = QuaroLin.Models.Device.UploadDateManagement.LatestUploadDateManager.Instance;

            var settings = new SettingsManager();

            DiagnosisService = new DiagnosisService(printerEnumerator, comunicationToDeviceServiceCreater, communicationCreater, uploadDateManager,settings);
            DiagnosisService.StartToMonitor();
        }

        /// <summary>
        /// ウィンドウ表示後に呼んで追加動作をさせる
        /// </summary>
        public void Initialize()
        {
            // The checks run in a fixed order and the first match wins. So Autorun given together
            // with ManuallySend clears the self-update flag and opens nothing.
            var commandLines = new DiagnosisCommandLine().Get();
            //自動実行なら設定は開かない
            if (commandLines.Contains(CommandLineOperationType.Autorun))
            {
                SelfUpdateSetting.SetSelfUpdateFlag(false);
                return;
            }

            //インストーラーから初回起動は設定開く
            if (commandLines.Contains(CommandLineOperationType.FromInstaller))
            {
                // On an installer launch the settings window opens only when the self-update flag
                // is set, and the flag is left as it is.
                if (SelfUpdateSetting.IsSelfUpdateFlagOn())
                {
                    DisplaySettingWindow.Execute(true);
                }
                return;
            }

            //手動送信の指示があったら設定を開く
            if (commandLines.Contains(CommandLineOperationType.ManuallySend))
            {
                DisplaySettingWindow.Execute(true);
                return;
            }

            // With none of the three options the flag is cleared and the command fires with false.
            SelfUpdateSetting.SetSelfUpdateFlag(false);
            DisplaySettingWindow.Execute(false);

        }    
        
    }
}
