/*
 * Main parses the items from the command line into firmware and application models, then blocks on
 * RunAsync. RunAsync runs the update-tool check for all items and the update-file check for the
 * first application, both with one UpdateChecker. It then collects the URLs found, with the
 * update-file ones first, and saves the first non-empty one to the temp folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Rendatix.AppDevKit.UpdateCheck;
using Rendatix.AppDevKit.UpdateCheck.Communication;
using Rendatix.AppDevKit.UpdateCheck.Models;
using Rendatix.AppDevKit.UpdateCheck.Models.Applications;
using Rendatix.AppDevKit.UpdateCheck.Models.Devices;
using Rendatix.AppDevKit.UpdateCheck.WPF;

namespace UpdateCheckExample
{
    /// <summary>
    /// Checks the items given on the command line against the update server (UPDATE_SERVER_URL, e.g.
    /// http://127.0.0.1:8990, points it at the stand-in): all items for the update tool, the first application's
    /// update files, then downloads the first update file found.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Only arguments that split into exactly four parts are kept. For example,
            // "app:N:K:1.0" gives four parts, but a version containing a colon gives five, and
            // that argument is dropped.
            var items = args.Select(a => a.Split(':')).Where(i => i.Length == 4).ToList();
            // Rejects the whole command line if any argument was dropped or if there are none.
            // Items whose first part is neither app nor fw pass this check but are then ignored.
            if (items.Count != args.Length || items.Count == 0)
            {
                Console.WriteLine("usage: UpdateCheckExample app:NAME:KEY:VERSION ... fw:MODEL:FIRMID:VERSION ...");
                return 1;
            }

            // Product and language codes are QuaroLin's.
            var applications = items.Where(i => i[0] == "app")
                .Select(i => new ApplicationsInformation(i[1], "0001", "0408", new ApplicationVersion(i[2], i[3]))).ToList();
            var firmwares = items.Where(i => i[0] == "fw")
                .Select(i => new FirmwareInformation(i[1], i[2], i[3])).ToList();

            // Main is synchronous, so it blocks here. GetResult rethrows an exception from
            // RunAsync directly rather than wrapped, and then 0 is not returned.
            RunAsync(firmwares.ToArray(), applications.ToArray()).GetAwaiter().GetResult();
            return 0;
        }

        private static async Task RunAsync(FirmwareInformation[] firmwares, ApplicationsInformation[] applications)
        {
            var checker = new UpdateChecker();

            Console.WriteLine("Update tool check:");
            var result = await checker.CheckUpdatesForUpdateToolAsnyc(firmwares, applications, InspectMode.Off);
            foreach (var firmware in result.FirmwareUpdateInformations)
                Print($"fw {firmware.Key.ModelName} {firmware.Key.FirmwareID} {firmware.Key.Version}", firmware.Value);
            // Flattens the per-application results so that each version key prints on its own
            // line.
            foreach (var version in result.ApplicationUpdateInformations.SelectMany(a => a.UpdateCheckResults))
                Print($"app {version.Key.Key} {version.Key.Version}", version.Value);

            // Only the firmware URLs from the update-tool check are collected. Application URLs
            // come from the update-file check below.
            var urls = result.FirmwareUpdateInformations.Select(f => f.Value.URL).ToList();
            // The update-file check covers only the first application. With no applications it is
            // skipped, and only firmware URLs remain.
            if (applications.Length > 0)
            {
                Console.WriteLine($"Update file check of {applications[0].Name}:");
                var application = await checker.CheckUpdatesForUpdateFileAsnyc(applications[0], InspectMode.Off);
                foreach (var version in application.UpdateCheckResults)
                    Print($"app {version.Key.Key} {version.Key.Version}", version.Value);
                // Inserting at index 0 puts these URLs ahead of the firmware URLs. For example,
                // firmware URL F and application results without a URL and with URL A give [none,
                // A, F], and A is picked.
                urls.InsertRange(0, application.UpdateCheckResults.Select(v => v.Value.URL));
            }

            // IsNullOrEmpty skips entries that have no URL. If none has one, nothing is
            // downloaded.
            var url = urls.FirstOrDefault(u => !string.IsNullOrEmpty(u));
            if (url != null)
            {
                var bytes = await checker.DownloadFileAsyncByByteArray(url);
                // The name is the last segment of the URL path. A file of the same name in the
                // temp folder is overwritten, and new Uri throws if the URL is not absolute.
                var file = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(url).LocalPath));
                File.WriteAllBytes(file, bytes);
                Console.WriteLine($"Downloaded {url}: {bytes.Length} bytes, saved as {file}");
            }
        }

        private static void Print(string item, UpdateInformation information)
        {
            // Interpolation prints null values as empty text.
            Console.WriteLine($"  {item}: {information.Result} {information.NewVersion} {information.URL}");
        }
    }
}
