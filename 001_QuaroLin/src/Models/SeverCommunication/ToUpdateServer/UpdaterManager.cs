/*
 * Chooses where updater files are saved: a fixed folder under the temp path, created on demand,
 * with a numbered suffix so existing files are not overwritten.
 */
using System;
using System.IO;
using System.Linq;


namespace QuaroLin.Models.SeverCommunication.ToUpdateServer
{
  public   class UpdaterManager
    {
        

        private const string UpdaterFolerName = "_ValbeTix";


        public string GetFolderPathForUpdateFolder()
        {
            var folderPath = Path.Combine(Path.GetTempPath(), UpdaterFolerName);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            return folderPath;
        }

        /// <summary>
        /// Tries names until one is free: setup.exe, then setup_1.exe, setup_2.exe and so on, with
        /// one recursive call per taken name.
        /// </summary>
        public string UpdaterPathForDownload(string updaterName, int index = 0)
        {
            var baseName = Path.GetFileNameWithoutExtension(updaterName);
            var extension = Path.GetExtension(updaterName);
            var fileName = index == 0 ? baseName : baseName + String.Format("_{0}", index.ToString());

            var filePath = Path.Combine(GetFolderPathForUpdateFolder(), fileName + extension);
              if (File.Exists(filePath))
                  return  UpdaterPathForDownload(updaterName, index = index + 1);
              return filePath;
        }


        public string GetUpdaterFileNameFromURL(string Url)
        {
            var index = Url.LastIndexOf('/');
            if (index != -1)
            {
                // Skip keeps the last slash, so Aggregate always has input, and Trim then removes
                // that slash. For example, .../files/setup.exe gives setup.exe, a trailing slash
                // gives an empty string, and a URL with no slash gives null.
                return Url.Skip(index)
                    .Select(c => String.Format("{0}", c))
                    .Aggregate((p, n) => p + n)
                    .Trim(new char[] { '/' });
            }
            return null;
        }
    }
  }
