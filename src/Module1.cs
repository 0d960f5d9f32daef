/*
 * Starts the drafting program and waits for it, for a launch that was given arguments.
 */
using System.Diagnostics;

namespace VelleVex_Startup
{
    public static class Module1
    {
        /// <summary>
        /// Starts FileName with Arguments and returns once that process has exited.
        /// </summary>
        public static void CallMain(string FileName, string Arguments)
        {
            using (Process p = Process.Start(FileName, Arguments))
            {
                p.WaitForExit();
            }
        }
    }
}
