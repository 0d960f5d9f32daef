/*
 * Starts VelleVex.exe under Mono in a fresh folder with its own HOME, so its own registry, and reads
 * what the stand-ins print; then checks LogBL's choice of log file in process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace VelleVex.Tests
{
    /// <summary>
    /// Runs the built launcher as a separate Mono process in a throwaway folder and checks what it
    /// leaves behind and what it prints: the startup scripts, the VelleVexValidate file,
    /// InstallLog.txt, and the arguments and script lines echoed by acadlt. NewFolder prepares each
    /// folder and Start runs one launch in it. Calling Start twice on the same folder makes the
    /// second launch see what the first one left there. The last test instead calls LogBL in this
    /// process, so it changes the shared static Vars.pslpath and puts it back afterwards.
    /// </summary>
    public class LauncherTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// A fresh folder holding the launcher, its settings and the WPF stand-in, with the setup
        /// file naming the test output folder, where acadlt.exe is, when setupFile is true.
        /// </summary>
        private static string NewFolder(bool setupFile)
        {
            string dir = Path.Combine(Path.GetTempPath(), "vellevex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string name in new[] { "VelleVex.exe", "ELLTCustomSettings.config", "PresentationFramework.dll" })
            {
                File.Copy(Path.Combine(Bin, name), Path.Combine(dir, name));
            }
            if (setupFile)
            {
                // Two $-separated lines, and only the second names Bin; the first test expects the
                // log to contain that line's id and not the first line's.
                File.WriteAllText(Path.Combine(dir, "IxdeRoEL.in"), "/nowhere$Old$EL-0\n" + Bin.TrimEnd('/') + "$VelleVex$EL-1\n");
            }
            return dir;
        }

        /// <summary>
        /// Runs the launcher in dir and returns everything written to standard output, its own and
        /// that of the programs it started, once all of them are done.
        /// </summary>
        private static string Start(string dir, string arguments = "", int expectedExit = 0)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "VelleVex.exe " + arguments);
            info.WorkingDirectory = dir;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["HOME"] = dir;
            StringBuilder output = new StringBuilder();
            using (Process p = Process.Start(info))
            {
                // The handler runs on another thread while the test reads the builder, so every
                // use of output takes the same lock; the null Data that marks end of stream is
                // skipped.
                p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                p.BeginOutputReadLine();
                // A launch that never exits within 60 seconds usually means a dialog is waiting,
                // so the test kills it instead of hanging.
                if (!p.WaitForExit(60000))
                {
                    p.Kill();
                    Assert.Fail("VelleVex did not exit; a message box is likely open: " + output);
                }
                // After a timed wait succeeds, this parameterless wait also blocks until the
                // redirected output has been read to its end, so no trailing lines are lost.
                p.WaitForExit();
                Assert.Equal(expectedExit, p.ExitCode);
            }
            lock (output) return output.ToString();
        }

        [Fact]
        public void FirstStartWritesFullScriptLogsInstallAndStartsProgramWithIt()
        {
            string dir = NewFolder(true);
            string output = Start(dir);

            string script = File.ReadAllText(Path.Combine(dir, "startup.scr"));
            Assert.Contains("cuiload VelleVex.cuix", script);
            // Removing carriage returns lets "\n" match under either line ending, and the "\n"
            // stops a value such as 40 from passing for 4.
            Assert.Contains("insunits 4\n", script.Replace("\r", ""));
            Assert.Contains("INSUNITSDEFTARGET 4", script);
            Assert.Equal(0, new FileInfo(Path.Combine(dir, "VelleVexValidate")).Length);
            Assert.Contains("EL-1", File.ReadAllText(Path.Combine(dir, "InstallLog.txt")));
            Assert.DoesNotContain("EL-0", File.ReadAllText(Path.Combine(dir, "InstallLog.txt")));
            // The launcher joins the folder and script name with a backslash even under Mono, so
            // the expected text does the same.
            Assert.Contains("/b " + dir + "\\startup.scr", output);
            Assert.Contains("-insert EDLine 0,0 1 1 0", output);
        }

        [Fact]
        public void LaterStartWritesShortScriptAndStartsProgramWithIt()
        {
            string dir = NewFolder(true);
            // The first launch leaves its files and its HOME-based registry entries behind, so the
            // second one takes the later-start path.
            Start(dir);
            string output = Start(dir);

            Assert.Contains("/b " + dir + "\\startupnomnuload.scr", output);
            Assert.DoesNotContain("cuiload", output);
            Assert.Contains("INSUNITSDEFTARGET 4", output);
        }

        [Fact]
        public void StartWithArgumentWaitsForProgramThroughCallMain()
        {
            string dir = NewFolder(true);
            // With an argument, the launcher is expected to start the program through CallMain,
            // which waits for it to exit.
            string output = Start(dir, "x");

            Assert.Contains("/b " + dir + "\\startup.scr", output);
            Assert.Contains("-insert EDLine 0,0 1 1 0", output);
        }

        [Fact]
        public void MissingSetupFileShowsAlertAndStops()
        {
            string dir = NewFolder(false);
            string output = Start(dir);

            Assert.Contains("VelleVex: IxdeRoEL.in was not found", output);
            // The launcher stops before it creates VelleVexValidate.
            Assert.False(File.Exists(Path.Combine(dir, "VelleVexValidate")));
        }

        [Theory]
        [InlineData("<s><g><VARIABLE NAME=\"El_InsUnits\" VALUE=\"6\" /></g></s>", "insunits 6")]
        [InlineData("<s><VARIABLE NAME=\"OTHER\" VALUE=\"6\" /></s>", "insunits ")]
        public void UnitsComeFromFirstElInsunitsWhateverItsCase(string config, string expected)
        {
            string dir = NewFolder(true);
            File.WriteAllText(Path.Combine(dir, "ELLTCustomSettings.config"), config);
            Start(dir);

            string[] lines = File.ReadAllLines(Path.Combine(dir, "startup.scr"));
            // The units line is expected at index 7 and its INSUNITSDEFTARGET twin at index 9.
            // With no El_InsUnits entry, the value is empty and only "insunits " is left.
            Assert.Equal(expected, lines[7]);
            Assert.Equal(expected.Replace("insunits", "INSUNITSDEFTARGET"), lines[9]);
        }

        [Fact]
        public void WriteLogChoosesInstallLogOrAccessCheckLog()
        {
            string dir = NewFolder(false);
            string accessChk = System.Windows.Forms.Application.StartupPath + "\\Installlog_AccessChk.txt";
            // Deleting it first keeps entries from an earlier run from satisfying the assertions
            // below.
            File.Delete(accessChk);
            try
            {
                Vars.pslpath = dir;
                LogBL.WriteLog("into pslpath");
                Vars.pslpath = string.Empty;
                LogBL.WriteLog("while empty");
                // A folder that does not exist makes the write into pslpath fail, so the entry is
                // expected in the access-check log instead.
                Vars.pslpath = Path.Combine(dir, "missing");
                LogBL.WriteLog("after a failed write");

                Assert.Contains("into pslpath", File.ReadAllText(Path.Combine(dir, "InstallLog.txt")));
                string log = File.ReadAllText(accessChk);
                Assert.Contains("while empty", log);
                Assert.Contains("after a failed write", log);
                Assert.DoesNotContain("into pslpath", log);
            }
            finally
            {
                // Vars is static and shared by the whole test process, so it is reset even when an
                // assertion fails.
                Vars.pslpath = string.Empty;
            }
        }
    }
}
