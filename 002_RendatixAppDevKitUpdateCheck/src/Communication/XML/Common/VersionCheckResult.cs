namespace Rendatix.AppDevKit.UpdateCheck.Communication.XML.Common
{
    /// <summary>
    /// The server's answer for one item in both replies.
    /// </summary>
    public enum VersionCheckResult
    {
        UpdateExists,
        UpdateDoesnotExist,
    }
}
