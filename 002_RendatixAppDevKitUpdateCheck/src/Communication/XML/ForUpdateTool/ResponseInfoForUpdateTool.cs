using System.Collections.Generic;
using System.Xml.Serialization;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.Common;

namespace Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateTool
{
    /// <summary>
    /// The update-tool reply: one entry per requested firmware and application version, found by
    /// its order number.
    /// </summary>
    [XmlRoot("UpdateToolResponse")]
    public class ResponseInfoForUpdateTool
    {
        [XmlElement("Firmware")]
        public List<ResponseItem> Firmwares { get; set; } = new List<ResponseItem>();

        [XmlElement("Application")]
        public List<ResponseItem> Applications { get; set; } = new List<ResponseItem>();

        public string ToXMLString()
        {
            return XMLSerializerHelper.Serialize(this);
        }
    }

    public class ResponseItem
    {
        [XmlAttribute]
        public int OrderNumber { get; set; }

        [XmlAttribute]
        public VersionCheckResult VersionCheck { get; set; }

        [XmlAttribute]
        public string Path { get; set; }

        [XmlAttribute]
        public string LatestVersion { get; set; }
    }
}
