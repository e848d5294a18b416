/*
 * Shared string constants for braces and the comma used as a list separator.
 */
namespace Selmerel.DataTransfer.AIFeatures;

public static class AIConstants
{
    public const string OpenCurlyBracket = "{";
    public const string CloseCurlyBracket = "}";
    public const string CommaListSeparator = ",";
}
