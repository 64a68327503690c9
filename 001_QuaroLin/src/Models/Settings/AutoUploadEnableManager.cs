namespace QuaroLin.Models.Settings
{
    /// <summary>
    /// Automatic upload is on unless the settings window has paused it.
    /// </summary>
    public static class AutoUploadEnableManager
    {
        private static volatile bool _IsEnable = true;

        public static bool IsEnable()
        {
            return _IsEnable;
        }

        public static void SetEnable(bool enable)
        {
            _IsEnable = enable;
        }
    }
}
