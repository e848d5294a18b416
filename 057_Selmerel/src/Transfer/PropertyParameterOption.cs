/*
 * Whether in-place properties are supported or not.
 */
namespace Selmerel.Transfer;

public enum PropertyParameterOption
{
    NoInplaceProperties,
    SupportsInplaceProperties
}
