namespace JaldaLin
{
    /// <summary>
    /// The bridge the app is connected to and what it reported at connect (its firmware version).
    /// </summary>
    public class BridgeData : IFirmwareVersionAware
    {
        public static BridgeData Current { get; } = new BridgeData();

        public Bridge CurrentBridge { get; set; }

        public FirmwareVersion FirmwareVersion { get; set; } = new FirmwareVersion();

        public bool IsConnected => CurrentBridge != null && CurrentBridge.Runtime.State.HasFlag(BridgeState.Connected);

        public bool CheckFirmwareVersion(int v1, int v2, int v3)
        {
            return FirmwareVersion.Check(v1, v2, v3);
        }

        public ProductKey GetCurrentBridgeProdKey()
        {
            return CurrentBridge?.Runtime.ProdKey ?? ProductKey.None;
        }

        public uint GetEsp32Uuid()
        {
            return CurrentBridge?.Runtime.Esp32Uuid ?? 0;
        }

        public bool IsSimulation()
        {
            return CurrentBridge?.Simulation ?? false;
        }

        public bool IsEsp32()
        {
            return ProductId.IsEsp32(GetCurrentBridgeProdKey());
        }

        public bool IsBox()
        {
            return ProductId.IsBox(GetCurrentBridgeProdKey());
        }

        public bool IsLight()
        {
            return ProductId.IsLight(GetCurrentBridgeProdKey());
        }

        /// <summary>
        /// The Wi-Fi box (Box of Gravitas, named "SelmerelBox-…").
        /// </summary>
        public bool IsArtWifi()
        {
            return GetCurrentBridgeProdKey().ProdId == ProductId.ART7_10;
        }
    }
}
