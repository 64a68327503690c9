namespace Rendatix.AppDevKit.UpdateCheck.ETC.Log
{
    /// <summary>
    /// Receives every request and reply XML that the update checker sends and gets.
    /// </summary>
    public interface ILogger
    {
        void WriteXML(string xml, string title);
    }
}
