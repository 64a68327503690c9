using System.Collections.Generic;
using System.Xml.Serialization;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.Common;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateFile.ForApplication;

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

    /// <summary>
    /// One entry: the answer for the item with this order number.
    /// </summary>
    public class ResponseItem : AppliUpdateInfo
    {
        [XmlAttribute]
        public int OrderNumber { get; set; }
    }
}
