/*
 * Holds the outcome of one check as two read-only lists, one for firmwares and one for
 * applications.
 */
using System.Collections.Generic;
using System.Linq;
using Rendatix.AppDevKit.UpdateCheck.Models.Applications;
using Rendatix.AppDevKit.UpdateCheck.Models.Devices;

namespace Rendatix.AppDevKit.UpdateCheck.Models
{
    /// <summary>
    /// The results of one check: one UpdateInformation per firmware, and per application the
    /// results of its version keys.
    /// </summary>
    public class UpdateCheckResult
    {
        public IReadOnlyList<KeyValuePair<FirmwareInformation, UpdateInformation>> FirmwareUpdateInformations { get; }

        public IReadOnlyList<ApplicationsUpdateInformation> ApplicationUpdateInformations { get; }

        public UpdateCheckResult(
            IEnumerable<KeyValuePair<FirmwareInformation, UpdateInformation>> firmwares,
            IEnumerable<ApplicationsUpdateInformation> applications)
        {
            // Both sequences are run once and stored, so the result does not change when the
            // caller's sources do.
            this.FirmwareUpdateInformations = firmwares.ToList();
            this.ApplicationUpdateInformations = applications.ToList();
        }

        /// <summary>
        /// For results with only applications, the firmware list is empty rather than null, so
        /// callers can iterate both lists without checks.
        /// </summary>
        public UpdateCheckResult(IEnumerable<ApplicationsUpdateInformation> applications)
            : this(Enumerable.Empty<KeyValuePair<FirmwareInformation, UpdateInformation>>(), applications)
        {
        }
    }
}
