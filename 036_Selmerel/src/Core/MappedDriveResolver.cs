/*
 * Rewrites a drive-letter path into its UNC form. The two-character drive prefix is replaced with
 * the RemoteName that WMI's Win32_NetworkConnection reports for that LocalName. Results are kept
 * in a cache keyed case-insensitively by drive. Paths without a drive prefix, and drives with no
 * mapping, come back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Management;

#pragma warning disable CA1416

namespace Selmerel.Core
{
internal static class MappedDriveResolver
{
    public static string ConvertMappedPathToUnc(string filePath)
    {
        // Anything shorter than two characters, or without ':' at index 1, is returned as is.
        if (string.IsNullOrEmpty(filePath) || filePath.Length < 2 || filePath[1] != ':')
        {
            return filePath;
        }

        if (filePath.StartsWith(@"\"))
        {
            return filePath;
        }

        // The cache is refilled whenever the drive is missing, so a newly mapped drive is found. A
        // local, unmapped drive causes a fresh WMI query on every call.
        if (!_MappedDriveCache.ContainsKey(filePath.Substring(0, 2)))
        {
            FillMappedDriveCache();
        }

        if (_MappedDriveCache.ContainsKey(filePath.Substring(0, 2)))
        {
            // Example: if "Z:" maps to "\\srv\share", then "z:\data\a.csv" becomes
            // "\\srv\share\data\a.csv".
            return _MappedDriveCache[filePath.Substring(0, 2)] + filePath.Substring(2);
        }

        return filePath;
    }

    private static void FillMappedDriveCache()
    {
        ManagementObjectCollection results = GetItems();

        var mappedDrives = new Dictionary<string, string>(JaldaLinContext.Comparers.CaseInsensitiveComparer);

            foreach (ManagementObject result in results)
            {
                var uncPath = Convert.ToString(result["RemoteName"]);
                var driveLetter = Convert.ToString(result["LocalName"]);

                // Only the first mapping for each LocalName is kept; entries with no local name
                // are skipped.
                if (!string.IsNullOrEmpty(driveLetter) && !mappedDrives.ContainsKey(driveLetter))
                {
                    mappedDrives.Add(driveLetter, uncPath);
                }
            }

        // The cache is replaced as a whole, so drives that are no longer mapped drop out.
        _MappedDriveCache = mappedDrives;
    }

    private static ManagementObjectCollection GetItems()
    {
        return new ManagementObjectSearcher("SELECT RemoteName, LocalName FROM win32_NetworkConnection").Get();
    }

    private static Dictionary<string, string> _MappedDriveCache = new Dictionary<string, string>(JaldaLinContext.Comparers.CaseInsensitiveComparer);
}
}
