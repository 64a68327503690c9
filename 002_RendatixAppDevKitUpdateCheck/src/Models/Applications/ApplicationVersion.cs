namespace Rendatix.AppDevKit.UpdateCheck.Models.Applications
{
    /// <summary>
    /// One installed part of an application: the key the server knows it by, and its version.
    /// </summary>
    public class ApplicationVersion
    {
        public string Key { get; }

        public string Version { get; }

        public ApplicationVersion(string key, string version)
        {
            this.Key = key;
            this.Version = version;
        }
    }
}
