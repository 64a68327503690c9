/*
 * Builds the requests for the update-file check. Unlike the update-tool request, which sends every
 * item at once with order numbers, this gives one RequestInfoForAppliUpdateFile per version key.
 * Each request is paired with the ApplicationVersion it came from.
 */
using System.Collections.Generic;
using System.Linq;
using Rendatix.AppDevKit.UpdateCheck.Communication;
using Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateFile.ForApplication;
using Rendatix.AppDevKit.UpdateCheck.Enviroment;

namespace Rendatix.AppDevKit.UpdateCheck.Models.Applications
{
    public static class ApplicationsInformationExtensions
    {
        /// <summary>
        /// One update-file request per version key of the application.
        /// </summary>
        public static IEnumerable<KeyValuePair<ApplicationVersion, RequestInfoForAppliUpdateFile>> ToRequestInfoForAppliUpdateFile(
            this ApplicationsInformation self, IOSEnviroment osEnviroment, InspectMode mode)
        {
            // Every request repeats the application's name, codes and OS data. ToList makes the
            // result eager, so osEnviroment is read now. An application with no versions yields an
            // empty list.
            return self.Versions.Select(v => new KeyValuePair<ApplicationVersion, RequestInfoForAppliUpdateFile>(v, new RequestInfoForAppliUpdateFile
            {
                Name = self.Name,
                ProductCode = self.ProductCode,
                LanguageCode = self.LanguageCode,
                VersionKey = v.Key,
                Version = v.Version,
                Locale = osEnviroment.Locale,
                OSVersion = osEnviroment.OSVersion,
                InspectMode = mode,
            })).ToList();
        }
    }
}
