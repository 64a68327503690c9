using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.Win32;
using QuaroLin.Models;
using QuaroLin.Models.AppUpdate;
using QuaroLin.Models.Device;
using QuaroLin.Models.Device.Communication;
using QuaroLin.Models.Device.UploadDateManagement;
using QuaroLin.Models.PC.App;
using QuaroLin.Models.SeverCommunication.ToShindankun;
using QuaroLin.Models.SeverCommunication.ToUpdateServer;
using QuaroLin.Models.Settings;
using QuaroLin.Properties;
using QuaroLin.SeverCommunication.Common;
using QuaroLin.ViewModels;
using QuaroLin.ViewModels.ETC;
using Reactive.Bindings;
using Xunit;

namespace Tests
{

    /// <summary>
    /// QuaroLin through its own classes, against the stand-in server and a printers file
    /// written here. Settings and records live in Mono's emulated registry (HOME is moved by the
    /// test command) and are removed after each test.
    /// </summary>
    [Collection("StandInServer")]
    public class QuaroLinTests : IDisposable
    {
        private const string Printers = @"[Rendatix A]
Driver=Rendatix A series
Port=USB001
Serial=SA-001
Model=A
Firm=1.00
Country=JP
PageCount=42
[Rendatix B]
Driver=Rendatix B series
Port=USB002
Serial=SB-002
PageCount=7
[Rendatix C]
Driver=Rendatix C series
Port=USB003
State=Busy
[Rendatix PC-FAX]
Driver=Rendatix PC-FAX v.2
Port=BRPCFX:
[Other]
Driver=Other maker
Port=LPT1
";

        /// <summary>
        /// A field initializer runs before the constructor body, so DataFolder exists when the
        /// constructor writes into it.
        /// </summary>
        private readonly StandInServerFixture server = new StandInServerFixture();

        public QuaroLinTests()
        {
            // Under xunit the synchronization context posts, so a new view model's commands could still show
            // their first CanExecute when read; the WPF dispatcher delivers it before any click.
            ReactivePropertyScheduler.SetDefault(ImmediateScheduler.Instance);
            // Writing into the data folder means the fixture's Dispose deletes this file along
            // with the folder.
            var printersFile = Path.Combine(server.DataFolder, "printers.txt");
            File.WriteAllText(printersFile, Printers);
            // The support test expects Rendatix A, whose driver is the one name listed here, to
            // come back Supported and Rendatix B NotSupported.
            File.WriteAllText(Path.Combine(server.DataFolder, "drivers.txt"), "Rendatix A series\n");
            Environment.SetEnvironmentVariable("QUERY2_PRINTERS_FILE", printersFile);
            Environment.SetEnvironmentVariable("UPDATE_SERVER_URL", server.Url);
        }

        /// <summary>
        /// DeleteSubKeyTree with false does not throw when the key is absent, so tests that saved
        /// nothing also end cleanly.
        /// </summary>
        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Rendatix", false);
            Environment.SetEnvironmentVariable("QUERY2_PRINTERS_FILE", null);
            Environment.SetEnvironmentVariable("UPDATE_SERVER_URL", null);
            server.Dispose();
        }

        private string Port => new Uri(server.Url).Port.ToString();

        /// <summary>
        /// Saves a whole ApplicationSettings in which only the proxy fields are set, so every other
        /// setting takes its default.
        /// </summary>
        private void SaveProxy(string port)
        {
            new SettingsManager().Save(new ApplicationSettings
            {
                WebProxySettings = { Type = WebProxySettingType.UseProxy, URL = "127.0.0.1", PortNumber = port },
            });
        }

        /// <summary>
        /// One file per stored upload; before any upload the folder does not exist and the result
        /// is empty rather than an exception.
        /// </summary>
        private string[] Uploads()
        {
            var folder = Path.Combine(server.DataFolder, "uploads");
            return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(File.ReadAllText).ToArray() : new string[0];
        }

        /// <summary>
        /// Single throws when the name is not among the enumerated Rendatix devices, so a test that
        /// asks for a filtered-out printer fails here.
        /// </summary>
        private IPrinterDevice Printer(string name)
        {
            return new PrinterEnumerator().EnumRendatixPrinterDevices().Single(p => p.BasicInformation.PrinterName == name);
        }

