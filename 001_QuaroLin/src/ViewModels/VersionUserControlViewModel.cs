using Rendatix.AppDevKit.Query2.LibraryInterface.Win32W;
using QuaroLin.Models.AppUpdate;
using QuaroLin.Models.PC.App;
using QuaroLin.Models.SeverCommunication.ToUpdateServer;
using QuaroLin.Models.Settings;
using QuaroLin.Properties;
using QuaroLin.ViewModels.ETC;
using QuaroLin.ViewModels.Service;
using Livet;
using Reactive.Bindings;
using System;
using System.Diagnostics;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Net;

namespace QuaroLin.ViewModels
{
    public class VersionUserControlViewModel
    {
        private IDownloadUpdaterWindowService DownloadUpdaterWindowService { get; }

        //コピーライト
        public string Copyright => ApplicationVersion.CopyRight;

        //更新の開始命令
        public ReactiveCommand StartToUpdateCommand { get; }

        //更新状態
        public ReactiveProperty<UpdateState> UpdateStatus { get; } = new ReactiveProperty<UpdateState>(UpdateState.None);

        //更新結果　エラーなどを表示
        public ReactiveProperty<string> UpdateResultMessage { get; } = new ReactiveProperty<string>();

        public VersionUserControlViewModel(IDownloadUpdaterWindowService downloadUpdaterWindowService)
        {
            DownloadUpdaterWindowService = downloadUpdaterWindowService;

            //自身のアップデートを行った後はメッセージ表示
            if (SelfUpdateSetting.IsSelfUpdateFlagOn())
            {
                SelfUpdateSetting.SetSelfUpdateFlag(false);
                // UpdatedNow is not NeedToUpdate, so the update command starts disabled unless the
                // check below finds another update.
                UpdateStatus.Value = UpdateState.UpdatedNow;
                UpdateResultMessage.Value = Resources.UpdatingCompleted;
            }
            //常に最新かチェックを行う
            CheckUpdate();

            //アップデートモードなら可能状態にする
            StartToUpdateCommand = UpdateStatus
                .Select(s => s == UpdateState.NeedToUpdate)
                .ToReactiveCommand();

            //アップデート開始
            this.StartToUpdateCommand
                .ObserveOn(TaskPoolScheduler.Default)
                .Do(_ =>
                {
                    // The message is cleared on the task pool. The pipeline then returns to the
                    // dispatcher because DoUpdateSelf opens a window.
                    UpdateResultMessage.Value = "";
                })
                .ObserveOnDispatcher()
                .Subscribe(_ =>
                {
                    DoUpdateSelf();
                });
        }

        /// <summary>
        /// 自己アップデート
        /// </summary>
        private void DoUpdateSelf()
        {
            try
            {
                //アップデートプログラムのダウンロードへ
                var result = DownloadUpdaterWindowService.Show();

                //キャンセルされた場合は終了
                if (result.Type == DownloadUpdaterResult.ResultType.Cancel) return;

                //エラーならエラーメッセージ表示
                if (result.Type == DownloadUpdaterResult.ResultType.Error)
                {
                    UpdateResultMessage.Value= Resources.FailedToDownload;
                    return;
                }

                // On success the updater process is started, the flag is set for the next launch,
                // and the application exits with code 0.
                using(Process.Start(result.UpdaterPath))
                {
                    SelfUpdateSetting.SetSelfUpdateFlag(true);
                    Environment.Exit(0);  //そのまま終了
                }
            }
            catch
            {
                // Any exception from the dialog, the process start or the flag write shows the
                // generic error text.
                UpdateResultMessage.Value = Resources.Error;
                GC.Collect();
            }
        }

        /// <summary>
        /// アップデートチェック
        /// </summary>
        private void CheckUpdate()
        {
            try
            {
                // The server is asked on the task pool, and only a true answer changes the status.
                // Errors go to the empty error handler, which leaves the status as it was.
                Observable.Return(new CommunicationToUpdateServer(), TaskPoolScheduler.Default)
                    .SelectMany(communication => communication.IsExistUpdateAsync(GetProxy(),UpdateServerInspectModeManager.IsInspectMode()))
                    .Subscribe(isNeedToUpdate =>
                    {
                        if (isNeedToUpdate) UpdateStatus.Value = UpdateState.NeedToUpdate;
                    }, _ => { });
            }
            catch { }
        }

        private IWebProxy GetProxy()
        {
            return new SettingsManager().GetWebProxy();
        }
    }
}
