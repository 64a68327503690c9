using System;
using System.IO;

namespace QuaroLin.Models.Log
{
    /// <summary>
    /// Appends dated lines to the program's log file in the user's local application data.
    /// </summary>
    public static class LogManager
    {
        private static readonly object LockObject = new object();

        public static string LogFilePath { get; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Rendatix", "ShindanKun", "ShindanKun.log");

        public static void WriteLog(string message)
        {
            lock (LockObject)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                File.AppendAllText(LogFilePath, $"{DateTime.Now:yyyy/MM/dd HH:mm:ss} {message}{Environment.NewLine}");
            }
        }
    }
}