        // The start checks each unconfirmed maker printer; the monitor's upload reaches the server.
        [Fact]
        public async Task AutomaticUploadChecksSupportThenUploadsSupportedPrinters()
        {
            SaveProxy(Port);
            var manager = LatestUploadDateManager.Instance;
            var settings = new SettingsManager();
            var service = new DiagnosisService(new PrinterEnumerator(), new CommunicationToDeviceServiceCreater(), new CommunicationToShindankunCreater(), manager, settings);

            await service.StartToMonitor();

            Assert.Equal(SupportedState.Supported, manager.GetSupportedState("Rendatix A"));
            Assert.Equal(SupportedState.NotSupported, manager.GetSupportedState("Rendatix B"));
            // The Other printer is expected never to be checked at all, unlike a failed check,
            // which FailedSupportCheckIsRecordedAsUnconfirmed expects to record as Unconfirmed.
            Assert.Equal(SupportedState.UnconfirmedNever, manager.GetSupportedState("Other"));
            Assert.True(new NeedUpdateChecker().IsNeedToUpload("Rendatix A", manager));

            // Both printers go through the same upload call, yet the test expects one stored
            // upload and no date for B, because only A was recorded as Supported.
            foreach (var name in new[] { "Rendatix A", "Rendatix B" })
            {
                var communication = new PrinterDeviceCommuniationManager(Printer(name), new CommunicationToDeviceServiceCreater(), new CommunicationToShindankunCreater(), manager);
                await communication.QueryDiagnosisDataInformationAndUploadAsync(settings.GetWebProxy());
            }

            var upload = Assert.Single(Uploads());
            Assert.Contains("SA-001", upload);
            Assert.Contains("PageCount=42", upload);
            Assert.NotNull(manager.GetLatestUploadDate("Rendatix A"));
            Assert.Null(manager.GetLatestUploadDate("Rendatix B"));
            // Right after the upload, A is no longer due.
            Assert.False(new NeedUpdateChecker().IsNeedToUpload("Rendatix A", manager));
        }

        // A check that fails leaves the printer unconfirmed, so the next start checks it again.
        [Fact]
        public async Task FailedSupportCheckIsRecordedAsUnconfirmed()
        {
            // Port 1 makes the support check fail.
            SaveProxy("1");
            var service = new DiagnosisService(new PrinterEnumerator(), new CommunicationToDeviceServiceCreater(), new CommunicationToShindankunCreater(), LatestUploadDateManager.Instance, new SettingsManager());

            await service.StartToMonitor();

            Assert.Equal(SupportedState.Unconfirmed, LatestUploadDateManager.Instance.GetSupportedState("Rendatix A"));
        }

        [Fact]
        public void PrinterIsDueAgainOnlyAfterTheUploadInterval()
        {
            var manager = LatestUploadDateManager.Instance;
            manager.SetSupportedState("Rendatix A", SupportedState.Supported);
            // One minute past the interval makes A due; the second check below only holds if
            // UploadInterval is longer than one hour.
            manager.SetLatestUploadDate("Rendatix A", DateTime.Now - NeedUpdateChecker.UploadInterval - TimeSpan.FromMinutes(1));
            Assert.True(new NeedUpdateChecker().IsNeedToUpload("Rendatix A", manager));

            manager.SetLatestUploadDate("Rendatix A", DateTime.Now - TimeSpan.FromHours(1));
            Assert.False(new NeedUpdateChecker().IsNeedToUpload("Rendatix A", manager));
        }

        // Every edit is saved at once; start automatically registers and removes the Run entry.
        [Fact]
        public void SettingsAreSavedAtOnceAndAutoStartRegistersTheProgram()
        {
            // No explicit save is made: reloaded is a new view model reading the stored settings,
            // so the test expects each property change to be written at once.
            var viewModel = new SettingUserControlViewModel();
            viewModel.WebProxyType.Value = WebProxySettingType.UseProxy;
            viewModel.ProxyURL.Value = "127.0.0.1";
            viewModel.ProxyPortNumber.Value = "8080";
            viewModel.IsAutoRun.Value = true;

            var reloaded = new SettingUserControlViewModel();
            Assert.Equal(WebProxySettingType.UseProxy, reloaded.WebProxyType.Value);
            Assert.Equal("127.0.0.1", reloaded.ProxyURL.Value);
            Assert.Equal("8080", reloaded.ProxyPortNumber.Value);
            Assert.True(reloaded.IsAutoRun.Value);
            const string runKey = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run";
            // The Run value named ShindanKun is expected to hold the quoted program path followed
            // by /autorun.
            Assert.EndsWith("QuaroLin.exe\" /autorun", (string)Registry.GetValue(runKey, "ShindanKun", null));

            reloaded.IsAutoRun.Value = false;
            Assert.Null(Registry.GetValue(runKey, "ShindanKun", null));
        }

