using System.Diagnostics;

namespace Rendatix.AppDevKit.UpdateCheck.ETC.Log
{
    /// <summary>
    /// Writes the XML to the debug output.
    /// </summary>
    public class DebugLogger : ILogger
    {
        public void WriteXML(string xml, string title)
        {
            Debug.WriteLine(title);
            Debug.WriteLine(xml);
        }
    }
}
