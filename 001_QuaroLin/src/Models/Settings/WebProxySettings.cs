/*
 * Plain holders that SettingsManager fills from the registry and writes back to it. PortNumber
 * stays a string, in the form it is stored.
 */
namespace QuaroLin.Models.Settings
{
    public enum WebProxySettingType
    {
        /// <summary>
        /// None is the default, zero, and is also what Load gives for a missing or unknown type.
        /// </summary>
        None,     //自動検出
        Direct,   //直接接続
        UseProxy, //プロキシサーバー
    }

    public class WebProxySettings
    {
        public WebProxySettingType Type { get; set; }
        public string URL { get; set; }
        public string PortNumber { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class ApplicationSettings
    {
        public bool IsAutomaticStartUp { get; set; }
        /// <summary>
        /// Starts non-null, so a new ApplicationSettings can be saved without any proxy being set.
        /// </summary>
        public WebProxySettings WebProxySettings { get; set; } = new WebProxySettings();
    }
}
