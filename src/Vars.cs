/*
 * Holds the values that Program and LogBL share while the launcher runs: the folder the install log
 * goes to, the install mode and whether the operating system is 64-bit.
 */
namespace VelleVex
{
    /// <summary>
    /// The modes the install step can run in; Program runs it as an install.
    /// </summary>
    public enum InstallMode
    {
        Install
    }

    /// <summary>
    /// Static values set by Program and read by LogBL; pslpath stays empty until Program sets it.
    /// </summary>
    public static class Vars
    {
        public static string pslpath = string.Empty;
        public static InstallMode IsRepairMode;
        public static bool Is64BitOperatingSystem = System.Environment.Is64BitOperatingSystem;
    }
}
