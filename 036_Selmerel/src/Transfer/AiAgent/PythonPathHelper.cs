/*
 * Finds where Python lives for the current OS and caches the answer for the process. On Windows it
 * asks the where command for Python DLLs, most specific pattern first, and keeps the directory of
 * the first existing match. On other platforms, or when nothing matches, it returns a fixed per-OS
 * default.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent
{
    public static class PythonPathHelper
    {
        /// <summary>
        /// The Lazy runs discovery once, even with concurrent first callers; if discovery throws,
        /// that exception is cached and rethrown on later calls.
        /// </summary>
        private static readonly Lazy<string> _cachedPath = new(DiscoverPythonPath);

        public static string GetPythonPath() => _cachedPath.Value;

        private static string DiscoverPythonPath()
        {
            var pythonPath = string.Empty;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Patterns go from exact to broad, so python311.dll wins when present; a null from
                // FindFilePath fails the blank check and the loop moves to the next pattern.
                string[] dllList = ["python311.dll", "python31*.dll", "python3*.dll"];
                foreach (var dllName in dllList)
                {
                    pythonPath = FindFilePath(dllName);
                    if (!string.IsNullOrWhiteSpace(pythonPath))
                        return pythonPath;
                }

                return "C:/Program Files/Selmerel Software/Softwares/Python311";
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                // The Windows branch yields a directory, but these defaults are executable paths.
                return "/opt/homebrew/bin/python3.11";
            }

            return "/usr/bin/python3";

        }

        public static string FindFilePath(string fileNamePattern)
        {
            var processStartInfo = new ProcessStartInfo
            {
                FileName = "where",
                Arguments = string.Join(" ", fileNamePattern),
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            };

            using var process = new Process { StartInfo = processStartInfo };

            process.Start();

            var exited = process.WaitForExit(5000);

            // Each output line holds one path; a trailing line break may leave an empty last
            // entry.
            var paths = process.StandardOutput.ReadToEnd().Split("\r\n");

            var userName = Environment.UserName;

            var SelmerelPythonDefaultInstallationFolder = @"C:\Program Files\Selmerel Software\Softwares";

            //very specific to a high possibility location in the filesystem - this is most likely where an installation of python would be.
            var path = paths.FirstOrDefault(path => path.StartsWith(SelmerelPythonDefaultInstallationFolder));

            // For example, a line starting C:\Program Files\Selmerel Software\Softwares\Python311\
            // matches this case-sensitive prefix and returns that Python311 folder.
            if (!string.IsNullOrWhiteSpace(path) && FilePath.FileExists(path.Trim()))
                return FilePath.GetDirectoryName(path);

            var pythonDefaultInstallationFolder = @"C:\Users\" + userName + @"\AppData\Local\Programs\Python";

            //the next specific location this may be at in the filesystem
            path = paths.FirstOrDefault(path => path.StartsWith(pythonDefaultInstallationFolder));

            if (!string.IsNullOrWhiteSpace(path) && FilePath.FileExists(path.Trim()))
                return FilePath.GetDirectoryName(path);

            // at this point, just get the 1st path to python.exe
            path = paths.FirstOrDefault();

            // As a last resort it takes the first output line; if that line is blank or the file
            // is missing, the method returns null.
            if (!string.IsNullOrWhiteSpace(path) && FilePath.FileExists(path.Trim()))
                return FilePath.GetDirectoryName(path);

            return null;
        }
    }
}
