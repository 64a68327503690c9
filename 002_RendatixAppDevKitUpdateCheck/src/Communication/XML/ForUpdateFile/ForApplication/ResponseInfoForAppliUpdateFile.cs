/*
 * The reply is an AppliUpdateFileResponse root with an UpdateInfo child element. Its attributes
 * give the version check result, the update file path and the latest version, and the string
 * extension turns reply text into this type.
 */
using System.Xml.Serialization;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.Common;

namespace Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateFile.ForApplication
{
    /// <summary>
    /// The update-file reply for one version key.
    /// </summary>
    [XmlRoot("AppliUpdateFileResponse")]
    public class ResponseInfoForAppliUpdateFile
    {
        /// <summary>
        /// Stays null when the reply has no UpdateInfo element.
        /// </summary>
        public AppliUpdateInfo UpdateInfo { get; set; }

        public string ToXMLString()
        {
            return XMLSerializerHelper.Serialize(this);
        }
    }

    public class AppliUpdateInfo
    {
        [XmlAttribute]
        public VersionCheckResult VersionCheck { get; set; }

        [XmlAttribute]
        public string Path { get; set; }

        [XmlAttribute]
        public string LatestVersion { get; set; }
    }

    public static class ResponseInfoForAppliUpdateFileExtensions
    {
        /// <summary>
        /// Throws InvalidOperationException when the text is not an AppliUpdateFileResponse
        /// document.
        /// </summary>
        public static ResponseInfoForAppliUpdateFile ToResponseInfoForAppliUpdateFile(this string self)
        {
            return XMLSerializerHelper.Deserialize<ResponseInfoForAppliUpdateFile>(self);
        }
    }
}
