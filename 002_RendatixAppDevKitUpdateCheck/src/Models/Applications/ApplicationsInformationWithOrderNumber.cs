using System.Collections.Generic;

namespace Rendatix.AppDevKit.UpdateCheck.Models.Applications
{
    /// <summary>
    /// An application with the order number of each of its versions in an update-tool request.
    /// </summary>
    public class ApplicationsInformationWithOrderNumber
    {
        public ApplicationsInformation ApplicationInformation { get; }

        public IReadOnlyList<KeyValuePair<int, ApplicationVersion>> Versions { get; }

        public ApplicationsInformationWithOrderNumber(ApplicationsInformation applicationInformation, IReadOnlyList<KeyValuePair<int, ApplicationVersion>> versions)
        {
            this.ApplicationInformation = applicationInformation;
            this.Versions = versions;
        }
    }
}
