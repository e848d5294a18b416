using System;
using System.IO;

namespace Selmerel.Core
{
    public static class RelativePathExtensionMethods
    {
        /// <summary>
        /// The path of a file inside a project folder, relative to that folder and with '/' between
        /// segments, e.g. "C:\p\Flows\a.df" under "C:\p" gives "Flows/a.df". Null when either path is
        /// empty or the file is not inside the folder.
        /// </summary>
        public static string GetFormattedRelativePath(this string filePath, string rootDirectory)
        {
            if (string.IsNullOrWhiteSpace(filePath) || string.IsNullOrWhiteSpace(rootDirectory))
                return null;

            if (!FilePath.IsPathRooted(filePath))
                return filePath.Replace('\\', '/');

            var relativePath = Path.GetRelativePath(rootDirectory, filePath).Replace('\\', '/');
            return relativePath.StartsWith("../", StringComparison.Ordinal) || relativePath == ".." || Path.IsPathRooted(relativePath)
                       ? null
                       : relativePath;
        }
    }
}
