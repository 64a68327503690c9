/*
 * Uploads diagnosis data to the diagnosis server and asks the server whether driver names are on
 * its requested list. Every call builds a fresh DiagnosisServerCommunication. It points at the
 * test URL given to the constructor, or at the built-in address when none was given, and it gets
 * the proxy stored at construction. The single-name query and the connectivity check are both
 * built on the driver-list query.
 */
using Rendatix.AppDevKit.Query2.LibraryInterface.ETC.Diagnosis;
using Livet;
using ProductResearch;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace QuaroLin.SeverCommunication.ToShindankun
{
    /// <summary>
    /// 診断君サーバーとの通信を扱う
    /// </summary>
    public class CommunicationToShindankunServer : ICommunicationToShindankunServer
    {
        //Proxy
        private IWebProxy WebProxy { get; }

        /// <summary>
        /// インスタンスを生成
        /// </summary>
        public CommunicationToShindankunServer(IWebProxy webProxy = null, string testServerUrl = null)
        {
            // A null proxy is stored and passed on as is to each server call.
            WebProxy = webProxy;
            TestSererURL = testServerUrl;
        }

        /// <summary>
        /// 診断データのアップロード
        /// </summary>
        public Task<bool> PostDiagnosisDataAsync(DiagnosisData diagnosisData, CancellationToken? cancelleationToken = null)
        {
            // The business-side data is mapped to the server's DeviceData shape before posting.
            var deviceData = DiagnosisDataConveter.ToDeviceData(diagnosisData);

            return CreateCommunication().PostDeviceDataAsync(deviceData,WebProxy, cancelleationToken);
        }

        //テスト用URL
        private string TestSererURL { get; }
        
        /// <summary>
        /// 指定したドライバ名が要求リストに掲載されているか
        /// </summary>
        public Task<DriverList> QueryCheckedDriverListAsync(IEnumerable<string> driverNameList,CancellationToken? cancelleationToken = null)
        {
            //指定のドライバ名
            var driverList = new DriverList
            {
                drivers = driverNameList.Select(name =>
                {
                    return new Driver
                    {
                        driverName = name
                    };
                }).ToList(),
            };

            // All names go in one LivedriverState query, with one Driver entry per name in input
            // order.
            return CreateCommunication().QueryDeviceListAsync(driverList, ListQueryType.LivedriverState, WebProxy, cancelleationToken);
        }

        /// <summary>
        /// 指定のドライバ名リストが要求リスト上にあるか
        /// </summary>
        public async Task<bool> QueryCheckedAsync(string driverName,CancellationToken? cancelleationToken = null)
        {
            //指定のドライバ名
            var result = await QueryCheckedDriverListAsync(new []{ driverName }, cancelleationToken);

            // Only an explicit true on the first returned driver counts. A null result, a null or
            // empty driver list, or any other targeted value gives false.
            return result?.drivers?.FirstOrDefault()?.targeted == true;
        }

        /// <summary>
        /// 診断君サーバー通信を使用最低限の通信を行う
        /// </summary>
        public async Task<bool> CanCommunicationAsync(CancellationToken? cancelleationToken = null)
        {
            const string queryName = "Communication_Test";
            // The query result is ignored. Reaching the return means the round trip finished, and
            // a failure surfaces as the exception of the awaited call.
            await QueryCheckedAsync(queryName, cancelleationToken);

            return true;
        }

        /// <summary>
        /// 診断君サーバーとの通信インスタンスを作成
        /// </summary>
        private DiagnosisServerCommunication CreateCommunication()
        {
            return string.IsNullOrEmpty(TestSererURL)
                ? new DiagnosisServerCommunication("http://diagnosis-server.example/api")
                : new DiagnosisServerCommunication(TestSererURL);

        }
    }
}
