using System;
using System.IO;
using Rendatix.AppDevKit.Query2.LibraryInterface.Win32W;

namespace QuaroLin.Models.PC.FileSystem
{
    /// <summary>
    /// Saves diagnosis answers as files: a new dated folder in the chosen one, one file per printer.
    /// </summary>
    public class DiagnosisFileCreater
    {
        public string CreateFolder(string parentFolderPath)
        {
            var folderPath = Path.Combine(parentFolderPath, "ShindanKun_" + DateTime.Now.ToString("yyyyMMdd_HHmmss"));
            Directory.CreateDirectory(folderPath);
            return folderPath;
        }

        public void CreateLogFile(string folderPath, PrinterBasicInformation basicInfo, string rawText)
        {
            var fileName = string.Join("_", basicInfo.PrinterName.Split(Path.GetInvalidFileNameChars())) + ".txt";
            File.WriteAllText(Path.Combine(folderPath, fileName), rawText);
        }
    }
}
