/*
 * Enum choosing Normal or RegularExpression search, values 0 and 1.
 */
namespace Selmerel.WindowsControls
{
    public enum FindReplaceSearchType
    {
        Normal,
        RegularExpression
    }
}
