using System;
using System.IO;

namespace QuaroLin.Models.SeverCommunication.Common
{
    public static class ServerDefines
    {
        public static string TestServerURL { get; } = "http://diagnosis-test-server.example/api";
    }

    /// <summary>
    /// Test-server mode is on while its file is on the desktop (as the update server's inspect mode).
    /// </summary>
    public static class ShindankunTestServerManager
    {
        private const string TestServerModeFile = "ShindanKun_TestServerModeFile.ini";

        public static bool IsTestServerMode()
        {
            return File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), TestServerModeFile));
        }
    }
}
