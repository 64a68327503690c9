/*
 * Adds Windows-specific entry points to UpdateChecker: convenience overloads that fill in the
 * runtime environment or a proxy and forward to the UpdateChecker overloads that take them
 * explicitly. The extension methods come in pairs. The overloads that take a proxy supply a new
 * WinOSEnviroment, while the proxy-less ones build a proxy with WebProxyCreater.CreateDefault and
 * call again with it. WinOSEnviroment reports the user's culture as a three-letter Windows
 * language name and the OS as a compact version tag. WebProxyCreater hands out the system default
 * proxy after attaching the current user's network credentials to it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Rendatix.AppDevKit.UpdateCheck;
using Rendatix.AppDevKit.UpdateCheck.Communication;
using Rendatix.AppDevKit.UpdateCheck.Enviroment;
using Rendatix.AppDevKit.UpdateCheck.Models;
using Rendatix.AppDevKit.UpdateCheck.Models.Applications;
using Rendatix.AppDevKit.UpdateCheck.Models.Devices;
using Rendatix.AppDevKit.UpdateCheck.WPF.Communication.Proxy;
using Rendatix.AppDevKit.UpdateCheck.WPF.Enviroment;

namespace Rendatix.AppDevKit.UpdateCheck.WPF
{
    /// <summary>
    /// <see cref="UpdateChecker"/> 用ラッパークラス
    /// </summary>
    public static class UpdateCheckerExtension
    {
        /// <summary>
        /// UpdateToolチェック処理を行います。
        /// </summary>
        /// <param name="firmwareInformationList"><see cref="FirmwareInformation"/>のリスト</param>
        /// <param name="applicationInformationList"><see cref="ApplicationsInformation"/>のリスト</param>
        /// <param name="proxy">プロクシ</param>
        /// <param name="mode">エミュレートするサーバー</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>更新チェック結果</returns>
        public static Task<UpdateCheckResult> CheckUpdatesForUpdateToolAsnyc(
            this UpdateChecker self,
            IEnumerable<FirmwareInformation> firmwareInformationList,
            IEnumerable<ApplicationsInformation> applicationInformationList,
            IWebProxy proxy = null,
            InspectMode mode = InspectMode.Off,
            CancellationToken? token = null)
        {
            // A fresh WinOSEnviroment is created on every call; it holds no fields, so its Locale
            // and OSVersion are read from the culture and OS at the time the checker accesses
            // them. The proxy argument, including a null, is forwarded unchanged along with the
            // mode and the token.
            return self.CheckUpdatesForUpdateToolAsnyc(firmwareInformationList, applicationInformationList, new WinOSEnviroment(), proxy, mode, token);
        }

        /// <summary>
        /// UpdateToolチェック処理を行います。
        /// </summary>
        /// <param name="firmwareInformationList"><see cref="FirmwareInformation"/>のリスト</param>
        /// <param name="applicationInformationList"><see cref="ApplicationsInformation"/>のリスト</param>
        /// <param name="mode">エミュレートするサーバー</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>更新チェック結果</returns>
        public static Task<UpdateCheckResult> CheckUpdatesForUpdateToolAsnyc(
            this UpdateChecker self,
            IEnumerable<FirmwareInformation> firmwareInformationList,
            IEnumerable<ApplicationsInformation> applicationInformationList,
            InspectMode mode = InspectMode.Off,
            CancellationToken? token = null)
        {
            // Without a caller-supplied proxy, the system default proxy carrying the current
            // user's credentials is used, and the mode and token are passed through as given.
            return self.CheckUpdatesForUpdateToolAsnyc(firmwareInformationList, applicationInformationList, WebProxyCreater.CreateDefault(), mode, token);
        }

        /// <summary>
        /// アプリチェック処理を行います
        /// </summary>
        /// <param name="applicationInformationList">Applicationの情報リスト</param>
        /// <param name="proxy">プロクシ</param>
        /// <param name="mode">エミュレートするサーバー</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>更新チェック結果</returns>
        public static Task<UpdateCheckResult> CheckUpdatesForUpdateFileAsnyc(this UpdateChecker self, IEnumerable<ApplicationsInformation> applicationInformationList,
            IWebProxy proxy = null, InspectMode mode = InspectMode.Off, CancellationToken? token = null)
        {
            // Same pattern as the UpdateTool check: only the environment is added here, and the
            // caller's proxy, mode and token pass through untouched.
            return self.CheckUpdatesForUpdateFileAsnyc(applicationInformationList, new WinOSEnviroment(), proxy, mode, token);
        }

        /// <summary>
        /// アプリチェック処理を行います
        /// </summary>
        /// <param name="applicationInformationList">Applicationの情報リスト</param>
        /// <param name="mode">エミュレートするサーバー</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>更新チェック結果</returns>
        public static Task<UpdateCheckResult> CheckUpdatesForUpdateFileAsnyc(
            this UpdateChecker self,
            IEnumerable<ApplicationsInformation> applicationInformationList,
            InspectMode mode = InspectMode.Off,
            CancellationToken? token = null)
        {
            // Builds the default credentialed proxy on each call and forwards with it, so the
            // proxy-less form never sends a null proxy onward.
            return self.CheckUpdatesForUpdateFileAsnyc(applicationInformationList, WebProxyCreater.CreateDefault(), mode, token);
        }

        /// <summary>
        /// アプリのアップデートファイルをダウンロードし、<see cref="ApplicationsUpdateInformation"/> に変換します。
        /// <para>
        /// <see cref="ApplicationsUpdateInformation.LatestApplicationFileStream"/> に最新版のファイルが直接格納されます。
        /// <see cref="BasicInformation.FileName"/>、<see cref="BasicInformation.FileVersion"/>、<see cref="BasicInformation.CheckSum"/>の値が自動格納されます。
        /// </para>
        /// </summary>
        /// <param name="applicationInformation"><see cref="ApplicationsInformation"/></param>
        /// <param name="proxy">プロクシ</param>
        /// <param name="mode">エミュレートするサーバー</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns><see cref="ApplicationsUpdateInformation"/></returns>
        public static Task<ApplicationsUpdateInformation> CheckUpdatesForUpdateFileAsnyc(this UpdateChecker self, ApplicationsInformation applicationInformation,
        IWebProxy proxy = null, InspectMode mode = InspectMode.Off, CancellationToken? token = null)
        {
            // Single-application variant of the update-file check; it differs from the list form
            // only in its argument and return type, and it supplies the Windows environment in the
            // same way.
            return self.CheckUpdatesForUpdateFileAsnyc(applicationInformation, new WinOSEnviroment(), proxy, mode, token);
        }

        /// <summary>
        /// アプリのアップデートファイルをダウンロードし、<see cref="ApplicationsUpdateInformation"/> に変換します。
        /// <para>
        /// <see cref="ApplicationsUpdateInformation.LatestApplicationFileStream"/> に最新版のファイルが直接格納されます。
        /// <see cref="BasicInformation.FileName"/>、<see cref="BasicInformation.FileVersion"/>、<see cref="BasicInformation.CheckSum"/>の値が自動格納されます。
        /// </para>
        /// </summary>
        /// <param name="applicationInformation"><see cref="ApplicationsInformation"/></param>
        /// <param name="mode">エミュレートするサーバー</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns><see cref="ApplicationsUpdateInformation"/></returns>
        public static Task<ApplicationsUpdateInformation> CheckUpdatesForUpdateFileAsnyc(this UpdateChecker self, ApplicationsInformation applicationInformation,
            InspectMode mode = InspectMode.Off, CancellationToken? token = null)
        {
            // Substitutes the default credentialed proxy for the missing proxy argument, leaving
            // mode and token as the caller gave them.
            return self.CheckUpdatesForUpdateFileAsnyc(applicationInformation, WebProxyCreater.CreateDefault(), mode, token);
        }

        /// <summary>
        /// ファイルをダウンロードし、 <see cref="Stream"/>にして返却します。
        /// </summary>
        /// <param name="url">ダウンロードしたいファイルのURL</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>ダウンロードしたファイルのStream</returns>
        public static Task<Stream> DownloadFileAsync(this UpdateChecker self, string url,
            CancellationToken? token = null)
        {
            // Unlike the update checks, the download helpers have no environment argument to fill;
            // only the default proxy is added before forwarding the URL and token.
            return self.DownloadFileAsync(url, WebProxyCreater.CreateDefault(), token);
        }

        /// <summary>
        /// ファイルをダウンロードし、 <see cref="byte"/>配列にして返却します。
        /// </summary>
        /// <param name="url">ダウンロードしたいファイルのURL</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>ダウンロードしたファイルのbyte配列</returns>
        /// <remarks>
        ///  byteで返却するためWPF/UWP/WinFormsの場合、
        /// 大きなファイルをダウンロードすると、メモリ消費量が多くなってしまうので、注意してください。
        /// </remarks>
        public static Task<byte[]> DownloadFileAsyncByByteArray(this UpdateChecker self, string url, CancellationToken? token = null)
        {
            // Same forwarding as the Stream download, with the default proxy added; the whole file
            // ends up in one byte array, as the remarks above warn.
            return self.DownloadFileAsyncByByteArray(url, WebProxyCreater.CreateDefault(), token);
        }
    }
}

namespace Rendatix.AppDevKit.UpdateCheck.WPF.Enviroment
{
    /// <summary>
    /// WindowsPCで<code>UpdateChecker</code>を動作させるための環境を提供するクラス。
    /// </summary>
    public class WinOSEnviroment : IOSEnviroment
    {
        /// <inheritdoc/>
        public string Locale => CultureInfo.CurrentCulture.ThreeLetterWindowsLanguageName;

        /// <inheritdoc/>
        public string OSVersion
        {
            // The value is recomputed from the running OS on every read rather than cached.
            get
            {
                // Environment.OSVersion reports the version the runtime sees for the OS, so the
                // tag below reflects whatever major and minor numbers it returns.
                var osVersion = System.Environment.OSVersion;

                // Only major and minor are used, joined with an underscore after a "W" prefix; for
                // example Major 6 and Minor 1 give "W6_1", and build and revision are dropped.
                var version = $"W{osVersion.Version.Major.ToString()}_{osVersion.Version.Minor.ToString()}";
                // The suffix depends on the operating system's bitness, not the process's, so a
                // 32-bit process on 64-bit Windows still gets "W6_1_x64" in the example above,
                // while 32-bit Windows gives plain "W6_1".
                return System.Environment.Is64BitOperatingSystem ? $"{version}_x64" : version;
            }
        }
    }
}

namespace Rendatix.AppDevKit.UpdateCheck.WPF.Communication.Proxy
{
    /// <summary>
    /// <see cref="System.Net.IWebProxy"/>ファクトリです。
    /// <para>
    /// 実行環境の情報から、<see cref="System.Net.IWebProxy"/>を作成する。
    /// 作成したものを <see cref="UpdateChecker"/>コンストラクターに渡してください。
    /// </para>
    /// </summary>
    public class WebProxyCreater
    {
        /// <summary>
        /// 認証を実行ユーザーの認証情報で設定したデフォルトの<see cref="IWebProxy"/>を作成します。
        /// </summary>
        /// <returns><see cref="IWebProxy"/></returns>
        public static IWebProxy CreateDefault()
        {
            // WebRequest.DefaultWebProxy is the process-wide default proxy object, so this returns
            // that shared instance rather than building a new one per call.
            var defaultProxy = WebRequest.DefaultWebProxy;
            // Setting Credentials here updates the shared default proxy itself, so every later
            // user of the default proxy in the process also authenticates with the logged-in
            // user's network credentials.
            defaultProxy.Credentials = CredentialCache.DefaultNetworkCredentials;

            // Repeated calls return the same proxy object with the same credentials, so the
            // proxy-less extension methods above all share it.
            return defaultProxy;
        }
    }
}
