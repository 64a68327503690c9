/*
 * An immutable description of one firmware: model, firmware ID and installed version, all set once
 * in the constructor.
 */
namespace Rendatix.AppDevKit.UpdateCheck.Models.Devices
{
    /// <summary>
    /// A device firmware to check.
    /// </summary>
    public class FirmwareInformation
    {
        public string ModelName { get; }

        public string FirmwareID { get; }

        public string Version { get; }

        /// <summary>
        /// No argument is checked, so null strings are kept as given.
        /// </summary>
        public FirmwareInformation(string modelName, string firmwareID, string version)
        {
            this.ModelName = modelName;
            this.FirmwareID = firmwareID;
            this.Version = version;
        }
    }
}
