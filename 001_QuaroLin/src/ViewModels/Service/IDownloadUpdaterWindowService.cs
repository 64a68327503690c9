using QuaroLin.ViewModels.ETC;

namespace QuaroLin.ViewModels.Service
{
    /// <summary>
    /// Shows the window that downloads the updater and gives its result.
    /// </summary>
    public interface IDownloadUpdaterWindowService
    {
        DownloadUpdaterResult Show();
    }
}
