/*
 * Pairs an application with one UpdateInformation per version key. The results are collected into
 * a list when the object is constructed.
 */
using System.Collections.Generic;
using System.Linq;

namespace Rendatix.AppDevKit.UpdateCheck.Models.Applications
{
    /// <summary>
    /// An application and the check result of each of its version keys.
    /// </summary>
    public class ApplicationsUpdateInformation
    {
        public ApplicationsInformation ApplicationInformation { get; }

        public IReadOnlyList<KeyValuePair<ApplicationVersion, UpdateInformation>> UpdateCheckResults { get; }

        public ApplicationsUpdateInformation(ApplicationsInformation applicationInformation, IEnumerable<KeyValuePair<ApplicationVersion, UpdateInformation>> updateCheckResults)
        {
            this.ApplicationInformation = applicationInformation;
            // ToList runs a lazy sequence once, here, so later changes to its source are not seen.
            this.UpdateCheckResults = updateCheckResults.ToList();
        }
    }
}
