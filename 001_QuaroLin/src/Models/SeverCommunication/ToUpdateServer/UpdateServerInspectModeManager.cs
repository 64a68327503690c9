/*
 * Keeps an inspect mode flag as a file on the user's desktop. The file's existence turns the mode
 * on, and its text may hold a version string. Create and delete do nothing when the file is
 * already in the wanted state.
 */
using System;
using System.IO;

namespace QuaroLin.Models.SeverCommunication.ToUpdateServer
{
    public class UpdateServerInspectModeManager
    {

        private const string InspectModeFile = "ShindanKun_InspectModeFile.ini";

        public static bool IsInspectMode()
        {
            return File.Exists(GetInspectModeFilePath());
        }

        public static void CreateInspectModeFile()
        {
            if (IsInspectMode()) return;
            using (new FileStream(GetInspectModeFilePath(), FileMode.Create))
            {
            }
        }

        public static void DeleteInspectModeFile()
        {
            if (!IsInspectMode()) return;

            File.Delete(GetInspectModeFilePath());
        }


        /// <summary>
        /// Null when the mode is off, when the trimmed text is empty, or when reading fails.
        /// </summary>
        public static string GetNewVersion()
        {
            if (!IsInspectMode()) return null;

            try
            {
                var version = File.ReadAllText(GetInspectModeFilePath())?.MyTrim() ;

                return String.IsNullOrEmpty(version) ? null : version;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Overwrites the file's text. A null version writes an empty file, which turns inspect
        /// mode on while GetNewVersion still returns null. Any I/O failure returns false.
        /// </summary>
        public static bool SetNewVersion(string version) {

            try
            {
                CreateInspectModeFile();
                var realVersion = version?.MyTrim() ?? "";
                File.WriteAllText(GetInspectModeFilePath(), realVersion);
                return true;
            }
            catch
            {
                return false;
            }

        }



        private static string GetInspectModeFilePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), InspectModeFile);
        }
    }

    public static class UpdateServerInspectModeManagerHelper
    {
        /// <summary>
        /// Strips only spaces, CR and LF from both ends, so " 1.2\r\n" becomes "1.2" and tabs stay.
        /// </summary>
        public static string MyTrim(this string  str) {
            return str.Trim(new char[] { ' ', '\r' , '\n' });
        }
    }
}
