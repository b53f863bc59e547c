/*
 * Downloads an upgrade package from a URL into an upgrades folder beside the running assembly,
 * starts it as a separate process and clears the pending-upgrade settings. PerformUpgrade runs the
 * download and then the launch, blocking the calling thread until the file is fully written.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using PEXShared.Miscellaneous;
using System.Reflection;
using PEXShared.Data;

namespace DraroDor.Upgrades
{
    public class UpgradeManager
    {
        public static void PerformUpgrade(String Url)
        {
            String filePathNm = DownloadUpgrade(Url);
            StartInstallUpgrade(filePathNm);
        }

        private static String DownloadUpgrade(String Url)
        {
            // The local name is the last path segment of the URL, so a URL ending in setup.cab is
            // saved as upgrades\setup.cab; File.Create replaces any earlier file with that name.
            String fileNm = Path.GetFileName(Url);
            String localFilePathNm = CalcUpgradeFilePathName(fileNm);

            System.Net.WebRequest wreq = System.Net.WebRequest.Create(Url);
            System.Net.WebResponse wr = wreq.GetResponse();
            FileStream fsout = File.Create(localFilePathNm);
            try
            {
                // The response is copied in 20480-byte chunks, each flushed to disk, until Read
                // returns 0; the finally block closes both the file and the response even if a
                // read or write throws.
                Byte[] b = new Byte[20480];

                Utility.ResetSleepTimer();
                int read = wr.GetResponseStream().Read(b, 0, b.Length);
                while (read > 0)
                {
                    fsout.Write(b, 0, read);
                    fsout.Flush();
                    Utility.ResetSleepTimer();
                    read = wr.GetResponseStream().Read(b, 0, b.Length);
                }
            }
            finally
            {
                fsout.Close();
                wr.Close();
            }
            return localFilePathNm;
        }

        public static void StartInstallUpgrade(String localFilePathNm)
        {
            // The installer starts without this code waiting for it, and the settings are saved
            // only afterward; if Process.Start throws, the upgrade settings stay as they were.
            Process.Start(new ProcessStartInfo(localFilePathNm, String.Empty));
            
            // There is no need to keep this info around after the upgrade starts.
            ExpressSettings.UpgradeRequired = false;
            ExpressSettings.UpgradeCritical = false;
            ExpressSettings.UpgradeOptional = false;
            ExpressSettings.UpgradeMessage = String.Empty;
            ExpressSettings.UpgradeURL = String.Empty;
            ExpressSettings.UpgradeLastChecked = DateTime.MinValue;
            ExpressSettings.SaveToCache();
        }

        public static string CalcUpgradeFilePathName(string fileName)
        {
            // Builds the folder from the directory of the executing assembly's module, adds a
            // backslash if one is missing, and creates the folder on first use.
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
            if (!path.EndsWith("\\")) path += "\\";
            path += "upgrades\\";
            
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            path += fileName;
            return path;
        }

    }
}
