/*
 * Holds the outcome of one update check. The two-argument constructor marks an update as present,
 * with its location and version. The parameterless one marks none and leaves both strings empty.
 */
namespace Rendatix.AppDevKit.UpdateCheck.Models
{
    using Rendatix.AppDevKit.UpdateCheck.Communication.XML.ForUpdateTool;

    public class UpdateInformation
    {
        public UpdateCheckResultType Result { get; }

        public string URL { get; }

        public string NewVersion { get; }

        public UpdateInformation() : this(string.Empty, string.Empty, UpdateCheckResultType.UpdateDoesnotExist)
        {
        }

        public UpdateInformation(string url, string newVersion) : this(url, newVersion, UpdateCheckResultType.UpdateExists)
        {
        }

        /// <summary>
        /// Both public constructors end here. Result is set by which public constructor was chosen,
        /// not by the strings passed in.
        /// </summary>
        private UpdateInformation(string url, string newVersion, UpdateCheckResultType type)
        {
            this.URL = url;
            this.NewVersion = newVersion;
            this.Result = type;
        }
    }
}
