/*
 * The install step for the add-on: records the install folder and the id under the add-on's
 * per-user registry key and logs a line naming both.
 */
namespace VelleVex
{
    public class Regfun
    {
        /// <summary>
        /// Writes InstallPath and AppID under HKCU Software\VelleVex\Settings\2.21.02, the key
        /// Program reads MenuLoaded from, and logs the install through LogBL.
        /// </summary>
        public void doInstall(string InstallPath, string AppID)
        {
            Program.WriteValue(Microsoft.Win32.Registry.CurrentUser, @"Software\VelleVex\Settings\2.21.02", "InstallPath", InstallPath);
            Program.WriteValue(Microsoft.Win32.Registry.CurrentUser, @"Software\VelleVex\Settings\2.21.02", "AppID", AppID);
            LogBL.WriteLog("Installed " + AppID + " at " + InstallPath);
        }
    }
}
