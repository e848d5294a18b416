/*
 * Firmware sources; Undefined is 0, so it is the default of an unset field.
 */
namespace JaldaLin
{
    public enum FirmwareType
    {
        Undefined = 0,

        ResourceCurrent = 1,

        ResourceCustom = 2,

        FileCurrent = 3,

        FileLast = 4,

        FileCustom = 5,
        CURRENT_TEST = 6,
        byData = 7
    }
}
