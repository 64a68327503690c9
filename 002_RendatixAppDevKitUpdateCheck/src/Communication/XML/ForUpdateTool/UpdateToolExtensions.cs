/*
 * Assigns order numbers before a request is built. After the reply is parsed, it uses those
 * numbers to turn each reply entry back into an UpdateInformation for the original firmware or
 * application version. Firmware and application numbers both start at 1. They never collide,
 * because they are looked up in separate reply lists.
 */
using System.Collections.Generic;
using System.Linq;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.Common;
using Rendatix.AppDevKit.UpdateCheck.Models;
using Rendatix.AppDevKit.UpdateCheck.Models.Applications;
using Rendatix.AppDevKit.UpdateCheck.Models.Devices;

namespace Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateTool
{
    /// <summary>
    /// Numbers the items of an update-tool request and matches the reply's entries back to them.
    /// </summary>
    public static class UpdateToolExtensions
    {
        public static List<FirmwareInformationWithOrderNumber> ToFirmwareInformationWithOrderNumber(this IEnumerable<FirmwareInformation> self)
        {
            // Numbers are 1-based positions in the input, so three firmwares get 1, 2 and 3.
            return self.Select((f, i) => new FirmwareInformationWithOrderNumber(i + 1, f)).ToList();
        }

        /// <summary>
        /// Every version key of every application gets its own order number, counted on across applications.
        /// </summary>
        public static List<ApplicationsInformationWithOrderNumber> ToApplicationInformationWithOrderNumber(this IEnumerable<ApplicationsInformation> self)
        {
            // The lambda captures this counter, so numbering runs on across applications. For
            // example, applications with 2 versions and then 1 version get 1 and 2, then 3.
            var orderNumber = 0;
            // The inner ToList fixes each number once. Without it, every later enumeration of
            // Versions would increment the counter again and produce different numbers.
            return self.Select(a => new ApplicationsInformationWithOrderNumber(
                a, a.Versions.Select(v => new KeyValuePair<int, ApplicationVersion>(++orderNumber, v)).ToList())).ToList();
        }

        public static ResponseInfoForUpdateTool ToResponseInfo(this string self)
        {
            // The inverse of ResponseInfoForUpdateTool.ToXMLString.
            return XMLSerializerHelper.Deserialize<ResponseInfoForUpdateTool>(self);
        }

        public static IEnumerable<KeyValuePair<FirmwareInformation, UpdateInformation>> ToUpdateInformation(
            this IEnumerable<FirmwareInformationWithOrderNumber> self, ResponseInfoForUpdateTool response)
        {
            // Gives one pair per input firmware, in input order, even when the reply has no entry
            // for it. ToList reads the response now, not later.
            return self.Select(f => new KeyValuePair<FirmwareInformation, UpdateInformation>(
                f.FirmwareInformation, ToUpdateInformation(response.Firmwares, f.OrderNumber))).ToList();
        }

        public static IEnumerable<ApplicationsUpdateInformation> ToUpdateInformation(
            this IEnumerable<ApplicationsInformationWithOrderNumber> self, ResponseInfoForUpdateTool response)
        {
            // Keeps each original ApplicationsInformation and gives one result per numbered
            // version, looked up in the reply's Application list by that version's number.
            return self.Select(a => new ApplicationsUpdateInformation(
                a.ApplicationInformation,
                a.Versions.Select(v => new KeyValuePair<ApplicationVersion, UpdateInformation>(
                    v.Value, ToUpdateInformation(response.Applications, v.Key))))).ToList();
        }

        /// <summary>
        /// A missing entry, or any answer but UpdateExists, gives "no update".
        /// </summary>
        private static UpdateInformation ToUpdateInformation(IEnumerable<ResponseItem> items, int orderNumber)
        {
            // Both a null list and a missing number leave item null. If numbers repeat, the first
            // entry wins.
            var item = items?.FirstOrDefault(i => i.OrderNumber == orderNumber);
            // When item is null, the lifted comparison is false, so Path and LatestVersion are
            // read only from an entry that exists and reports UpdateExists.
            return (item?.VersionCheck == VersionCheckResult.UpdateExists) ?
                new UpdateInformation(item.Path, item.LatestVersion) :
                new UpdateInformation();
        }
    }
}
