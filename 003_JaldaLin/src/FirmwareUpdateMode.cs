namespace JaldaLin
{
    /// <summary>
    /// Unknown is 255 so it stays apart from the real modes 0 to 2.
    /// </summary>
    public enum FirmwareUpdateMode
    {
        Manual = 0,

        Auto = 1,

        Batch = 2,

        Unknown = 255
    }
}
