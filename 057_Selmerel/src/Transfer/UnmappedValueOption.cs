/*
 * Handling for unmapped values; None is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum UnmappedValueOption
    {
        None,
        SetToNull,
        SetToOriginal,
        SetToDefault,
    }
}
