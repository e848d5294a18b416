/*
 * Implements ISystemInfo on top of MAUI's DeviceInfo, AppInfo and FileSystem, plus the app's own
 * preferences. Most members read platform values on every access. DeveloperMode, IsForeground and
 * IsOnline are plain settable flags. InstallationId creates its value once and persists it. Log
 * builds a multi-line diagnostic report of device, bridge, preferences and known lights. That
 * report always ends with a closing marker, even if building it fails.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace JaldaLin;

public class SystemInfoImplementation : ISystemInfo
{
    public bool DeveloperMode { get; set; }

    public bool VirtualDevice => DeviceInfo.DeviceType == DeviceType.Virtual;

    public bool IsAndroid => DeviceInfo.Platform == DevicePlatform.Android;

    public bool IsIOS => DeviceInfo.Platform == DevicePlatform.iOS;

    public bool IsWindows => DeviceInfo.Platform == DevicePlatform.WinUI;

    public bool IsPhone => DeviceInfo.Current.Idiom == DeviceIdiom.Phone;

    public string AppVersion => Microsoft.Maui.ApplicationModel.AppInfo.VersionString;

    public string AppDataDirectory => FileSystem.AppDataDirectory;

    public string CacheDirectory => FileSystem.CacheDirectory;

    /// <summary>
    /// True when the lower-cased package name does not contain "app".
    /// </summary>
    public bool IsNext => !Microsoft.Maui.ApplicationModel.AppInfo.PackageName.ToLower().Contains("app");

    public int AppBuild
    {
        get
        {
            // If BuildString is not an integer, TryParse leaves buildNumber at 0, so 0 is returned
            // after the debugger break.
            if (!int.TryParse(Microsoft.Maui.ApplicationModel.AppInfo.BuildString, out int buildNumber))
            {
                Debugger.Break();
            }
            
            return buildNumber;
        }
    }

    public bool IsForeground { get; set; }
    public bool IsOnline { get; set; }

    public string DeviceName => $"{DeviceInfo.Platform} {DeviceInfo.Name}";

    public string InstallationId
    {
        get
        {
            // Only a null preference triggers generation: a new GUID with its dashes removed (32
            // hex characters) is stored, and later reads return that stored value.
            var id = SelmerelPref.web_app_key;
            if (id == null)
            {
                id = Guid.NewGuid().ToString().Replace("-", "");
                SelmerelPref.web_app_key = id;
            }
            
            return id;
        }
    }
    
    public string Log()
    {
        StringBuilder builder = new StringBuilder();

        try
        {
            // Reading AppBuild here can hit its debugger break when the build string is not
            // numeric.
            builder.AppendLine($"android:{IsAndroid}, ios:{IsIOS}, windows:{IsWindows} phone:{IsPhone} next:{IsNext} app_version:{AppVersion} app_build:{AppBuild} maui_version:{MauiVersion}");

            builder.AppendLine($"Model: {DeviceInfo.Current.Model}");
            builder.AppendLine($"Manufacturer: {DeviceInfo.Current.Manufacturer}");
            builder.AppendLine($"Name: {DeviceInfo.Current.Name}");
            builder.AppendLine($"OS Version: {DeviceInfo.Current.VersionString}");
            builder.AppendLine($"Idiom: {DeviceInfo.Current.Idiom}");
            builder.AppendLine($"Platform: {DeviceInfo.Current.Platform}");

            // A missing bridge is reported as a line instead of failing the whole report.
            Bridge bridge = BridgeData.Current.CurrentBridge;
            if (bridge == null)
            {
                builder.AppendLine("Current bridge is null");
            }
            else
            {
                builder.AppendLine($"bridge:{bridge.Name} method:{bridge.LastConnectionMethod} version:{CoreService.Current.FirmwareVersion}");
            }
            
            builder.AppendLine($"radio_pin:{SelmerelPref.sp_radiopin} rf_region:{SelmerelPref.sp_rf_region} talkback:{SelmerelPref.talkbackplus}");
            
            builder.AppendLine(">>> lights >>>");

            // Materialized once, so enumeration happens a single time inside the try block.
            var lights = DataService.Instance.GetLights().ToList();
            foreach (var light in lights)
            {
                // Lights store a numeric build number, which is converted to a FirmwareVersion
                // here for readable output.
                var firmwareVersion = FirmwareVersion.CreateFromVersionNumber(light.FirmwareVersionBuildNumber);
                builder.AppendLine($"{light.ProdId}, {light.HwRev}, {firmwareVersion}, {light.Name}");
            }
            
            builder.AppendLine("<<< lights <<<");
            
            // This opening marker is written last, after the content, and only when no exception
            // occurred.
            builder.AppendLine(">>>>>>>>>>>>>>>>> System Info >>>>>>>>>>>>>>>>>>>");
        }
        catch (Exception e)
        {
            // Any exception stops the remaining lines; only its message is added.
            builder.AppendLine($"System Info FAILED: {e.Message}");
        }
        finally
        {
            // Runs on success and failure alike, so the report always ends with this marker.
            builder.AppendLine("<<<<<<<<<<<<<<<< System Info <<<<<<<<<<<<<<<<<<<<<");
        }

        return builder.ToString();
    }

    /// <summary>
    /// A fixed string, not read from the running framework.
    /// </summary>
    public string MauiVersion => "9.0.100";

}
