namespace JaldaLin
{
    /// <summary>
    /// Unknown is 255 so it stays apart from the real modes 0 to 4.
    /// </summary>
    public enum FirmwareUpdateMode
    {
        Manual = 0,

        Auto = 1,

        Batch = 2,

        SkipBridgeUpdates = 3,

        SkipLightUpdates = 4,

        Unknown = 255
    }
}
