/*
 * Runs the built Updater.exe under mono as a child process and checks what it prints and what it
 * changes on disk. One test passes a single argument and expects the usage text. The other builds
 * a throwaway app folder, zips replacement files, and starts the copied main executable. It then
 * runs the updater against that executable and checks that the main app has exited, the files were
 * replaced or added, the temp folder is empty, and the log holds two lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Xunit;

namespace WMSUpdater.Tests
{
    public class UpdaterTests
    {
        static readonly string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

        // Starts Updater.exe as the main application does and returns what it prints
        static string RunUpdater(string arguments, string tempDirectory)
        {
            var startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(BaseDirectory, "Updater.exe") + "\" " + arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            // Points the updater's temporary path at a folder the caller owns, so a test can check
            // that nothing is left behind there.
            startInfo.EnvironmentVariables["TMPDIR"] = tempDirectory;
            using (Process updater = Process.Start(startInfo))
            {
                // ReadToEnd blocks until the updater closes its standard output, so its work on
                // disk is done before the caller inspects it.
                return updater.StandardOutput.ReadToEnd();
            }
        }

        [Fact]
        public void PrintsUsageWithFewerThanTwoArguments()
        {
            Assert.Equal("Usage: Updater.exe <mainAppPath> <updateZipPath>", RunUpdater("onlyOne", Path.GetTempPath()).Trim());
        }

        [Fact]
        public void WaitsForMainAppThenReplacesFilesAndRestartsIt()
        {
            // A random folder name keeps separate runs apart.
            string testDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string appDirectory = Path.Combine(testDirectory, "app");
            string updateDirectory = Path.Combine(testDirectory, "update");
            string tempDirectory = Directory.CreateDirectory(Path.Combine(testDirectory, "temp")).FullName;
            string mainAppPath = Path.Combine(appDirectory, "wafermarkingstudio.exe");
            Directory.CreateDirectory(appDirectory);
            Directory.CreateDirectory(Path.Combine(updateDirectory, "sub"));
            File.Copy(Path.Combine(BaseDirectory, "wafermarkingstudio.exe"), mainAppPath);
            File.WriteAllText(Path.Combine(appDirectory, "data.txt"), "old");
            File.WriteAllText(Path.Combine(updateDirectory, "data.txt"), "new");
            File.WriteAllText(Path.Combine(updateDirectory, "sub", "added.txt"), "added");
            // The zip's root mirrors the app folder: data.txt replaces the old file and
            // sub/added.txt is new.
            ZipFile.CreateFromDirectory(updateDirectory, testDirectory + "/update.zip");

            using (Process mainApp = Process.Start(new ProcessStartInfo(mainAppPath, "2") { UseShellExecute = false }))
            {
                RunUpdater("\"" + mainAppPath + "\" \"" + testDirectory + "/update.zip\"", tempDirectory);
                // Checked right after the updater returns, so the updater must wait for the main
                // app to exit.
                Assert.True(mainApp.HasExited);
            }
            Assert.Equal("new", File.ReadAllText(Path.Combine(appDirectory, "data.txt")));
            Assert.True(File.Exists(Path.Combine(appDirectory, "sub", "added.txt")));
            Assert.Empty(Directory.GetFileSystemEntries(tempDirectory));
            // The restarted app runs on its own, so the pause gives it time to write its log.
            Thread.Sleep(1000);
            Assert.Equal(2, File.ReadAllLines(mainAppPath + ".log").Length);
            Directory.Delete(testDirectory, true);
        }
    }
}
