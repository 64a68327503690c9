// Stand-in for Rendatix.AppDevKit.Query2 (the maker's printer library), the Windows printer list and the printers:
// the printers and their diagnosis answers come from the file named by the environment variable QUERY2_PRINTERS_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rendatix.AppDevKit.BrPjlCommand;
using Rendatix.AppDevKit.Query2.Communication.Command.PJLCommand.Common;
using Rendatix.AppDevKit.Query2.LibraryInterface.ETC.Diagnosis;

namespace Rendatix.AppDevKit.Query2.LibraryInterface.ETC.Diagnosis
{
    /// <summary>A printer's diagnosis answer.</summary>
    public class DiagnosisData
    {
        public string Serial { get; set; }
        public string ModelName { get; set; }
        public string FirmVersion { get; set; }
        public string Country { get; set; }
        public List<KeyValuePair<string, string>> DataList { get; set; }
        public string RawResponseData { get; set; }
    }
}

namespace Rendatix.AppDevKit.BrPjlCommand
{
    public enum PjlCommandResults
    {
        PJL_ERR_DEVICE_BUSY,
    }
}

namespace Rendatix.AppDevKit.Query2.Communication.Command.PJLCommand.Common
{
    /// <summary>A PJL command the printer refused.</summary>
    public class PJLCommandException : Exception
    {
        public PJLCommandException(PjlCommandResults result, string message) : base(message)
        {
            Result = result;
        }

        public PjlCommandResults Result { get; }
    }
}

namespace Rendatix.AppDevKit.Query2.LibraryInterface.Win32W
{
    public class PortInformation
    {
        internal PortInformation(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class PrinterBasicInformation
    {
        internal PrinterBasicInformation(string printerName, string driverName, string portName)
        {
            PrinterName = printerName;
            DriverName = driverName;
            Port = new PortInformation(portName);
        }

        public string PrinterName { get; }
        public string DriverName { get; }
        public PortInformation Port { get; }
    }

    /// <summary>The printers of the printers file (read at every call) and their diagnosis answers.</summary>
    public static class Win32WPrinter
    {
        public static IEnumerable<PrinterBasicInformation> EnumPrinters()
        {
            return ReadPrinters().Select(p => new PrinterBasicInformation(p.Name, p.Driver, p.Port)).ToList();
        }

        /// <summary>False for an offline or unknown printer; a busy printer is online.</summary>
        public static bool IsOnline(string printerName)
        {
            var printer = Find(printerName);
            return printer != null && printer.State != "Offline";
        }

        /// <summary>Reads the diagnosis answer: a busy printer throws PJLCommandException, an offline or unknown one SocketException.</summary>
        public static Task<DiagnosisData> QueryDiagnosisDataAsync(string printerName, bool withRawResponseData, CancellationToken? token = null)
        {
            var cancellationToken = token ?? CancellationToken.None;
            return Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                var printer = Find(printerName);
                if (printer == null || printer.State == "Offline")
                {
                    throw new SocketException((int)SocketError.TimedOut);
                }
                if (printer.State == "Busy")
                {
                    throw new PJLCommandException(PjlCommandResults.PJL_ERR_DEVICE_BUSY, $"{printerName} is busy");
                }

                var data = new DiagnosisData { DataList = new List<KeyValuePair<string, string>>() };
                foreach (var line in printer.AnswerLines)
                {
                    var key = line.Substring(0, line.IndexOf('=')).Trim();
                    var value = line.Substring(line.IndexOf('=') + 1).Trim();
                    switch (key)
                    {
                        case "Serial": data.Serial = value; break;
                        case "Model": data.ModelName = value; break;
                        case "Firm": data.FirmVersion = value; break;
                        case "Country": data.Country = value; break;
                        default: data.DataList.Add(new KeyValuePair<string, string>(key, value)); break;
                    }
                }
                data.RawResponseData = withRawResponseData ? string.Join("\r\n", printer.AnswerLines) : null;
                return data;
            }, cancellationToken);
        }

        private static PrinterEntry Find(string printerName)
        {
            return ReadPrinters().FirstOrDefault(p => p.Name == printerName);
        }

        private static List<PrinterEntry> ReadPrinters()
        {
            var printers = new List<PrinterEntry>();
            var path = Environment.GetEnvironmentVariable("QUERY2_PRINTERS_FILE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return printers;
            }

            PrinterEntry printer = null;
            foreach (var line in File.ReadAllLines(path))
            {
                var trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#"))
                {
                    continue;
                }
                if (trimmed.StartsWith("[") && trimmed.EndsWith("]"))
                {
                    printer = new PrinterEntry { Name = trimmed.Substring(1, trimmed.Length - 2) };
                    printers.Add(printer);
                    continue;
                }
                var separator = trimmed.IndexOf('=');
                if (printer == null || separator < 0)
                {
                    continue;
                }
                var key = trimmed.Substring(0, separator).Trim();
                var value = trimmed.Substring(separator + 1).Trim();
                switch (key)
                {
                    case "Driver": printer.Driver = value; break;
                    case "Port": printer.Port = value; break;
                    case "State": printer.State = value; break;
                    default: printer.AnswerLines.Add(line); break;
                }
            }
            return printers;
        }

        /// <summary>One printer block of the file.</summary>
        private class PrinterEntry
        {
            public string Name { get; set; }
            public string Driver { get; set; }
            public string Port { get; set; }
            public string State { get; set; } = "Online";
            public List<string> AnswerLines { get; } = new List<string>();
        }
    }
}
