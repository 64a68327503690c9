// Stand-in for the update server: answers the update-check library's two XML endpoints from
// data/catalog.xml by comparing versions, and serves data/files/ for download.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Rendatix.AppDevKit.UpdateCheck.Communication;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.Common;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateFile.ForApplication;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateTool;

namespace StandInServer
{
    public partial class StandInServer
    {
        /// <summary>
        /// Answers POST {any}/KNE_NOTICE_SSL/version.asmx/notice, POST {any}/KNE_APP_UPDATE/app_update.asmx/fileUpdate
        /// and GET {any}/files/{name}; false for any other path.
        /// catalog.xml holds &lt;Application Name VersionKey LatestVersion File [InspectOnly]/&gt; and
        /// &lt;Firmware ModelName FirmwareID LatestVersion File [InspectOnly]/&gt;; it is read at each request.
        /// </summary>
        private bool HandleUpdateServer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var method = context.Request.HttpMethod;
            var baseUrl = "http://" + context.Request.Headers["Host"];

            if (method == "POST" && path.EndsWith("/KNE_NOTICE_SSL/version.asmx/notice"))
            {
                var request = XMLSerializerHelper.Deserialize<RequestInfoForUpdateTool>(ReadBody(context));
                var catalog = ReadCatalog(request.InspectMode);
                var response = new ResponseInfoForUpdateTool
                {
                    Firmwares = request.Firmwares.Select(f => FindUpdate(new ResponseItem { OrderNumber = f.OrderNumber },
                        catalog.Elements("Firmware").Where(e => (string)e.Attribute("ModelName") == f.ModelName && (string)e.Attribute("FirmwareID") == f.FirmwareID),
                        f.Version, baseUrl)).ToList(),
                    Applications = request.Applications.Select(a => FindUpdate(new ResponseItem { OrderNumber = a.OrderNumber },
                        catalog.Elements("Application").Where(e => (string)e.Attribute("Name") == a.Name && (string)e.Attribute("VersionKey") == a.VersionKey),
                        a.Version, baseUrl)).ToList(),
                };
                Reply(context, 200, response.ToXMLString(), "text/xml");
                return true;
            }
            if (method == "POST" && path.EndsWith("/KNE_APP_UPDATE/app_update.asmx/fileUpdate"))
            {
                var request = XMLSerializerHelper.Deserialize<RequestInfoForAppliUpdateFile>(ReadBody(context));
                var entries = ReadCatalog(request.InspectMode).Elements("Application")
                    .Where(e => (string)e.Attribute("Name") == request.Name && (string)e.Attribute("VersionKey") == request.VersionKey);
                var response = new ResponseInfoForAppliUpdateFile { UpdateInfo = FindUpdate(new AppliUpdateInfo(), entries, request.Version, baseUrl) };
                Reply(context, 200, response.ToXMLString(), "text/xml");
                return true;
            }
            var match = Regex.Match(path, "/files/([^/]+)$");
            if (method == "GET" && match.Success)
            {
                var file = Path.Combine(DataFolder, "files", Path.GetFileName(Uri.UnescapeDataString(match.Groups[1].Value)));
                if (File.Exists(file))
                    Reply(context, 200, File.ReadAllBytes(file), "application/octet-stream");
                else
                    Reply(context, 404, "not found");
                return true;
            }
            return false;
        }

        /// <summary>The catalog's entries that the mode offers: inspect-only ones only in InspectMode.Enable.</summary>
        private XElement ReadCatalog(InspectMode mode)
        {
            var catalog = XDocument.Load(Path.Combine(DataFolder, "catalog.xml")).Root;
            catalog.Elements().Where(e => mode != InspectMode.Enable && (bool?)e.Attribute("InspectOnly") == true).Remove();
            return catalog;
        }

        /// <summary>Fills in the newest of the entries if it is newer than the version, else "no update" with empty path and version.</summary>
        private static T FindUpdate<T>(T info, IEnumerable<XElement> entries, string version, string baseUrl) where T : AppliUpdateInfo
        {
            var newest = entries.OrderByDescending(e => (string)e.Attribute("LatestVersion"), Comparer<string>.Create(CompareVersions)).FirstOrDefault();
            var exists = newest != null && CompareVersions((string)newest.Attribute("LatestVersion"), version) > 0;
            info.VersionCheck = exists ? VersionCheckResult.UpdateExists : VersionCheckResult.UpdateDoesnotExist;
            info.Path = exists ? $"{baseUrl}/files/{Uri.EscapeDataString((string)newest.Attribute("File"))}" : string.Empty;
            info.LatestVersion = exists ? (string)newest.Attribute("LatestVersion") : string.Empty;
            return info;
        }

        /// <summary>System.Version order where both parse, else ordinal string order.</summary>
        private static int CompareVersions(string a, string b)
        {
            return Version.TryParse(a, out var versionA) && Version.TryParse(b, out var versionB)
                ? versionA.CompareTo(versionB)
                : string.CompareOrdinal(a, b);
        }
    }
}
