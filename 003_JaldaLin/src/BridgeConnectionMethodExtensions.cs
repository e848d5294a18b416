/*
 * Maps a bridge connection method to the label shown to users, such as "Existing Wi-Fi" for
 * Wifi_STA. Any value without a case, including an undefined value cast from an integer, returns
 * null, so callers must handle null.
 */
namespace JaldaLin
{
    public static class BridgeConnectionMethodExtensions
    {
        public static string ToUserString(this BridgeConnectionMethod method)
        {
            switch (method)
            {
                case BridgeConnectionMethod.Bluetooth:
                    return "Bluetooth";
                case BridgeConnectionMethod.Wifi_AP:
                    return "Wi-Fi Access Point";
                case BridgeConnectionMethod.Wifi_STA:
                    return "Existing Wi-Fi";
                case BridgeConnectionMethod.Simulation:
                    return "Simulation";
                case BridgeConnectionMethod.Usb:
                    return "Usb";
            }

            return null;
        }
    }
}
