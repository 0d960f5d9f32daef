/*
 * Holds a serializable record of string registration fields and a static log writer. WriteLog
 * appends a timestamped line to InstallLog.txt in the folder held in Vars.pslpath, or to
 * Installlog_AccessChk.txt in the startup folder while that path is still empty. If the first
 * write throws, it retries once in the startup folder's access-check log.
 */
namespace VelleVex
{
    /// <summary>
    /// Every field is a plain string, so numbers and flags such as DaysLeft or Registered are kept
    /// as text.
    /// </summary>
    [System.Serializable]
    public class IxdeRoRegistry
    {
        public string Address { get; set; }
        public string Black { get; set; }
        public string CADProgram { get; set; }
        public string CompanyName { get; set; }
        public string DaysLeft { get; set; }
        public string Email { get; set; }
        public string Install { get; set; }
        public string Password { get; set; }
        public string Phone { get; set; }
        public string Registered { get; set; }
        public string SerialKey { get; set; }
        public string Use { get; set; }
        public string UserName { get; set; }
        public string WindowsUserName { get; set; }
        public string RegisteredDate { get; set; }
        public string TotalDays { get; set; }
    }

    public class LogBL
    {
        #region WriteLog
        public static void WriteLog(string msg)
        {
            string filePath = string.Empty;
            // Program sets Vars.pslpath to the startup folder just before the install step, so
            // lines logged earlier go to the access-check file.
            if (Vars.pslpath == string.Empty)
            {
                filePath = System.Windows.Forms.Application.StartupPath + "\\Installlog_AccessChk.txt";
            }
            else
            {
                filePath = Vars.pslpath + "\\InstallLog.txt";
            }

            try
            {
                // FileMode.Append creates the file when it is missing and places writes after any
                // existing text.
                using (System.IO.FileStream _file = new System.IO.FileStream(filePath, System.IO.FileMode.Append))
                {
                    using (System.IO.StreamWriter _writer = new System.IO.StreamWriter(_file, System.Text.Encoding.UTF8))
                    {
                        // Each entry starts with an extra newline, so entries are separated by
                        // blank lines; the stamp is local time as day-month-year with a 24-hour
                        // clock.
                        _writer.WriteLine(System.Environment.NewLine + System.DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + " " + msg);
                    }
                }
            }
            catch (System.Exception)
            {
                // The retry has no catch of its own, so a second failure propagates to the caller.
                filePath = System.Windows.Forms.Application.StartupPath + "\\Installlog_AccessChk.txt";
                using (System.IO.FileStream _file = new System.IO.FileStream(filePath, System.IO.FileMode.Append))
                {
                    using (System.IO.StreamWriter _writer = new System.IO.StreamWriter(_file, System.Text.Encoding.UTF8))
                    {
                        _writer.WriteLine(System.Environment.NewLine + System.DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + " " + msg);
                    }
                }
            }
        }
        #endregion

    }
}
