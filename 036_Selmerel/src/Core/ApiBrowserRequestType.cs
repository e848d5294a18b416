/*
 * Request entry modes; ManualEntry is 0 and the default.
 */
namespace Selmerel.Core
{
    public enum ApiBrowserRequestType
    {
        ManualEntry,
        CurlCommand,
    }
}
