/*
 * Exposes device and app facts: platform checks, developer and virtual-device status, app version,
 * build and storage directories, device identity, foreground and online state, and a Log method
 * that returns a string.
 */
using Microsoft.Maui.Devices;
using JaldaLin;

namespace JaldaLin
{
    public interface ISystemInfo
    {
        bool DeveloperMode { get; set; }
        bool VirtualDevice { get; }

        bool IsAndroid { get; }
        bool IsIOS { get; }
        bool IsNext { get; }
        bool IsWindows { get; }
        bool IsPhone { get; }

        string AppVersion { get; }
        string AppDataDirectory { get; }
        string CacheDirectory { get; }

        int AppBuild { get; }
        bool IsForeground { get; set; }
        bool IsOnline { get; set; }

        string DeviceName { get; }
        string InstallationId { get; }
        string MauiVersion { get; }

        string Log();
    }
}