        // Direct goes without a proxy; a proxy server without its port falls back to the system's proxy.
        [Fact]
        public void ProxySettingGivesTheProxy()
        {
            Assert.Null(new WebProxySettings { Type = WebProxySettingType.Direct }.CreateWebProxy());
            // Same checks identity: with no port the setting is expected to hand back the shared
            // system default proxy instance itself.
            Assert.Same(System.Net.WebRequest.DefaultWebProxy, new WebProxySettings { Type = WebProxySettingType.UseProxy, URL = "127.0.0.1" }.CreateWebProxy());
        }

        // Test connection through the proxy setting.
        [Fact]
        public async Task TestConnectionShowsSuccessOrFailure()
        {
            var viewModel = new SettingUserControlViewModel();
            viewModel.ProxyURL.Value = "127.0.0.1";
            viewModel.ProxyPortNumber.Value = Port;
            // ExecuteAsync is awaited so CommunicationTestResult is read only after the test
            // connection has finished.
            await viewModel.TestCommunicationCommand.ExecuteAsync();
            Assert.Equal(Resources.SuccessServer, viewModel.CommunicationTestResult.Value);

            viewModel.ProxyPortNumber.Value = "1";
            await viewModel.TestCommunicationCommand.ExecuteAsync();
            Assert.Equal(Resources.FailServer, viewModel.CommunicationTestResult.Value);
        }

        // An update is found for an older version only; the updater is downloaded, or cancelled.
        [Fact]
        public async Task UpdateCheckAndUpdaterDownload()
        {
            WriteCatalog("1.0.0.0");
            Assert.False(await new CommunicationToUpdateServer().IsExistUpdateAsync(null, false));

            WriteCatalog("1.0.1.0");
            Assert.True(await new CommunicationToUpdateServer().IsExistUpdateAsync(null, false));

            var result = await Download(cancel: false);
            Assert.Equal(DownloadUpdaterResult.ResultType.Success, result.Type);
            // The downloaded file holds the text WriteCatalog put under files; it is deleted so no
            // temporary file outlives the test.
            Assert.Equal("updater", File.ReadAllText(result.UpdaterPath));
            File.Delete(result.UpdaterPath);

            Assert.Equal(DownloadUpdaterResult.ResultType.Cancel, (await Download(cancel: true)).Type);
        }

