/*
 * Builds IWebProxy instances: either the system default proxy with the current user's network
 * credentials, or an explicit proxy from host and port text, optionally with a user name and
 * password. The four-argument GetWebProxy chooses between the credentialed and plain forms by
 * whether a user name is given.
 */
using System.Net;

namespace QuaroLin.SeverCommunication.Common
{
    public class Proxy
    {
        public static IWebProxy GetDefaultWebProxy()
        {
            var proxy = WebRequest.DefaultWebProxy;
            proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
            return proxy;
        }

        /// <summary>
        /// プロキシを取得する
        /// </summary>
        public static IWebProxy GetWebProxy(string url, string port)
        {
            // The address is the host and port joined by a colon, so "host" and "8080" give
            // "host:8080".
            return new WebProxy(url + ":" + port);
        }

        /// <summary>
        /// プロキシを取得する
        /// </summary>
        public static IWebProxy GetWebProxy_User(string url, string port, string user, string password)
        {
            try
            {
                var proxy = GetWebProxy(url, port);
                //ユーザー認証が必要な場合
                proxy.Credentials = new NetworkCredential(user, password);
                return proxy;
            }
            catch
            {
                // If attaching the credentials throws, a fresh proxy without credentials is
                // returned instead.
                return GetWebProxy(url, port);
            }
        }

        /// <summary>
        /// プロキシ設定を取得
        /// ユーザー名に文字列が設定されていたらユーザー認証が必要なプロキシとみなして
        /// プロキシ設定を行う
        /// </summary>
        public static IWebProxy GetWebProxy
            (string url, string port,string user,string password)
        {
            if (string.IsNullOrEmpty(user))
            {
                return GetWebProxy(url, port);
            }

            return GetWebProxy_User(url, port, user, password);
        }
    }
}
