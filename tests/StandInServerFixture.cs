using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
    /// <summary>
    /// Runs the stand-in server on a free 127.0.0.1 port over a temporary data folder that the test
    /// fills (catalog.xml, files/..., other data files); Dispose stops the server and deletes the folder.
    /// </summary>
    public sealed class StandInServerFixture : IDisposable
    {
        private readonly StandInServer.StandInServer server;

        /// <summary>http://127.0.0.1:PORT</summary>
        public string Url { get; }

        public string DataFolder { get; }

        public StandInServerFixture()
        {
            var portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            var port = ((IPEndPoint)portFinder.LocalEndpoint).Port;
            portFinder.Stop();

            // Requests to the server go direct even when http_proxy is set (explicit proxies are not affected).
            Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");

            DataFolder = Path.Combine(Path.GetTempPath(), "StandInServer_" + Path.GetRandomFileName());
            Directory.CreateDirectory(DataFolder);
            Url = $"http://127.0.0.1:{port}";
            server = new StandInServer.StandInServer(port, DataFolder);
            server.Start();
        }

        /// <summary>Writes a data file, e.g. "catalog.xml" or "files/Setup.exe", creating its folder.</summary>
        public void WriteFile(string relativePath, string text)
        {
            var path = Path.Combine(DataFolder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(DataFolder, true);
        }
    }
}
