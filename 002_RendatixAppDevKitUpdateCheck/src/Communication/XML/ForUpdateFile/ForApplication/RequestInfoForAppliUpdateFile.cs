/*
 * Serialised as one AppliUpdateFileRequest element whose properties are all attributes. String
 * properties left null are omitted, and InspectMode is written by name.
 */
using System.Xml.Serialization;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.Common;

namespace Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateFile.ForApplication
{
    /// <summary>
    /// The update-file request for one version key of an application.
    /// </summary>
    [XmlRoot("AppliUpdateFileRequest")]
    public class RequestInfoForAppliUpdateFile
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string ProductCode { get; set; }

        [XmlAttribute]
        public string LanguageCode { get; set; }

        [XmlAttribute]
        public string VersionKey { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public string Locale { get; set; }

        [XmlAttribute]
        public string OSVersion { get; set; }

        /// <summary>
        /// An enum attribute is written by name, so Enable gives InspectMode="Enable".
        /// </summary>
        [XmlAttribute]
        public InspectMode InspectMode { get; set; }

        /// <summary>
        /// Goes through XMLSerializerHelper, so the text has no declaration and no namespace
        /// attributes.
        /// </summary>
        public string ToXMLString()
        {
            return XMLSerializerHelper.Serialize(this);
        }
    }
}
