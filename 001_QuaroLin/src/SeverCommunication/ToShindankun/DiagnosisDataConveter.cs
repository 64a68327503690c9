/*
 * Maps the application's DiagnosisData onto the diagnosis server's DeviceData. It copies the
 * identifying fields and turns each key-value pair of DataList into a TagData, in the same order.
 */
using Rendatix.AppDevKit.Query2.LibraryInterface.ETC.Diagnosis;
using QuaroLin.SeverCommunication.Common;
using ProductResearch;
using System.Collections.Generic;
using System.Linq;

namespace QuaroLin.SeverCommunication.ToShindankun
{
    /// <summary>
    /// 診断君用に変換
    /// </summary>
    public static class DiagnosisDataConveter
    {
        /// <summary>
        /// ビジネスロジックの診断データを診断君形式に変換
        /// </summary>
        /// <param name="diagnosisData"></param>
        /// <returns>HttpContentにすれば診断データのContentになる</returns>
        public static DeviceData ToDeviceData(this DiagnosisData diagnosisData)
        {
            return new DeviceData
            {
                serial = diagnosisData.Serial,
                model = diagnosisData.ModelName,
                firm = diagnosisData.FirmVersion,
                deviceCountry = diagnosisData.Country,
                dataGroups = ToTagData(diagnosisData.DataList),
            };
        }

        /// <summary>
        /// KeyValuePairをTagDataに変換
        /// </summary>
        private static List<TagData> ToTagData(this List<KeyValuePair<string, string>> list)
        {
            // One TagData is made per pair, in list order.
            return list.Select(kv => ToTagData(kv)).ToList();
        }

        /// <summary>
        /// KeyValuePairをTagDataに変換
        /// </summary>
        private static TagData ToTagData(this KeyValuePair<string, string> kv)
        {
            var tagData = new TagData();
            tagData.tag = kv.Key;
            // Trailing whitespace is trimmed and a null value becomes an empty string. For
            // example, ("Toner", "80%  ") gives tag "Toner" and data "80%". The key is kept
            // unchanged.
            tagData.data = kv.Value?.TrimEnd() ?? "";
            return tagData;
        }
    }
}
