/*
 * Message layout formats; Delimited is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum MessageFormat
    {
        Delimited,
        Fixed,
        Xml
    }
}
