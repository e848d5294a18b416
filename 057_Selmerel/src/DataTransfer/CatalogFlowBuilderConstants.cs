/*
 * Separator strings: a double underscore and a dot, for composing names.
 */
namespace Selmerel.DataTransfer;

public static class CatalogFlowBuilderConstants
{
    public const string DoubleUnderScore = "__";
    public const string Dot = ".";
}
