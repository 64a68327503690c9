using System;

namespace QuaroLin.Models.Device.UploadDateManagement
{
    /// <summary>
    /// A printer is due for an upload when the server said it is supported and it has not been
    /// uploaded within UploadInterval (one day).
    /// </summary>
    public class NeedUpdateChecker
    {
        public static TimeSpan UploadInterval { get; } = TimeSpan.FromDays(1);

        public SupportedState GetSupportedState(string printerName, ILatestUploadDateManager manager)
        {
            return manager.GetSupportedState(printerName);
        }

        public bool IsNeedToUpload(string printerName, ILatestUploadDateManager manager)
        {
            if (GetSupportedState(printerName, manager) != SupportedState.Supported) return false;

            var latest = manager.GetLatestUploadDate(printerName);
            return latest == null || DateTime.Now - latest.Value >= UploadInterval;
        }
    }
}
