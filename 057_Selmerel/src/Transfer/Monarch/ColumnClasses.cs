/*
 * Four column classes, NotSupported being 0 and therefore the default.
 */
namespace Selmerel.Transfer.Monarch
{
    public enum ColumnClasses
    {
        NotSupported,
        Text,
        Numeric,
        Time
    }
}