        // The version tab's update check on opening; an unreachable server leaves no unobserved exception.
        [Fact]
        public async Task UpdateCheckOnOpeningHandlesAnUnreachableServer()
        {
            // Only exceptions whose text mentions CommunicationToUpdateServer are counted, so
            // unobserved exceptions left by other tests do not change the result.
            var unobserved = 0;
            EventHandler<UnobservedTaskExceptionEventArgs> count = (s, e) =>
            {
                if (e.Exception.ToString().Contains(nameof(CommunicationToUpdateServer))) Interlocked.Increment(ref unobserved);
            };
            TaskScheduler.UnobservedTaskException += count;
            // Port 1 makes the update check fail; Dispose clears the variable afterwards.
            Environment.SetEnvironmentVariable("UPDATE_SERVER_URL", "http://127.0.0.1:1");
            var thread = new Thread(() =>
            {
                // The view model observes on the dispatcher of the thread that makes it.
                var dispatcher = Dispatcher.CurrentDispatcher;
                new VersionUserControlViewModel(null);
            });
            thread.Start();
            thread.Join();
            // An unobserved task exception is raised only when the faulted task is finalized, so
            // the loop forces collection and finalizers for up to 20 rounds of 100 ms (about two
            // seconds), stopping early once one is counted.
            for (var i = 0; i < 20 && unobserved == 0; i++)
            {
                await Task.Delay(100);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            // The handler is removed before asserting so it does not count exceptions from later
            // tests.
            TaskScheduler.UnobservedTaskException -= count;
            Assert.Equal(0, unobserved);
        }

        /// <summary>
        /// The catalog names ShindanKunSetup.exe, written under files with the content "updater",
        /// and version sets its LatestVersion.
        /// </summary>
        private void WriteCatalog(string version)
        {
            server.WriteFile("files/ShindanKunSetup.exe", "updater");
            server.WriteFile("catalog.xml", $"<Catalog><Application Name=\"Shindan\" VersionKey=\"Shindan\" LatestVersion=\"{version}\" File=\"ShindanKunSetup.exe\" /></Catalog>");
        }

        /// <summary>
        /// TrySetResult keeps a second message from throwing; the first result completes the task.
        /// With cancel the cancel command runs before the start command, and the test expects a
        /// Cancel result.
        /// </summary>
        private static async Task<DownloadUpdaterResult> Download(bool cancel)
        {
            var viewModel = new UpdaterDownloadWindowViewModel();
            var result = new TaskCompletionSource<DownloadUpdaterResult>();
            viewModel.DownloadUpdaterResultMessagnger.Subscribe(r => result.TrySetResult(r));
            if (cancel) viewModel.CancelDownloadCommand.Execute();
            viewModel.StartToDownloadCommand.Execute();
            return await result.Task;
        }

        // Ticked rows are sent or saved; a busy printer shows a device error.
        [Fact]
        public async Task ManualSendAndSave()
        {
            SaveProxy(Port);
            var viewModel = new ManuallyDeivceSelectionUserControlViewModel();
            Assert.Equal(new[] { "Rendatix A", "Rendatix B", "Rendatix C" }, viewModel.Devices.Select(d => d.PrinterName));
            // With no row ticked, sending is expected to be disabled.
            Assert.False(viewModel.SendToServerCommand.CanExecute());

            // Index 1 is Rendatix B, following the listing order asserted above.
            var row = viewModel.Devices[1];
            row.IsChecked.Value = true;
            var result = new TaskCompletionSource<string>();
            // Where skips null and empty values, so the first real result message completes the
            // task.
            row.Result.Where(r => !string.IsNullOrEmpty(r)).Subscribe(r => result.TrySetResult(r));
            viewModel.SendToServerCommand.Execute();
            Assert.Equal(Resources.ConnectionSucceeded, await result.Task);
            Assert.Contains("SB-002", Assert.Single(Uploads()));

            // The folder is made inside the data folder, which the fixture deletes at the end.
            var folder = new QuaroLin.Models.PC.FileSystem.DiagnosisFileCreater().CreateFolder(server.DataFolder);
            Assert.True(await row.QueryDiagnosisDataInformationAndCreateFile(TimeSpan.Zero, folder));
            Assert.Equal(Resources.SaveSucceeded, row.Result.Value);
            Assert.Equal("Serial=SB-002\r\nPageCount=7", File.ReadAllText(Path.Combine(folder, "Rendatix B.txt")));

            var busy = viewModel.Devices[2];
            Assert.False(await busy.QueryDiagnosisDataInformationAndUploadAsync(TimeSpan.Zero));
            Assert.Equal(Resources.DeviceError, busy.Result.Value);
        }

        // Each command-line option asks for the settings window (or not) and sets the self-update flag.
        [Theory]
        [InlineData("/AUTORUN", true, null, false)]
        [InlineData("/installer", true, true, true)]
        [InlineData("/installer", false, null, false)]
        [InlineData("/manual", false, true, false)]
        [InlineData("", true, false, false)]
        public void InitializeFollowsTheCommandLine(string option, bool flagBefore, bool? versionTabFirst, bool flagAfter)
        {
            Environment.SetEnvironmentVariable("QUERY2_PRINTERS_FILE", null);
            SelfUpdateSetting.SetSelfUpdateFlag(flagBefore);
            DiagnosisCommandLine.Arguments = new[] { option };
            var requests = new List<bool>();
            var viewModel = new MainWindowViewModel();
            // Subscribing before Initialize records any request made during Initialize.
            viewModel.DisplaySettingWindow.Subscribe(requests.Add);

            viewModel.Initialize();

            DiagnosisCommandLine.Arguments = new string[0];
            // A null versionTabFirst expects no request, a value exactly one request with it:
            // "/installer" with the flag on expects one true request and turns the flag off, ""
            // expects one false request. The upper-case "/AUTORUN" row expects the option to be
            // recognised like the "/autorun" written into the Run entry.
            Assert.Equal(versionTabFirst.HasValue ? new[] { versionTabFirst.Value } : new bool[0], requests);
            Assert.Equal(flagAfter, SelfUpdateSetting.IsSelfUpdateFlagOn());
        }
    }
}
