/*
 * Drives the updater download window. The start command runs the download on the task pool and
 * publishes a DownloadUpdaterResult through DownloadUpdaterResultMessagnger, and the cancel
 * command cancels that download. The download goes through CommunicationToUpdateServer with the
 * proxy from the current settings and the inspect-mode flag. Every outcome, including cancellation
 * and errors, becomes a result rather than an exception.
 */
using Rendatix.AppDevKit.Query2.LibraryInterface.Win32W;
using QuaroLin.Models.SeverCommunication.ToUpdateServer;
using QuaroLin.ViewModels.ETC;
using Livet;
using Reactive.Bindings;
using System;
using System.Threading;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Net;
using QuaroLin.Models.Settings;

namespace QuaroLin.ViewModels
{
    public class UpdaterDownloadWindowViewModel : ViewModel
    {
        //ダウンロードをキャンセル
        public ReactiveCommand CancelDownloadCommand { get; } = new ReactiveCommand();

        //ダウンロードを開始
        public ReactiveCommand StartToDownloadCommand { get; } = new ReactiveCommand();

        //ダウンロード結果（ダウンロードしたUpdaterへのパス）を通知
        public ReactiveCommand<DownloadUpdaterResult> DownloadUpdaterResultMessagnger { get; } = new ReactiveCommand<DownloadUpdaterResult>();

        /// <summary>
        /// There is one token source for the life of the view model. Once it is cancelled, any
        /// later download started from this instance gets an already-cancelled token.
        /// </summary>
        private readonly CancellationTokenSource CancellationSource = new CancellationTokenSource();

        public UpdaterDownloadWindowViewModel()
        {
            CompositeDisposable.Add(CancellationSource);
            CompositeDisposable.Add(StartToDownloadCommand);
            CompositeDisposable.Add(DownloadUpdaterResultMessagnger);

            //ダウンロード開始。終了したらメッセージ
            this.StartToDownloadCommand
                .ObserveOn(TaskPoolScheduler.Default)
                .Subscribe(async _ =>
                {
                    // This runs on the task pool because of ObserveOn, so the UI thread is not
                    // blocked while the download is awaited.
                    var result = await DownloadUpdaterAsync();
                    DownloadUpdaterResultMessagnger.Execute(result);
                })
                .AddCompsiteDisposable(CompositeDisposable);

            this.CancelDownloadCommand
                .Subscribe(_ =>
                {
                    CancellationSource.Cancel();
                })
                .AddCompsiteDisposable(CompositeDisposable);
        }

        /// <summary>
        /// 更新プログラムのダウンロード
        /// </summary>
        private async Task<DownloadUpdaterResult> DownloadUpdaterAsync()
        {
            try
            {
                var communication = new CommunicationToUpdateServer();
                var filePath = await communication.DownloadAsync(GetProxy(), UpdateServerInspectModeManager.IsInspectMode(), CancellationSource.Token);

                return new DownloadUpdaterResult(filePath);
            }
            catch (OperationCanceledException e)
            {
                // Cancellation is caught before the general handler so that it maps to Cancel
                // instead of Error.
                return new DownloadUpdaterResult(DownloadUpdaterResult.ResultType.Cancel, "キャンセル", e);
            }
            catch (Exception e)
            {
                return new DownloadUpdaterResult(DownloadUpdaterResult.ResultType.Error, "エラー", e);
            }
        }

        private IWebProxy GetProxy()
        {
            // A new SettingsManager is created on each call to get the proxy.
            return new SettingsManager().GetWebProxy();
        }
    }
}
