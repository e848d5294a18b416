/*
 * Builds server URLs and local paths for firmware files and manages the three local firmware
 * folders around an update check. Downloads are written under their final name plus the
 * .DOWNLOADED suffix. PrepareDownload clears leftovers before a check, and FinalizeDownload later
 * turns each marked file into its final .FR2 file through ImportFirmware, which first removes
 * other files with the same product prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace JaldaLin;

public static class DownloadHelper
{
    public static string DOWNLOADED = ".DOWNLOADED";

    private static string _firmwaresUrl => "update.firmware-host.example/firmwares/";

    private static string _xmlUrl => "update.firmware-host.example/release_notes/xml";
    private static string _htmlUrl => "update.firmware-host.example/release_notes/html";

    public static string GetReleaseNotesXmlUrl(string fileName) => Path.Combine(_xmlUrl, fileName);
    public static string GetReleaseNotesHtmlUrl(string fileName) => Path.Combine(_htmlUrl, fileName);

    public static string GetUrl(FirmwareType type, string file, string customCode = null)
    {
        // The custom code becomes an extra path segment only for FileCustom with a non-empty code;
        // e.g. FileCustom, code C1 and file a.FR2 give base/custom directory/C1/a.FR2, while any
        // other type ignores the code.
        var custom = type == FirmwareType.FileCustom;
        var directoryName = type.ToDirectory();
        var url = Path.Combine(_firmwaresUrl, directoryName);
        if (custom && !string.IsNullOrEmpty(customCode))
        {
            url = Path.Combine(url, customCode);
        }
        url = Path.Combine(url, file);
        return url;
    }

    private static string GetDirectory(FirmwareType type)
    {
        switch (type)
        {
            case FirmwareType.FileCurrent:
                return SelmerelFileTools.FirmwaresCurrentDirectory;
            case FirmwareType.FileLast:
                return SelmerelFileTools.FirmwaresLastDirectory;
            case FirmwareType.FileCustom:
                return SelmerelFileTools.FirmwaresCustomDirectory;
            default:
                System.Diagnostics.Debugger.Break();
                return null;
        }
    }


    public static string GetDestinationPath(FirmwareSource source)
    {
        var directory = GetDirectory(source.Type);
        var name = FirmwareSourceFactory.GetDownloadedFileName(source);
        // The suffix marks the file as not yet imported; e.g. name X.FR2 becomes
        // directory/X.FR2.DOWNLOADED, which FinalizeDownload later picks up.
        return Path.Combine(directory, name) + DOWNLOADED;
    }

    /// <summary>
    /// выполнить перед началом проверки
    /// </summary>
    public static void PrepareDownload()
    {
        List<FirmwareType> types = [FirmwareType.FileCurrent, FirmwareType.FileLast, FirmwareType.FileCustom];
        foreach (var type in types)
        {
            var directory = GetDirectory(type);
            var directoryInfo = new DirectoryInfo(directory);
            // Any file not ending in .FR2 is removed, which includes .DOWNLOADED files left by an
            // interrupted earlier check.
            foreach (var file in directoryInfo.GetFiles())
            {
                // compatible with server releases
                if (!file.Name.EndsWith(".FR2"))
                {
                    File.Delete(file.FullName);
                }
            }
        }
    }

    /// <summary>
    /// выполнить после завершения проверки обновления
    /// </summary>
    public static void FinalizeDownload()
    {
        FinalizeDownload(FirmwareType.FileCurrent);
        FinalizeDownload(FirmwareType.FileLast);
        FinalizeDownload(FirmwareType.FileCustom);
    }

    private static void FinalizeDownload(FirmwareType type) // смотреть *.DOWNLOADED файлы и их обрабатывать
    {
        var directory = GetDirectory(type);
        var directoryInfo = new DirectoryInfo(directory);
        // Only suffixed files are processed; stripping the suffix yields the final name, which
        // FirmwareSourceFactory parses back into a source for the prefix match in ImportFirmware.
        foreach (var file in directoryInfo.GetFiles($"*{DOWNLOADED}"))
        {
            string fileName = file.Name.Replace(DOWNLOADED, ""); // remove DOWNLOADED
            var source = FirmwareSourceFactory.Parse(type, fileName);
            var target = Path.Combine(directory, fileName); // destination path of FR2 file - to save when succeeded
            ImportFirmware(source, file.FullName, target);
        }
    }

    public static void ImportFirmware(FirmwareSource source, string sourcePath, string target)
    {
        var directoryInfo = new DirectoryInfo(GetDirectory(source.Type));
        var prefix = source.Prefix;
        var prefix2 = ")" + source.Prefix; // possible "(XXX)YYY.FR2" for a CUSTOM code XXX
        // Removes every non-suffixed file of the same product prefix before copying; e.g. with
        // prefix P1, the files P1_2.FR2 and (C7)P1_3.FR2 are deleted, Q5.FR2 is kept and
        // P1_4.FR2.DOWNLOADED is skipped.
        foreach (var file in directoryInfo.GetFiles())
        {
            var name = file.Name;
            if (name.EndsWith(DOWNLOADED))
                continue;
            bool a = !name.StartsWith(prefix);
            int closeIndex = name.IndexOf(')');
            bool b = !(name.StartsWith("(") && closeIndex >= 0 && name.Substring(closeIndex).StartsWith(prefix2));
            if (!(a && b))
            {
                File.Delete(file.FullName);
            }
        }
        // The bytes are copied to the target first, and only then is the suffixed file deleted, so
        // a failed read or write leaves the downloaded file in place.
        var bytes = File.ReadAllBytes(sourcePath);
        File.WriteAllBytes(target, bytes);
        File.Delete(sourcePath);
    }
}
