/*
 * Stand-in for the drafting program that the launcher starts: it prints its arguments on one line,
 * then each line of the script named after /b, and exits 0.
 */
using System;
using System.IO;

namespace acadlt
{
    internal static class Program
    {
        /// <summary>
        /// Echoes the arguments and the startup script the launcher passed.
        /// </summary>
        private static int Main(string[] args)
        {
            Console.WriteLine(string.Join(" ", args));
            int b = Array.IndexOf(args, "/b");
            if (b >= 0 && b + 1 < args.Length)
            {
                foreach (string line in File.ReadAllLines(args[b + 1]))
                {
                    Console.WriteLine(line);
                }
            }
            return 0;
        }
    }
}
