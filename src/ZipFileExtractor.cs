using System.IO;
using System.IO.Compression;

namespace WMSUpdater
{
    public class ZipFileExtractor
    {
        /// <summary>
        /// Extracting to a temporary directory first means a bad archive fails before the
        /// destination is touched. Files absent from the archive are left in place.
        /// </summary>
        public static void ExtractAndReplaceFiles(string zipFilePath, string destinationDirectory)
        {
            // Create a temporary directory
            string tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            // The finally removes the temporary copy even when extraction or copying throws.
            try
            {
                // Extract the ZIP file to the temporary directory
                ZipFile.ExtractToDirectory(zipFilePath, tempDirectory);

                // Get all files in the temporary directory
                string[] files = Directory.GetFiles(tempDirectory, "*", SearchOption.AllDirectories);

                // Loop through each file and copy it to the destination directory
                foreach (string file in files)
                {
                    // Skips the separator after the temporary directory, so "C:\T\ab\bin\a.dll"
                    // becomes "bin\a.dll".
                    string relativePath = file.Substring(tempDirectory.Length + 1);
                    string destinationPath = Path.Combine(destinationDirectory, relativePath);

                    // Ensure the directory exists
                    Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));

                    // Copy the file, overwriting if it exists
                    File.Copy(file, destinationPath, true);
                }
            }
            finally
            {
                // Clean up the temporary directory
                if (Directory.Exists(tempDirectory))
                {
                    Directory.Delete(tempDirectory, true);
                }
            }
        }
    }
}
