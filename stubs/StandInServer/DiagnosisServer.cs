// Stand-in for the diagnosis ("Shindankun") server: stores uploaded device data as text files and answers
// driver-list queries from data/drivers.txt (JSON, as the ProductResearch stand-in sends it).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using ProductResearch;

namespace StandInServer
{
    public partial class StandInServer
    {
        /// <summary>Answers {any}/devicedata and {any}/devicelist; false for any other path.</summary>
        private bool HandleDiagnosisServer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            if (path.EndsWith("/devicedata"))
            {
                var deviceData = FromJson<DeviceData>(ReadBody(context));
                var file = StoreDeviceData(deviceData);
                Console.WriteLine($"  stored {file}");
                Reply(context, 200, "true", "application/json");
                return true;
            }
            if (path.EndsWith("/devicelist"))
            {
                var driverList = FromJson<DriverList>(ReadBody(context));
                var driversFile = Path.Combine(DataFolder, "drivers.txt");
                var supported = File.Exists(driversFile)
                    ? File.ReadAllLines(driversFile).Select(line => line.Trim()).Where(line => line.Length > 0).ToList()
                    : new System.Collections.Generic.List<string>();
                foreach (var driver in driverList.drivers ?? new System.Collections.Generic.List<Driver>())
                {
                    driver.targeted = supported.Contains(driver.driverName);
                }
                Reply(context, 200, ToJson(driverList), "application/json");
                return true;
            }
            return false;
        }

        /// <summary>Writes one upload to DataFolder/uploads/{time}_{serial}.txt and returns the file's path.</summary>
        private string StoreDeviceData(DeviceData deviceData)
        {
            var folder = Path.Combine(DataFolder, "uploads");
            Directory.CreateDirectory(folder);
            var serial = string.Concat((deviceData.serial ?? "").Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            var file = Path.Combine(folder, $"{DateTime.Now:yyyyMMdd-HHmmss-fff}_{serial}.txt");

            var text = new StringBuilder();
            text.AppendLine($"serial={deviceData.serial}");
            text.AppendLine($"model={deviceData.model}");
            text.AppendLine($"firm={deviceData.firm}");
            text.AppendLine($"country={deviceData.deviceCountry}");
            foreach (var tagData in deviceData.dataGroups ?? new System.Collections.Generic.List<TagData>())
            {
                text.AppendLine($"{tagData.tag}={tagData.data}");
            }
            File.WriteAllText(file, text.ToString());
            return file;
        }

        private static T FromJson<T>(string json)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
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
