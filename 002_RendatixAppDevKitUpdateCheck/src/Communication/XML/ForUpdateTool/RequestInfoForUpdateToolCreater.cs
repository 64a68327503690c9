/*
 * Turns already-numbered firmwares and applications, together with the OS environment and inspect
 * mode, into the request object.
 */
using System.Collections.Generic;
using System.Linq;
using Rendatix.AppDevKit.UpdateCheck.Enviroment;
using Rendatix.AppDevKit.UpdateCheck.Models.Applications;
using Rendatix.AppDevKit.UpdateCheck.Models.Devices;

namespace Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateTool
{
    /// <summary>
    /// Builds the update-tool request from numbered firmwares and applications.
    /// </summary>
    public class RequestInfoForUpdateToolCreater
    {
        /// <summary>
        /// Order numbers are copied as given, not assigned here. The numbered lists passed in must
        /// be the same ones that ToUpdateInformation later matches the reply against.
        /// </summary>
        public RequestInfoForUpdateTool CreateRequestInfo(
            IEnumerable<FirmwareInformationWithOrderNumber> firmwares,
            IEnumerable<ApplicationsInformationWithOrderNumber> applications,
            IOSEnviroment osEnviroment,
            InspectMode mode)
        {
            // SelectMany flattens each application into one Application element per version key,
            // copying the application's name and codes into every element and taking the order
            // number from the pair's Key. For example, keys A and B numbered 3 and 4 give two
            // elements with OrderNumber 3 and 4 and the same Name. Both lists are built eagerly
            // with ToList.
            return new RequestInfoForUpdateTool
            {
                Locale = osEnviroment.Locale,
                OSVersion = osEnviroment.OSVersion,
                InspectMode = mode,
                Firmwares = firmwares.Select(f => new FirmwareRequestItem
                {
                    OrderNumber = f.OrderNumber,
                    ModelName = f.FirmwareInformation.ModelName,
                    FirmwareID = f.FirmwareInformation.FirmwareID,
                    Version = f.FirmwareInformation.Version,
                }).ToList(),
                Applications = applications.SelectMany(a => a.Versions.Select(v => new ApplicationRequestItem
                {
                    OrderNumber = v.Key,
                    Name = a.ApplicationInformation.Name,
                    ProductCode = a.ApplicationInformation.ProductCode,
                    LanguageCode = a.ApplicationInformation.LanguageCode,
                    VersionKey = v.Value.Key,
                    Version = v.Value.Version,
                })).ToList(),
            };
        }
    }
}
