/*
 * Turns saved proxy settings into the IWebProxy used for server calls and leaves the building of
 * the proxy to Proxy.
 */
using QuaroLin.Models.Settings;
using System.Net;

namespace QuaroLin.SeverCommunication.Common
{
    public static class ProxyHelper
    {
        public static IWebProxy CreateWebProxy(this WebProxySettings setting)
        {
            switch(setting.Type)
            {
                // None uses the system default proxy, while Direct returns null so requests carry
                // no proxy.
                case WebProxySettingType.None:
                    return Proxy.GetDefaultWebProxy();

                case WebProxySettingType.Direct:
                    return null;

                default:
                    // Without both URL and port text no explicit proxy can be built, so the system
                    // default is used. With no user name the proxy carries no credentials.
                    if (string.IsNullOrEmpty(setting.URL))
                    {
                        return Proxy.GetDefaultWebProxy();
                    }

                    if (string.IsNullOrEmpty(setting.PortNumber))
                    {
                        return Proxy.GetDefaultWebProxy();
                    }

                    if (string.IsNullOrEmpty(setting.UserName))
                    {
                        return Proxy.GetWebProxy(setting.URL, setting.PortNumber);
                    }

                    return Proxy.GetWebProxy(setting.URL, setting.PortNumber,setting.UserName,setting.Password);
            }
        }
    }
}
