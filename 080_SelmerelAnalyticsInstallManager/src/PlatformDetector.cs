/*
 * Finds out which operating system the process runs on through RuntimeInformation and picks a
 * value for that platform.
 */
using System.Runtime.InteropServices;

namespace Selmerel.AnalyticsInstallManager
{
    public static class PlatformDetector
    {
        public static bool IsWindows => RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        public static bool IsMacOS => RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
        public static bool IsLinux => RuntimeInformation.IsOSPlatform(OSPlatform.Linux);

        public static string CurrentPlatform
        {
            get
            {
                // The platforms are checked in this order, so the first match wins and anything
                // unmatched reports Unknown.
                if (IsWindows) return "Windows";
                if (IsMacOS) return "macOS";
                if (IsLinux) return "Linux";
                return "Unknown";
            }
        }

        public static string GetPlatformSpecificPath(string windowsPath, string macPath)
        {
            // Two-way choice: macOS, Linux and unknown platforms all get the mac path.
            return IsWindows ? windowsPath : macPath;
        }

        public static string GetPlatformSpecificPath(string windowsPath, string macPath, string linuxPath)
        {
            // On an unknown platform this throws PlatformNotSupportedException with the message
            // Platform Unknown is not supported.
            return CurrentPlatform switch
            {
                "Windows" => windowsPath,
                "macOS" => macPath,
                "Linux" => linuxPath,
                _ => throw new PlatformNotSupportedException($"Platform {CurrentPlatform} is not supported")
            };
        }
    }
}
