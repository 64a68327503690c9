/*
 * Defines the XML shape of the update-tool request. The root element carries locale, OS version
 * and inspect mode as attributes. Each firmware and each application version becomes its own
 * repeated element, whose attributes hold the item data and an order number. ToXMLString hands the
 * whole object to XMLSerializerHelper.Serialize. ResponseItem in the reply carries the same order
 * number back.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.Common;

namespace Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateTool
{
    /// <summary>
    /// The update-tool request: every firmware and every application version key, each with an
    /// order number that its reply entry carries back.
    /// </summary>
    [XmlRoot("UpdateToolRequest")]
    public class RequestInfoForUpdateTool
    {
        [XmlAttribute]
        public string Locale { get; set; }

        [XmlAttribute]
        public string OSVersion { get; set; }

        [XmlAttribute]
        public InspectMode InspectMode { get; set; }

        /// <summary>
        /// With no wrapper name, each list item is written directly under the root as its own
        /// element. The list starts empty, so code that adds to it needs no null check.
        /// </summary>
        [XmlElement("Firmware")]
        public List<FirmwareRequestItem> Firmwares { get; set; } = new List<FirmwareRequestItem>();

        [XmlElement("Application")]
        public List<ApplicationRequestItem> Applications { get; set; } = new List<ApplicationRequestItem>();

        public string ToXMLString()
        {
            return XMLSerializerHelper.Serialize(this);
        }
    }

    public class FirmwareRequestItem
    {
        /// <summary>
        /// This number is the only link between this element and its reply entry. Firmware numbers
        /// must be unique among firmwares, because a duplicate would be matched to the first reply
        /// entry with that number.
        /// </summary>
        [XmlAttribute]
        public int OrderNumber { get; set; }

        [XmlAttribute]
        public string ModelName { get; set; }

        [XmlAttribute]
        public string FirmwareID { get; set; }

        [XmlAttribute]
        public string Version { get; set; }
    }

    public class ApplicationRequestItem
    {
        /// <summary>
        /// Matched against the reply's Application entries only, so the same value may also appear
        /// among the firmware numbers.
        /// </summary>
        [XmlAttribute]
        public int OrderNumber { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string ProductCode { get; set; }

        [XmlAttribute]
        public string LanguageCode { get; set; }

        /// <summary>
        /// VersionKey selects which part of the application is meant, and Version is that part's
        /// installed version.
        /// </summary>
        [XmlAttribute]
        public string VersionKey { get; set; }

        [XmlAttribute]
        public string Version { get; set; }
    }
}
