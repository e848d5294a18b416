/*
 * Reporting level for unmapped values; None is the zero default.
 */
namespace Selmerel.Transfer
{
    public enum UnmappedValueErrorWarning
    {
        None,
        Error,
        Warning
    }
}
