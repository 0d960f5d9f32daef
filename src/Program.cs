/*
 * Launches the drafting program with the electrical add-on. It requires IxdeRoEL.in beside the
 * executable, takes the install folder and an id from it, writes an empty VelleVexValidate marker
 * and runs the install step. A per-user registry flag and the el_insunits value from
 * ELLTCustomSettings.config then decide the startup script: the first run gets a script that
 * reloads the menus and sets the flag, and later runs get a shorter one. The program is then
 * started with that script, either through Module1.CallMain when arguments were passed or by
 * Process.Start.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using VelleVex_Startup;

namespace VelleVex
{
    internal static class Program
    {

        /// <summary>
        /// The WPF alert window and the message boxes need a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                ProcessStartInfo P = new ProcessStartInfo();
                string AppID = System.String.Empty;
                string InstallPath = System.String.Empty;
                string companyInstallPath = System.String.Empty;

                FileInfo fileTest = new FileInfo(Application.StartupPath + @"\IxdeRoEL.in");

                // Without the setup file, the alert is shown modally and the process ends with
                // exit code 0 before anything else runs.
                if (!fileTest.Exists)
                {
                    frmAlertWPF _frmAlert = new frmAlertWPF();
                    _frmAlert.WindowState = System.Windows.WindowState.Normal;
                    _frmAlert.ShowDialog();
                    Environment.Exit(0);
                }

                using (StreamReader sr = new StreamReader(Application.StartupPath + @"\" + "IxdeRoEL.in"))
                {
                    string Line;
                    // Each line overwrites the values, so the last line wins; a line "X$Y$Z" gives
                    // install folder X, company path Y and id Z. A line with fewer than three '$'
                    // fields, including an empty line, throws on indexing and exits after the
                    // message.
                    while ((Line = sr.ReadLine()) != null)
                    {
                        try
                        {
                            P.FileName = Line.Trim().Split('$')[0] + @"\acadlt.exe";

                            InstallPath = Line.Trim().Split('$')[0];
                            companyInstallPath = Line.Trim().Split('$')[1];

                            AppID = Line.Trim().Split('$')[2];
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message + " " + e.StackTrace);
                            Environment.Exit(0);
                        }
                    }
                }
                // Creates the marker file, or empties an existing one, and closes it at once.
                TextWriter tw = new StreamWriter(Application.StartupPath + @"\VelleVexValidate");
                tw.Close();

                Vars.pslpath = Application.StartupPath;

                Regfun _Regfun = new Regfun();
                Vars.IsRepairMode = InstallMode.Install;
                _Regfun.doInstall(InstallPath, AppID);

                string menuLoaded = ReadValue(Microsoft.Win32.Registry.CurrentUser, @"Software\VelleVex\Settings\2.21.02", "MenuLoaded");

                FileInfo assemblyFile = new FileInfo(Assembly.GetExecutingAssembly().Location);

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(assemblyFile.Directory.FullName + @"\ELLTCustomSettings.config");
                // GetElementsByTagName matches VARIABLE elements at any depth, and names are
                // compared in lower case, so the first "EL_INSUNITS" also matches. If there is no
                // match, the scripts get the unit commands with an empty value. A node without
                // NAME or VALUE throws into the outer catch.
                XmlNodeList nodList = xmlDoc.GetElementsByTagName("VARIABLE");
                string Insunits = string.Empty;
                foreach (XmlNode node in nodList)
                {
                    string nodeName = node.Attributes["NAME"].InnerXml;
                    string nodeValue = node.Attributes["VALUE"].InnerXml;
                    if (nodeName.ToLower() == "el_insunits")
                    {
                        Insunits = nodeValue;
                        break;
                    }
                }
                // Only the exact text "true" selects the short script; a missing key or value
                // reads as null and selects the full one.
                if (menuLoaded == null || menuLoaded != "true")
                {
                    TextWriter Sscript = new StreamWriter(Application.StartupPath + @"\" + "startup.scr");
                    Sscript.WriteLine("ai_startapp");
                    Sscript.WriteLine("IxdeRoELUI.exe");
                    // File dialogs are off while the menus are unloaded and loaded, so those
                    // commands take their names from the script, and are turned back on
                    // afterwards.
                    Sscript.WriteLine("filedia 0");
                    Sscript.WriteLine("cuiunload eldlt");
                    Sscript.WriteLine("cuiload VelleVex.cuix");
                    Sscript.WriteLine("filedia 1");
                    Sscript.WriteLine("menubar 1");
                    Sscript.WriteLine("insunits " + Insunits);
                    Sscript.WriteLine("INSUNITSDEFSOURCE 0");
                    Sscript.WriteLine("INSUNITSDEFTARGET " + Insunits);
                    Sscript.WriteLine("workspace c");
                    Sscript.WriteLine("");
                    Sscript.WriteLine("menubar 1");
                    Sscript.WriteLine("-insert EDLine 0,0 1 1 0");
                    Sscript.Close();
                    // Both branches build the same /b argument, which makes the program run the
                    // script at startup.
                    if (Vars.Is64BitOperatingSystem)
                        P.Arguments = @" /b """ + Application.StartupPath + @"\startup.scr""";
                    else
                        P.Arguments = @" /b """ + Application.StartupPath + @"\startup.scr""";
                    // The flag is set once the script is written, before the program has run it.
                    WriteValue(Microsoft.Win32.Registry.CurrentUser, @"Software\VelleVex\Settings\2.21.02", "MenuLoaded", "true");
                }
                else
                {
                    TextWriter Sscript = new StreamWriter(Application.StartupPath + @"\" + "startupnomnuload.scr");
                    Sscript.WriteLine("ai_startapp");
                    Sscript.WriteLine("IxdeRoELUI.exe");
                    Sscript.WriteLine("insunits " + Insunits);
                    Sscript.WriteLine("INSUNITSDEFSOURCE 0");
                    Sscript.WriteLine("INSUNITSDEFTARGET " + Insunits);
                    Sscript.WriteLine("menubar 1");
                    Sscript.WriteLine("-insert EDLine 0,0 1 1 0");
                    Sscript.Close();
                    // The short script's argument is set here and reassigned with the same value
                    // just below.
                    P.Arguments = @" /b """ + Application.StartupPath + @"\startupnomnuload.scr""";

                    if (Vars.Is64BitOperatingSystem)
                        P.Arguments = @" /b """ + Application.StartupPath + @"\startupnomnuload.scr""";
                    else
                        P.Arguments = @" /b """ + Application.StartupPath + @"\startupnomnuload.scr""";
                }
                string[] args = Environment.GetCommandLineArgs();
                // Element 0 is the executable's own path, so a length above 1 means at least one
                // argument was passed.
                if (args.Length > 1)
                {
                    Module1.CallMain(P.FileName, P.Arguments);
                }
                else
                {
                    Process.Start(P);
                }
                // No message loop was started, so Main returns after this call.
                Application.Exit();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Reads a toolbar value through ReadValue, shows it in a message box, then exits.
        /// </summary>
        private static void P_Exited(object sender, EventArgs e)
        {
            string val = ReadValue(Microsoft.Win32.Registry.CurrentUser, @"HKEY_CURRENT_USER\SOFTWARE\Autodesk\AutoCAD LT\R21\ACADLT-E001:409\Profiles\<<Unnamed Profile>>\Toolbars", "ELDLT.ED_TEXT");
            MessageBox.Show(val);
            Application.Exit();
        }

        /// <summary>
        /// CreateSubKey opens the key for writing or creates it. A failure from SetValue is
        /// swallowed, so the caller is not told that the write did not happen.
        /// </summary>
        public static void WriteValue(Microsoft.Win32.RegistryKey regGroup, string subKey, string KeyName, object Value)
        {
            Microsoft.Win32.RegistryKey rk = regGroup.CreateSubKey(subKey);
            if (rk != null)
            {
                try
                {
                    rk.SetValue(KeyName, Value);
                }
                catch (Exception)
                {


                }
                finally
                {
                    rk.Close();
                }
            }
        }


        /// <summary>
        /// Returns null when the subkey is missing. When the value is missing, GetValue returns
        /// null and ToString throws, which the catch also turns into null.
        /// </summary>
        public static string ReadValue(Microsoft.Win32.RegistryKey regGroup, string subKey, string keyName)
        {
            Microsoft.Win32.RegistryKey rk = regGroup.OpenSubKey(subKey);
            if (rk == null) return null;
            try
            {
                return rk.GetValue(keyName).ToString();
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                rk.Close();
            }
        }
    }
}
