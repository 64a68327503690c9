/*
 * Each setting is stored as one string value under the default key: the startup flag as the true
 * or false string, the proxy type as its enum name, and the proxy fields as plain text. Load turns
 * missing values into false, None or null. Save writes the whole set and keeps the logon entry
 * under Run in step with the startup flag. GetWebProxy loads the settings again on every call, so
 * it always reflects the last Save.
 */
using System;
using System.Net;
using Microsoft.Win32;
using QuaroLin.Models.PC.App;
using QuaroLin.Models.Utilities;
using QuaroLin.SeverCommunication.Common;

namespace QuaroLin.Models.Settings
{
    public interface ISettingsManager
    {
        ApplicationSettings Load();
        void Save(ApplicationSettings settings);
        IWebProxy GetWebProxy();
    }

    /// <summary>
    /// Keeps the settings under RegistryDefine.DefaultRegKey. Saving also registers the program,
    /// with the autorun option, to start at logon, or removes it.
    /// </summary>
    public class SettingsManager : ISettingsManager
    {
        /// <summary>
        /// Opened under HKEY_CURRENT_USER, so the logon start is set for the current user only.
        /// </summary>
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string RunValueName = "ShindanKun";

        public ApplicationSettings Load()
        {
            // A missing ProxyType, or a name that is not in the enum, gives None.
            return new ApplicationSettings
            {
                IsAutomaticStartUp = Read(nameof(ApplicationSettings.IsAutomaticStartUp)) == RegistryDefine.ValueTrue,
                WebProxySettings = new WebProxySettings
                {
                    Type = Enum.TryParse(Read("ProxyType"), out WebProxySettingType type) ? type : WebProxySettingType.None,
                    URL = Read("ProxyURL"),
                    PortNumber = Read("ProxyPortNumber"),
                    UserName = Read("ProxyUserName"),
                    Password = Read("ProxyPassword"),
                },
            };
        }

        public void Save(ApplicationSettings settings)
        {
            Write(nameof(ApplicationSettings.IsAutomaticStartUp), settings.IsAutomaticStartUp ? RegistryDefine.ValueTrue : RegistryDefine.ValueFalse);
            Write("ProxyType", settings.WebProxySettings.Type.ToString());
            Write("ProxyURL", settings.WebProxySettings.URL);
            Write("ProxyPortNumber", settings.WebProxySettings.PortNumber);
            Write("ProxyUserName", settings.WebProxySettings.UserName);
            Write("ProxyPassword", settings.WebProxySettings.Password);

            // CreateSubKey opens the key if it already exists.
            using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                // The command is the quoted assembly path followed by "/autorun", so
                // DiagnosisCommandLine can recognise a logon start. Passing false to DeleteValue
                // means an absent value raises no error.
                if (settings.IsAutomaticStartUp)
                    key.SetValue(RunValueName, $"\"{typeof(SettingsManager).Assembly.Location}\" {CommandLineOperationType.Autorun.GetString()}");
                else
                    key.DeleteValue(RunValueName, false);
            }
        }

        public IWebProxy GetWebProxy()
        {
            return Load().WebProxySettings.CreateWebProxy();
        }

        /// <summary>
        /// Returns null when the key or the value is missing, and "as string" also gives null for a
        /// value that is not a string.
        /// </summary>
        private static string Read(string name)
        {
            return Registry.GetValue(RegistryDefine.DefaultRegKey, name, null) as string;
        }

        private static void Write(string name, string value)
        {
            // Registry.SetValue rejects null, so a null field is stored as an empty string and
            // loads back as empty rather than null.
            Registry.SetValue(RegistryDefine.DefaultRegKey, name, value ?? "");
        }
    }
}
