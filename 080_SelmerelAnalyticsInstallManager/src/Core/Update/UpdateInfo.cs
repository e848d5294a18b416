/*
 * Tracks the installed and latest versions of one target executable expected beside this assembly.
 * FindTargetApplication must run before LoadCurrentVersion, which reads a file version only when a
 * path was found. SetLatestVersion fills the other side from a build number, and IsUpdateAvailable
 * compares the two.
 */
using System.Reflection;
using System.Diagnostics;

namespace Selmerel.AnalyticsInstallManager.Core.Update;

public class UpdateInfo
{
    public Version CurrentVersion { get; private set; }
    public Version LatestVersion { get; private set; }
    public string TargetAppPath { get; private set; }
    public string TargetAppName { get; private set; }
    
    /// <summary>
    /// Version ordering compares parts in turn, so current 12.0.0.11000 against latest 12.0.0.11407
    /// gives true. While LatestVersion is unset, comparing with null gives false.
    /// </summary>
    public bool IsUpdateAvailable => CurrentVersion < LatestVersion;

    public UpdateInfo(string targetAppName)
    {
        TargetAppName = targetAppName;
        CurrentVersion = new Version("1.0.0");
    }
    
    public void FindTargetApplication()
    {
        try
        {
            var currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            LogManager.Log($"Looking for target application in: {currentDirectory}");
            var knownAppNames = Directory.GetFiles(currentDirectory, "*.exe").Select(Path.GetFileName);
            // The match is exact and case-sensitive on the file name with its extension. With no
            // match, TargetAppPath stays null.
            if (knownAppNames.Any(fileName => fileName == TargetAppName))
            {
                TargetAppPath = Path.Combine(currentDirectory, TargetAppName);
                LogManager.Log($"Found target application: {TargetAppName} at {TargetAppPath}");
            }

            if (string.IsNullOrEmpty(TargetAppPath))
            {
                LogManager.Log("No target application found in the directory");
            }
        }
        catch (Exception e)
        {
            LogManager.Log("Error finding target application", e);
        }
    }
    
    public void LoadCurrentVersion()
    {
        try
        {
            if (string.IsNullOrEmpty(TargetAppPath))
            {
                CurrentVersion = new Version("1.0.0");
                LogManager.Log($"Using default version since no target application was found", null);
                return;
            }

            var versionInfo = FileVersionInfo.GetVersionInfo(TargetAppPath);
            // A FileVersion that Version cannot parse throws into the catch, which falls back to
            // 1.0.0.
            CurrentVersion = new Version(versionInfo.FileVersion ?? "1.0.0.0");
            LogManager.Log($"Loaded version {CurrentVersion} from {TargetAppPath}", null);
        }
        catch (Exception ex)
        {
            LogManager.Log("Failed to get current version of target application", ex);
            CurrentVersion = new Version("1.0.0");
        }
    }
    
    public void SetLatestVersion(string buildNumber)
    {
        if (!string.IsNullOrEmpty(buildNumber))
        {
            // Only the build part is kept, so build number 11407 yields 12.0.0.11407. An empty
            // value leaves LatestVersion unchanged.
            LatestVersion = new Version($"12.0.0.{buildNumber}");
        }
    }
}
