/*
 * Values run Latest 0, Last 1, Custom 2; default is Latest.
 */
namespace JaldaLin
{
    public enum FirmwareUpdateTypes
    {
        Latest,
        Last,
        Custom
    }
}
