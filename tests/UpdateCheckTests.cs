/*
 * Exercises the UpdateCheck client against a StandInServerFixture whose catalog, written by the
 * constructor, every test reads. UPDATE_SERVER_URL is set to the fixture's URL for the test and
 * cleared in Dispose, and each test gets its own fixture and port. Application checks build their
 * input with Shindan, which carries two version keys, and results come back as key and
 * UpdateInformation pairs that AssertUpdate and AssertNoUpdate check. Expected download URLs are
 * the server URL plus "/files/" plus the catalog's File attribute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Rendatix.AppDevKit.UpdateCheck;
using Rendatix.AppDevKit.UpdateCheck.Communication;
using Rendatix.AppDevKit.UpdateCheck.ETC.Log;
using Rendatix.AppDevKit.UpdateCheck.Models;
using Rendatix.AppDevKit.UpdateCheck.Models.Applications;
using Rendatix.AppDevKit.UpdateCheck.Models.Devices;
using Rendatix.AppDevKit.UpdateCheck.WPF;
using Rendatix.AppDevKit.UpdateCheck.WPF.Enviroment;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Update checks, downloads and logging against the stand-in server. UPDATE_SERVER_URL is set for the
    /// process, so every class that sets it shares the "StandInServer" collection (no parallel runs).
    /// </summary>
    [Collection("StandInServer")]
    public class UpdateCheckTests : IDisposable
    {
        private const string Catalog = @"<Catalog>
  <Application Name=""Shindan"" VersionKey=""Shindan"" LatestVersion=""1.1.0.0"" File=""Setup.exe"" />
  <Application Name=""Shindan"" VersionKey=""Shindan"" LatestVersion=""1.2.0.0"" File=""Setup.exe"" InspectOnly=""true"" />
  <Application Name=""Shindan"" VersionKey=""Driver"" LatestVersion=""2.0"" File=""Driver.exe"" />
  <Firmware ModelName=""RX-1000"" FirmwareID=""MAIN"" LatestVersion=""1.10"" File=""Firm.bin"" />
</Catalog>";

        private readonly StandInServerFixture server = new StandInServerFixture();

        public UpdateCheckTests()
        {
            Environment.SetEnvironmentVariable("UPDATE_SERVER_URL", server.Url);
            server.WriteFile("catalog.xml", Catalog);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UPDATE_SERVER_URL", null);
            server.Dispose();
        }

        /// <summary>
        /// One application with two versions, keyed "Shindan" and "Driver" in that order; the test
        /// at 894 relies on that order.
        /// </summary>
        private static ApplicationsInformation Shindan(string version, string driverVersion)
        {
            return new ApplicationsInformation("Shindan", "0001", "0408", new ApplicationVersion("Shindan", version), new ApplicationVersion("Driver", driverVersion));
        }

        private void AssertUpdate(UpdateInformation information, string file, string version)
        {
            Assert.Equal(UpdateCheckResultType.UpdateExists, information.Result);
            Assert.Equal($"{server.Url}/files/{file}", information.URL);
            Assert.Equal(version, information.NewVersion);
        }

        /// <summary>
        /// A result without an update is expected to carry empty strings, not null, for URL and
        /// NewVersion.
        /// </summary>
        private static void AssertNoUpdate(UpdateInformation information)
        {
            Assert.Equal(UpdateCheckResultType.UpdateDoesnotExist, information.Result);
            Assert.Equal(string.Empty, information.URL);
            Assert.Equal(string.Empty, information.NewVersion);
        }

        [Fact]
        public async Task UpdateToolCheckGivesOneResultPerItemInInspectMode()
        {
            var result = await new UpdateChecker().CheckUpdatesForUpdateToolAsnyc(
                new[] { new FirmwareInformation("RX-1000", "MAIN", "1.00"), new FirmwareInformation("RX-2000", "MAIN", "1.00") },
                new[] { Shindan("1.0.0.0", "2.0") },
                InspectMode.Enable);

            // Results come back in the order of the inputs: [0] is RX-1000, [1] is RX-2000.
            AssertUpdate(result.FirmwareUpdateInformations[0].Value, "Firm.bin", "1.10");
            AssertNoUpdate(result.FirmwareUpdateInformations[1].Value);
            var application = result.ApplicationUpdateInformations.Single().UpdateCheckResults;
            // The request is sent in the caller's inspect mode: the inspect-only 1.2.0.0 is offered.
            AssertUpdate(application[0].Value, "Setup.exe", "1.2.0.0");
            AssertNoUpdate(application[1].Value);
        }

        [Fact]
        public async Task UpdateFileCheckGivesOneResultPerVersionKeyInInspectMode()
        {
            // The cast to IWebProxy picks the overload taking a proxy; null asks for a direct
            // request.
            var result = await new UpdateChecker().CheckUpdatesForUpdateFileAsnyc(new[] { Shindan("1.0.0.0", "2.0") }, (IWebProxy)null, InspectMode.Enable);

            Assert.Empty(result.FirmwareUpdateInformations);
            var application = result.ApplicationUpdateInformations.Single().UpdateCheckResults;
            Assert.Equal(new[] { "Shindan", "Driver" }, application.Select(v => v.Key.Key));
            AssertUpdate(application[0].Value, "Setup.exe", "1.2.0.0");
            AssertNoUpdate(application[1].Value);
        }

        [Fact]
        public async Task DownloadGivesTheFileAsBytesAndAsStream()
        {
            server.WriteFile("files/Setup.exe", "stand-in setup");
            var url = $"{server.Url}/files/Setup.exe";

            // Called as a static method: UpdateChecker's own DownloadFileAsyncByByteArray(url) would be chosen otherwise.
            var bytes = await UpdateCheckerExtension.DownloadFileAsyncByByteArray(new UpdateChecker(), url);
            Assert.Equal("stand-in setup", Encoding.UTF8.GetString(bytes));
            // Disposing the reader also disposes the downloaded stream.
            using (var reader = new StreamReader(await new UpdateChecker().DownloadFileAsync(url)))
            {
                Assert.Equal("stand-in setup", reader.ReadToEnd());
            }
        }

        [Fact]
        public async Task EveryRequestAndReplyGoesToTheLogger()
        {
            var logger = new RecordingLogger();
            var application = new ApplicationsInformation("Shindan", "0001", "0408", new ApplicationVersion("Shindan", "1.0.0.0"));

            await new UpdateChecker(logger).CheckUpdatesForUpdateFileAsnyc(application, new WinOSEnviroment());

            // Exactly two entries, the request logged before the response, with the logging title
            // as each key.
            Assert.Equal(new[] { "Request", "Response" }, logger.Entries.Select(e => e.Key));
            Assert.Contains(@"Version=""1.0.0.0""", logger.Entries[0].Value);
            // The response is the whole catalog, so its first entry's LatestVersion appears in the
            // logged reply.
            Assert.Contains(@"LatestVersion=""1.1.0.0""", logger.Entries[1].Value);
        }

        [Fact]
        public async Task NullApplicationListThrowsBeforeAnyRequest()
        {
            var logger = new RecordingLogger();

            await Assert.ThrowsAsync<ArgumentNullException>(() =>
                new UpdateChecker(logger).CheckUpdatesForUpdateFileAsnyc((IEnumerable<ApplicationsInformation>)null, new WinOSEnviroment()));

            // Each request is logged before it is sent.
            Assert.Empty(logger.Entries);
        }

        [Fact]
        public async Task ServerErrorFaultsTheTask()
        {
            // Without catalog.xml the server cannot answer the check, which is expected to fault
            // with HttpRequestException.
            File.Delete(Path.Combine(server.DataFolder, "catalog.xml"));

            await Assert.ThrowsAsync<HttpRequestException>(() =>
                new UpdateChecker().CheckUpdatesForUpdateToolAsnyc(new[] { new FirmwareInformation("RX-1000", "MAIN", "1.00") }, null, new WinOSEnviroment()));
            // A missing download file is expected to fault the same way.
            await Assert.ThrowsAsync<HttpRequestException>(() => new UpdateChecker().DownloadFileAsyncByByteArray($"{server.Url}/files/Missing.exe"));
        }

        /// <summary>
        /// Keeps every logged title and XML in call order, which the ordering assertion at 922
        /// depends on.
        /// </summary>
        private class RecordingLogger : ILogger
        {
            public List<KeyValuePair<string, string>> Entries { get; } = new List<KeyValuePair<string, string>>();

            public void WriteXML(string xml, string title)
            {
                Entries.Add(new KeyValuePair<string, string>(title, xml));
            }
        }
    }
}
