/*
 * Waits until the main application executable is no longer running, extracts the update archive
 * into its directory, then starts it again. Main reads both paths from the command line, and
 * IsMainAppRunning matches processes first by file name and then by exact module path.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace WMSUpdater
{
    class Program
    {
        static void Main(string[] args)
        {
            // Both arguments are required; with fewer, it prints usage and exits without touching
            // any files.
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: Updater.exe <mainAppPath> <updateZipPath>");
                return;
            }

            string mainAppPath = args[0];
            string updateZipPath = args[1];
            // Only the directory of the first argument is used, because the executable name is
            // fixed below.
            string mainAppDirectory = Path.GetDirectoryName(mainAppPath);

            // Full path of the main application executable
            string mainAppExecutablePath = Path.Combine(mainAppDirectory, "wafermarkingstudio.exe");

            // Wait for the main application to exit
            while (IsMainAppRunning(mainAppExecutablePath))
            {
                // Polls once a second with no timeout, so it waits as long as a matching process
                // stays open.
                System.Threading.Thread.Sleep(1000);
            }

            // Extract and replace files
            ZipFileExtractor.ExtractAndReplaceFiles(updateZipPath, mainAppDirectory);

            // Restart the main application
            Process.Start(mainAppExecutablePath);
        }

        static bool IsMainAppRunning(string mainAppPath)
        {
            // Check if any process is running with the name of the main application
            foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(mainAppPath)))
            {
                using (process)
                {
                    try
                    {
                        // Check the path to ensure it's the right process
                        if (process.MainModule.FileName == mainAppPath)
                        {
                            return true;
                        }
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        // The modules of another user's, an elevated or a 64-bit process can't be read: skip it
                    }
                }
            }
            // Also reached when no process has that name.
            return false;
        }
    }
}
