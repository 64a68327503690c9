// Stand-in for ProductResearch, the diagnosis server's client library: uploads device data and asks which drivers
// the server wants, as JSON over HTTP (the stand-in server in stubs/StandInServer answers it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ProductResearch
{
    /// <summary>One printer's diagnosis data as the server stores it.</summary>
    public class DeviceData
    {
        public string serial { get; set; }
        public string model { get; set; }
        public string firm { get; set; }
        public string deviceCountry { get; set; }
        public List<TagData> dataGroups { get; set; }
    }

    public class TagData
    {
        public string tag { get; set; }
        public string data { get; set; }
    }

    public class DriverList
    {
        public List<Driver> drivers { get; set; }
    }

    /// <summary>A driver name and, in the server's answer, whether the server wants its data.</summary>
    public class Driver
    {
        public string driverName { get; set; }
        public bool? targeted { get; set; }
    }

    public enum ListQueryType
    {
        LivedriverState,
    }

    /// <summary>Talks to the diagnosis server at the given URL, directly (proxy null) or through the given proxy.</summary>
    public class DiagnosisServerCommunication
    {
        private readonly string url;

        public DiagnosisServerCommunication(string url)
        {
            this.url = url.TrimEnd('/');
        }

        /// <summary>POST {url}/devicedata; the server answers true when it stored the data.</summary>
        public Task<bool> PostDeviceDataAsync(DeviceData deviceData, IWebProxy proxy, CancellationToken? token)
        {
            return PostAsync<DeviceData, bool>($"{url}/devicedata", deviceData, proxy, token);
        }

        /// <summary>POST {url}/devicelist?type=...; the server answers the list with targeted set.</summary>
        public Task<DriverList> QueryDeviceListAsync(DriverList driverList, ListQueryType type, IWebProxy proxy, CancellationToken? token)
        {
            return PostAsync<DriverList, DriverList>($"{url}/devicelist?type={type}", driverList, proxy, token);
        }

        private static async Task<TResult> PostAsync<TBody, TResult>(string requestUrl, TBody body, IWebProxy proxy, CancellationToken? token)
        {
            var handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy };
            using (var client = new HttpClient(handler))
            using (var content = new StringContent(ToJson(body), Encoding.UTF8, "application/json"))
            using (var response = await client.PostAsync(requestUrl, content, token ?? CancellationToken.None))
            {
                response.EnsureSuccessStatusCode();
                var bytes = await response.Content.ReadAsByteArrayAsync();
                using (var stream = new MemoryStream(bytes))
                {
                    return (TResult)new DataContractJsonSerializer(typeof(TResult)).ReadObject(stream);
                }
            }
        }

        private static string ToJson<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
