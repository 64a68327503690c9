/*
 * Opens the updater download window as a modal dialog over the owner window given at construction,
 * and returns the DownloadUpdaterResult that ShowDialogEx yields.
 */
using QuaroLin.ViewModels.ETC;
using QuaroLin.Views.SettingWindowTabs;
using System.Windows;

namespace QuaroLin.ViewModels.Service
{
    /// <summary>
    /// アップデーターダウンロードウィンドウを扱う
    /// </summary>
    public class DownloadUpdaterWindowService : IDownloadUpdaterWindowService
    {
        private Window _Owner { get; }
        public DownloadUpdaterWindowService(Window owner)
        {
            _Owner = owner;
        }

        public DownloadUpdaterResult Show()
        {
            return new UpdaterDownloadWindow().ShowDialogEx(_Owner);
        }
    }
}
