using Microsoft.Maui.Controls.Platform;
using Microsoft.Maui.Devices;

namespace JaldaLin;

public static class SelmerelDeviceDisplay
{
    // Summary:
    //     Gets or sets a value that determines whether the screen of the device stays
    //     powered on.
    //
    // Remarks:
    //     You can read the property or set its value. You cannot subscribe to property
    //     changes. Check the following table for an explanation of the values.
    //
    //
    //     | Value | Result |
    //     | --- | --- |
    //    | `true` | The system will keep the display from sleeping while the application is in
    //     the foreground. |
    //     | `false` | The system will not keep the display from sleeping, which allows it
    //     to go to sleep depending on the device settings. |
    public static bool KeepScreenOn
    {
        get => DeviceDisplay.KeepScreenOn;
        set
        {
            // Writes are skipped on Windows; reads always go to the platform value.
            if (!JaldaLin.SystemInfo.Current.IsWindows)
                DeviceDisplay.KeepScreenOn = value;
        }
    }
}
